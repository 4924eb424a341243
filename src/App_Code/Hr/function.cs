/*
 * Looks up a member's station and department identifiers and renders the HTML button bar for a
 * page, caching the markup in the ASP.NET session. GetHeadButton drives the flow: it resolves a
 * button type from the usage type and calls GetDepart and GetStation for the session's memid to
 * build the ids that a button's memberid may contain. It then finds the top-level parent through
 * GetOneData and turns each matching hr_button row into a list item. GetStation and GetDepart open
 * their own DBCommon on JALSALIAConnectionString, while GetOneData and the button query use
 * DBCommon.Instance.
 */
using System;
using System.Data;
using System.Web;
using System.Configuration;
using JALSALIA.Extensions;

namespace Applications.Hr
{
    public static class function
    {
        /// <summary>
        /// 获取指定当前人员的主岗位标识
        /// </summary>
        /// <param name="userid">当前人员标识</param>
        /// <returns>返回当前人员的主岗位标识</returns>
        public static string GetStation(string userid)
        {
            string retStation = string.Empty;
            DBCommon dbcom = new DBCommon(ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ConnectionString);
            // Single quotes in userid are doubled so the value stays one SQL literal, so a'b is
            // sent as 'a''b', and null is sent as an empty string. Only the first returned row is
            // read.
            DataView dataview = dbcom.GetResultViewBySql("select b.f1 as id from t5 a,t7 b where a.f1=b.f2 and a.f1='" + (userid ?? string.Empty).Replace("'", "''") + "'");
            if (dataview.Count > 0) retStation = dataview[0]["id"].ToString();
            return retStation;
        }

        /// <summary>
        /// 获取指定当前人员的主部门标识
        /// </summary>
        /// <param name="userid">当前人员标识</param>
        /// <returns>返回当前人员的主部门标识</returns>
        public static string GetDepart(string userid)
        {
            string retStation = string.Empty, depart = string.Empty;
            DBCommon dbcom = new DBCommon(ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ConnectionString);
            DataView dataview = dbcom.GetResultViewBySql("select b.f1 as id from t5 a,t7 b where a.f1=b.f2 and a.f1='" + (userid ?? string.Empty).Replace("'", "''") + "'");
            if (dataview.Count > 0) retStation = dataview[0]["id"].ToString();
            if (!string.IsNullOrEmpty(retStation))
            {
                // retStation is the value read by the first query, placed into the literal as it
                // is.
                DataView dataview2 = dbcom.GetResultViewBySql("select f1 from t6 where f2='" + retStation + "'");
                if (dataview2.Count > 0)
                {
                    string strtemp = dataview2[0]["f1"].ToString();
                    // Keeps the last 36 characters of f1, so a 40-character value yields
                    // characters 4 to 39. A value shorter than 36 characters makes Substring throw
                    // ArgumentOutOfRangeException.
                    depart = strtemp.Substring(strtemp.Length - 36);
                }
            }
            return depart;
        }

        /// <summary>
        /// 获取单个表字段的值
        /// </summary>
        /// <param name="tablename">表名</param>
        /// <param name="fieldname">字段列表</param>
        /// <param name="where">查询条件</param>
        /// <returns>返回单个表字段的值</returns>
        public static string GetOneData(string tablename, string fieldname, string where)
        {
            // All three arguments go into the SQL text as given, so where must be a complete
            // condition. The first column of the first row is returned as text, or an empty string
            // when no row matches.
            DataView dataview = DBCommon.Instance.GetResultViewBySql("select " + fieldname + " from " + tablename + " where " + where);
            if (dataview.Count > 0) return dataview[0][0].ToString();
            return string.Empty;
        }

