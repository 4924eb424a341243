/*
 * Maps rows of Stock_OutDetail, the lines of an outbound bill, to entities and writes them back
 * through stored procedures. GetData selects lines by a caller's SQL condition and maps each row
 * with Read. Add and Edit both build their parameters with GetParams, which keeps the key first so
 * that Add can drop it. Add stores the key returned by the insert procedure back on the entity
 * passed in, so later Edit calls on the same object address the new row. Stock_Output.ExecCK and
 * UpOutputMoney read lines by OutPutID through GetData.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"出库单明细"数据实体对象</summary>
    public class Stock_OutDetail
    {
        private decimal _ItemID;
        /// <summary>明细ID</summary>
        public decimal ItemID { get { return _ItemID; } set { _ItemID = value; IsChange = true; } }

        private decimal _OutPutID;
        /// <summary>出库单ID</summary>
        public decimal OutPutID { get { return _OutPutID; } set { _OutPutID = value; IsChange = true; } }

        private decimal _MeterialID;
        /// <summary>物资ID</summary>
        public decimal MeterialID { get { return _MeterialID; } set { _MeterialID = value; IsChange = true; } }

        private decimal _MeterialBreedID;
        /// <summary>物资品牌ID</summary>
        public decimal MeterialBreedID { get { return _MeterialBreedID; } set { _MeterialBreedID = value; IsChange = true; } }

        private decimal _FactoryID;
        /// <summary>生产厂家ID</summary>
        public decimal FactoryID { get { return _FactoryID; } set { _FactoryID = value; IsChange = true; } }

        /// <summary>
        /// Num is the requested quantity. RealNum is the quantity that stock-out deducts, and
        /// ExecCK sets RealNum to 0 when no stock row exists.
        /// </summary>
        private decimal _Num;
        /// <summary>申请数量</summary>
        public decimal Num { get { return _Num; } set { _Num = value; IsChange = true; } }

        private decimal _RealNum;
        /// <summary>实出数量</summary>
        public decimal RealNum { get { return _RealNum; } set { _RealNum = value; IsChange = true; } }

        /// <summary>
        /// ExecCK overwrites Price and Money. Price becomes the store's StockPrice, or 0, and Money
        /// becomes RealNum * Price; for example, 30 at 2.5 gives 75.
        /// </summary>
        private decimal _Price;
        /// <summary>出库单价</summary>
        public decimal Price { get { return _Price; } set { _Price = value; IsChange = true; } }

        private decimal _Money;
        /// <summary>出库金额</summary>
        public decimal Money { get { return _Money; } set { _Money = value; IsChange = true; } }

        private string _Note;
        /// <summary>备注</summary>
        public string Note { get { return _Note; } set { _Note = value; IsChange = true; } }

        /// <summary>
        /// Carried on the line itself and passed to both stored procedures.
        /// </summary>
        private int _R_IsTurnOverMeterial;
        /// <summary>是否周转材料</summary>
        public int R_IsTurnOverMeterial { get { return _R_IsTurnOverMeterial; } set { _R_IsTurnOverMeterial = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }
    }

    /// <summary>"出库单明细"数据操作</summary>
    public class Stock_OutDetailOP
    {
        /// <summary>按条件读取数据列表</summary>
        public List<Stock_OutDetail> GetData(string Where)
        {
            // Where must be a complete SQL condition. It follows "1=1 and", so an empty string
            // produces invalid SQL. The returned list is empty when no rows match.
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_OutDetail where 1=1 and " + Where);
            return ds.Tables[0].Rows.Cast<DataRow>().Select(Read).ToList();
        }

        /// <summary>增加数据，并取回新的主键</summary>
        public static void Add(Stock_OutDetail tmp)
        {
            // Skip(1) drops @ItemID because the insert procedure assigns the key. This relies on
            // GetParams keeping the key first.
            DataSet ds = DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Insert_Stock_OutDetail", GetParams(tmp).Skip(1).ToArray());
            // The procedure's first result cell is the new ItemID; assigning it also sets
            // IsChange.
            tmp.ItemID = decimal.Parse(ds.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>更新数据</summary>
        public static void Edit(Stock_OutDetail tmp)
        {
            // Sends all eleven parameters, key included, so the procedure can locate the row; the
            // returned DataSet is discarded.
            DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Update_Stock_OutDetail", GetParams(tmp));
        }

        /// <summary>存储过程参数，主键在第一个</summary>
        private static SqlParameter[] GetParams(Stock_OutDetail tmp)
        {
            // Order matters only for the first element, which Add skips. Each SqlParameter here
            // takes its SQL type from the property's value.
            return new SqlParameter[]
            {
                new SqlParameter("@ItemID", tmp.ItemID),
                new SqlParameter("@OutPutID", tmp.OutPutID),
                new SqlParameter("@MeterialID", tmp.MeterialID),
                new SqlParameter("@MeterialBreedID", tmp.MeterialBreedID),
                new SqlParameter("@FactoryID", tmp.FactoryID),
                new SqlParameter("@Num", tmp.Num),
                new SqlParameter("@RealNum", tmp.RealNum),
                new SqlParameter("@Price", tmp.Price),
                new SqlParameter("@Money", tmp.Money),
                new SqlParameter("@Note", tmp.Note),
                new SqlParameter("@R_IsTurnOverMeterial", tmp.R_IsTurnOverMeterial)
            };
        }

        /// <summary>
        /// Every numeric column is parsed after Config.NullProcess, and int.Parse or decimal.Parse
        /// throws FormatException if the text is not numeric.
        /// </summary>
        private static Stock_OutDetail Read(DataRow dr)
        {
            return new Stock_OutDetail
            {
                ItemID = decimal.Parse(Config.NullProcess("decimal", dr["ItemID"].ToString())),
                OutPutID = decimal.Parse(Config.NullProcess("decimal", dr["OutPutID"].ToString())),
                MeterialID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialID"].ToString())),
                MeterialBreedID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialBreedID"].ToString())),
                FactoryID = decimal.Parse(Config.NullProcess("decimal", dr["FactoryID"].ToString())),
                Num = decimal.Parse(Config.NullProcess("decimal", dr["Num"].ToString())),
                RealNum = decimal.Parse(Config.NullProcess("decimal", dr["RealNum"].ToString())),
                Price = decimal.Parse(Config.NullProcess("decimal", dr["Price"].ToString())),
                Money = decimal.Parse(Config.NullProcess("decimal", dr["Money"].ToString())),
                Note = Config.NullProcess("string", dr["Note"].ToString()),
                R_IsTurnOverMeterial = int.Parse(Config.NullProcess("int", dr["R_IsTurnOverMeterial"].ToString()))
            };
        }
    }
}
