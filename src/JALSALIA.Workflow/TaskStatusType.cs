using System;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 任务状态（可组合的标志）
    /// </summary>
    [Flags]
    public enum TaskStatusType
    {
        /// <summary>
        /// 打开
        /// </summary>
        Open = 1,
        /// <summary>
        /// 保存
        /// </summary>
        Save = 2,
        /// <summary>
        /// 归档
        /// </summary>
        Archive = 4,
        /// <summary>
        /// 暂停
        /// </summary>
        Suspend = 8,
        /// <summary>
        /// 他人已处理
        /// </summary>
        Aefter = 16,
        /// <summary>
        /// 等待
        /// </summary>
        Wait = 32,
        /// <summary>
        /// 待处理
        /// </summary>
        Waiting = 64,
        /// <summary>
        /// 退回
        /// </summary>
        Retreat = 128,
        /// <summary>
        /// 完成
        /// </summary>
        Complete = 256
    }
}
