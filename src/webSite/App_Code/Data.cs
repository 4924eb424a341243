/*
 * Static data helpers for the web site. They read two connection strings from configuration, run
 * raw SQL, read column metadata from SQL Server catalog views, and check whether a member belongs
 * to groups by expanding each group into its personnel. CreateGrid builds a month calendar table
 * with one database query per day to mark days that have notes. The same file also defines
 * MessagesItemObject, a desktop item that renders the signed-in user's messages as XML.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Util;
using System.Xml.Linq;

using JALSALIA;
using JALSALIA.Members;

using Microsoft.ApplicationBlocks.Data;
namespace JALSALIA.Common.Addon
{
    /// <summary>
    /// Data 一些数据操作函数
    /// </summary>
    public class Data
    {
        //与数据库字典的连接
        public static string _Application_DatabaseLink = System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ToString();
        /// <summary>
        /// Both strings are read once, when the class is first used. If a named connection string
        /// is absent, the indexer returns null and ToString throws, which breaks every member of
        /// this class.
        /// </summary>
        public static string _BaseDataLink = System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ToString();
        /// <summary>
        /// 执行Sql语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static System.Data.DataSet ExecuteDataSet(string sql)
        {
            // The SQL text is sent as given, with no parameters, to the application database.
            return SqlHelper.ExecuteDataset(Data._Application_DatabaseLink, CommandType.Text, sql);
        }
        /// <summary>
        /// 获取数据表所有字段
        /// </summary>
        /// <param name="TableName">数据表名称</param>
        /// <param name="ConnectionString">数据库连接</param>
        /// <returns></returns>
        public static System.Data.DataSet GetTableColumns(string TableName, string ConnectionString)
        {
            // Column rows come from syscolumns. The type name comes from systypes and the default
            // text from syscomments. isPrimarykey is filled only for columns in the index with
            // indid 1, and is null otherwise. The description comes from extended properties, so a
            // column with several of them yields several rows.
            string sqlString = "select TBL.name as TableName,TBL.id as TableID,COL.name as ColName,TYPE.name as Type, COL.length as Length,COM.text as defaultValue,IDX.indid as isPrimarykey, PT.value as description, COL.status as status,COL.isnullable as isNull, COL.xprec as prec,COL.xscale as scale from sys.sysobjects TBL left join sys.syscolumns COL on TBL.id=COL.id left join sys.systypes TYPE on COL.xusertype=TYPE.xusertype left join sys.syscomments COM on COL.cdefault=COM.id left join sys.sysindexkeys IDX on COL.id=IDX.id and COL.colid=IDX.colid and IDX.indid=1 left join sys.extended_properties PT on COL.id=PT.major_id and COL.colid=PT.minor_id where TBL.name=@TableName";
            // A null table name is replaced with an empty string so the parameter always has a
            // value.
            return SqlHelper.ExecuteDataset(ConnectionString,CommandType.Text, sqlString, new SqlParameter("@TableName", TableName ?? string.Empty));
        }

        /// <summary>
        /// 指定对象是否属于指定字符串数组表示的组织或部门类型的对象成员中
        /// </summary>
        /// <param name="IDString">源字符串数组，转换为guid后为组织或部门对象成员id</param>
        /// <param name="MemberID">被检测的对象成员guid</param>
        /// <returns>当被检测的对象成员是源对象或源对象的下级时，返回值为true；否则为false</returns>
        public static bool IsMemberInIDString(string[] IDString, Guid MemberID)
        {
            // Removes blank entries before conversion. A null array or a null element throws here.
            IDString = IDString.Where(p => p.Trim().Length > 0).ToArray();
            MemberCommon[] members = Instance.GetMember(ID.GetIdArrayByStringArray(IDString));
            for (int i = 0; i < members.Length; i++)
            {
                MemberCommon member = members[i];
                // Expands the member into all personnel below it. A match is either one of those
                // people or the member itself. For example, with a department D and a person P in
                // the list, MemberID = P is true when P is under D or is listed directly.
                Personnel[] ps = member.GetAllChildPersonnels();
                if (ps.Where(p => p.ID == MemberID).Count() > 0 || member.ID == MemberID)
                {
                    return true;
                }
            }
            // Reached when no member matches, including when the list is empty after filtering.
            return false;
        }

        /// <summary>
        /// 判断用户是否属于投票组中的一个角色并有足够的票数
        /// </summary>
        /// <param name="IDString">投票组ID-用户ID</param>
        /// <param name="MemberID"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static bool IsMemberInVoteIDString(string[] IDString, Guid MemberID, int count)
        {
            IDString = IDString.Where(p => p.Trim().Length > 0).ToArray();
            int votecount = 0;
            MemberCommon[] members = Instance.GetMember(ID.GetIdArrayByStringArray(IDString));
            for (int i = 0; i < members.Length; i++)
            {
                MemberCommon member = members[i];
                Personnel[] ps = member.GetAllChildPersonnels();

                //判断组成员中是否有足够的人数
                if (ps.Where(p => p.ID == MemberID).Count() >= count)
                {
                    return true;
                }
                else
                {
                    // Each listed entry that is MemberID itself adds one vote. Votes add up across
                    // the whole loop, so with count 2, two direct entries for the user return true
                    // on the second.
                    if (member.ID == MemberID)
                    {
                        votecount++;
                        if (votecount >= count)
                            return true;
                    }
                }
            }
            return false;
        }

        #region 日 历 函 数
        /*
         * 用法：
         1. 添加登录认证 Session["Members"]=xxx; 不登录是不允许查看日历的
         2. 这里的参数memid只登录用户的memberid
         3. 默认当前查看的日期为系统日期，如果指定日期，检索的时候添加 cal_date=xxxx-xx-xx.形如：http://ip/Applications/Schedule/Schedule.aspx?cal_date=2005-07-05
         */
        /// <summary>
        /// 函数名：CreateGrid
        /// 功能说明: 生成日历表
        /// 参数说明：yearString 年字符串；monthString 月字符串
        /// ：memid 登录用户的memberid
        /// </summary>
        public static System.Data.DataTable CreateGrid(string yearString, string monthString,string memid)
        {
            //定义日历集
            int int_year;	//年
            int int_month;	//月
            // A non-numeric year or month throws FormatException. A month outside 1–12 makes the
            // DateTime constructor throw.
            int_year = int.Parse(yearString);
            int_month = int.Parse(monthString);

            System.Data.DataTable dt = new DataTable();
            // Columns 0–6 hold dates from Sunday onward, matching DayOfWeek numbering where Sunday
            // is 0. Columns 7–13 hold the HTML in the same order, which lets the loop write to i +
            // 7.
            dt.Columns.Add("Sunday");
            dt.Columns.Add("Monday");
            dt.Columns.Add("Tuesday");
            dt.Columns.Add("Wenesday");
            dt.Columns.Add("Thursday");
            dt.Columns.Add("Friday");
            dt.Columns.Add("Saturday");

            dt.Columns.Add("SundayHTML");
            dt.Columns.Add("MondayHTML");
            dt.Columns.Add("TuesdayHTML");
            dt.Columns.Add("WenesdayHTML");
            dt.Columns.Add("ThursdayHTML");
            dt.Columns.Add("FridayHTML");
            dt.Columns.Add("SaturdayHTML");
            //定义当月的第一天日期
            System.DateTime dt_fisrt = new System.DateTime(int_year,int_month,1);

            // Each pass fills one week row. A day is placed only in the column for its weekday,
            // and then the date moves forward one day. Example: if the 1st is a Wednesday (3),
            // columns 0–2 of the first row stay empty and days 1–4 fill columns 3–6. The month
            // check keeps the next month's days out of the last row.
            while (dt_fisrt.Month == int_month)
            {
                DataRow dr = dt.NewRow();
                for (int i = 0; i < 7; i++)
                {
                    if (i == ((int)dt_fisrt.DayOfWeek) && dt_fisrt.Month == int_month)
                    {
                        // The displayed date text depends on the current culture.
                        dr[i] = dt_fisrt.ToShortDateString();

                        // Compares the day as yyyy-MM-dd with the first ten characters of the
                        // begin and end dates, using style 120. A note therefore matches every day
                        // from its begin date through its end date, inclusive, whatever the times.
                        string strSql = "select * from calendar_note where memberid=@MemberID and ('" + dt_fisrt.ToString("yyyy-MM-dd") + "' between convert(varchar(10),begindate,120) and convert(varchar(10),enddate,120))";
                        DataView todayView = SqlHelper.ExecuteDataset(_Application_DatabaseLink, CommandType.Text, strSql, new SqlParameter("@MemberID", memid ?? string.Empty)).Tables[0].DefaultView;
                        string todayHTML = "";

                        if (todayView.Count > 0)
                        {

                            // Joins every note's ThisContent, each followed by a comma. The result
                            // is attribute-encoded for the cell's title tooltip.
                            string Tip = "";
                            foreach (DataRowView drv in todayView)
                            {
                                Tip = Tip + drv["ThisContent"].ToString() + ",";
                            }

                            todayHTML += "<table width=\"100%\">";
                            // A day with notes gets a red cell. Clicking it opens the list page
                            // for that date in a small popup window.
                            todayHTML += "<tr><td style=\"background-color:red\" onclick=\"window.open('/Applications/Schedule/List_Calendar.aspx?cal_date=" + dt_fisrt.ToString("yyyy-MM-dd") + "','','width=220,height=300,fullscreen=0,toolbar=0,location=0,directories=0,status=0,menubar=0,scrollbars=auto,resizable=0')\" title=\"" + HttpUtility.HtmlAttributeEncode(Tip) + "\">";
                            todayHTML += dt_fisrt.Day.ToString();
                            todayHTML += "</td></tr>";

                        }
                        else
                        {
                            todayHTML += "<table width=\"100%\">";
                            todayHTML += "<tr><td>";
                            todayHTML += dt_fisrt.Day.ToString();
                            todayHTML += "</td></tr>";
                        }
                        todayHTML += "</table>";
                        // The HTML goes in the column paired with column i, which holds the date
                        // text.
                        dr[i + 7] = todayHTML;
                        dt_fisrt = dt_fisrt.AddDays(1);

                    }
                }
                dt.Rows.Add(dr);
            }

            return dt;

        }
        #endregion
    }
}

