using JALSALIA.Comm;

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
        return DBHelper.ExecCommand(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), sql);
    }
}
