/*
 * Describes a button placed on a workflow step: which WfButton it is, its Sequence, the owning
 * HandcraftStep, and a list of referenced buttons. The parameterless constructor gets a new Guid
 * from Node, while the other keeps the given one.
 */
using System;
using System.Collections.Generic;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 工作流步骤的按钮配置
    /// </summary>
    public class WfButtonConfig : Node
    {
        private List<WfButton> _References = new List<WfButton>();

        public WfButtonConfig() : base() { }

        public WfButtonConfig(Guid id) : base(id) { }

        /// <summary>
        /// 按钮
        /// </summary>
        public WfButton WfButton { get; set; }

        /// <summary>
        /// 顺序
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// 所属步骤
        /// </summary>
        public HandcraftStep Step { get; set; }

        /// <summary>
        /// 引用的按钮
        /// </summary>
        public List<WfButton> References
        {
            get { return _References; }
        }
    }
}
