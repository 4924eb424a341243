/*
 * Represents a station member. GetAllChildPersonnels passes the base GetPersonnelsOfStations a
 * condition that c.f2 equals this station's ID, quoted as text.
 */
using System;

namespace JALSALIA.Members
{
    /// <summary>
    /// 岗位
    /// </summary>
    public class Station : MemberCommon
    {
        public Station(Guid id, string name) : base(id, name)
        {
        }

        /// <summary>
        /// 获取任职于本岗位的人员
        /// </summary>
        public override Personnel[] GetAllChildPersonnels()
        {
            return GetPersonnelsOfStations("c.f2='" + this.ID + "'");
        }
    }
}
