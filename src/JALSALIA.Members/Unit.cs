/*
 * Represents a unit member. GetAllChildPersonnels passes GetPersonnelsOfStations a like condition,
 * so any c.f1 containing this unit's ID anywhere matches, not only an exact value.
 */
using System;

namespace JALSALIA.Members
{
    /// <summary>
    /// 单位(部门)
    /// </summary>
    public class Unit : MemberCommon
    {
        public Unit(Guid id, string name) : base(id, name)
        {
        }

        /// <summary>
        /// 获取本单位及所有下级单位的岗位上的人员
        /// </summary>
        public override Personnel[] GetAllChildPersonnels()
        {
            return GetPersonnelsOfStations("c.f1 like '%" + this.ID + "%'");
        }
    }
}
