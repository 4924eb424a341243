namespace ZENRERIX
{
    /// <summary>
    /// 项目日志类型
    /// </summary>
    public enum LogType
    {
        /// <summary>登录</summary>
        Login,
        /// <summary>新增</summary>
        Add,
        /// <summary>修改</summary>
        Edit,
        /// <summary>删除</summary>
        Delete
    }
}
