/*
 * Resolves member ids to Personnel, Station or Unit objects. One query unions lookups in t5, t6
 * and t4, tagging their rows with kind 1, 2 or 3, and the first row decides the type. The array
 * overload repeats the single lookup for each id and drops unknown ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JALSALIA.Extensions;

namespace JALSALIA.Members
{
    /// <summary>
    /// 按标识获取组织成员
    /// </summary>
    public static class Instance
    {
        /// <summary>
        /// 获取指定标识的成员
        /// </summary>
        /// <param name="id">成员标识</param>
        /// <returns>返回单位、岗位或人员；不存在时返回null</returns>
        public static MemberCommon GetMember(Guid id)
        {
            DataView dv = DBCommon.Instance.GetResultViewBySql(
                "select 1 as kind, f2 as name from t5 where f1='" + id + "'" +
                " union all select 2, f3 from t6 where f2='" + id + "'" +
                " union all select 3, f2 from t4 where f1='" + id + "'");
            // No matching row in any of the three tables means the id is unknown.
            if (dv.Count == 0) return null;
            string name = dv[0]["name"].ToString();
            // If an id matches in several tables, only the first returned row is used, and union
            // all guarantees no order. Kind 3 falls through to default and yields a Unit.
            switch (Convert.ToInt32(dv[0]["kind"]))
            {
                case 1:
                    return new Personnel(id, name);
                case 2:
                    return new Station(id, name);
                default:
                    return new Unit(id, name);
            }
        }

        /// <summary>
        /// 获取指定标识的成员
        /// </summary>
        /// <param name="ids">成员标识数组</param>
        /// <returns>返回存在的成员</returns>
        public static MemberCommon[] GetMember(Guid[] ids)
        {
            List<MemberCommon> list = new List<MemberCommon>();
            foreach (Guid id in ids)
            {
                MemberCommon m = GetMember(id);
                if (m != null) list.Add(m);
            }
            return list.ToArray();
        }
    }
}
