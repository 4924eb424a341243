using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Applications.SMS
{
    /// <summary>
    /// 短信发件箱：待发短信由短信网关取出发送
    /// </summary>
    public static class Send
    {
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
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("insert into SMS_Send (ID, SendID, RecvID, Tel, Msg, SendTime, Code, IsSent) values (@ID, @SendID, @RecvID, @Tel, @Msg, @SendTime, @Code, 0)", conn);
                cmd.Parameters.Add("@ID", SqlDbType.UniqueIdentifier).Value = Guid.NewGuid();
                cmd.Parameters.Add("@SendID", SqlDbType.UniqueIdentifier).Value = sendId;
                cmd.Parameters.Add("@RecvID", SqlDbType.UniqueIdentifier).Value = recvId;
                cmd.Parameters.Add("@Tel", SqlDbType.NVarChar, 50).Value = tel;
                cmd.Parameters.Add("@Msg", SqlDbType.NVarChar, 500).Value = msg;
                cmd.Parameters.Add("@SendTime", SqlDbType.DateTime).Value = t;
                cmd.Parameters.Add("@Code", SqlDbType.NVarChar, 100).Value = code;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 撤回发件箱中该业务代码尚未发送的短信
        /// </summary>
        /// <param name="code">业务代码</param>
        public static void Remove(string code)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("delete from SMS_Send where Code = @Code and IsSent = 0", conn);
                cmd.Parameters.Add("@Code", SqlDbType.NVarChar, 100).Value = code;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
