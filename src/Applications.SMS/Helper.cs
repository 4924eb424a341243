using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Applications.SMS
{
    /// <summary>
    /// 短信辅助方法
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// 成员的手机号码（人员表 t5.f3）
        /// </summary>
        /// <param name="memId">成员编号</param>
        /// <returns>无此人时为空串</returns>
        public static string GetTelByMemID(Guid memId)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("select f3 from t5 where f1 = @ID", conn);
                cmd.Parameters.Add("@ID", SqlDbType.UniqueIdentifier).Value = memId;
                conn.Open();
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }
    }
}
