/*
 * Represents a single person in the member tree. As a leaf, it overrides GetAllChildPersonnels to
 * return an empty array rather than null.
 */
using System;

namespace JALSALIA.Members
{
    /// <summary>
    /// 人员
    /// </summary>
    public class Personnel : MemberCommon
    {
        public Personnel(Guid id, string name) : base(id, name)
        {
        }

        /// <summary>
        /// 人员没有下属人员
        /// </summary>
        public override Personnel[] GetAllChildPersonnels()
        {
            return new Personnel[0];
        }
    }
}
