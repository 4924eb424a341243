namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 节点的序列化状态
    /// </summary>
    public enum SerializStatusType
    {
        /// <summary>
        /// 与数据库一致
        /// </summary>
        None,
        /// <summary>
        /// 新创建，尚未保存
        /// </summary>
        IsNew
    }
}
