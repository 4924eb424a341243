using System;
using System.Configuration;
using System.Data.SqlClient;

/// <summary>
/// Conn 应用数据库(JALSALIAApplicationConnectionString)的操作
/// </summary>
public static class Conn
{
    /// <summary>
    /// 执行Sql语句
    /// </summary>
    /// <param name="sql">Sql语句</param>
    /// <returns>返回受影响的行数</returns>
    public static int ExecuteSql(string sql)
    {
        using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
        using (SqlCommand cmd = new SqlCommand(sql, conn))
        {
            conn.Open();
            return cmd.ExecuteNonQuery();
        }
    }
}
