/*
 * Holds an outbound bill, computes its monthly serial number, and performs the stock-out that
 * turns the bill's lines into stock deductions. Stock_OutputOP loads and saves bill rows with the
 * key first in GetParams, so Add can omit it. ExecCK re-reads the bill's State from the database;
 * while it is 0, it walks every line, deducts RealNum from the matching Stock_Store row, logs the
 * before and after stock, and prices the line. It then marks the bill 1 and has UpOutputMoney
 * total the lines into OutputMoney. GetSn and ExecCK each serialize callers on their own static
 * lock object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"出库单"数据实体对象</summary>
    public class Stock_Output
    {
        private decimal _OutputID;
        /// <summary>出库单ID</summary>
        public decimal OutputID { get { return _OutputID; } set { _OutputID = value; IsChange = true; } }

        private string _Code;
        /// <summary>出库单编号</summary>
        public string Code { get { return _Code; } set { _Code = value; IsChange = true; } }

        private decimal _AccountID;
        /// <summary>核算项目ID</summary>
        public decimal AccountID { get { return _AccountID; } set { _AccountID = value; IsChange = true; } }

        private decimal _ProjectID;
        /// <summary>项目ID</summary>
        public decimal ProjectID { get { return _ProjectID; } set { _ProjectID = value; IsChange = true; } }

        private decimal _StockDepotID;
        /// <summary>逻辑仓库ID</summary>
        public decimal StockDepotID { get { return _StockDepotID; } set { _StockDepotID = value; IsChange = true; } }

        private decimal _StockManagerID;
        /// <summary>仓库管理员ID</summary>
        public decimal StockManagerID { get { return _StockManagerID; } set { _StockManagerID = value; IsChange = true; } }

        private decimal _MeterialTypeID;
        /// <summary>物资类型ID</summary>
        public decimal MeterialTypeID { get { return _MeterialTypeID; } set { _MeterialTypeID = value; IsChange = true; } }

        /// <summary>
        /// The shown code reads and writes MeterialType and OutMode without interpreting their
        /// values.
        /// </summary>
        private int _MeterialType;
        /// <summary>物料类型 0直接物料 1燃料 2其他</summary>
        public int MeterialType { get { return _MeterialType; } set { _MeterialType = value; IsChange = true; } }

        private int _OutMode;
        /// <summary>出库方式</summary>
        public int OutMode { get { return _OutMode; } set { _OutMode = value; IsChange = true; } }

        /// <summary>
        /// ExecCK checks State against the database copy rather than this field, and sets it to 1
        /// once the lines are processed.
        /// </summary>
        private int _State;
        /// <summary>状态 0未出库 1已出库</summary>
        public int State { get { return _State; } set { _State = value; IsChange = true; } }

        /// <summary>
        /// GetSn takes the year and month from OutDate to choose which earlier bills share the
        /// serial sequence.
        /// </summary>
        private DateTime _OutDate;
        /// <summary>出库日期</summary>
        public DateTime OutDate { get { return _OutDate; } set { _OutDate = value; IsChange = true; } }

        private decimal _OutputMoney;
        /// <summary>出库金额</summary>
        public decimal OutputMoney { get { return _OutputMoney; } set { _OutputMoney = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }

        /// <summary>
        /// Shared by every instance, so within the process ExecCK handles one bill at a time,
        /// whichever object calls it.
        /// </summary>
        private static object thislock = new object();
        /// <summary>
        /// Separate from thislock, so GetSn calls do not wait behind a running ExecCK.
        /// </summary>
        private static object locktmpobject = new object();

        /// <summary>得到当前单据的序列号数据</summary>
        public decimal GetSn()
        {
            lock (locktmpobject)
            {
                decimal sn = 0;
                // Finds the newest earlier bill in the same year and month as OutDate, newest
                // meaning the largest OutputID below this one. OutDate and OutputID must therefore
                // be set before calling.
                string Sql = "Select top 1 Code from Stock_Output where year(OutDate)=" + OutDate.Year + " and month(OutDate)=" + OutDate.Month + " and OutputID<" + OutputID.ToString() + " order by OutputID desc ";
                DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), Sql);
                // With no earlier bill in the month, sn stays 0 and the method returns 1.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Skips the prefix length plus four characters and reads CkCodeSize characters
                    // as the serial. Example with a two-character prefix and CkCodeSize 3: the
                    // trimmed code AB1234007 yields 007, parsed as 7, so the method returns 8. A
                    // code that is too short makes Substring throw, and non-digit text makes
                    // decimal.Parse throw.
                    sn = decimal.Parse(ds.Tables[0].Rows[0][0].ToString().Trim().Substring(Config.Stock_OutputPreCode.Length + 4, Config.CkCodeSize));
                }
                return ++sn;
            }
        }

        /// <summary>按明细改变主表的金额</summary>
        public void UpOutputMoney()
        {
            // Totals Money over every line with this OutPutID; a bill with no lines gets 0.
            OutputMoney = new Stock_OutDetailOP().GetData(" OutPutID=" + OutputID.ToString()).Sum(a => a.Money);
            // Saves the whole bill, so every other field on this object is written as well.
            Stock_OutputOP.Edit(this);
        }

        /// <summary>执行出库：未出库的单据按明细扣减库存、记录库存日志，明细按库存单价计价，单据改为已出库</summary>
        public void ExecCK()
        {
            lock (thislock)
            {
                // State is read fresh from the database, so a bill already stocked out is skipped
                // even if this object still holds 0. If the row is missing, OpenOne returns null
                // and this dereference throws.
                if (Stock_OutputOP.OpenOne(OutputID).State == 0)
                {
                    Stock_StoreOP StoreOP = new Stock_StoreOP();
                    foreach (Stock_OutDetail item in new Stock_OutDetailOP().GetData(" OutPutID=" + OutputID.ToString()))
                    {
                        // Stock rows are matched by this bill's StockDepotID and the line's
                        // MeterialID; when several match, only the first is changed.
                        List<Stock_Store> StoreList = StoreOP.GetData(" StockDepotID=" + StockDepotID.ToString() + " and MeterialID=" + item.MeterialID.ToString());
                        if (StoreList.Count > 0)
                        {
                            Stock_Store store = StoreList[0];
                            Stock_Store_Log StoreLog = new Stock_Store_Log();
                            // BillID ties the log entry to this line as
                            // Output-<OutPutID>-<ItemID>.
                            Stock_Store_Copy.SetBillID(StoreLog, "Output-" + item.OutPutID + "-" + item.ItemID);
                            // CopyFrom must run before the store changes, so the log's Original*
                            // values hold the stock as it was before the deduction.
                            Stock_Store_Copy.CopyFrom(StoreLog, store);
                            // The price stays the same on outflow, and the money follows the
                            // quantity: 100 at 2.5 minus 30 gives 70 and 175. No lower bound is
                            // applied, so 10 minus 30 leaves -20 and -50.
                            store.StockNum = store.StockNum - item.RealNum;
                            store.StockMoney = store.StockNum * store.StockPrice;
                            Stock_Store_Copy.SetNew(StoreLog, store);
                            // The log is added before the store row is updated; each is a separate
                            // stored procedure call.
                            Stock_Store_LogOP.Add(StoreLog);
                            Stock_StoreOP.Edit(store);
                            // The line is priced at the store's unit price, which the deduction
                            // left unchanged.
                            item.Price = store.StockPrice;
                        }
                        else
                        {
                            // Without a stock row nothing is deducted, and the line is zeroed so
                            // that its Money becomes 0.
                            item.RealNum = 0;
                            item.Price = 0;
                        }
                        item.Money = item.RealNum * item.Price;
                        Stock_OutDetailOP.Edit(item);
                    }
                    // State is set and saved before the total is computed; UpOutputMoney then
                    // saves the bill again with the new OutputMoney.
                    State = 1;
                    Stock_OutputOP.Edit(this);
                    UpOutputMoney();
                }
            }
        }
    }

    /// <summary>"出库单"数据操作</summary>
    public class Stock_OutputOP
    {
        /// <summary>按主键打开一条数据，没有时返回null</summary>
        public static Stock_Output OpenOne(decimal KeyID)
        {
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_Output where OutputID=" + KeyID.ToString());
            return ds.Tables[0].Rows.Count > 0 ? Read(ds.Tables[0].Rows[0]) : null;
        }

        /// <summary>增加数据，并取回新的主键</summary>
        public static void Add(Stock_Output tmp)
        {
            // Drops @OutputID, relying on it being first in GetParams; the first cell returned
            // becomes the new OutputID.
            DataSet ds = DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Insert_Stock_Output", GetParams(tmp).Skip(1).ToArray());
            tmp.OutputID = decimal.Parse(ds.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>更新数据</summary>
        public static void Edit(Stock_Output tmp)
        {
            // Sends all twelve parameters, key included.
            DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Update_Stock_Output", GetParams(tmp));
        }

        /// <summary>存储过程参数，主键在第一个</summary>
        private static SqlParameter[] GetParams(Stock_Output tmp)
        {
            return new SqlParameter[]
            {
                new SqlParameter("@OutputID", tmp.OutputID),
                new SqlParameter("@Code", tmp.Code),
                new SqlParameter("@AccountID", tmp.AccountID),
                new SqlParameter("@ProjectID", tmp.ProjectID),
                new SqlParameter("@StockDepotID", tmp.StockDepotID),
                new SqlParameter("@StockManagerID", tmp.StockManagerID),
                new SqlParameter("@MeterialTypeID", tmp.MeterialTypeID),
                new SqlParameter("@MeterialType", tmp.MeterialType),
                new SqlParameter("@OutMode", tmp.OutMode),
                new SqlParameter("@State", tmp.State),
                new SqlParameter("@OutDate", tmp.OutDate),
                new SqlParameter("@OutputMoney", tmp.OutputMoney)
            };
        }

        /// <summary>
        /// OutDate passes through Config.NullProcess with a "DateTime" tag before DateTime.Parse,
        /// which throws FormatException on text it cannot parse.
        /// </summary>
        private static Stock_Output Read(DataRow dr)
        {
            return new Stock_Output
            {
                OutputID = decimal.Parse(Config.NullProcess("decimal", dr["OutputID"].ToString())),
                Code = Config.NullProcess("string", dr["Code"].ToString()),
                AccountID = decimal.Parse(Config.NullProcess("decimal", dr["AccountID"].ToString())),
                ProjectID = decimal.Parse(Config.NullProcess("decimal", dr["ProjectID"].ToString())),
                StockDepotID = decimal.Parse(Config.NullProcess("decimal", dr["StockDepotID"].ToString())),
                StockManagerID = decimal.Parse(Config.NullProcess("decimal", dr["StockManagerID"].ToString())),
                MeterialTypeID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialTypeID"].ToString())),
                MeterialType = int.Parse(Config.NullProcess("int", dr["MeterialType"].ToString())),
                OutMode = int.Parse(Config.NullProcess("int", dr["OutMode"].ToString())),
                State = int.Parse(Config.NullProcess("int", dr["State"].ToString())),
                OutDate = DateTime.Parse(Config.NullProcess("DateTime", dr["OutDate"].ToString())),
                OutputMoney = decimal.Parse(Config.NullProcess("decimal", dr["OutputMoney"].ToString()))
            };
        }
    }
}
