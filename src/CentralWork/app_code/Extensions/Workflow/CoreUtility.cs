/*
 * Extension methods that put the workflow factories behind SimpleMemberInfo, Task and
 * HandcraftStep. They look up a user's consigns, calendar and tasks, describe a task's status in
 * words, and choose a step's default handlers. Nothing is stored; each call asks the singleton
 * factory instances afresh.
 */
using System.Collections.Generic;
using System.Linq;
using Applications.Examine;
using Applications.SMS;
using JALSALIA.CalendarUtility;
using JALSALIA.Common;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Workflow;
using Send = Applications.SMS.Send;

namespace JALSALIA.Extensions.Workflow
{
    public static class CoreUtility
    {
        public static IEnumerable<Consign> GetConsigns(this SimpleMemberInfo User)
        {
            return ConsignFactory.Instance().GetConsignsByUser(User);
        }

        public static IEnumerable<Consign> GetAllConsigns(this SimpleMemberInfo User)
        {
            return ConsignFactory.Instance().GetAllConsignsByUser(User);
        }

        public static Calendar GetCalendar(this SimpleMemberInfo User)
        {
            return CalendarFactory.Instance().GetUserMapCalendar(User);
        }

        /// <summary>
        /// Merges handcraft, auto and flow-reference tasks into one list; OfType keeps only items
        /// that are Task, which also drops nulls.
        /// </summary>
        public static IEnumerable<Task> GetTasks(this SimpleMemberInfo User)
        {
            List<Task> theTasks = new List<Task>();
            #region handcraftTasks
            HandcraftTaskFactory hFac = HandcraftTaskFactory.Instance();
            theTasks.AddRange(hFac.GetTasks(User).OfType<Task>());
            #endregion

            #region autoTasks
            AutoTaskFactory aFac = AutoTaskFactory.Instance();
            theTasks.AddRange(aFac.GetTasks(User).OfType<Task>());
            #endregion

            #region flowReferenceTasks
            FlowReferenceTaskFactory rFac = FlowReferenceTaskFactory.Instance();
            theTasks.AddRange(rFac.GetTasks(User).OfType<Task>());
            #endregion

            // Newest received tasks come first; the ordering runs when the result is enumerated,
            // over the list built here.
            return theTasks.OrderByDescending(p => p.ReceiveDatetime);
        }

        /// <summary>
        /// Same merge and ordering, but each factory filters by the given status.
        /// </summary>
        public static IEnumerable<Task> GetTasks(this SimpleMemberInfo User, TaskStatusType thisTaskStatusType)
        {
            List<Task> theTasks = new List<Task>();
            #region handcraftTasks
            HandcraftTaskFactory hFac = HandcraftTaskFactory.Instance();
            theTasks.AddRange(hFac.GetTasks(User, thisTaskStatusType).OfType<Task>());
            #endregion

            #region autoTasks
            AutoTaskFactory aFac = AutoTaskFactory.Instance();
            theTasks.AddRange(aFac.GetTasks(User, thisTaskStatusType).OfType<Task>());
            #endregion

            #region flowReferenceTasks
            FlowReferenceTaskFactory rFac = FlowReferenceTaskFactory.Instance();
            theTasks.AddRange(rFac.GetTasks(User, thisTaskStatusType).OfType<Task>());
            #endregion

            return theTasks.OrderByDescending(p => p.ReceiveDatetime);
        }

        /// <summary>
        /// Status is read as bit flags: each set flag adds a label, joined by ";" in the fixed
        /// order Open, Save, Archive, Suspend, Aefter, Wait, Waiting, Retreat, Complete. For
        /// example, Open and Save give "打开;保存", and no set flag gives an empty string.
        /// </summary>
        public static string GetTaskStatusComment(this Task thisTask)
        {
            string comment = string.Empty;
            // The empty check decides whether a separator must go before the new label.
            if ((thisTask.Status & TaskStatusType.Open) != 0)
            {
                if (string.IsNullOrEmpty(comment))
                    comment = "打开";
                else
                    comment += ";打开";
            }

            if ((thisTask.Status & TaskStatusType.Save) != 0)
            {
                if (string.IsNullOrEmpty(comment))
                    comment = "保存";
                else
                    comment += ";保存";
            }

            if ((thisTask.Status & TaskStatusType.Archive) != 0)
            {
                if (string.IsNullOrEmpty(comment))
                    comment = "归档";
                else
                    comment += ";归档";
            }

            if ((thisTask.Status & TaskStatusType.Suspend) != 0)
            {
                if (string.IsNullOrEmpty(comment))
                    comment = "暂停";
                else
                    comment += ";暂停";
            }

            if ((thisTask.Status & TaskStatusType.Aefter) != 0)
            {
                if (string.IsNullOrEmpty(comment))
                    comment = "他人已处理";
                else
                    comment += ";他人已处理";
            }

            if ((thisTask.Status & TaskStatusType.Wait) != 0)
            {
                if (string.IsNullOrEmpty(comment))
                    comment = "等待";
                else
                    comment += ";等待";
            }

            if ((thisTask.Status & TaskStatusType.Waiting) != 0)
            {
                if (string.IsNullOrEmpty(comment))
                    comment = "待处理";
                else
                    comment += ";待处理";
            }

            if ((thisTask.Status & TaskStatusType.Retreat) != 0)
            {
                if (string.IsNullOrEmpty(comment))
                    comment = "退回";
                else
                    comment += ";退回";
            }

            if ((thisTask.Status & TaskStatusType.Complete) != 0)
            {
                if (string.IsNullOrEmpty(comment))
                    comment = "完成";
                else
                    comment += ";完成";
            }
            return comment;
        }

        public static IEnumerable<SimpleMemberInfo> GetDefaultHandlers(this HandcraftStep thisStep, Task thisTask, SimpleMemberInfo thisUser)
        {
            // Transactor types that name fixed handlers return the step's stored Handlers list.
            // Manager, role, unit-duty and lower or super manager types are worked out for this
            // task and user through GetDisposeUsers. Any other type yields an empty list.
            switch (thisStep.Transactor)
            {
                case TransactorType.AndPeople:
                case TransactorType.OrPeople:
                case TransactorType.AndUnit:
                case TransactorType.OrUnit:
                case TransactorType.AndRoleClass:
                case TransactorType.OrRoleClass:
                    return thisStep.Handlers;
                case TransactorType.AndManager:
                case TransactorType.OrManager:
                case TransactorType.AndRole:
                case TransactorType.OrRole:
                case TransactorType.AndUnitDuty:
                case TransactorType.OrUnitDuty:
                case TransactorType.LowerManager:
                case TransactorType.SuperManager:
                    return thisStep.GetDisposeUsers(thisTask, thisUser, null);
                default:
                    return new List<SimpleMemberInfo>();
            }
        }
    }
}
