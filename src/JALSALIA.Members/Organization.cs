/*
 * Finds personnel related to a person through units and roles by building nested SQL. UnitsOf
 * yields the unit ids of the person's stations. The three manager methods pass that set, its t4.f3
 * values, or the t4.f1 values that point to it into GetManagersOfUnits. GetRolePersonnels reads
 * Basic_RolePersonnel.
 */
using System;

namespace JALSALIA.Members
{
    /// <summary>
    /// 人员在组织中的关系：所在单位、上下级单位的领导，担任的角色
    /// </summary>
    public static class Organization
    {
        /// <summary>
        /// 人员任职岗位所在的单位（岗位路径末尾36个字符）
        /// </summary>
        private static string UnitsOf(Guid personnelId)
        {
            // Returns SQL text, not results, for use inside an in (...) clause. The unit id is
            // taken as the last 36 characters of t6.f1, the length of a hyphenated Guid string.
            return "select right(s.f1, 36) from t6 s, t7 p where s.f2=p.f1 and p.f2='" + personnelId + "'";
        }

        /// <summary>
        /// 人员所在单位的领导
        /// </summary>
        /// <param name="personnelId">人员标识</param>
        public static Personnel[] GetManagers(Guid personnelId)
        {
            return GetManagersOfUnits(UnitsOf(personnelId));
        }

        /// <summary>
        /// 人员所在单位的上级单位的领导
        /// </summary>
        /// <param name="personnelId">人员标识</param>
        public static Personnel[] GetSuperManagers(Guid personnelId)
        {
            // Takes t4.f3 for the person's units, while GetLowerManagers takes t4.f1 where f3 is
            // one of them, so the two follow the same link in opposite directions.
            return GetManagersOfUnits("select u.f3 from t4 u where u.f1 in (" + UnitsOf(personnelId) + ")");
        }

        /// <summary>
        /// 人员所在单位的下级单位的领导
        /// </summary>
        /// <param name="personnelId">人员标识</param>
        public static Personnel[] GetLowerManagers(Guid personnelId)
        {
            return GetManagersOfUnits("select u.f1 from t4 u where u.f3 in (" + UnitsOf(personnelId) + ")");
        }

        /// <summary>
        /// 担任角色的人员
        /// </summary>
        /// <param name="roleId">角色标识</param>
        public static Personnel[] GetRolePersonnels(Guid roleId)
        {
            return MemberCommon.GetPersonnels("select distinct a.f1, a.f2 from t5 a, Basic_RolePersonnel r where a.f1=r.PersonnelID and r.RoleID='" + roleId + "'");
        }

        /// <summary>
        /// 任职于单位领导岗位的人员
        /// </summary>
        /// <param name="unitSql">查询单位标识的语句</param>
        private static Personnel[] GetManagersOfUnits(string unitSql)
        {
            // A person is returned when one of their stations is listed in Basic_ManagerStation
            // and its path ends in one of the given unit ids. distinct removes repeats.
            return MemberCommon.GetPersonnels("select distinct a.f1, a.f2 from t5 a, t7 b, t6 c, Basic_ManagerStation m where a.f1=b.f2 and b.f1=c.f2 and c.f2=m.StationID and right(c.f1, 36) in (" + unitSql + ")");
        }
    }
}
