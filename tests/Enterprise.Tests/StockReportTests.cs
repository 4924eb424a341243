/*
 * Builds stock receipts, issues and transfers in the application database, then checks the script
 * text that BindData or Bind returns on T5, T8 and T1 objects. Ids come from one static counter,
 * so every row a test inserts has its own key and tests filter on their own ids. Master rows go in
 * as plain SQL through Insert, while bills go through the Stock_ classes and their Exec methods,
 * as the stock code itself would book them. The assertions compare exact Grid1.Cell lines, so any
 * change in number formatting, escaping or row layout breaks them.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using JALSALIA.Comm;
using JALSALIA.MeterialManage;
using JALSALIA.MeterialManage.Base;
using JALSALIA.MeterialManage.Web.Stat;
using Xunit;

namespace Enterprise.Tests
{
    public class StockReportTests
    {
        /// <summary>
        /// A random start between 1,000,000 and 2,000,000,000 keeps this run's ids away from rows
        /// left by earlier runs; Interlocked keeps each increment unique under parallel tests.
        /// </summary>
        static int seq = new Random().Next(1000000, 2000000000);
        static int NewId() { return Interlocked.Increment(ref seq); }
        static readonly DateTime Day1 = new DateTime(2021, 3, 1), Day2 = Day1.AddDays(1), Today = DateTime.Today, R = Today.AddMonths(-3), I = Today.AddMonths(-2);
        /// <summary>
        /// xUnit builds a new instance for each test, so code and project are fresh per test, and
        /// the fields StatData fills belong to that test alone.
        /// </summary>
        string code = "T" + NewId();
        int d1, d2, project = NewId(), a, b;

        /// <summary>
        /// Every {0} in the SQL becomes the new id, which is also returned, so one statement can
        /// use it several times.
        /// </summary>
        static int Insert(string sql) { int id = NewId(); DBHelper.ExecCommand(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), string.Format(sql, id)); return id; }
        /// <summary>
        /// A nonzero project also links the new depot to it in Stock_ProjectDepot; 0 leaves the
        /// depot without a project.
        /// </summary>
        static int Depot(int project) { return Insert("insert into Stock_LogicDepot (LogicDepotID, Name) values ({0}, '仓库{0}')" + (project == 0 ? "" : "; insert into Stock_ProjectDepot values (" + project + ", {0})")); }
        static int Type(string code) { return Insert("insert into Stock_MeterialType values ({0}, '" + code + "', '类型" + code + "')"); }
        /// <summary>
        /// The unit and breed names contain a double quote, so the tests can check that it reaches
        /// the script escaped as \".
        /// </summary>
        static int Meterial(int type, string code) { return Insert("insert into Stock_Meterial (MeterialID, Code, Name, TypeID, Unit) values ({0}, '" + code + "', '物资{0}', " + type + ", '吨\"')"); }
        static int Breed(int meterial) { return Insert("insert into Stock_MeterialBreed values ({0}, " + meterial + ", '品牌\"{0}')"); }

        /// <summary>明细为 物资, 品牌, 数量, 单价 …</summary>
        static Stock_Input Receipt(int depot, int provider, DateTime date, params decimal[] lines)
        {
            Stock_Input bill = new Stock_Input { InputDate = date, LogicDepotID = depot, ProviderID = provider, InputMode = 4 };
            // The bill is saved first so it has an id for GetSn; the code built from that serial
            // is written back with Edit before any detail is added.
            Stock_InputOP.Add(bill);
            bill.Code = Code.InputCode((int)bill.GetSn());
            Stock_InputOP.Edit(bill);
            // lines.Length must be a multiple of four; Money is number times price, e.g. 10 and 2
            // give 20.
            for (int i = 0; i < lines.Length; i += 4)
                Stock_InputDetailOP.Add(new Stock_InputDetail { InputID = bill.InputID, MeterialID = lines[i], MeterialBreedID = lines[i + 1], Num = lines[i + 2], Price = lines[i + 3], Money = lines[i + 2] * lines[i + 3] });
            return bill;
        }

        /// <summary>
        /// Installs a fresh HttpContext whose response writes into the given writer.
        /// </summary>
        static void Page(StringWriter response) { TestDb.Session(response); }

        static void AssertCells(string script, params string[] cells)
        {
            // Each "r,c=text" must appear as the line Grid1.Cell(r,c).Text="text" followed by \n,
            // e.g. "4,3=2.000" becomes Grid1.Cell(4,3).Text="2.000"; every "=" is replaced, so the
            // text itself must not contain one.
            foreach (string cell in cells)
                Assert.Contains("Grid1.Cell(" + cell.Replace("=", ").Text=\"") + "\"\n", script);
        }

        [Fact]
        public void T5_PricesByBreedDepotAndDay_WithProjectAndProviderFilters()
        {
            // d1 belongs to project and is supplied by p1, d2 has no project and is supplied by
            // p2, so each filter below selects a single depot.
            int project = NewId(), d1 = Depot(project), d2 = Depot(0), p1 = NewId(), p2 = NewId();
            int m = Meterial(0, "M" + NewId()), b = Breed(m);
            // Row 4 is expected to hold d1's prices 2 and 4 on the two days, row 5 d2's price 3
            // with an empty Day2 cell, and column 1 merged over both rows for the shared breed.
            Receipt(d1, p1, Day1, m, b, 10, 2);
            Receipt(d1, p1, Day2, m, b, 10, 4);
            Receipt(d2, p2, Day1, m, b, 5, 3);
            T5 t = new T5 { MeterialID = m, BeginDate = Day1, EndDate = Day2, BeginRow = 1 };

            string s = t.BindData();
            Assert.StartsWith("Grid1.Cols = 8 \n", s);
            AssertCells(s, "3,3=" + Day1.ToString("d"), "4,1=品牌\\\"" + b, "4,2=仓库" + d1,
                "4,3=2.000", "4,4=4.000", "4,5= 3.000", "4,6= 4.000", "4,7= 2.000", "5,2=仓库" + d2, "5,3=3.000", "5,4=");
            Assert.Contains("Grid1.Range(4,1,5,1).Merge()\n", s);

            // With the project filter only d1 is left, so no row 5 appears.
            t.ProjectID = project;
            s = t.BindData();
            AssertCells(s, "4,2=仓库" + d1, "4,5= 3.000");
            Assert.DoesNotContain("Cell(5,", s);

            // ProjectID is reset so that only the provider filter applies, leaving d2, which p2
            // supplied.
            t.ProjectID = 0;
            t.ProviderID = p2;
            s = t.BindData();
            Assert.StartsWith("Grid1.Cols = 7 \n", s);
            AssertCells(s, "4,2=仓库" + d2, "4,3=3.000");

            // An id with no receipts yields an empty string instead of a grid.
            t.MeterialID = NewId();
            Assert.Equal("", t.BindData());
        }

        [Fact]
        public void T8_PricesOfATypesMeterialsByBreedAndDepot_WritesNothingToThePage()
        {
            // m1 has two breeds and m2 one, so rows 4 and 5 belong to m1 with column 1 merged, and
            // row 6 to m2.
            int type = Type(code), d = Depot(0), m1 = Meterial(type, code + "01"), m2 = Meterial(type, code + "02"), b1 = Breed(m1), b2 = Breed(m1), b3 = Breed(m2);
            Receipt(d, 0, Day1, m1, b1, 10, 2, m1, b2, 10, 5, m2, b3, 1, 7);
            Receipt(d, 0, Day2, m1, b1, 10, 4);
            StringWriter response = new StringWriter();
            // The captured writer lets the last assertion prove that BindData writes nothing to
            // the response.
            Page(response);

            string s = new T8 { MeterialType = code, BeginDate = Day1, EndDate = Day2, BeginRow = 1 }.BindData();
            Assert.StartsWith("Grid1.Cols = 9 \n", s);
            AssertCells(s, "3,5=" + Day2.ToString("d"), "4,1=物资" + m1, "4,2=品牌\\\"" + b1, "4,3=仓库" + d, "4,4=2.000", "4,5=4.000",
                "4,6= 3.000", "5,2=品牌\\\"" + b2, "5,4=5.000", "6,1=物资" + m2, "6,4=7.000");
            Assert.DoesNotContain("Cell(5,1)", s);
            Assert.Contains("Grid1.Range(4,1,5,1).Merge()\n", s);
            Assert.Equal("", response.ToString());
        }

        [Fact]
        public void T5_T8_NoData_AndZeroPricesShownBlank()
        {
            int d = Depot(0), m = Meterial(Type(code), code + "01"), b = Breed(m);
            // A zero price is expected to show as blank cells, not as 0.000.
            Receipt(d, 0, Day1, m, b, 3, 0);
            Page(new StringWriter());

            string s = new T5 { MeterialID = m, BeginDate = Day1, EndDate = Day1, BeginRow = 1 }.BindData();
            AssertCells(s, "4,3=", "4,4= ");
            // Days without receipts, for the meterial or for the type, yield empty strings.
            Assert.Equal("", new T5 { MeterialID = m, BeginDate = Day2, EndDate = Day2, BeginRow = 1 }.BindData());
            Assert.Equal("", new T8 { MeterialType = code, BeginDate = Day1, EndDate = Day1, BeginRow = 1 }.BindData());
        }

        /// <summary>类型 code、code01 (a、b)：R 日 d1 入库 a 10@2、b 5@4，I 日领用 a 4，今天 b 调 2 到 d2 (月份避开别的测试：GetSn)</summary>
        void StatData()
        {
            Type(code);
            int sub = Type(code + "01");
            // Only d2 is linked to project, so under that filter it holds only what reaches it by
            // transfer.
            d1 = Depot(0); d2 = Depot(project);
            a = Meterial(sub, code + "0101"); b = Meterial(sub, code + "0102");
            // ExecRK books the receipt into stock before the issue and transfer draw on it; breed
            // 0 is passed on both lines.
            Receipt(d1, 0, R, a, 0, 10, 2, b, 0, 5, 4).ExecRK();
            // The issue follows the same sequence as a receipt: save, take the serial, set the
            // code, edit, add the detail, then ExecCK books it.
            Stock_Output issue = new Stock_Output { StockDepotID = d1, OutDate = I };
            Stock_OutputOP.Add(issue);
            issue.Code = Code.OutPutCode((int)issue.GetSn());
            Stock_OutputOP.Edit(issue);
            Stock_OutDetailOP.Add(new Stock_OutDetail { OutPutID = issue.OutputID, MeterialID = a, Num = 4, RealNum = 4 });
            issue.ExecCK();
            Stock_Exchange move = new Stock_Exchange { OutputStockID = d1, InputStockID = d2, OutputDate = I, InputDate = I };
            Stock_ExchangeOP.Add(move);
            move.Code = Code.ExchangeCode((int)move.GetSn());
            Stock_ExchangeOP.Edit(move);
            Stock_ExchageDetailOP.Add(new Stock_ExchageDetail { ExchangeID = move.ExchangID, MeterialID = b, ExchangeNum = 2, InputStockID = d2, OutPutStockID = d1, OutPutDate = I, InputDate = I });
            // Out comes before in; StockTests shows that in before out leaves the bill unchanged.
            move.ExecExchangeOut();
            move.ExecExchangeIn();
        }

        [Fact]
        public void T1_StatsByTypeAndMeterial_ByLayer_AndListsRowsThatDoNotAddUp()
        {
            StatData();
            // The expected sums follow from StatData: 40 is 10×2 + 5×4, 2.6667 is 40 over 15
            // units, and 32 is 40 less the 4×2 issued.
            T1 t = new T1 { BeginDate = R, EndDate = Today, MeterialTypeCode = code, BeginRow = 1, IsHaveMeterial = true };

            string s = t.Bind();
            AssertCells(s, "1,1=类型" + code, "1,5=40.0000", "3,2=吨\\\"", "1,8=32.0000", "1,11=16.0000",
                "2,1=   类型" + code + "01", "2,4=2.6667",
                "3,1=      物资" + a, "3,3=10.0000", "3,4=2.0000", "3,6=6.0000", "3,9=4.0000", "3,12=", "3,15=4.0000",
                "4,6=5.0000", "4,9=2.0000", "4,12=2.0000", "4,15=", "4,18=2.0000", "4,20=8.0000");
            // Rows 1 to 3 are the type, the sub type and meterial a, indented three spaces per
            // level, row 4 is b, and row 5 must not exist.
            Assert.DoesNotContain("Cell(1,3)", s);
            Assert.DoesNotContain("Cell(5,", s);
            // After Bind, Table is expected to hold three rows whose MeterialId values are 0, 0
            // and b.
            Assert.Equal(new[] { 0m, 0m, b }, t.Table.Rows.Cast<DataRow>().Select(r => (decimal)r["MeterialId"]));

            // Layer 1 keeps only the top row; Layer 2 without meterials drops row 3.
            t.Layer = 1;
            s = t.Bind();
            AssertCells(s, "1,5=40.0000");
            Assert.DoesNotContain("Cell(2,", s);

            t.Layer = 2;
            t.IsHaveMeterial = false;
            Assert.DoesNotContain("Cell(3,", t.Bind());
        }

        [Fact]
        public void T1_BalanceAtTheEndDate_ProjectAndStockFilters_AndNoData()
        {
            StatData();
            Receipt(d1, 0, R, a, 0, 8, 7).ExecRK();   // 领用后 6@2 再入 8@7，均价 68/14 除不尽：库存与日志金额须一致
            // Ending five days after R leaves out the issue and transfer dated I, so a shows 10 +
            // 8 = 18 units, b keeps 5, and Table is expected to be empty.
            T1 t = new T1 { BeginDate = R, EndDate = R.AddDays(5), MeterialTypeCode = code, BeginRow = 1, IsHaveMeterial = true };
            AssertCells(t.Bind(), "3,6=18.0000", "3,9=", "4,6=5.0000", "4,12=");
            Assert.Empty(t.Table.Rows);

            t.EndDate = Today;
            // Under the project filter only d2 is counted, which holds the 2 units of b
            // transferred in.
            t.ProjectID = project.ToString();
            string s = t.Bind();
            AssertCells(s, "3,1=      物资" + b, "3,3=", "3,6=2.0000", "3,18=2.0000");
            Assert.DoesNotContain("Cell(4,", s);

            t.ProjectID = null;
            // Restricted to d1, b shows 3 = 5 − 2 transferred out.
            t.Stock = d1;
            AssertCells(t.Bind(), "4,6=3.0000", "4,12=2.0000", "4,18=");

            // A range before any bill yields "" and leaves Table null.
            t = new T1 { BeginDate = R.AddDays(-9), EndDate = R.AddDays(-1), MeterialTypeCode = code };
            Assert.Equal("", t.Bind());
            Assert.Null(t.Table);
        }
    }
}
