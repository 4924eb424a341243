/*
 * Reads the tasks received by one user, split by kind. The generic base does the querying, and
 * each subclass fixes T to one Task subtype and keeps a single shared instance. OfType<T> lets
 * LINQ to SQL restrict the rows to that subtype's discriminator code. Every call opens its own
 * data context and materializes the result with ToList before returning.
 */
using System.Collections.Generic;
using System.Linq;
using JALSALIA.Common;
using JALSALIA.Extensions.Workflow;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 任务工厂：读取某人接收的某一种任务
    /// </summary>
    /// <typeparam name="T">任务种类</typeparam>
    public abstract class TaskFactory<T> where T : Task
    {
        /// <summary>
        /// 用户的全部任务
        /// </summary>
        /// <param name="User">接收人</param>
        /// <returns></returns>
        public IEnumerable<T> GetTasks(SimpleMemberInfo User)
        {
            Basic_WokflowDataClassesDataContext dataContext = new Basic_WokflowDataClassesDataContext();
            return dataContext.Basic_WfTask.OfType<T>().Where(p => p.ReceiveUserId == User.Id).ToList();
        }

        /// <summary>
        /// 用户的状态含有指定标志的任务
        /// </summary>
        /// <param name="User">接收人</param>
        /// <param name="Status">状态标志</param>
        /// <returns></returns>
        public IEnumerable<T> GetTasks(SimpleMemberInfo User, TaskStatusType Status)
        {
            Basic_WokflowDataClassesDataContext dataContext = new Basic_WokflowDataClassesDataContext();
            // A task matches when its status shares at least one bit with the requested flags. For
            // example, stored 0b0101 and requested 0b0100 give 0b0100, which is not 0, so the task
            // matches. Requesting 0 matches nothing.
            return dataContext.Basic_WfTask.OfType<T>().Where(p => p.ReceiveUserId == User.Id && (p.Status & Status) != 0).ToList();
        }
    }

    /// <summary>
    /// 人工任务工厂
    /// </summary>
    public class HandcraftTaskFactory : TaskFactory<HandcraftTask>
    {
        /// <summary>
        /// The instance is created when the class is first used. The factory has no instance
        /// fields, so one object can serve every caller.
        /// </summary>
        private static HandcraftTaskFactory _Factory = new HandcraftTaskFactory();

        /// <summary>
        /// 获取实例
        /// </summary>
        public static HandcraftTaskFactory Instance()
        {
            return _Factory;
        }
    }

    /// <summary>
    /// 自动任务工厂
    /// </summary>
    public class AutoTaskFactory : TaskFactory<AutoTask>
    {
        private static AutoTaskFactory _Factory = new AutoTaskFactory();

        /// <summary>
        /// 获取实例
        /// </summary>
        public static AutoTaskFactory Instance()
        {
            return _Factory;
        }
    }

    /// <summary>
    /// 流程引用任务工厂
    /// </summary>
    public class FlowReferenceTaskFactory : TaskFactory<FlowReferenceTask>
    {
        private static FlowReferenceTaskFactory _Factory = new FlowReferenceTaskFactory();

        /// <summary>
        /// 获取实例
        /// </summary>
        public static FlowReferenceTaskFactory Instance()
        {
            return _Factory;
        }
    }
}
