/*
 * Maps a row of dbo.Basic_WfFlowInstance to a read-only object that LINQ to SQL fills through the
 * Storage fields; Task.FlowInstance reaches it by matching Id.
 */
using System;
using System.Data.Linq.Mapping;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 流程实例
    /// </summary>
    [Table(Name = "dbo.Basic_WfFlowInstance")]
    public class FlowInstance
    {
        private Guid _Id;
        private string _Name;

        /// <summary>
        /// 编号
        /// </summary>
        [Column(Storage = "_Id", IsPrimaryKey = true)]
        internal Guid Id
        {
            get { return _Id; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Column(Storage = "_Name")]
        public string Name
        {
            get { return _Name; }
        }
    }
}
