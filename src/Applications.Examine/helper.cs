/*
 * Builds OLE DB connections to the examine database from the ExamineConnectionString configuration
 * entry.
 */
using System.Configuration;
using System.Data.OleDb;

namespace Applications.Examine
{
    /// <summary>
    /// 考核数据库的连接
    /// </summary>
    public static class helper
    {
        /// <summary>
        /// 获取考核数据库的OLE DB连接(连接字符串设置ExamineConnectionString，库为JALSALIAApplication)
        /// </summary>
        /// <returns>返回未打开的连接</returns>
        public static OleDbConnection GetConnection()
        {
            // A missing configuration entry throws NullReferenceException here. The caller must
            // open and dispose the returned connection.
            return new OleDbConnection(ConfigurationManager.ConnectionStrings["ExamineConnectionString"].ConnectionString);
        }
    }
}
