/*
 * Base for units, stations and personnel. It holds an immutable id and name and provides static
 * helpers that turn SQL rows into Personnel arrays.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JALSALIA.Extensions;

namespace JALSALIA.Members
{
    /// <summary>
    /// 组织成员(单位、岗位、人员)的公共基类
    /// </summary>
    public abstract class MemberCommon
    {
        private Guid _ID;
        private string _Name;

        protected MemberCommon(Guid id, string name)
        {
            this._ID = id;
            this._Name = name;
        }

        /// <summary>
        /// 成员标识
        /// </summary>
        public Guid ID
        {
            get { return this._ID; }
        }

        /// <summary>
        /// 成员名称
        /// </summary>
        public string Name
        {
            get { return this._Name; }
        }

        /// <summary>
        /// 获取下属的所有人员
        /// </summary>
        /// <returns>返回下属的所有人员</returns>
        public abstract Personnel[] GetAllChildPersonnels();

        /// <summary>
        /// 获取任职于满足条件的岗位(t6 别名 c)的人员
        /// </summary>
        /// <param name="stationWhere">岗位条件</param>
        protected static Personnel[] GetPersonnelsOfStations(string stationWhere)
        {
            // Joins t5 (a) to t7 (b) on a.f1=b.f2, and t7 to t6 (c) on b.f1=c.f2. stationWhere is
            // appended after "and", so it must be a bare condition on these aliases. distinct
            // keeps a person once even when several of their stations match.
            return GetPersonnels("select distinct a.f1, a.f2 from t5 a, t7 b, t6 c where a.f1=b.f2 and b.f1=c.f2 and " + stationWhere);
        }

        /// <summary>
        /// 按查询语句(列 f1 标识, f2 姓名)获取人员
        /// </summary>
        internal static Personnel[] GetPersonnels(string sql)
        {
            List<Personnel> list = new List<Personnel>();
            foreach (DataRowView drv in DBCommon.Instance.GetResultViewBySql(sql))
            {
                // Column f1 must hold uniqueidentifier values, because it is cast straight to
                // Guid. A NULL f2 becomes an empty string.
                list.Add(new Personnel((Guid)drv["f1"], drv["f2"].ToString()));
            }
            return list.ToArray();
        }
    }
}