        /// <summary>
        /// 获取顶部按钮
        /// </summary>
        /// <param name="useType">类型
        /// 1:部门
        /// 2:岗位
        /// 3:人员
        /// </param>
        /// <returns>返回顶部按钮</returns>
        public static string GetHeadButton(string useType)
        {
            string utype = string.Empty, buttonType = string.Empty;
            // Any useType other than "1", "2" or "3" leaves utype empty, and the lookups below
            // then run with an empty label.
            switch (useType)
            {
                case "3":
                    utype = "人员应用";
                    break;
                case "1":
                    utype = "部门应用";
                    break;
                case "2":
                    utype = "岗位应用";
                    break;
            }
            // Cached markup is reused only while the session's stored utype equals the requested
            // one, so asking for another type rebuilds it.
            if (HttpContext.Current.Session["utype"] != null && HttpContext.Current.Session["utype"].ToString().Trim() == utype.Trim() && HttpContext.Current.Session["buttonstr"] != null) return HttpContext.Current.Session["buttonstr"].ToString().Trim();
            DBCommon dbcom = new DBCommon(ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ConnectionString);
            DataView dataview = dbcom.GetResultViewBySql("select f1 from t10 where f5='" + utype + "'");
            // When t10 has no row for the label, the type becomes -1, and only buttons whose
            // buttontype contains -1 can match.
            if (dataview.Count > 0) buttonType = dataview[0][0].ToString().Replace("{", "").Replace("}", ""); else buttonType = "-1";
            // Session["memid"] must be set, or ToString throws NullReferenceException. An empty
            // department or station leaves an empty entry, which the split below drops.
            string memids = GetDepart(HttpContext.Current.Session["memid"].ToString()) + "," + GetStation(HttpContext.Current.Session["memid"].ToString()) + "," + HttpContext.Current.Session["memid"];
            string strMemberID = string.Empty;
            string[] arrytemp = memids.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < arrytemp.Length; i++)
            {
                string resStr = arrytemp[i];
                // Each id becomes one LIKE test with its braces removed. For ids D, S and M the
                // loop builds " or memberid like '%D%' or memberid like '%S%' or memberid like
                // '%M%'".
                strMemberID = strMemberID + " or memberid like '%" + resStr.Replace("{", "").Replace("}", "") + "%'";
            }
            // Substring(4) removes the leading " or " so the chain can sit inside the parentheses
            // of the WHERE clause.
            if (!string.IsNullOrEmpty(strMemberID)) strMemberID = strMemberID.Substring(4);
            buttonType = buttonType.Replace("{", "").Replace("}", "");
            string retStr = "<div id='right_title' nowrap='true'><ul class='right_title_menu'>";
            // Lists only children of the row GetOneData returns for parentid=0, in taxis order.
            // Each button must match the type and at least one member id.
            DataView dv = DBCommon.Instance.GetResultViewBySql("select * from hr_button where buttontype like '%" + buttonType + "%' and parentid=" + GetOneData("hr_button", "id", "parentid=0") + " And (" + strMemberID + ") order by taxis");
            for (int i = 0; i < dv.Count; i++)
            {
                // Rows with an ico value get an img before the title. The url and id are passed to
                // openUrl in the onclick handler.
                if (!string.IsNullOrEmpty(dv[i]["ico"].ToString()))
                {
                    retStr = retStr + "<li><a href='#' onclick='openUrl(\"" + dv[i]["url"] + "\", \"" + dv[i]["id"] + "\")' onfocus='blur();'><span><img src='" + dv[i]["ico"] + "' class='icon16' align='absmiddle' border='0'>&nbsp;" + dv[i]["title"] + "</span></a></li>";
                }
                else
                {
                    retStr = retStr + "<li><a href='#' onclick='openUrl(\"" + dv[i]["url"] + "\",\"" + dv[i]["id"] + "\")' onfocus='blur();'><span>&nbsp;" + dv[i]["title"] + "</span></a></li>";
                }
            }
            retStr = retStr + "</ul></div>";
            // Stores the type and markup after building, so the next call with the same type
            // returns at the cache check without touching the database.
            HttpContext.Current.Session["utype"] = utype;
            HttpContext.Current.Session["buttonstr"] = retStr;
            return retStr;
        }
    }
}
