/*
 * Inserts a project log through the stored procedure Insert_CJ_Log and copies the key the
 * procedure returns back onto the log object.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace ZENRERIX
{
    /// <summary>
    /// 项目日志的数据操作
    /// </summary>
    public class CJ_LogOP
    {
        /// <summary>
        /// 新增项目日志：先填写冗余数据(所有者名称)，再插入
        /// </summary>
        /// <param name="tmp">项目日志</param>
        public static void Add(CJ_Log tmp)
        {
            // Runs first because it fills OwnerName, which is read into the parameters below.
            tmp.UpdateRedundanceData();
            string spName = "Insert_CJ_Log";
            SqlParameter[] spParams = new SqlParameter[5];
            spParams[0] = new SqlParameter("@Type", SqlDbType.NVarChar, 50);
            spParams[0].Value = tmp.Type;
            spParams[1] = new SqlParameter("@OwnerName", SqlDbType.NVarChar, 100);
            spParams[1].Value = tmp.OwnerName;
            // A size of -1 declares nvarchar(max).
            spParams[2] = new SqlParameter("@ActionInfo", SqlDbType.NVarChar, -1);
            spParams[2].Value = tmp.ActionInfo;
            spParams[3] = new SqlParameter("@Date", SqlDbType.DateTime);
            spParams[3].Value = tmp.Date;
            spParams[4] = new SqlParameter("@OwnerID", SqlDbType.UniqueIdentifier);
            spParams[4].Value = tmp.OwnerID;
            DataSet ds;
            try
            {
                ds = SqlHelper.ExecuteDataset(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, CommandType.StoredProcedure, spName, spParams);
            }
            catch (SqlException e)
            {
                // Only SqlException is wrapped, together with the procedure name; other exceptions
                // pass through unchanged.
                throw new Exception("插入新数据时错误:过程" + spName, e);
            }
            // If the procedure returns no row, tmp.ID keeps its old value. Otherwise the first
            // cell is parsed from its text, so 42 becomes 42m, and a NULL cell, whose text is
            // empty, makes decimal.Parse throw.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                tmp.ID = decimal.Parse(ds.Tables[0].Rows[0][0].ToString());
            }
        }
    }
}
