/*
 * Holds one exchange detail line and maps it to and from the Stock_ExchageDetail table. Every
 * property setter flags IsChange, and the OP class turns each row matching a caller's filter into
 * an entity through Read. Saves go through stored procedures: before Add or Edit builds its
 * parameters, it calls UpdateRedundanceData, which copies the material's name and unit into the R_
 * fields so the saved row carries them. GetParams keeps the key as its first entry, which Add
 * relies on to leave the key out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"调拨单明细"数据实体对象</summary>
    public class Stock_ExchageDetail
    {
        /// <summary>
        /// Each backing field here pairs with a property whose setter also sets IsChange. Any
        /// assignment, even of an unchanged value, marks the object changed, and nothing in this
        /// class sets the flag back to false.
        /// </summary>
        private decimal _ItemID;
        /// <summary>明细ID</summary>
        public decimal ItemID { get { return _ItemID; } set { _ItemID = value; IsChange = true; } }

        private decimal _ExchangeID;
        /// <summary>调拨单ID</summary>
        public decimal ExchangeID { get { return _ExchangeID; } set { _ExchangeID = value; IsChange = true; } }

        private decimal _MeterialID;
        /// <summary>物资ID</summary>
        public decimal MeterialID { get { return _MeterialID; } set { _MeterialID = value; IsChange = true; } }

        private decimal _MeterialBreedID;
        /// <summary>物资品牌ID</summary>
        public decimal MeterialBreedID { get { return _MeterialBreedID; } set { _MeterialBreedID = value; IsChange = true; } }

        private decimal _FactoryID;
        /// <summary>生产厂家ID</summary>
        public decimal FactoryID { get { return _FactoryID; } set { _FactoryID = value; IsChange = true; } }

        private decimal _ExchangeNum;
        /// <summary>调拨数量</summary>
        public decimal ExchangeNum { get { return _ExchangeNum; } set { _ExchangeNum = value; IsChange = true; } }

        private decimal _RealNum;
        /// <summary>实际调出数量</summary>
        public decimal RealNum { get { return _RealNum; } set { _RealNum = value; IsChange = true; } }

        private decimal _OutPrice;
        /// <summary>调出单价</summary>
        public decimal OutPrice { get { return _OutPrice; } set { _OutPrice = value; IsChange = true; } }

        private decimal _OutMoney;
        /// <summary>调出金额</summary>
        public decimal OutMoney { get { return _OutMoney; } set { _OutMoney = value; IsChange = true; } }

        private decimal _InputPrice;
        /// <summary>调入单价</summary>
        public decimal InputPrice { get { return _InputPrice; } set { _InputPrice = value; IsChange = true; } }

        private decimal _InputMoney;
        /// <summary>调入金额</summary>
        public decimal InputMoney { get { return _InputMoney; } set { _InputMoney = value; IsChange = true; } }

        private decimal _InputStockID;
        /// <summary>调入仓库ID</summary>
        public decimal InputStockID { get { return _InputStockID; } set { _InputStockID = value; IsChange = true; } }

        private decimal _OutPutStockID;
        /// <summary>调出仓库ID</summary>
        public decimal OutPutStockID { get { return _OutPutStockID; } set { _OutPutStockID = value; IsChange = true; } }

        private DateTime _OutPutDate;
        /// <summary>调出日期</summary>
        public DateTime OutPutDate { get { return _OutPutDate; } set { _OutPutDate = value; IsChange = true; } }

        private DateTime _InputDate;
        /// <summary>调入日期</summary>
        public DateTime InputDate { get { return _InputDate; } set { _InputDate = value; IsChange = true; } }

        /// <summary>
        /// These two values are copies taken from the material record and are refreshed by
        /// UpdateRedundanceData on every Add or Edit.
        /// </summary>
        private string _R_MeterialName;
        /// <summary>物资名称</summary>
        public string R_MeterialName { get { return _R_MeterialName; } set { _R_MeterialName = value; IsChange = true; } }

        private string _R_Unit;
        /// <summary>计量单位</summary>
        public string R_Unit { get { return _R_Unit; } set { _R_Unit = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }

        /// <summary>保存前从物资取得冗余数据：名称、单位</summary>
        public void UpdateRedundanceData()
        {
            // Looks the material up by MeterialID. When OpenOne finds nothing and returns null,
            // R_MeterialName and R_Unit keep whatever they already held.
            Stock_Meterial meterial = Stock_MeterialOP.OpenOne(MeterialID);
            if (meterial != null)
            {
                R_MeterialName = meterial.Name;
                R_Unit = meterial.Unit;
            }
        }
    }

    /// <summary>"调拨单明细"数据操作</summary>
    public class Stock_ExchageDetailOP
    {
        /// <summary>按条件读取数据列表</summary>
        public List<Stock_ExchageDetail> GetData(string Where)
        {
            // Where is appended after "where 1=1 and ", so it must be a complete SQL condition
            // such as ExchangeID=5; an empty string leaves a dangling and. Unlike the other
            // members, this is an instance method.
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_ExchageDetail where 1=1 and " + Where);
            // Each row becomes an entity through Read. A query with no rows gives an empty list,
            // not null.
            return ds.Tables[0].Rows.Cast<DataRow>().Select(Read).ToList();
        }

        /// <summary>增加数据，并取回新的主键</summary>
        public static void Add(Stock_ExchageDetail tmp)
        {
            // Refreshes the name and unit first, so the parameters built on the next line include
            // them.
            tmp.UpdateRedundanceData();
            // Skip(1) drops @ItemID, the first entry of GetParams, because the procedure creates
            // the key. The procedure must return the new key as the first column of its first row.
            DataSet ds = DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Insert_Stock_ExchageDetail", GetParams(tmp).Skip(1).ToArray());
            // Writing the new key back also sets IsChange. A result with no rows throws on
            // Rows[0].
            tmp.ItemID = decimal.Parse(ds.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>更新数据</summary>
        public static void Edit(Stock_ExchageDetail tmp)
        {
            tmp.UpdateRedundanceData();
            // Sends the full list including @ItemID, which identifies the row to update. Any data
            // the procedure returns is ignored.
            DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Update_Stock_ExchageDetail", GetParams(tmp));
        }

        /// <summary>存储过程参数，主键在第一个</summary>
        private static SqlParameter[] GetParams(Stock_ExchageDetail tmp)
        {
            // Each name must match a parameter of the insert and update procedures. Keep @ItemID
            // first, or Add would drop the wrong entry.
            return new SqlParameter[]
            {
                new SqlParameter("@ItemID", tmp.ItemID),
                new SqlParameter("@ExchangeID", tmp.ExchangeID),
                new SqlParameter("@MeterialID", tmp.MeterialID),
                new SqlParameter("@MeterialBreedID", tmp.MeterialBreedID),
                new SqlParameter("@FactoryID", tmp.FactoryID),
                new SqlParameter("@ExchangeNum", tmp.ExchangeNum),
                new SqlParameter("@RealNum", tmp.RealNum),
                new SqlParameter("@OutPrice", tmp.OutPrice),
                new SqlParameter("@OutMoney", tmp.OutMoney),
                new SqlParameter("@InputPrice", tmp.InputPrice),
                new SqlParameter("@InputMoney", tmp.InputMoney),
                new SqlParameter("@InputStockID", tmp.InputStockID),
                new SqlParameter("@OutPutStockID", tmp.OutPutStockID),
                new SqlParameter("@OutPutDate", tmp.OutPutDate),
                new SqlParameter("@InputDate", tmp.InputDate),
                new SqlParameter("@R_MeterialName", tmp.R_MeterialName),
                new SqlParameter("@R_Unit", tmp.R_Unit)
            };
        }

        /// <summary>
        /// Builds the entity with an object initializer, so every setter runs and a freshly read
        /// object already reports IsChange true. A NULL column's ToString() is an empty string;
        /// each raw string goes to Config.NullProcess with the target type name before
        /// decimal.Parse or DateTime.Parse, both of which use the current culture.
        /// </summary>
        private static Stock_ExchageDetail Read(DataRow dr)
        {
            return new Stock_ExchageDetail
            {
                ItemID = decimal.Parse(Config.NullProcess("decimal", dr["ItemID"].ToString())),
                ExchangeID = decimal.Parse(Config.NullProcess("decimal", dr["ExchangeID"].ToString())),
                MeterialID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialID"].ToString())),
                MeterialBreedID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialBreedID"].ToString())),
                FactoryID = decimal.Parse(Config.NullProcess("decimal", dr["FactoryID"].ToString())),
                ExchangeNum = decimal.Parse(Config.NullProcess("decimal", dr["ExchangeNum"].ToString())),
                RealNum = decimal.Parse(Config.NullProcess("decimal", dr["RealNum"].ToString())),
                OutPrice = decimal.Parse(Config.NullProcess("decimal", dr["OutPrice"].ToString())),
                OutMoney = decimal.Parse(Config.NullProcess("decimal", dr["OutMoney"].ToString())),
                InputPrice = decimal.Parse(Config.NullProcess("decimal", dr["InputPrice"].ToString())),
                InputMoney = decimal.Parse(Config.NullProcess("decimal", dr["InputMoney"].ToString())),
                InputStockID = decimal.Parse(Config.NullProcess("decimal", dr["InputStockID"].ToString())),
                OutPutStockID = decimal.Parse(Config.NullProcess("decimal", dr["OutPutStockID"].ToString())),
                OutPutDate = DateTime.Parse(Config.NullProcess("DateTime", dr["OutPutDate"].ToString())),
                InputDate = DateTime.Parse(Config.NullProcess("DateTime", dr["InputDate"].ToString())),
                R_MeterialName = Config.NullProcess("string", dr["R_MeterialName"].ToString()),
                R_Unit = Config.NullProcess("string", dr["R_Unit"].ToString())
            };
        }
    }
}
