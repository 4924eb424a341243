/*
 * Loads and saves exchange headers in the Stock_Exchange table. OpenOne selects by ExchangID and
 * turns the first row into a Stock_Exchange through Read. Add and Edit first call the entity's
 * UpdateRedundanceData, then pass the parameters from GetParams to the Insert_Stock_Exchange or
 * Update_Stock_Exchange procedure. Add sends every parameter except the key and stores the key the
 * procedure returns, so GetParams must keep @ExchangID first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"调拨单"数据操作</summary>
    public class Stock_ExchangeOP
    {
        /// <summary>按主键打开一条数据，没有时返回null</summary>
        public static Stock_Exchange OpenOne(decimal KeyID)
        {
            // KeyID is written into the SQL text with ToString(), so a key of 12 yields "where
            // ExchangID=12". The column is spelled ExchangID, the same as the entity property.
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_Exchange where ExchangID=" + KeyID.ToString());
            // Only the first row is used. No rows gives null, so callers must check the result
            // before using it.
            return ds.Tables[0].Rows.Count > 0 ? Read(ds.Tables[0].Rows[0]) : null;
        }

        /// <summary>增加数据，并取回新的主键</summary>
        public static void Add(Stock_Exchange tmp)
        {
            // UpdateRedundanceData runs before GetParams, so whatever it sets is part of the saved
            // values.
            tmp.UpdateRedundanceData();
            // Skip(1) removes @ExchangID, since the procedure makes the key. The procedure must
            // return that key in column 0 of row 0.
            DataSet ds = DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Insert_Stock_Exchange", GetParams(tmp).Skip(1).ToArray());
            // The returned key is parsed from its string form and written to tmp, so after Add the
            // caller's object carries the key that OpenOne accepts.
            tmp.ExchangID = decimal.Parse(ds.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>更新数据</summary>
        public static void Edit(Stock_Exchange tmp)
        {
            tmp.UpdateRedundanceData();
            // All parameters are sent, @ExchangID included to pick the row to update. The returned
            // DataSet is dropped.
            DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Update_Stock_Exchange", GetParams(tmp));
        }

        /// <summary>存储过程参数，主键在第一个</summary>
        private static SqlParameter[] GetParams(Stock_Exchange tmp)
        {
            // Position matters only for the first entry, which Add skips. Every name must still
            // match a parameter of both Insert_Stock_Exchange and Update_Stock_Exchange.
            return new SqlParameter[]
            {
                new SqlParameter("@ExchangID", tmp.ExchangID),
                new SqlParameter("@Code", tmp.Code),
                new SqlParameter("@InputStockID", tmp.InputStockID),
                new SqlParameter("@OutputStockID", tmp.OutputStockID),
                new SqlParameter("@InputManagerID", tmp.InputManagerID),
                new SqlParameter("@OutputManagerID", tmp.OutputManagerID),
                new SqlParameter("@InputMoney", tmp.InputMoney),
                new SqlParameter("@OutMoney", tmp.OutMoney),
                new SqlParameter("@OutputDate", tmp.OutputDate),
                new SqlParameter("@InputDate", tmp.InputDate),
                new SqlParameter("@Note", tmp.Note),
                new SqlParameter("@MeterialType", tmp.MeterialType),
                new SqlParameter("@InputType", tmp.InputType),
                new SqlParameter("@State", tmp.State),
                new SqlParameter("@R_InLogicDepotName", tmp.R_InLogicDepotName),
                new SqlParameter("@R_InPhyDepotID", tmp.R_InPhyDepotID),
                new SqlParameter("@R_InPhyDepotName", tmp.R_InPhyDepotName),
                new SqlParameter("@R_OutLogicDepotName", tmp.R_OutLogicDepotName),
                new SqlParameter("@R_OutPhyDepotName", tmp.R_OutPhyDepotName),
                new SqlParameter("@R_OutPhyDepotID", tmp.R_OutPhyDepotID),
                new SqlParameter("@R_InManagerName", tmp.R_InManagerName),
                new SqlParameter("@R_InMasterManagerID", tmp.R_InMasterManagerID),
                new SqlParameter("@R_InMasterManagerName", tmp.R_InMasterManagerName),
                new SqlParameter("@R_OutManagerName", tmp.R_OutManagerName),
                new SqlParameter("@R_OutMasterManagerID", tmp.R_OutMasterManagerID),
                new SqlParameter("@R_OutMasterManagerName", tmp.R_OutMasterManagerName),
                new SqlParameter("@AccountID", tmp.AccountID),
                new SqlParameter("@ProvideMode", tmp.ProvideMode),
                new SqlParameter("@OldExchangeID", tmp.OldExchangeID),
                new SqlParameter("@MeterialTypeID", tmp.MeterialTypeID),
                new SqlParameter("@R_MeterialTypeName", tmp.R_MeterialTypeName),
                new SqlParameter("@R_MeterialTypeCode", tmp.R_MeterialTypeCode)
            };
        }

        /// <summary>
        /// The key comes in through the constructor and every other value through the initializer.
        /// MeterialType, InputType and State are parsed as int; the IDs, money values, ProvideMode
        /// and OldExchangeID as decimal; and the dates with DateTime.Parse. Each raw value first
        /// passes through Config.NullProcess with that type name, and a NULL column reaches it as
        /// an empty string.
        /// </summary>
        private static Stock_Exchange Read(DataRow dr)
        {
            return new Stock_Exchange(decimal.Parse(Config.NullProcess("decimal", dr["ExchangID"].ToString())))
            {
                Code = Config.NullProcess("string", dr["Code"].ToString()),
                InputStockID = decimal.Parse(Config.NullProcess("decimal", dr["InputStockID"].ToString())),
                OutputStockID = decimal.Parse(Config.NullProcess("decimal", dr["OutputStockID"].ToString())),
                InputManagerID = decimal.Parse(Config.NullProcess("decimal", dr["InputManagerID"].ToString())),
                OutputManagerID = decimal.Parse(Config.NullProcess("decimal", dr["OutputManagerID"].ToString())),
                InputMoney = decimal.Parse(Config.NullProcess("decimal", dr["InputMoney"].ToString())),
                OutMoney = decimal.Parse(Config.NullProcess("decimal", dr["OutMoney"].ToString())),
                OutputDate = DateTime.Parse(Config.NullProcess("DateTime", dr["OutputDate"].ToString())),
                InputDate = DateTime.Parse(Config.NullProcess("DateTime", dr["InputDate"].ToString())),
                Note = Config.NullProcess("string", dr["Note"].ToString()),
                MeterialType = int.Parse(Config.NullProcess("int", dr["MeterialType"].ToString())),
                InputType = int.Parse(Config.NullProcess("int", dr["InputType"].ToString())),
                State = int.Parse(Config.NullProcess("int", dr["State"].ToString())),
                R_InLogicDepotName = Config.NullProcess("string", dr["R_InLogicDepotName"].ToString()),
                R_InPhyDepotID = decimal.Parse(Config.NullProcess("decimal", dr["R_InPhyDepotID"].ToString())),
                R_InPhyDepotName = Config.NullProcess("string", dr["R_InPhyDepotName"].ToString()),
                R_OutLogicDepotName = Config.NullProcess("string", dr["R_OutLogicDepotName"].ToString()),
                R_OutPhyDepotName = Config.NullProcess("string", dr["R_OutPhyDepotName"].ToString()),
                R_OutPhyDepotID = decimal.Parse(Config.NullProcess("decimal", dr["R_OutPhyDepotID"].ToString())),
                R_InManagerName = Config.NullProcess("string", dr["R_InManagerName"].ToString()),
                R_InMasterManagerID = decimal.Parse(Config.NullProcess("decimal", dr["R_InMasterManagerID"].ToString())),
                R_InMasterManagerName = Config.NullProcess("string", dr["R_InMasterManagerName"].ToString()),
                R_OutManagerName = Config.NullProcess("string", dr["R_OutManagerName"].ToString()),
                R_OutMasterManagerID = decimal.Parse(Config.NullProcess("decimal", dr["R_OutMasterManagerID"].ToString())),
                R_OutMasterManagerName = Config.NullProcess("string", dr["R_OutMasterManagerName"].ToString()),
                AccountID = decimal.Parse(Config.NullProcess("decimal", dr["AccountID"].ToString())),
                ProvideMode = decimal.Parse(Config.NullProcess("decimal", dr["ProvideMode"].ToString())),
                OldExchangeID = decimal.Parse(Config.NullProcess("decimal", dr["OldExchangeID"].ToString())),
                MeterialTypeID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialTypeID"].ToString())),
                R_MeterialTypeName = Config.NullProcess("string", dr["R_MeterialTypeName"].ToString()),
                R_MeterialTypeCode = Config.NullProcess("string", dr["R_MeterialTypeCode"].ToString())
            };
        }
    }
}
