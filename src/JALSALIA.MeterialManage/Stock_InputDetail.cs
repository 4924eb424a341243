/*
 * Holds one input detail line and maps it to and from the Stock_InputDetail table. Each setter
 * flags IsChange; Read turns a row into an entity, and Add inserts one through
 * Insert_Stock_InputDetail and takes back the new key. Before inserting, UpdateRedundanceData
 * reads the parent input through Stock_InputOP.OpenOne and the material through
 * Stock_MeterialOP.OpenOne, copying depot, provider, input date, material code and turnover flag
 * into the line. The parent input must therefore already be saved, with its key in InputID, for
 * those copies to happen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"入库单明细"数据实体对象</summary>
    public class Stock_InputDetail
    {
        /// <summary>
        /// Every setter below also sets IsChange, so any assignment marks the object changed,
        /// including the assignments Read makes.
        /// </summary>
        private decimal _ItemID;
        /// <summary>明细ID</summary>
        public decimal ItemID { get { return _ItemID; } set { _ItemID = value; IsChange = true; } }

        private decimal _InputID;
        /// <summary>入库单ID</summary>
        public decimal InputID { get { return _InputID; } set { _InputID = value; IsChange = true; } }

        private decimal _MeterialID;
        /// <summary>物资ID</summary>
        public decimal MeterialID { get { return _MeterialID; } set { _MeterialID = value; IsChange = true; } }

        private decimal _MeterialBreedID;
        /// <summary>物资品牌ID</summary>
        public decimal MeterialBreedID { get { return _MeterialBreedID; } set { _MeterialBreedID = value; IsChange = true; } }

        private decimal _FactoryID;
        /// <summary>生产厂家ID</summary>
        public decimal FactoryID { get { return _FactoryID; } set { _FactoryID = value; IsChange = true; } }

        private decimal _Num;
        /// <summary>数量</summary>
        public decimal Num { get { return _Num; } set { _Num = value; IsChange = true; } }

        private decimal _Price;
        /// <summary>单价</summary>
        public decimal Price { get { return _Price; } set { _Price = value; IsChange = true; } }

        private decimal _Money;
        /// <summary>金额</summary>
        public decimal Money { get { return _Money; } set { _Money = value; IsChange = true; } }

        private decimal _DirectPrice;
        /// <summary>直接单价</summary>
        public decimal DirectPrice { get { return _DirectPrice; } set { _DirectPrice = value; IsChange = true; } }

        private string _Note;
        /// <summary>备注</summary>
        public string Note { get { return _Note; } set { _Note = value; IsChange = true; } }

        /// <summary>
        /// R_Code is sent on save and read back, but UpdateRedundanceData does not refresh it, so
        /// it is saved exactly as it stands.
        /// </summary>
        private string _R_Code;
        /// <summary>入库单编号</summary>
        public string R_Code { get { return _R_Code; } set { _R_Code = value; IsChange = true; } }

        private decimal _R_LogicDepotID;
        /// <summary>逻辑仓库ID</summary>
        public decimal R_LogicDepotID { get { return _R_LogicDepotID; } set { _R_LogicDepotID = value; IsChange = true; } }

        private string _R_LogincDepotName;
        /// <summary>逻辑仓库名称</summary>
        public string R_LogincDepotName { get { return _R_LogincDepotName; } set { _R_LogincDepotName = value; IsChange = true; } }

        private decimal _R_ProviderID;
        /// <summary>供应商ID</summary>
        public decimal R_ProviderID { get { return _R_ProviderID; } set { _R_ProviderID = value; IsChange = true; } }

        private string _R_MeterialCode;
        /// <summary>物资编码</summary>
        public string R_MeterialCode { get { return _R_MeterialCode; } set { _R_MeterialCode = value; IsChange = true; } }

        private string _R_BreedName;
        /// <summary>品牌名称，保存时由存储过程填写</summary>
        public string R_BreedName { get { return _R_BreedName; } set { _R_BreedName = value; IsChange = true; } }

        private int _R_IsTurnOverMeterial;
        /// <summary>是否周转材料</summary>
        public int R_IsTurnOverMeterial { get { return _R_IsTurnOverMeterial; } set { _R_IsTurnOverMeterial = value; IsChange = true; } }

        /// <summary>
        /// UpdateRedundanceData overwrites this date with the parent input's InputDate whenever
        /// that input is found.
        /// </summary>
        private DateTime _InputDate;
        /// <summary>入库日期</summary>
        public DateTime InputDate { get { return _InputDate; } set { _InputDate = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }

        /// <summary>保存前从入库单和物资取得冗余数据：仓库、供应商、入库日期、物资编码</summary>
        public void UpdateRedundanceData()
        {
            // Reads the parent input by InputID. If none is found, the depot, provider and date
            // fields keep their current values.
            Stock_Input input = Stock_InputOP.OpenOne(InputID);
            if (input != null)
            {
                // LogicDepotID is parsed as int in Stock_InputOP.Read and widens to decimal here.
                R_LogicDepotID = input.LogicDepotID;
                R_LogincDepotName = input.R_LogicDepotName;
                R_ProviderID = input.ProviderID;
                InputDate = input.InputDate;
            }
            // The second lookup gets the material, which supplies its code and turnover flag. A
            // missing material leaves both fields unchanged.
            Stock_Meterial meterial = Stock_MeterialOP.OpenOne(MeterialID);
            if (meterial != null)
            {
                R_MeterialCode = meterial.Code;
                R_IsTurnOverMeterial = meterial.IsTurnOverMeterial;
            }
        }
    }

    /// <summary>"入库单明细"数据操作</summary>
    public class Stock_InputDetailOP
    {
        /// <summary>按条件读取数据列表</summary>
        public List<Stock_InputDetail> GetData(string Where)
        {
            // Where is appended after "where 1=1 and ", so it must be a full SQL condition such as
            // InputID=7; an empty string leaves a dangling and.
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_InputDetail where 1=1 and " + Where);
            // Each row is converted by Read. A query with no rows gives an empty list, not null.
            return ds.Tables[0].Rows.Cast<DataRow>().Select(Read).ToList();
        }

        /// <summary>增加数据，并取回新的主键</summary>
        public static void Add(Stock_InputDetail tmp)
        {
            // Must run before GetParams, which reads the R_ fields and InputDate set here. It
            // costs two extra database reads per insert.
            tmp.UpdateRedundanceData();
            // Skip(1) leaves out @ItemID, because the procedure creates the key and must return it
            // in column 0 of row 0.
            DataSet ds = DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Insert_Stock_InputDetail", GetParams(tmp).Skip(1).ToArray());
            // Writing the key back also sets IsChange. A result with no rows throws on Rows[0].
            tmp.ItemID = decimal.Parse(ds.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>存储过程参数，主键在第一个</summary>
        private static SqlParameter[] GetParams(Stock_InputDetail tmp)
        {
            // @ItemID must stay first because Add skips index 0. The remaining names must match
            // the parameters of Insert_Stock_InputDetail.
            return new SqlParameter[]
            {
                new SqlParameter("@ItemID", tmp.ItemID),
                new SqlParameter("@InputID", tmp.InputID),
                new SqlParameter("@MeterialID", tmp.MeterialID),
                new SqlParameter("@MeterialBreedID", tmp.MeterialBreedID),
                new SqlParameter("@FactoryID", tmp.FactoryID),
                new SqlParameter("@Num", tmp.Num),
                new SqlParameter("@Price", tmp.Price),
                new SqlParameter("@Money", tmp.Money),
                new SqlParameter("@DirectPrice", tmp.DirectPrice),
                new SqlParameter("@Note", tmp.Note),
                new SqlParameter("@R_Code", tmp.R_Code),
                new SqlParameter("@R_LogicDepotID", tmp.R_LogicDepotID),
                new SqlParameter("@R_LogincDepotName", tmp.R_LogincDepotName),
                new SqlParameter("@R_ProviderID", tmp.R_ProviderID),
                new SqlParameter("@R_MeterialCode", tmp.R_MeterialCode),
                new SqlParameter("@R_IsTurnOverMeterial", tmp.R_IsTurnOverMeterial),
                new SqlParameter("@InputDate", tmp.InputDate)
            };
        }

        /// <summary>
        /// The initializer runs each setter, so the result reports IsChange true.
        /// R_IsTurnOverMeterial is parsed as int, dates with DateTime.Parse and numbers with
        /// decimal.Parse, each after Config.NullProcess with that type name; a NULL column reaches
        /// NullProcess as an empty string.
        /// </summary>
        private static Stock_InputDetail Read(DataRow dr)
        {
            return new Stock_InputDetail
            {
                ItemID = decimal.Parse(Config.NullProcess("decimal", dr["ItemID"].ToString())),
                InputID = decimal.Parse(Config.NullProcess("decimal", dr["InputID"].ToString())),
                MeterialID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialID"].ToString())),
                MeterialBreedID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialBreedID"].ToString())),
                FactoryID = decimal.Parse(Config.NullProcess("decimal", dr["FactoryID"].ToString())),
                Num = decimal.Parse(Config.NullProcess("decimal", dr["Num"].ToString())),
                Price = decimal.Parse(Config.NullProcess("decimal", dr["Price"].ToString())),
                Money = decimal.Parse(Config.NullProcess("decimal", dr["Money"].ToString())),
                DirectPrice = decimal.Parse(Config.NullProcess("decimal", dr["DirectPrice"].ToString())),
                Note = Config.NullProcess("string", dr["Note"].ToString()),
                R_Code = Config.NullProcess("string", dr["R_Code"].ToString()),
                R_LogicDepotID = decimal.Parse(Config.NullProcess("decimal", dr["R_LogicDepotID"].ToString())),
                R_LogincDepotName = Config.NullProcess("string", dr["R_LogincDepotName"].ToString()),
                R_ProviderID = decimal.Parse(Config.NullProcess("decimal", dr["R_ProviderID"].ToString())),
                R_MeterialCode = Config.NullProcess("string", dr["R_MeterialCode"].ToString()),
                R_BreedName = Config.NullProcess("string", dr["R_BreedName"].ToString()),
                R_IsTurnOverMeterial = int.Parse(Config.NullProcess("int", dr["R_IsTurnOverMeterial"].ToString())),
                InputDate = DateTime.Parse(Config.NullProcess("DateTime", dr["InputDate"].ToString()))
            };
        }
    }
}
