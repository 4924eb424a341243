using System;
using System.Data.Linq.Mapping;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 人工步骤的数据实体
    /// </summary>
    [Table(Name = "dbo.Basic_WfHandcraftStep")]
    public class Basic_WfHandcraftStep
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public Guid Id { get; set; }

        /// <summary>
        /// 处理人类型（TransactorType 的值）
        /// </summary>
        [Column]
        public int Transactor { get; set; }

        /// <summary>
        /// 配置的处理人编号（人员、单位、角色或职务），以";"分隔
        /// </summary>
        [Column]
        public string Handlers { get; set; }
    }
}
