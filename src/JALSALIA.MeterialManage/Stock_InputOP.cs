/*
 * Loads and saves input headers in the Stock_Input table. OpenOne selects by InputID and builds a
 * Stock_Input from the first row through Read; besides its direct callers,
 * Stock_InputDetail.UpdateRedundanceData uses it to copy header data into detail lines. Add and
 * Edit call the entity's UpdateRedundanceData, then send the parameters from GetParams to
 * Insert_Stock_Input or Update_Stock_Input. Add leaves out the leading key and stores the key the
 * procedure returns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"入库单"数据操作</summary>
    public class Stock_InputOP
    {
        /// <summary>按主键打开一条数据，没有时返回null</summary>
        public static Stock_Input OpenOne(decimal KeyID)
        {
            // KeyID goes into the SQL text through ToString(), so a key of 12 gives "where
            // InputID=12".
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_Input where InputID=" + KeyID.ToString());
            // Only the first row is read. When no row matches, null is returned, and detail lines
            // then keep their own values.
            return ds.Tables[0].Rows.Count > 0 ? Read(ds.Tables[0].Rows[0]) : null;
        }

        /// <summary>增加数据，并取回新的主键</summary>
        public static void Add(Stock_Input tmp)
        {
            // Runs before GetParams so the values it sets are part of what is saved.
            tmp.UpdateRedundanceData();
            // Skip(1) drops @InputID, since the procedure generates the key and must return it in
            // column 0 of row 0.
            DataSet ds = DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Insert_Stock_Input", GetParams(tmp).Skip(1).ToArray());
            // Once stored, tmp.InputID is the value detail lines must carry in InputID so their
            // own UpdateRedundanceData can find this header.
            tmp.InputID = decimal.Parse(ds.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>更新数据</summary>
        public static void Edit(Stock_Input tmp)
        {
            tmp.UpdateRedundanceData();
            // Sends every parameter, @InputID included to identify the row to update. The returned
            // DataSet is ignored.
            DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "Update_Stock_Input", GetParams(tmp));
        }

        /// <summary>存储过程参数，主键在第一个</summary>
        private static SqlParameter[] GetParams(Stock_Input tmp)
        {
            // @InputID must stay first because Add skips index 0. Every name must match a
            // parameter of both procedures.
            return new SqlParameter[]
            {
                new SqlParameter("@InputID", tmp.InputID),
                new SqlParameter("@Code", tmp.Code),
                new SqlParameter("@OutCode", tmp.OutCode),
                new SqlParameter("@ProviderID", tmp.ProviderID),
                new SqlParameter("@InputDate", tmp.InputDate),
                new SqlParameter("@InputMoney", tmp.InputMoney),
                new SqlParameter("@LogicDepotID", tmp.LogicDepotID),
                new SqlParameter("@PhyDepotID", tmp.PhyDepotID),
                new SqlParameter("@MemberID", tmp.MemberID),
                new SqlParameter("@InputMode", tmp.InputMode),
                new SqlParameter("@ProvideMode", tmp.ProvideMode),
                new SqlParameter("@Note", tmp.Note),
                new SqlParameter("@State", tmp.State),
                new SqlParameter("@OldInputID", tmp.OldInputID),
                new SqlParameter("@SendMember", tmp.SendMember),
                new SqlParameter("@CarCode", tmp.CarCode),
                new SqlParameter("@MeterialType", tmp.MeterialType),
                new SqlParameter("@R_ProviderName", tmp.R_ProviderName),
                new SqlParameter("@R_ProviderCode", tmp.R_ProviderCode),
                new SqlParameter("@R_PhyDepotName", tmp.R_PhyDepotName),
                new SqlParameter("@R_LogicDepotName", tmp.R_LogicDepotName),
                new SqlParameter("@R_ManagerName", tmp.R_ManagerName),
                new SqlParameter("@AccountID", tmp.AccountID),
                new SqlParameter("@MasterManagerID", tmp.MasterManagerID),
                new SqlParameter("@MasterManagerName", tmp.MasterManagerName),
                new SqlParameter("@MeterialTypeID", tmp.MeterialTypeID),
                new SqlParameter("@R_MeterialTypeName", tmp.R_MeterialTypeName),
                new SqlParameter("@R_MeterialTypeCode", tmp.R_MeterialTypeCode)
            };
        }

        /// <summary>
        /// The key is set through the constructor and the rest through the initializer.
        /// LogicDepotID, PhyDepotID, MemberID, InputMode, ProvideMode, State and MeterialType are
        /// parsed as int, so a stored value outside the int range fails in int.Parse. The other IDs
        /// and InputMoney are parsed as decimal, each after Config.NullProcess with the type name.
        /// </summary>
        private static Stock_Input Read(DataRow dr)
        {
            return new Stock_Input(decimal.Parse(Config.NullProcess("decimal", dr["InputID"].ToString())))
            {
                Code = Config.NullProcess("string", dr["Code"].ToString()),
                OutCode = Config.NullProcess("string", dr["OutCode"].ToString()),
                ProviderID = decimal.Parse(Config.NullProcess("decimal", dr["ProviderID"].ToString())),
                InputDate = DateTime.Parse(Config.NullProcess("DateTime", dr["InputDate"].ToString())),
                InputMoney = decimal.Parse(Config.NullProcess("decimal", dr["InputMoney"].ToString())),
                LogicDepotID = int.Parse(Config.NullProcess("int", dr["LogicDepotID"].ToString())),
                PhyDepotID = int.Parse(Config.NullProcess("int", dr["PhyDepotID"].ToString())),
                MemberID = int.Parse(Config.NullProcess("int", dr["MemberID"].ToString())),
                InputMode = int.Parse(Config.NullProcess("int", dr["InputMode"].ToString())),
                ProvideMode = int.Parse(Config.NullProcess("int", dr["ProvideMode"].ToString())),
                Note = Config.NullProcess("string", dr["Note"].ToString()),
                State = int.Parse(Config.NullProcess("int", dr["State"].ToString())),
                OldInputID = decimal.Parse(Config.NullProcess("decimal", dr["OldInputID"].ToString())),
                SendMember = Config.NullProcess("string", dr["SendMember"].ToString()),
                CarCode = Config.NullProcess("string", dr["CarCode"].ToString()),
                MeterialType = int.Parse(Config.NullProcess("int", dr["MeterialType"].ToString())),
                R_ProviderName = Config.NullProcess("string", dr["R_ProviderName"].ToString()),
                R_ProviderCode = Config.NullProcess("string", dr["R_ProviderCode"].ToString()),
                R_PhyDepotName = Config.NullProcess("string", dr["R_PhyDepotName"].ToString()),
                R_LogicDepotName = Config.NullProcess("string", dr["R_LogicDepotName"].ToString()),
                R_ManagerName = Config.NullProcess("string", dr["R_ManagerName"].ToString()),
                AccountID = decimal.Parse(Config.NullProcess("decimal", dr["AccountID"].ToString())),
                MasterManagerID = decimal.Parse(Config.NullProcess("decimal", dr["MasterManagerID"].ToString())),
                MasterManagerName = Config.NullProcess("string", dr["MasterManagerName"].ToString()),
                MeterialTypeID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialTypeID"].ToString())),
                R_MeterialTypeName = Config.NullProcess("string", dr["R_MeterialTypeName"].ToString()),
                R_MeterialTypeCode = Config.NullProcess("string", dr["R_MeterialTypeCode"].ToString())
            };
        }
    }
}
