/*
 * Reads the messages table in the database named by JALSALIAConnectionString. GetUserValidMessages
 * builds a parameterised query for one member and title. It keeps only messages already in effect
 * and not yet expired at the current time, then optionally narrows ValidTime to a window.
 * GetMessageTitle lists the distinct titles. Results are copied into read-only Message objects or
 * a string array.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace Basic_Messages
{
    /// <summary>
    /// 消息中心(表 messages)
    /// </summary>
    public static class Messages
    {
        private static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ConnectionString; }
        }

        /// <summary>
        /// 获取用户当前有效的指定标题的消息
        /// </summary>
        /// <param name="memberID">接收人标识</param>
        /// <param name="title">消息标题</param>
        /// <param name="from">生效时间下限(null:不限)</param>
        /// <param name="to">生效时间上限(null:不限)</param>
        /// <returns>返回消息</returns>
        public static IEnumerable<Message> GetUserValidMessages(Guid memberID, string title, DateTime? from, DateTime? to)
        {
            List<SqlParameter> ps = new List<SqlParameter>();
            ps.Add(new SqlParameter("@MemberID", memberID));
            ps.Add(new SqlParameter("@Title", title));
            // DateTime.Now is this process's local clock, not the database server's, so ValidTime
            // and InvalidTime are compared against application time.
            ps.Add(new SqlParameter("@Now", DateTime.Now));
            // A message is in effect when ValidTime is at or before now and InvalidTime is either
            // NULL or later than now.
            string sql = "select Caption, URL, ValidTime from messages where MemberID=@MemberID and Title=@Title and ValidTime<=@Now and (InvalidTime is null or InvalidTime>@Now)";
            // Each bound adds its clause and its parameter together, so the SQL and the parameter
            // list stay in step. With both bounds set, ValidTime must lie in the range from
            // through to and also be no later than now. A to later than now therefore has no extra
            // effect.
            if (from.HasValue)
            {
                sql += " and ValidTime>=@From";
                ps.Add(new SqlParameter("@From", from.Value));
            }
            if (to.HasValue)
            {
                sql += " and ValidTime<=@To";
                ps.Add(new SqlParameter("@To", to.Value));
            }
            List<Message> list = new List<Message>();
            // The WHERE clause already excludes rows whose ValidTime is NULL, so the direct cast
            // is safe. A NULL Caption or URL becomes an empty string.
            foreach (DataRow dr in SqlHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql, ps.ToArray()).Tables[0].Rows)
            {
                list.Add(new Message(dr["Caption"].ToString(), dr["URL"].ToString(), (DateTime)dr["ValidTime"]));
            }
            // The list is fully built here, so the query runs once during this call rather than
            // lazily.
            return list;
        }

        /// <summary>
        /// 获取在用的消息标题
        /// </summary>
        public static string[] GetMessageTitle()
        {
            // Titles come back sorted and without duplicates, and an empty table yields an empty
            // array.
            DataTable dt = SqlHelper.ExecuteDataset(ConnectionString, CommandType.Text, "select distinct Title from messages order by Title").Tables[0];
            string[] titles = new string[dt.Rows.Count];
            for (int i = 0; i < titles.Length; i++)
            {
                titles[i] = dt.Rows[i][0].ToString();
            }
            return titles;
        }

        /// <summary>
        /// 消息
        /// </summary>
        public class Message
        {
            private string _Caption;
            private string _URL;
            private DateTime _ValidTime;

            public Message(string caption, string url, DateTime validTime)
            {
                this._Caption = caption;
                this._URL = url;
                this._ValidTime = validTime;
            }

            /// <summary>
            /// 消息内容
            /// </summary>
            public string Caption
            {
                get { return this._Caption; }
            }

            /// <summary>
            /// 查看地址
            /// </summary>
            public string URL
            {
                get { return this._URL; }
            }

            /// <summary>
            /// 生效时间
            /// </summary>
            public DateTime ValidTime
            {
                get { return this._ValidTime; }
            }
        }
    }
}
