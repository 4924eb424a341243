/*
 * Wraps a member's Guid identity, fixed at construction.
 */
using System;

namespace JALSALIA.Common
{
    /// <summary>
    /// 以标识表示的组织成员
    /// </summary>
    public class SimpleMemberInfo
    {
        public SimpleMemberInfo(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; private set; }
    }
}
