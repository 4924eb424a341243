/*
 * Builds a member's Calendar from the Basic_Calendar_GetUserMap stored procedure, through one
 * shared factory instance. The first result set gives each weekly Cycle's start and end points as
 * two ints. The second gives date exceptions as a date and a work flag.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using JALSALIA.Common;

namespace JALSALIA.CalendarUtility
{
    /// <summary>
    /// 工作日历工厂
    /// </summary>
    public class CalendarFactory
    {
        private static CalendarFactory instance = new CalendarFactory();

        private CalendarFactory()
        {
        }

        public static CalendarFactory Instance()
        {
            return instance;
        }

        /// <summary>
        /// 人员所用的日历，未指定时为默认日历
        /// </summary>
        public Calendar GetUserMapCalendar(SimpleMemberInfo user)
        {
            // A new Calendar is built on every call, and nothing is cached.
            Calendar cal = new Calendar();
            using (SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("Basic_Calendar_GetUserMap", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@UserID", SqlDbType.UniqueIdentifier).Value = user.Id;
                cn.Open();
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                        cal.Cycles.Add(new Cycle(dr.GetInt32(0), dr.GetInt32(1)));
                    // All cycle rows must be read before moving on to the second result set.
                    dr.NextResult();
                    // The indexer assignment means a repeated date keeps the last row's flag
                    // instead of throwing.
                    while (dr.Read())
                        cal.Days[dr.GetDateTime(0).Date] = dr.GetBoolean(1);
                }
            }
            return cal;
        }
    }
}
