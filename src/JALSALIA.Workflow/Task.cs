/*
 * Maps dbo.Basic_WfTask with LINQ to SQL single-table inheritance. The TaskType column decides
 * whether a row becomes a HandcraftTask (1), an AutoTask (2) or a FlowReferenceTask (3), and a
 * code not listed falls back to HandcraftTask because of IsDefault. Every property is read-only
 * and filled through its Storage field. The owning flow instance comes through an association on
 * FlowInstanceId, and the sender and receiver are exposed as SimpleMemberInfo wrappers built from
 * the stored ids.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using JALSALIA.Common;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 任务（TaskType 区分人工、自动、流程引用三种任务）
    /// </summary>
    [Table(Name = "dbo.Basic_WfTask")]
    [InheritanceMapping(Code = 1, Type = typeof(HandcraftTask), IsDefault = true)]
    [InheritanceMapping(Code = 2, Type = typeof(AutoTask))]
    [InheritanceMapping(Code = 3, Type = typeof(FlowReferenceTask))]
    public abstract class Task
    {
        private Guid _Id;
        private int _TaskType;
        private Guid _FlowInstanceId;
        /// <summary>
        /// EntityRef lets LINQ to SQL load the owning FlowInstance on the first read of the
        /// FlowInstance property rather than together with the task row.
        /// </summary>
        private EntityRef<FlowInstance> _FlowInstance;
        private Guid _SendUserId;
        private Guid _ReceiveUserId;
        private DateTime _ReceiveDatetime;
        private DateTime _NeedCompleteTime;
        /// <summary>
        /// TaskFactory matches Status as bit flags, so one task may carry several status bits at
        /// once.
        /// </summary>
        private TaskStatusType _Status;

        /// <summary>
        /// 编号
        /// </summary>
        [Column(Storage = "_Id", IsPrimaryKey = true)]
        public Guid Id
        {
            get { return _Id; }
        }

        [Column(Storage = "_TaskType", IsDiscriminator = true)]
        internal int TaskType
        {
            get { return _TaskType; }
        }

        [Column(Storage = "_FlowInstanceId")]
        internal Guid FlowInstanceId
        {
            get { return _FlowInstanceId; }
        }

        /// <summary>
        /// 所属流程实例
        /// </summary>
        [Association(Storage = "_FlowInstance", ThisKey = "FlowInstanceId", OtherKey = "Id", IsForeignKey = true)]
        public FlowInstance FlowInstance
        {
            get { return _FlowInstance.Entity; }
        }

        [Column(Storage = "_SendUserId")]
        internal Guid SendUserId
        {
            get { return _SendUserId; }
        }

        /// <summary>
        /// 发送人
        /// </summary>
        public SimpleMemberInfo SendUser
        {
            // A new wrapper holding only the stored id is built on every read; nothing about the
            // user is looked up here, and ReceiveUser works the same way.
            get { return new SimpleMemberInfo(_SendUserId); }
        }

        [Column(Storage = "_ReceiveUserId")]
        internal Guid ReceiveUserId
        {
            get { return _ReceiveUserId; }
        }

        /// <summary>
        /// 接收人
        /// </summary>
        public SimpleMemberInfo ReceiveUser
        {
            get { return new SimpleMemberInfo(_ReceiveUserId); }
        }

        /// <summary>
        /// 接收时间
        /// </summary>
        [Column(Storage = "_ReceiveDatetime")]
        public DateTime ReceiveDatetime
        {
            get { return _ReceiveDatetime; }
        }

        /// <summary>
        /// 要求完成时间
        /// </summary>
        [Column(Storage = "_NeedCompleteTime")]
        public DateTime NeedCompleteTime
        {
            get { return _NeedCompleteTime; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Column(Storage = "_Status")]
        public TaskStatusType Status
        {
            get { return _Status; }
        }
    }

    /// <summary>
    /// 人工任务
    /// </summary>
    public class HandcraftTask : Task
    {
    }

    /// <summary>
    /// 自动任务
    /// </summary>
    public class AutoTask : Task
    {
    }

    /// <summary>
    /// 流程引用任务
    /// </summary>
    public class FlowReferenceTask : Task
    {
    }
}
