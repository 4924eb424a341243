/*
 * Exercises the stock bill classes against the application database: receipts, transfers,
 * deletions through red bills, and the stock ledger. Helpers insert master rows with plain SQL and
 * create each bill through the Stock_ OP classes in a fixed order: add the bill, build its code
 * from GetSn, edit it, then add its details. Each test creates its own depots and meterials from a
 * shared counter, so it reads back only its own Stock_Store and Stock_Store_Log rows. AssertStock
 * and Log use Single, so a duplicate row for a depot and meterial, or for one bill line, fails the
 * test as surely as a missing one.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using JALSALIA.Comm;
using JALSALIA.MeterialManage;
using JALSALIA.MeterialManage.Base;
using Xunit;

namespace Enterprise.Tests
{
    public class StockTests
    {
        /// <summary>
        /// A random start keeps this run's ids away from rows left by earlier runs against the same
        /// database.
        /// </summary>
        static int seq = new Random().Next(1000000, 2000000000);

        static int NewId() { return Interlocked.Increment(ref seq); }

        /// <summary>
        /// Each call opens its own connection from the configured connection string.
        /// </summary>
        static void Sql(string sql) { DBHelper.ExecCommand(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), sql); }

        /// <summary>
        /// Only the first table of the result is returned.
        /// </summary>
        static DataTable Rows(string sql) { return DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), sql).Tables[0]; }

        /// <summary>
        /// One id keys a physical depot, a manager, a provider and a logic depot, so a single int
        /// later serves as depot, MemberID and ProviderID, and names such as "仓库" + id can be
        /// expected.
        /// </summary>
        static int Depot()
        {
            int id = NewId();
            Sql("insert into Stock_PhysicsDepot (PDID, Name) values (" + id + ", '物理库" + id + "')");
            Sql("insert into Stock_Manager (ManagerID, Name) values (" + id + ", '管理员" + id + "')");
            Sql("insert into Stock_Provider (ProviderID, Code, Name) values (" + id + ", 'P" + id + "', '供应商" + id + "')");
            Sql("insert into Stock_LogicDepot (LogicDepotID, Name, PDID, MasterManagerID) values (" + id + ", '仓库" + id + "', " + id + ", " + id + ")");
            return id;
        }

        /// <summary>
        /// The meterial and its only breed share the id, which is why Receipt passes the meterial
        /// id as the breed id; IsTurnOverMeterial is 1, read back later as R_IsTurnOverMeterial.
        /// </summary>
        static int Meterial()
        {
            int id = NewId();
            Sql("insert into Stock_Meterial (MeterialID, Code, Name, Unit, IsTurnOverMeterial) values (" + id + ", 'M" + id + "', '物资" + id + "', '吨', 1)");
            Sql("insert into Stock_MeterialBreed (MeterialBreedID, MeterialID, Name) values (" + id + ", " + id + ", '品牌" + id + "')");
            return id;
        }

        static void Store(int depot, int meterial, decimal num, decimal price)
        {
            // Writes a starting balance directly, with money = number × price, e.g. 10 × 2 = 20.
            Stock_StoreOP.Add(new Stock_Store { StockDepotID = depot, MeterialID = meterial, StockNum = num, StockPrice = price, StockMoney = num * price });
        }

        static void AssertStock(int depot, int meterial, decimal num, decimal price, decimal money)
        {
            // Single requires exactly one stock row per depot and meterial after any operation.
            Stock_Store s = new Stock_StoreOP().GetData(" StockDepotID=" + depot + " and MeterialID=" + meterial).Single();
            Assert.Equal(new[] { num, price, money }, new[] { s.StockNum, s.StockPrice, s.StockMoney });
        }

        /// <summary>入库单：明细为 物资, 数量, 单价 …</summary>
        static Stock_Input Receipt(int depot, int mode, params decimal[] lines)
        {
            // MemberID and ProviderID reuse the depot id because Depot created a manager and a
            // provider with it; the tests use mode 4 for a plain receipt and mode 1 for one
            // expected to produce an issue bill.
            Stock_Input bill = new Stock_Input { InputDate = DateTime.Now, LogicDepotID = depot, InputMode = mode, MemberID = depot, ProviderID = depot };
            Stock_InputOP.Add(bill);
            bill.Code = Code.InputCode((int)bill.GetSn());
            Stock_InputOP.Edit(bill);
            // lines.Length must be a multiple of three; the meterial id doubles as the breed id.
            for (int i = 0; i < lines.Length; i += 3)
                Stock_InputDetailOP.Add(new Stock_InputDetail { InputID = bill.InputID, MeterialID = lines[i], MeterialBreedID = lines[i], Num = lines[i + 1], Price = lines[i + 2], Money = lines[i + 1] * lines[i + 2] });
            return bill;
        }

        /// <summary>调拨单：明细为 物资, 数量 …</summary>
        static Stock_Exchange Exchange(int from, int to, params decimal[] lines)
        {
            Stock_Exchange bill = new Stock_Exchange { OutputStockID = from, InputStockID = to, OutputDate = DateTime.Now, InputDate = DateTime.Now };
            Stock_ExchangeOP.Add(bill);
            bill.Code = Code.ExchangeCode((int)bill.GetSn());
            Stock_ExchangeOP.Edit(bill);
            // Both depots and dates are copied from the bill; RealNum is not set here, and the
            // tests read it back after ExecExchangeOut.
            for (int i = 0; i < lines.Length; i += 2)
                Stock_ExchageDetailOP.Add(new Stock_ExchageDetail { ExchangeID = bill.ExchangID, MeterialID = lines[i], ExchangeNum = lines[i + 1], InputStockID = to, OutPutStockID = from, OutPutDate = DateTime.Now, InputDate = DateTime.Now });
            return bill;
        }

        static Stock_Store_Log Log(string billID)
        {
            // Ledger rows are keyed by BillID text of the form kind-bill-item, e.g. "Input-" +
            // InputID + "-" + ItemID, with exactly one row per detail.
            return new Stock_Store_LogOP().GetData(" BillID='" + billID + "'").Single();
        }

        [Fact]
        public void ExecRK_AveragesExistingStock_AddsNewRows_LogsAndOnlyOnce()
        {
            int d = Depot(), a = Meterial(), b = Meterial();
            // The existing 10@2 plus the received 10@4 gives 20 units worth 60, an average of 3; b
            // has no stock row yet, so a new one at 5@3 = 15 is expected.
            Store(d, a, 10, 2);
            Stock_Input bill = Receipt(d, 4, a, 10, 4, b, 5, 3);
            // A new bill is expected to report IsLock as true already.
            Assert.True(bill.IsLock());
            bill.UpInputMoney();
            bill.ExecRK();
            // The second ExecRK must change nothing: stock stays at 20 units, not 30.
            bill.ExecRK();

            AssertStock(d, a, 20, 3, 60);
            AssertStock(d, b, 5, 3, 15);
            Stock_Input saved = Stock_InputOP.OpenOne(bill.InputID);
            // InputMoney 55 is 10×4 + 5×3 from UpInputMoney, state 1 marks the bill booked, and
            // the R_ names come from the depot's related rows.
            Assert.Equal(new object[] { 1, 55m, "仓库" + d, "物理库" + d, "管理员" + d, "供应商" + d }, new object[] { saved.State, saved.InputMoney, saved.R_LogicDepotName, saved.R_PhyDepotName, saved.R_ManagerName, saved.R_ProviderName });
            Stock_InputDetail[] items = new Stock_InputDetailOP().GetData(" InputID=" + bill.InputID + " order by ItemID").ToArray();
            Assert.Equal(new object[] { (decimal)d, "仓库" + d, "品牌" + a, 1, bill.InputDate.Date }, new object[] { items[0].R_LogicDepotID, items[0].R_LogincDepotName, items[0].R_BreedName, items[0].R_IsTurnOverMeterial, items[0].InputDate.Date });
            // The redundant r_ columns on the detail are expected to be filled, so exactly one
            // detail matches meterial code, depot and provider.
            Assert.Single(new Stock_InputDetailOP().GetData(" r_meterialcode='M" + a + "' and r_logicdepotid=" + d + " and r_providerid=" + d));

            Stock_Store_Log la = Log("Input-" + bill.InputID + "-" + items[0].ItemID), lb = Log("Input-" + bill.InputID + "-" + items[1].ItemID);
            // a's ledger row goes from 10@2 = 20 to 20@3 = 60; b's starts at zero and ends at 5@3
            // = 15.
            Assert.Equal(new[] { 2m, 10, 20, 3, 20, 60, 0, 0, 0, 3, 5, 15 }, new[] { la.OriginalStockPrice, la.OriginalStockNum, la.OriginalStockMoney, la.StockPrice, la.StockNum, la.StockMoney, lb.OriginalStockPrice, lb.OriginalStockNum, lb.OriginalStockMoney, lb.StockPrice, lb.StockNum, lb.StockMoney });
            Assert.Equal(new object[] { "物资" + a, "M" + a, "吨", "仓库" + d, "物理库" + d }, new object[] { la.R_MeterialName, la.R_MeterialCode, la.R_Unit, la.R_LogincDepotName, la.R_PhyDepotName });

            // Afterwards the details carry the bill code in R_Code.
            bill.UpdateRedundanceDataToTable();
            Assert.Equal(bill.Code, new Stock_InputDetailOP().GetData(" InputID=" + bill.InputID).First().R_Code);
        }

        [Fact]
        public void ExecRK_PurchaseReceipt_IssuesItOutAgainAtTheNewAverage()
        {
            int d = Depot(), a = Meterial(), project = NewId();
            // Linking the depot to a project makes the mode 1 receipt also produce an issue for
            // that project.
            Sql("insert into Stock_ProjectDepot (ProjectID, LogincDepotID) values (" + project + ", " + d + ")");
            Store(d, a, 10, 2);
            Receipt(d, 1, a, 10, 4).ExecRK();

            // 10@4 received onto 10@2 averages to 3; the issue then takes 10 at 3 = 30, leaving
            // 10@3 = 30.
            AssertStock(d, a, 10, 3, 30);
            // The issue is found by depot because the receipt does not expose its id; state 1
            // shows it is already booked.
            Stock_Output output = Stock_OutputOP.OpenOne((int)Rows("select OutputID from Stock_Output where StockDepotID=" + d).Rows[0][0]);
            Assert.Equal(new object[] { 1, (decimal)project, 30m }, new object[] { output.State, output.ProjectID, output.OutputMoney });
            Assert.Equal(Code.OutPutCode((int)output.GetSn()), output.Code);
            DataRow item = Rows("select * from Stock_OutDetail where OutPutID=" + output.OutputID).Rows[0];
            Assert.Equal(new[] { 10m, 3, 30 }, new[] { (decimal)item["RealNum"], (decimal)item["Price"], (decimal)item["Money"] });

            // Running ExecCK again on the booked issue leaves stock unchanged.
            output.ExecCK();
            AssertStock(d, a, 10, 3, 30);
        }

        [Fact]
        public void DeleteRk_ExecutesARedBill_AndLeavesANewCopyWithTheNextCode()
        {
            int d = Depot(), a = Meterial();
            Stock_Input bill = Receipt(d, 4, a, 10, 4);
            bill.UpInputMoney();
            bill.ExecRK();
            // FactoryID is set on the detail to check that both the red bill and the new copy
            // inherit it.
            Sql("update Stock_InputDetail set FactoryID=" + d + " where InputID=" + bill.InputID);
            Stock_Input next = Receipt(d, 4, a, 1, 4);   // 同月之后的入库单已有编号
            // DeleteRk writes and books a red bill with negative number and money, and creates an
            // unbooked copy under a new code.
            bill.DeleteRk();

            // Stock falls back to 0 units and 0 money but keeps the last price, 4.
            AssertStock(d, a, 0, 4, 0);
            // The red bill and the copy are the first two receipts of this depot after next, in id
            // order.
            DataTable later = Rows("select InputID from Stock_Input where InputID>" + next.InputID + " and LogicDepotID=" + d + " order by InputID");
            Stock_Input red = Stock_InputOP.OpenOne((int)later.Rows[0][0]), copy = Stock_InputOP.OpenOne((int)later.Rows[1][0]);
            // The red bill's code is the bill's code plus "R", it is booked, it points back
            // through OldInputID, and its money is −40 = −10 × 4.
            Assert.Equal(new object[] { bill.Code + "R", 1, bill.InputID, -40m }, new object[] { red.Code, red.State, red.OldInputID, red.InputMoney });
            // The serial is the text after the prefix and four more characters; the copy takes the
            // serial after next's, not after the deleted bill's.
            int sn = int.Parse(next.Code.Substring(Config.Stock_InputPreCode.Length + 4));
            Assert.Equal(new object[] { Code.InputCode(sn + 1), 0, 40m }, new object[] { copy.Code, copy.State, copy.InputMoney });
            Stock_InputDetail redItem = new Stock_InputDetailOP().GetData(" InputID=" + red.InputID).Single(), copyItem = new Stock_InputDetailOP().GetData(" InputID=" + copy.InputID).Single();
            Assert.Equal(new object[] { -10m, (decimal)d, (decimal)d, copy.Code }, new object[] { redItem.Num, redItem.FactoryID, copyItem.FactoryID, copyItem.R_Code });
            // The deleted bill is expected to point to itself through OldInputID.
            Assert.Equal(bill.InputID, Stock_InputOP.OpenOne(bill.InputID).OldInputID);
        }

        [Fact]
        public void Exchange_TestsStock_TransfersOutAndIn_IntoExistingAndNewRows()
        {
            int o = Depot(), i = Depot(), a = Meterial(), b = Meterial(), none = Meterial();
            Store(o, a, 10, 2); Store(o, b, 4, 5); Store(i, a, 2, 5);
            // 11 exceeds the 10 units in stock, and a meterial without a stock row fails as well.
            Assert.False(Exchange(o, i, a, 11).TestExchangeOut());
            Assert.False(Exchange(o, i, none, 1).TestExchangeOut());
            Stock_Exchange bill = Exchange(o, i, a, 6, b, 4);
            Assert.True(bill.IsLock());
            Assert.True(bill.TestExchangeOut());

            // In before out must change nothing: the state stays 0.
            bill.ExecExchangeIn();
            Assert.Equal(0, Stock_ExchangeOP.OpenOne(bill.ExchangID).State);
            Assert.Equal(Stock_Exchange.CkInfo.调拨出库成功.ToString(), bill.ExecExchangeOut());
            // A second out returns empty text and must not draw stock again.
            Assert.Equal("", bill.ExecExchangeOut());
            // Out leaves 10 − 6 = 4 of a at 2 and 0 of b, which keeps its price 5.
            AssertStock(o, a, 4, 2, 8);
            AssertStock(o, b, 0, 5, 0);
            bill.ExecExchangeIn();
            // In merges into i's existing 2@5 = 10: adding 6@2 = 12 gives 8 units worth 22, an
            // average of 2.75; b gets a new row at 4@5.
            AssertStock(i, a, 8, 2.75m, 22);
            AssertStock(i, b, 4, 5, 20);

            Stock_Exchange saved = Stock_ExchangeOP.OpenOne(bill.ExchangID);
            // State 2 follows both steps; OutMoney 32 = 12 + 20 at out prices, InputMoney 36.5 =
            // 6×2.75 + 20, at the receiving depot's new average.
            Assert.Equal(new object[] { 2, 32m, 36.5m, "仓库" + o, "仓库" + i, "物理库" + i, "管理员" + o }, new object[] { saved.State, saved.OutMoney, saved.InputMoney, saved.R_OutLogicDepotName, saved.R_InLogicDepotName, saved.R_InPhyDepotName, saved.R_OutMasterManagerName });
            Stock_ExchageDetail da = new Stock_ExchageDetailOP().GetData(" ExchangeID=" + bill.ExchangID + " and MeterialID=" + a).Single();
            Assert.Equal(new object[] { 6m, 2m, 12m, 2.75m, 16.5m, "物资" + a }, new object[] { da.RealNum, da.OutPrice, da.OutMoney, da.InputPrice, da.InputMoney, da.R_MeterialName });
            // The in-step ledger row for a carries that new average, 2.75.
            Assert.Equal(2.75m, Log("Exchange_In-" + bill.ExchangID + "-" + da.ItemID).StockPrice);

            bill.UpdateRedundanceDataToTable();
            Assert.Equal(1, Rows("select count(*) from Stock_ExchageDetail where R_Code='" + bill.Code + "' and MeterialID=" + a).Rows[0][0]);
        }

        [Fact]
        public void ExecExchangeOut_ReportsMissingAndShortStock()
        {
            int o = Depot(), i = Depot(), a = Meterial(), none = Meterial();
            Store(o, a, 3, 2);
            // 5 of a against 3 in stock, plus one meterial with no stock row at all.
            Stock_Exchange bill = Exchange(o, i, a, 5, none, 1);
            string ret = bill.ExecExchangeOut();
            // Both messages are expected together in the returned text, the missing one followed
            // by the meterial name in 【】.
            Assert.Contains(Stock_Exchange.CkInfo.库存物资已调拨出库但库存数量不足.ToString(), ret);
            Assert.Contains(Stock_Exchange.CkInfo.库存中没有需要调拨出库的物资 + "【物资" + none + "】", ret);
            // Nothing is drawn: a stays at 3@2, and the missing meterial's RealNum is 0.
            AssertStock(o, a, 3, 2, 6);
            Assert.Equal(0m, new Stock_ExchageDetailOP().GetData(" ExchangeID=" + bill.ExchangID + " and MeterialID=" + none).Single().RealNum);
        }

        [Fact]
        public void ExecDelete_ReversesABillTransferredIn_AndOneOnlyTransferredOut()
        {
            int o = Depot(), i = Depot(), a = Meterial(), b = Meterial();
            Store(o, a, 10, 2); Store(o, b, 4, 5); Store(i, a, 2, 5);
            Stock_Exchange bill = Exchange(o, i, a, 6, b, 4);
            bill.ExecExchangeOut();
            bill.ExecExchangeIn();
            Stock_Exchange next = Exchange(o, i, a, 1);   // 同月之后的调拨单已有编号
            // Deleting a bill that went out and in restores both depots: o back to 10@2 and 4@5, i
            // back to 2@5, with b at 0 units and price 5.
            bill.ExecDelete();

            AssertStock(o, a, 10, 2, 20);
            AssertStock(o, b, 4, 5, 20);
            AssertStock(i, a, 2, 5, 10);
            AssertStock(i, b, 0, 5, 0);
            DataTable later = Rows("select ExchangID from Stock_Exchange where ExchangID>" + next.ExchangID + " and OutputStockID=" + o + " order by ExchangID");
            Stock_Exchange red = Stock_ExchangeOP.OpenOne((int)later.Rows[0][0]), copy = Stock_ExchangeOP.OpenOne((int)later.Rows[1][0]);
            // The red bill is coded bill code + "R", has state 2 and points back through
            // OldExchangeID; the copy is unbooked and takes the serial after next's.
            Assert.Equal(new object[] { bill.Code + "R", 2, bill.ExchangID }, new object[] { red.Code, red.State, red.OldExchangeID });
            int sn = int.Parse(next.Code.Substring(Config.Stock_ExchangePreCode.Length + 4));
            Assert.Equal(new object[] { Code.ExchangeCode(sn + 1), 0 }, new object[] { copy.Code, copy.State });

            // A bill that only went out is reversed on the sending side alone; i keeps its 2@5.
            Stock_Exchange outOnly = Exchange(o, i, a, 4);
            outOnly.ExecExchangeOut();
            AssertStock(o, a, 6, 2, 12);
            outOnly.ExecDelete();
            AssertStock(o, a, 10, 2, 20);
            AssertStock(i, a, 2, 5, 10);
        }

        [Fact]
        public void StoreLogOP_AddsEditsReadsPagesAndRemovesLedgerRows()
        {
            int d = Depot(), a = Meterial();
            string bill = "Test-" + NewId();
            Stock_Store_Log one = new Stock_Store_Log { BillID = bill, StockDepotID = d, MeterialID = a, StockNum = 1 };
            // One row goes in through static Add and two through instance AddNew, all under one
            // BillID so reads can filter on it.
            Stock_Store_LogOP.Add(one);
            Stock_Store_LogOP op = new Stock_Store_LogOP();
            for (int n = 2; n <= 3; n++)
                op.AddNew(new Stock_Store_Log { BillID = bill, StockDepotID = d, MeterialID = a, StockNum = n });

            Stock_Store_Log opened = Stock_Store_LogOP.OpenOne(one.StoreLogID);
            // OpenOne also fills the R_ names from the meterial and the depot.
            Assert.Equal(new object[] { bill, 1m, "物资" + a, "仓库" + d }, new object[] { opened.BillID, opened.StockNum, opened.R_MeterialName, opened.R_LogincDepotName });
            opened.StockNum = 7;
            Stock_Store_LogOP.Edit(opened);
            Assert.Equal(7m, Stock_Store_LogOP.OpenOne(one.StoreLogID).StockNum);

            int total = 0;
            // Arguments 2 and 2 are expected to return only the row with StockNum 3, while total
            // reports all 3 matching rows.
            Assert.Equal(new[] { 3m }, op.GetData(" BillID='" + bill + "'", "", 2, 2, ref total).Select(l => l.StockNum));
            Assert.Equal(3, total);
            Assert.Equal(3, Stock_Store_LogOP.Open(" BillID='" + bill + "'").Tables[0].Rows.Count);

            // GetData also fills op.List, which UpdateAll writes back: the three loaded rows are
            // updated and the added one inserted, giving four rows with money 9.
            op.GetData(" BillID='" + bill + "'");
            op.List.ForEach(l => l.StockMoney = 9);
            op.List.Add(new Stock_Store_Log { BillID = bill, StockDepotID = d, MeterialID = a, StockNum = 4, StockMoney = 9 });
            op.UpdateAll();
            Assert.Equal(new[] { 9m, 9, 9, 9 }, op.GetData(" BillID='" + bill + "'").Select(l => l.StockMoney));

            // After Remove of one and Del of the new first list entry, one is gone and only 2 of
            // the 4 rows remain, so each call is expected to delete a row.
            op.Remove(op.List.First(l => l.StoreLogID == one.StoreLogID));
            Stock_Store_LogOP.Del(op.List[0]);
            Assert.Null(Stock_Store_LogOP.OpenOne(one.StoreLogID));
            Assert.Equal(2, op.GetData(" BillID='" + bill + "'").Count);
        }
    }
}
