/*
 * Describes a manual workflow step and turns its handler type into the concrete people who must
 * act. GetDisposeUsers picks the lookup from Transactor: manager types start from the sender's id,
 * and role and unit-duty types walk the configured Handlers. Every other type leaves the list
 * empty. The gathered personnel are reduced to distinct IDs and returned as new SimpleMemberInfo
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALSALIA.Common;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Members;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 人工步骤
    /// </summary>
    public class HandcraftStep : Node
    {
        private List<SimpleMemberInfo> _Handlers = new List<SimpleMemberInfo>();

        public HandcraftStep() : base() { }

        public HandcraftStep(Guid id) : base(id) { }

        /// <summary>
        /// 处理人类型
        /// </summary>
        public TransactorType Transactor { get; set; }

        /// <summary>
        /// 配置的处理人（人员、单位、角色或职务）
        /// </summary>
        public List<SimpleMemberInfo> Handlers
        {
            get { return _Handlers; }
        }

        /// <summary>
        /// 按处理人类型从组织中找出的处理人
        /// </summary>
        /// <param name="thisTask">当前任务</param>
        /// <param name="thisUser">发送人</param>
        /// <param name="e">运行事件参数（可为 null）</param>
        /// <returns>领导类型为发送人所在单位、上级单位或下级单位的领导；角色、单位职务类型为担任步骤所定角色、岗位的人员；其他类型为空</returns>
        public IEnumerable<SimpleMemberInfo> GetDisposeUsers(Task thisTask, SimpleMemberInfo thisUser, RuntimeEventArgs e)
        {
            List<Personnel> users = new List<Personnel>();
            // The And and Or variants share a case because only who is a handler is decided here,
            // not how many of them must finish.
            switch (Transactor)
            {
                case TransactorType.AndManager:
                case TransactorType.OrManager:
                    users.AddRange(Organization.GetManagers(thisUser.Id));
                    break;
                case TransactorType.SuperManager:
                    users.AddRange(Organization.GetSuperManagers(thisUser.Id));
                    break;
                case TransactorType.LowerManager:
                    users.AddRange(Organization.GetLowerManagers(thisUser.Id));
                    break;
                case TransactorType.AndRole:
                case TransactorType.OrRole:
                    foreach (SimpleMemberInfo role in _Handlers)
                        users.AddRange(Organization.GetRolePersonnels(role.Id));
                    break;
                case TransactorType.AndUnitDuty:
                case TransactorType.OrUnitDuty:
                    foreach (MemberCommon station in Instance.GetMember(_Handlers.Select(p => p.Id).ToArray()))
                        users.AddRange(station.GetAllChildPersonnels());
                    break;
            }
            // A person reached twice appears once, in order of first appearance: roles A {p1, p2}
            // and B {p2, p3} give p1, p2, p3.
            return users.Select(p => p.ID).Distinct().Select(id => new SimpleMemberInfo(id)).ToList();
        }
    }
}