//------------------------------------------------------------------
//消息中心
//------------------------------------------------------------------
namespace PlatformManage.HeadPageMagage
{
    /// <summary>
    /// 桌面
    /// </summary>
    public class MessagesItemObject : IBaseItem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            // The same constant is written as the Source attribute in GetListDescribe, which links
            // each listed item back to this object.
            get { return "MessageCenter"; }
        }
        /// <summary>
        /// 获取数据源
        /// </summary>
        /// <param name="parameter">记录主类型</param>
        /// <param name="amount">记录条数</param>
        /// <returns></returns>
		public System.Xml.Linq.XElement GetDataElement(string parameter, int amount)
		{
		    // Session "MemID" must hold GUID text. If it is missing, ToString throws; if it is
		    // malformed, the Guid constructor throws. Messages are ordered newest ValidTime first.
		    IEnumerable<Basic_Messages.Messages.Message> objItem = from item in Basic_Messages.Messages.GetUserValidMessages(new Guid(HttpContext.Current.Session["MemID"].ToString()), parameter, null, null)
		                  orderby item.ValidTime descending
		                  select item;
            // Keeps at most amount messages. An amount of zero or less keeps none, so the method
            // returns null.
            objItem = objItem.Take(amount);
		    // Returns null, not an empty Datasheet, when there is nothing to show.
		    if (objItem.Count() == 0)
		        return null;
		    
		    XElement items = new XElement("Datasheet");
		    XAttribute att = new XAttribute("Title", parameter);
		    items.Add(att);
		    att = new XAttribute("More", "");
		    items.Add(att);
		    att = new XAttribute("Icon", "");
		    items.Add(att);
		    //添加记录
		    foreach (Basic_Messages.Messages.Message item in objItem)
		    {
				// Each row carries a caption, a valid time and a click script. The script opens
				// the message URL in a window named ReadMessages, so later clicks reuse that
				// window.
				XElement Row = new XElement("Row");
				items.Add(Row);
				att =new XAttribute("Caption", item.Caption);
				Row.Add(att);
			    att=new XAttribute("Date",item.ValidTime );
				Row.Add(att);
			    att=new XAttribute("Click", "window.open('" + item.URL + "','ReadMessages','fullscreen=0,toolbar=0,location=0,directories=0,status=0,menubar=0,scrollbars=1,resizable=1');");
				Row.Add(att);
				att=new XAttribute("NewIcon", "");
				Row.Add(att);
			}
		    return items;
        }
        /// <summary>
        /// 获得节点表
        /// </summary>
        /// <returns></returns>
        public XElement GetListDescribe()
        {
            XElement Node = new XElement("Items");
            XAttribute att = new XAttribute("Title", "消息中心");
            Node.Add(att);
            string[] strArr = Basic_Messages.Messages.GetMessageTitle();
            for (int i = 0; i < strArr.Length; i++)
            {
                //读入数据列表
                String strName = strArr[i];
                // Each message title is used as both the display title and the Parameter. That
                // Parameter value is the same kind of value GetDataElement takes.
                XElement item = new XElement("Item",
                    new XAttribute("Title", strName),
                    new XAttribute("Parameter", strName),
                    new XAttribute("Source", Title));
                Node.Add(item);
            }
            return Node;
        }
    }
}
