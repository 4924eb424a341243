namespace JALSALIA.Workflow
{
    /// <summary>
    /// 步骤的处理人类型（And：全部处理，Or：任一人处理）
    /// </summary>
    public enum TransactorType
    {
        /// <summary>
        /// 指定人员
        /// </summary>
        AndPeople,
        OrPeople,
        /// <summary>
        /// 指定单位
        /// </summary>
        AndUnit,
        OrUnit,
        /// <summary>
        /// 指定角色类
        /// </summary>
        AndRoleClass,
        OrRoleClass,
        /// <summary>
        /// 发送人所在单位的领导
        /// </summary>
        AndManager,
        OrManager,
        /// <summary>
        /// 担任步骤所定角色的人员
        /// </summary>
        AndRole,
        OrRole,
        /// <summary>
        /// 担任步骤所定单位职务（岗位）的人员
        /// </summary>
        AndUnitDuty,
        OrUnitDuty,
        /// <summary>
        /// 发送人下级单位的领导
        /// </summary>
        LowerManager,
        /// <summary>
        /// 发送人上级单位的领导
        /// </summary>
        SuperManager
    }
}
