using System;
using System.Collections.Generic;
using JALSALIA.Common;
using JALSALIA.Common.HierarchyModel;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 人工步骤
    /// </summary>
    public class HandcraftStep : Node
    {
        private List<SimpleMemberInfo> _Handlers = new List<SimpleMemberInfo>();

        public HandcraftStep() : base() { }

        public HandcraftStep(Guid id) : base(id) { }

        /// <summary>
        /// 处理人类型
        /// </summary>
        public TransactorType Transactor { get; set; }

        /// <summary>
        /// 配置的处理人（人员、单位、角色或职务）
        /// </summary>
        public List<SimpleMemberInfo> Handlers
        {
            get { return _Handlers; }
        }
    }
}
