using System;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 流程运行事件参数
    /// </summary>
    public class RuntimeEventArgs : EventArgs
    {
    }
}
