/*
 * Runs the Stock_Stat stored procedure for a date range and filters, then turns each returned
 * stock row into lines of client script that fill a grid named Grid1, one grid row per shown
 * material. A caller sets T1's properties first and then calls Bind, which reads them, rebuilds
 * the Table property and returns the script text. While emitting rows, Bind records in Table every
 * row whose money figures do not balance. Three helpers shape values: space indents names by
 * layer, ToSqlNumber renders the project id as a SQL number or null, and Change blanks zero
 * figures.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace JALSALIA.MeterialManage.Web.Stat
{
    public class T1
    {
        #region 扩展属性
        /// <summary>
        /// Per-material record holding quantity, unit price and money for incoming, outgoing,
        /// exchange in, exchange out, use and balance, plus code, name, unit, an IsType flag and
        /// the material's layer.
        /// </summary>
        public class col
        {
            public decimal MeterialID { get; set; } //材料ID
            public decimal InputNum { get; set; }     //进账数量
            public decimal InputPrice { get; set; } //进账单价
            public decimal InputMoney { get; set; }   //进账金额
            public decimal ExitNum { get; set; }     //出账数量
            public decimal ExitPrice { get; set; } //出账单价
            public decimal ExitMoney { get; set; }   //出账金额
            public decimal ChangeInputNum { get; set; }     //换入数量
            public decimal ChangeInputPrice { get; set; } //换入单价
            public decimal ChangeInputMoney { get; set; }   //换入金额
            public decimal ChangeOutputNum { get; set; }     //换出数量
            public decimal ChangeOutputPrice { get; set; } //换出单价
            public decimal ChangeOutputMoney { get; set; }   //换出金额
            public decimal UseNum { get; set; }     //领用数量
            public decimal UsePrice { get; set; } //领用单价
            public decimal UseMoney { get; set; }   //领用金额
            public decimal StoreNum { get; set; }     //结存数量
            public decimal StorePrice { get; set; } //结存单价
            public decimal StoreMoney { get; set; }   //结存金额
            public string Code { get; set; }   //材料编码
            public string Name { get; set; }   //材料名称
            public string Unit { get; set; } //材料单位
            public bool IsType { get; set; }   //判断是那一种材料，是主体材料还是改变材料
            public int layer { get; set; }  //材料所属的层级

        }
        #endregion
        #region 属性
        //开始日期
        DateTime bg;
        public DateTime BeginDate
        {
            get { return bg; }
            set { bg = value; }
        }

        //结束日期
        DateTime ed;
        public DateTime EndDate
        {
            get { return ed; }
            set { ed = value; }
        }

        //期初库存
        decimal sc;
        /// <summary>
        /// Passed as the third procedure argument, formatted with the invariant culture.
        /// </summary>
        public decimal Stock
        {
            get { return sc; }
            set { sc = value; }
        }

        //是否折料,只有材料表才有折料。T的没有折料
        bool zl;
        public bool IsZL
        {
            get { return zl; }
            set { zl = value; }
        }

        //开始行数
        int be;
        /// <summary>
        /// Grid row index given to the first emitted row; Bind counts up from it without changing
        /// this property.
        /// </summary>
        public int BeginRow
        {
            get { return be; }
            set { be = value; }
        }

        //判断是否出现材料行
        bool iscl;
        /// <summary>
        /// When false, Bind leaves out every source row whose IsType is 0.
        /// </summary>
        public bool IsHaveMeterial
        {
            get { return iscl; }
            set { iscl = value; }
        }

        //材料类型编码
        string mc;
        /// <summary>
        /// Sent as a quoted string argument; null is sent as an empty string.
        /// </summary>
        public string MeterialTypeCode
        {
            get { return mc; }
            set { mc = value; }
        }

        //项目ID
        string pr;
        /// <summary>
        /// Sent through ToSqlNumber, so text that is not a number reaches the procedure as SQL
        /// null.
        /// </summary>
        public string ProjectID
        {
            get { return pr; }
            set { pr = value; }
        }

        //层级
        int layer;
        /// <summary>
        /// Deepest layer Bind shows, and also the last procedure argument; Bind replaces zero or
        /// negative values with 2.
        /// </summary>
        public int Layer
        {
            get { return layer; }
            set { layer = value; }
        }

        //返回缩进空格
        private string space(int i)
        {
            string temp = "";
            // Adds three spaces i - 1 times, so space(3) gives six spaces and any i of 1 or less
            // gives an empty string.
            for (int j = 1; j < i; j++)
            {
                temp += "   " ;
            }
            return temp;
        }

        //查询解构
        DataTable table;
        /// <summary>
        /// Filled by Bind with the rows whose money does not balance; it is only replaced when the
        /// procedure returns at least one row.
        /// </summary>
        public DataTable Table
        {
            get { return table; }
            set { table = value; }
        }
        #endregion
        //绑定
        public string Bind()
        {
            string str = "";
            // Runs before the command is built, so the default of 2 is both sent to the procedure
            // and used to filter rows.
            if (this.Layer <= 0)
            {
                Layer = 2;
            }
            // Dates go out as yyyyMMdd and the stock figure in invariant form. Single quotes in
            // the type code are doubled so the value stays within its quoted literal. The project
            // id goes out unquoted through ToSqlNumber, and Layer as a plain integer.
            string tstr = "exec Stock_Stat '" + BeginDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "','" + EndDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'," + Stock.ToString(CultureInfo.InvariantCulture) + ",'" + (MeterialTypeCode ?? "").Replace("'", "''") + "'," + ToSqlNumber(ProjectID) + "," + Layer;
            // This local shadows the field of the same name, so inside Bind the bare name is each
            // row's layer and Layer is the configured limit.
            int layer = 1;
            bool showRow = false;    //判断是否出现材料行
            // Current grid row; it advances only when a row is actually emitted.
            int r = this.BeginRow;
            decimal inputmoney, outputmoney;
            decimal storemoney;
            // If the result is null or has no rows, the block below is skipped and Bind returns an
            // empty string with Table left as it was.
            DataSet ds = Comm.DBHelper.ReadData(Comm.DBHelper.CreateDataConnection(Comm.Config.JALSALIAApplicationConnectString), tstr);

            #region 判断是否出现材料行
            //判断是否出现材料行
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Table is rebuilt on every call that has data, holding id, name and the three
                // money figures used in the balance check.
                Table = new DataTable();
                DataColumn column;
                column = new DataColumn();
                column.ColumnName = "MeterialId";
                column.DataType = System.Type.GetType("System.Decimal");
                column.DefaultValue = 0;
                Table.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "MeterialName";
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = 0;
                Table.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "InputMoney";
                column.DataType = System.Type.GetType("System.Decimal");
                column.DefaultValue = 0;
                Table.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "StoreMoney";
                column.DataType = System.Type.GetType("System.Decimal");
                column.DefaultValue = 0;
                Table.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "OutputMoney";
                column.DataType = System.Type.GetType("System.Decimal");
                column.DefaultValue = 0;
                Table.Columns.Add(column);

                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    showRow = false;
                    // int.Parse throws if the column is DBNull or not an integer; 1 marks a type
                    // row and 0 a material row.
                    int isType = int.Parse(dr["IsType"].ToString());
                    if (isType == 0)
                    {
                        if (IsHaveMeterial)
                        {
                            showRow = true;
                        }
                    }
                    else
                    {
                        showRow = true;
                    }
                    if (showRow)
                    {
                        layer = int.Parse(dr["layer"].ToString());
                        // Rows deeper than Layer are skipped before AddItem, so r does not advance
                        // and the next shown row takes that grid position.
                        if (layer > Layer)
                        {
                            continue;
                        }
                        // Appends a blank grid row first; the Cell lines below then fill it at
                        // index r.
                        str += "Grid1.AddItem(\"\")\n";
                        // Type rows are indented by their layer and material rows by one extra
                        // level: at layer 2 a type row gets three spaces and a material row six.
                        if (isType == 1)
                        {
                            // JavaScriptStringEncode lets the name sit inside the double-quoted
                            // script literal even when it holds quotes or line breaks.
                            str += "Grid1.Cell(" + r.ToString() + ",1).Text=\"" + space(layer) + HttpUtility.JavaScriptStringEncode(dr["r_MeterialName"].ToString()) + "\"\n";
                        }
                        else
                        {
                            str += "Grid1.Cell(" + r.ToString() + ",1).Text=\"" + space(layer + 1) + HttpUtility.JavaScriptStringEncode(dr["r_MeterialName"].ToString()) + "\"\n";
                        }
                        str += "Grid1.Cell(" + r.ToString() + ",2).Text=\"" + HttpUtility.JavaScriptStringEncode(dr["R_Unit"].ToString()) + "\"\n";
                        inputmoney = decimal.Parse(dr["InputMoney"].ToString());
                        storemoney = decimal.Parse(dr["StoreMoney"].ToString());
                        outputmoney = decimal.Parse(dr["OutputMoney"].ToString());
                        // With input 100 and balance 30, an output of 70 balances and nothing is
                        // recorded, while an output of 60 adds the row to Table.
                        if ((inputmoney - storemoney) != outputmoney)
                        {
                            DataRow ldr = Table.NewRow();
                            ldr["MeterialId"] = decimal.Parse(dr["MeterialID"].ToString());
                            ldr["MeterialName"] = dr["R_MeterialName"].ToString();
                            ldr["InputMoney"] = inputmoney;
                            ldr["StoreMoney"] = storemoney;
                            ldr["OutputMoney"] = outputmoney;
                            Table.Rows.Add(ldr);
                        }
                        #region 进账
                        decimal InputNum;
                        decimal InputMoney;
                        decimal InputPrice;
                        InputNum = decimal.Parse(dr["InputNum"].ToString());
                        InputMoney = decimal.Parse(dr["InputMoney"].ToString());
                        InputPrice = 0;
                        // Unit price is money divided by quantity, left at 0 when quantity is 0;
                        // 150 over 10 gives 15.0000 in the grid.
                        if (InputNum != 0)
                        {
                            InputPrice = InputMoney / InputNum;
                        }

                        // Quantity and price cells are written only below layer 1; layer-1 rows
                        // show money alone in column 5.
                        if (layer > 1)
                        {
                            str += "Grid1.Cell(" + r.ToString() + ",3).Text=\"" + Change(InputNum.ToString("F4")) + "\"\n";
                            str += "Grid1.Cell(" + r.ToString() + ",4).Text=\"" + Change(InputPrice.ToString("F4")) + "\"\n";
                        }
                        str += "Grid1.Cell(" + r.ToString() + ",5).Text=\"" + Change(InputMoney.ToString("F4")) + "\"\n";
                        #endregion
                        #region 结存

                        decimal StoreNum;
                        decimal StoreMoney;
                        decimal StorePrice;
                        StoreNum = decimal.Parse(dr["StoreNum"].ToString());
                        StoreMoney = decimal.Parse(dr["StoreMoney"].ToString());
                        StorePrice = 0;

                        // Same rule for the balance block, columns 6 to 8.
                        if (StoreNum != 0)
                        {
                            StorePrice = StoreMoney / StoreNum;
                        }
                        else
                        {
                            StorePrice = 0;
                        }
                        if (layer > 1)
                        {
                            str += "Grid1.Cell(" + r.ToString() + ",6).Text=\"" + Change(StoreNum.ToString("F4")) + "\"\n";
                            str += "Grid1.Cell(" + r.ToString() + ",7).Text=\"" + Change(StorePrice.ToString("F4")) + "\"\n";

                        }
                        str += "Grid1.Cell(" + r.ToString() + ",8).Text=\"" + Change(StoreMoney.ToString("F4")) + "\"\n";
                        #endregion
                        #region  声请
                        decimal ExitNum;
                        decimal ExitMoney;
                        decimal ExitPrice;
                        // Columns 9 to 11 come from the OutputNum and OutputMoney fields, the same
                        // OutputMoney used in the balance check.
                        ExitNum = decimal.Parse(dr["OutputNum"].ToString());
                        ExitMoney = decimal.Parse(dr["OutputMoney"].ToString());
                        ExitPrice = 0;
                        if (ExitNum != 0)
                        {
                            ExitPrice = ExitMoney / ExitNum;
                        }
                        if (layer > 1)
                        {

                            str += "Grid1.Cell(" + r.ToString() + ",9).Text=\"" + Change(ExitNum.ToString("F4")) + "\"\n";
                            str += "Grid1.Cell(" + r.ToString() + ",10).Text=\"" + Change(ExitPrice.ToString("F4")) + "\"\n";
                        }
                        str += "Grid1.Cell(" + r.ToString() + ",11).Text=\"" + Change(ExitMoney.ToString("F4")) + "\"\n";
                        #endregion

                        #region 调剂
                        decimal ExchangeOutputNum;
                        decimal ExchangeOutputMoney;
                        decimal ExchangeOutputPrice;
                        // Columns 12 to 14 come from the exchange-out fields.
                        ExchangeOutputNum = decimal.Parse(dr["ExchangeOutputNum"].ToString());
                        ExchangeOutputMoney = decimal.Parse(dr["ExchangeOutputMoney"].ToString());
                        ExchangeOutputPrice = 0;
                        if (ExchangeOutputNum != 0)
                        {
                            ExchangeOutputPrice = ExchangeOutputMoney / ExchangeOutputNum;
                        }
                        if (layer > 1)
                        {
                            str += "Grid1.Cell(" + r.ToString() + ",12).Text=\"" + Change(ExchangeOutputNum.ToString("F4")) + "\"\n";
                            str += "Grid1.Cell(" + r.ToString() + ",13).Text=\"" + Change(ExchangeOutputPrice.ToString("F4")) + "\"\n";
                        }
                        str += "Grid1.Cell(" + r.ToString() + ",14).Text=\"" + Change(ExchangeOutputMoney.ToString("F4")) + "\"\n";

                        #endregion

                        #region 领用 
                        // The Exit locals are reused here for the ExitNum and ExitMoney fields,
                        // which fill columns 15 to 17.
                        ExitNum = decimal.Parse(dr["ExitNum"].ToString());
                        ExitMoney = decimal.Parse(dr["ExitMoney"].ToString());
                        ExitPrice = 0;
                        if (ExitNum != 0)
                        {
                            ExitPrice = ExitMoney / ExitNum;
                        }
                        if (layer > 1)
                        {

                            str += "Grid1.Cell(" + r.ToString() + ",15).Text=\"" + Change(ExitNum.ToString("F4")) + "\"\n";
                            str += "Grid1.Cell(" + r.ToString() + ",16).Text=\"" + Change(ExitPrice.ToString("F4")) + "\"\n";
                        }
                        str += "Grid1.Cell(" + r.ToString() + ",17).Text=\"" + Change(ExitMoney.ToString("F4")) + "\"\n";
                        #endregion
                        #region 换入
                        decimal ChangeInputNum;
                        decimal ChangeInputMoney;
                        decimal ChangeInputPrice;
                        // Columns 18 to 20 read quantity from ExchaneInputNum and money from
                        // ExchangeInputMoney.
                        ChangeInputNum = decimal.Parse(dr["ExchaneInputNum"].ToString());
                        ChangeInputMoney = decimal.Parse(dr["ExchangeInputMoney"].ToString());
                        ChangeInputPrice = 0;
                        if (ChangeInputNum != 0)
                        {
                            ChangeInputPrice = ChangeInputMoney / ChangeInputNum;
                        }
                        if (layer > 1)
                        {
                            str += "Grid1.Cell(" + r.ToString() + ",18).Text=\"" + Change(ChangeInputNum.ToString("F4")) + "\"\n";
                            str += "Grid1.Cell(" + r.ToString() + ",19).Text=\"" + Change(ChangeInputPrice.ToString("F4")) + "\"\n";
                        }
                        str += "Grid1.Cell(" + r.ToString() + ",20).Text=\"" + Change(ChangeInputMoney.ToString("F4")) + "\"\n";

                        #endregion


                        #region 颜色
                        // Only type rows at layers 1 to 3 get a background colour across all 20
                        // columns; material rows and deeper layers keep the default.
                        if (isType == 1)
                        {
                            if (layer == 1)
                            {
                                // ToOle gives the colour as an OLE integer, which is written as
                                // unsigned text inside quotes.
                                str += "Grid1.Range(" + r.ToString() + ",1," + r.ToString() + ",20).BackColor=\"" + System.Convert.ToUInt32(System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Lavender)) + "\"\n";
                            }
                            if (layer == 2)
                            {
                                str += "Grid1.Range(" + r.ToString() + ",1," + r.ToString() + ",20).BackColor=\"" + System.Convert.ToUInt32(System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightYellow)) + "\"\n";
                            }
                            if (layer == 3)
                            {
                                str += "Grid1.Range(" + r.ToString() + ",1," + r.ToString() + ",20).BackColor=\"" + System.Convert.ToUInt32(System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightGreen)) + "\"\n";
                            }
                        }
                        #endregion
                        r++;
                    }
                }
            }
            #endregion

            return str;
        }

        //数值参数，无法识别时传 null
        private static string ToSqlNumber(string x)
        {
            decimal value;
            // Parses with the invariant culture and float style, so "12" stays 12, "1.5e2" becomes
            // 150, and null, empty or non-numeric input becomes the word null.
            if (decimal.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
            return "null";
        }

        /// <summary>
        /// Hides zero figures: a formatted "0.0000" comes back as an empty string, so that cell
        /// stays blank.
        /// </summary>
        private string Change(string x)
        {
            if (string.IsNullOrEmpty(x))
            {
                return "";
            }
            else
            {
                // decimal.Parse uses the current culture, the same culture the F4 formatting used,
                // so the text parses back to its value.
                if (decimal.Parse(x) == 0)
                {
                    return "";
                }
                else
                {
                    return x;
                }
            }
        }
    }
}
