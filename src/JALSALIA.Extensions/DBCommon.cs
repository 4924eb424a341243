/*
 * Runs SQL query text against one stored connection string and returns the rows as a DataView.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace JALSALIA.Extensions
{
    /// <summary>
    /// 数据库通用操作
    /// </summary>
    public class DBCommon
    {
        private string _ConnectionString;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        public DBCommon(string connectionString)
        {
            this._ConnectionString = connectionString;
        }

        /// <summary>
        /// 平台数据库(JALSALIAConnectionString)的实例
        /// </summary>
        public static DBCommon Instance
        {
            // Each read of Instance builds a new DBCommon from configuration, so nothing is cached
            // or shared.
            get { return new DBCommon(ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ConnectionString); }
        }

        /// <summary>
        /// 执行查询语句
        /// </summary>
        /// <param name="sql">查询语句</param>
        /// <returns>返回查询结果的视图</returns>
        public DataView GetResultViewBySql(string sql)
        {
            DataTable dt = new DataTable();
            // The adapter opens and closes its own connection from the string, so no connection
            // outlives the call.
            using (SqlDataAdapter da = new SqlDataAdapter(sql, this._ConnectionString))
            {
                da.Fill(dt);
            }
            // The default view has no filter or sort.
            return dt.DefaultView;
        }
    }
}
