/*
 * Maps Stock_Store rows, each holding the on-hand quantity, unit price and value of one material
 * in one logical depot, to entities. It writes them back through insert and update stored
 * procedures. GetData finds rows by a caller's condition; Add omits the key and takes the new one
 * from the insert result, while Edit sends every field. Stock_Output.ExecCK reads rows here by
 * depot and material, lowers StockNum, recomputes StockMoney and saves the row with Edit, logging
 * each change through Stock_Store_Copy.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"库存"数据实体对象</summary>
    public class Stock_Store
    {
        private decimal _StoreID;
        /// <summary>库存ID</summary>
        public decimal StoreID { get { return _StoreID; } set { _StoreID = value; IsChange = true; } }

        private decimal _StockDepotID;
        /// <summary>逻辑仓库ID</summary>
        public decimal StockDepotID { get { return _StockDepotID; } set { _StockDepotID = value; IsChange = true; } }

        private decimal _MeterialID;
        /// <summary>物资ID</summary>
        public decimal MeterialID { get { return _MeterialID; } set { _MeterialID = value; IsChange = true; } }

        /// <summary>
        /// After each deduction, ExecCK keeps StockMoney equal to StockNum times StockPrice; for
        /// example, 70 at 2.5 gives 175.
        /// </summary>
        private decimal _StockNum;
        /// <summary>库存数量</summary>
        public decimal StockNum { get { return _StockNum; } set { _StockNum = value; IsChange = true; } }

        /// <summary>
        /// Stock-out in ExecCK leaves this value unchanged, and outbound lines take it as their
        /// Price.
        /// </summary>
        private decimal _StockPrice;
        /// <summary>库存单价(移动平均)</summary>
        public decimal StockPrice { get { return _StockPrice; } set { _StockPrice = value; IsChange = true; } }

        private decimal _StockMoney;
        /// <summary>库存金额</summary>
        public decimal StockMoney { get { return _StockMoney; } set { _StockMoney = value; IsChange = true; } }

        /// <summary>
        /// Copied into the stock log by Stock_Store_Copy.CopyFrom.
        /// </summary>
        private int _IsLeasehold;
        /// <summary>是否租赁 0否 1是</summary>
        public int IsLeasehold { get { return _IsLeasehold; } set { _IsLeasehold = value; IsChange = true; } }

        private int _R_IsTurnOverMeterial;
        /// <summary>是否周转材料</summary>
        public int R_IsTurnOverMeterial { get { return _R_IsTurnOverMeterial; } set { _R_IsTurnOverMeterial = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }
    }

    /// <summary>"库存"数据操作</summary>
    public class Stock_StoreOP
    {
        /// <summary>按条件读取数据列表</summary>
        public List<Stock_Store> GetData(string Where)
        {
            // Where is appended after 1=1 and, so it must be a complete condition; ExecCK passes a
            // depot and material filter.
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_Store where 1=1 and " + Where);
            return ds.Tables[0].Rows.Cast<DataRow>().Select(Read).ToList();
        }

        /// <summary>增加数据，并取回新的主键</summary>
        public static void Add(Stock_Store tmp)
        {
            // Skip(1) removes @StoreID, which GetParams keeps first; the first cell the insert
            // returns is parsed into StoreID.
            DataSet ds = DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Insert_Stock_Store", GetParams(tmp).Skip(1).ToArray());
            tmp.StoreID = decimal.Parse(ds.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>更新数据</summary>
        public static void Edit(Stock_Store tmp)
        {
            // All eight parameters go to the update, key included.
            DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Update_Stock_Store", GetParams(tmp));
        }

        /// <summary>存储过程参数，主键在第一个</summary>
        private static SqlParameter[] GetParams(Stock_Store tmp)
        {
            // The three amount parameters are declared as decimal with precision 18 and scale 4
            // instead of being inferred from the value; the other parameters take their type from
            // the value.
            return new SqlParameter[]
            {
                new SqlParameter("@StoreID", tmp.StoreID),
                new SqlParameter("@StockDepotID", tmp.StockDepotID),
                new SqlParameter("@MeterialID", tmp.MeterialID),
                new SqlParameter("@StockNum", SqlDbType.Decimal) { Precision = 18, Scale = 4, Value = tmp.StockNum },
                new SqlParameter("@StockPrice", SqlDbType.Decimal) { Precision = 18, Scale = 4, Value = tmp.StockPrice },
                new SqlParameter("@StockMoney", SqlDbType.Decimal) { Precision = 18, Scale = 4, Value = tmp.StockMoney },
                new SqlParameter("@IsLeasehold", tmp.IsLeasehold),
                new SqlParameter("@R_IsTurnOverMeterial", tmp.R_IsTurnOverMeterial)
            };
        }

        /// <summary>
        /// Each numeric column is parsed after Config.NullProcess, and a non-numeric result throws
        /// FormatException.
        /// </summary>
        private static Stock_Store Read(DataRow dr)
        {
            return new Stock_Store
            {
                StoreID = decimal.Parse(Config.NullProcess("decimal", dr["StoreID"].ToString())),
                StockDepotID = decimal.Parse(Config.NullProcess("decimal", dr["StockDepotID"].ToString())),
                MeterialID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialID"].ToString())),
                StockNum = decimal.Parse(Config.NullProcess("decimal", dr["StockNum"].ToString())),
                StockPrice = decimal.Parse(Config.NullProcess("decimal", dr["StockPrice"].ToString())),
                StockMoney = decimal.Parse(Config.NullProcess("decimal", dr["StockMoney"].ToString())),
                IsLeasehold = int.Parse(Config.NullProcess("int", dr["IsLeasehold"].ToString())),
                R_IsTurnOverMeterial = int.Parse(Config.NullProcess("int", dr["R_IsTurnOverMeterial"].ToString()))
            };
        }
    }
}
