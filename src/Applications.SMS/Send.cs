/*
 * Puts messages into and withdraws them from the SMS_Send outbox table in the database named by
 * JALSALIAConnectionString. Append inserts one row per message with a new Guid key and IsSent set
 * to 0. Remove deletes the rows that share a business code, but only while IsSent is still 0, so
 * messages already sent stay in the table.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace Applications.SMS
{
    /// <summary>
    /// 短信发件箱：待发短信由短信网关取出发送
    /// </summary>
    public static class Send
    {
        /// <summary>
        /// Read from configuration on every access, so each call uses the current setting.
        /// </summary>
        private static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ConnectionString; }
        }

        /// <summary>
        /// 把一条短信放入发件箱
        /// </summary>
        /// <param name="sendId">发送人编号</param>
        /// <param name="recvId">接收人编号</param>
        /// <param name="tel">接收号码</param>
        /// <param name="msg">内容</param>
        /// <param name="t">发送时间</param>
        /// <param name="code">业务代码（撤回时用）</param>
        public static void Append(Guid sendId, Guid recvId, string tel, string msg, DateTime t, string code)
        {
            // ExecuteDataset runs a statement that returns no rows, and the resulting DataSet is
            // discarded.
            SqlHelper.ExecuteDataset(ConnectionString, CommandType.Text,
                "insert into SMS_Send (ID, SendID, RecvID, Tel, Msg, SendTime, Code, IsSent) values (@ID, @SendID, @RecvID, @Tel, @Msg, @SendTime, @Code, 0)",
                new SqlParameter("@ID", Guid.NewGuid()), new SqlParameter("@SendID", sendId), new SqlParameter("@RecvID", recvId),
                new SqlParameter("@Tel", tel), new SqlParameter("@Msg", msg), new SqlParameter("@SendTime", t), new SqlParameter("@Code", code));
        }

        /// <summary>
        /// 撤回发件箱中该业务代码尚未发送的短信
        /// </summary>
        /// <param name="code">业务代码</param>
        public static void Remove(string code)
        {
            SqlHelper.ExecuteDataset(ConnectionString, CommandType.Text, "delete from SMS_Send where Code = @Code and IsSent = 0", new SqlParameter("@Code", code));
        }
    }
}
