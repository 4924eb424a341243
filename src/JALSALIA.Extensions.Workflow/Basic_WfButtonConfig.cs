using System;
using System.Data.Linq.Mapping;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 工作流按钮配置的数据实体
    /// </summary>
    [Table(Name = "dbo.Basic_WfButtonConfig")]
    public class Basic_WfButtonConfig
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public Guid Id { get; set; }

        /// <summary>
        /// 按钮编号
        /// </summary>
        [Column]
        public Guid ButtonId { get; set; }

        /// <summary>
        /// 步骤编号
        /// </summary>
        [Column]
        public Guid StepId { get; set; }

        /// <summary>
        /// 顺序
        /// </summary>
        [Column]
        public int Sequence { get; set; }

        /// <summary>
        /// 引用的按钮编号，以";"分隔
        /// </summary>
        [Column]
        public string References { get; set; }
    }
}
