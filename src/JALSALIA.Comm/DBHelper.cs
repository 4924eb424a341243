/*
 * Runs SQL text or stored procedures on a SqlConnection supplied by the caller and disposes that
 * connection before returning. The two read methods fill a DataSet through Fill, CheckDataExists
 * reuses ReadData, and ExecCommand runs a non-query. Each connection object therefore serves
 * exactly one call.
 */
using System.Data;
using System.Data.SqlClient;

namespace JALSALIA.Comm
{
    /// <summary>数据访问帮助类：每个方法用完即关闭传入的连接</summary>
    public static class DBHelper
    {
        /// <summary>按连接字符串创建数据库连接</summary>
        public static SqlConnection CreateDataConnection(string connectionString)
        {
            return new SqlConnection(connectionString);
        }

        /// <summary>执行查询语句，返回数据集</summary>
        public static DataSet ReadData(SqlConnection conn, string sql)
        {
            // The caller's connection is closed and disposed when this returns.
            using (conn)
            {
                return Fill(new SqlCommand(sql, conn));
            }
        }

        /// <summary>执行存储过程，返回数据集</summary>
        public static DataSet ReadDataByStoredProcedure(SqlConnection conn, string spName, SqlParameter[] spParams)
        {
            using (conn)
            {
                SqlCommand cmd = new SqlCommand(spName, conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(spParams);
                return Fill(cmd);
            }
        }

        /// <summary>查询语句是否返回数据</summary>
        public static bool CheckDataExists(SqlConnection conn, string sql)
        {
            DataSet ds = ReadData(conn, sql);
            // Returns true only when the first table has at least one row, and false when no
            // result set came back.
            return ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0;
        }

        /// <summary>执行命令语句，返回影响的行数</summary>
        public static int ExecCommand(SqlConnection conn, string sql)
        {
            using (conn)
            {
                // Fill opens and closes a closed connection by itself, but ExecuteNonQuery needs
                // the connection opened explicitly.
                conn.Open();
                return new SqlCommand(sql, conn).ExecuteNonQuery();
            }
        }

        private static DataSet Fill(SqlCommand cmd)
        {
            DataSet ds = new DataSet();
            new SqlDataAdapter(cmd).Fill(ds);
            return ds;
        }
    }
}
