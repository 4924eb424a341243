/*
 * Looks up a member's phone number from table t5 through the shared DBCommon query helper.
 */
using System;
using System.Data;
using JALSALIA.Extensions;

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
            // The Guid is written into the SQL text as a quoted literal. When several rows match,
            // only the first row's first column is used.
            DataView dv = DBCommon.Instance.GetResultViewBySql("select f3 from t5 where f1='" + memId + "'");
            return dv.Count > 0 ? dv[0][0].ToString() : string.Empty;
        }
    }
}
