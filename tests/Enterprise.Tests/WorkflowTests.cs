/*
 * Integration tests that seed rows directly with parameterised SQL, then check what the workflow
 * library reads back. The checks cover a user's tasks, consignments and calendar, a handcraft
 * step's default handlers for several transactor types, ordered button configs and queued SMS
 * reminders. Exec and ExecIn run one statement each on a fresh connection. AddTask, AddStep,
 * AddConsign and Org seed fixtures under new Guids, and each assertion filters by the ids a test
 * created.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using JALSALIA.CalendarUtility;
using JALSALIA.Common;
using JALSALIA.Extensions.Workflow;
using JALSALIA.Workflow;
using Xunit;

namespace Enterprise.Tests
{
    public class WorkflowTests
    {
        /// <summary>
        /// Uses the connection string named by TestDb.Platform; the task, step, consign, button and
        /// SMS rows are all seeded through it.
        /// </summary>
        static object Exec(string sql, params object[] args)
        {
            return ExecIn(TestDb.Platform, sql, args);
        }

        static object ExecIn(string setting, string sql, params object[] args)
        {
            using (var cn = new SqlConnection(ConfigurationManager.ConnectionStrings[setting].ConnectionString))
            {
                var cmd = new SqlCommand(sql, cn);
                for (int i = 0; i < args.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, args[i]);
                cn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Creates a flow instance named flowName and one task in it, sent by a random user and due
        /// two days after received; status is stored as the flags' integer. For example, received
        /// 2026-03-01 09:00 gives NeedCompleteTime 2026-03-03 09:00, the deadline the SMS test
        /// expects in its message.
        /// </summary>
        static Guid AddTask(int type, Guid user, DateTime received, TaskStatusType status, string flowName = "请假流程")
        {
            Guid flow = Guid.NewGuid(), id = Guid.NewGuid();
            Exec("insert into Basic_WfFlowInstance (Id, Name) values (@p0, @p1)", flow, flowName);
            Exec("insert into Basic_WfTask (Id, TaskType, FlowInstanceId, SendUserId, ReceiveUserId, ReceiveDatetime, NeedCompleteTime, Status) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                id, type, flow, Guid.NewGuid(), user, received, received.AddDays(2), (int)status);
            return id;
        }

        /// <summary>
        /// Stores the transactor type as its integer and the handler ids joined with ';', which is
        /// an empty string when none are given.
        /// </summary>
        static Guid AddStep(TransactorType type, params Guid[] handlers)
        {
            Guid id = Guid.NewGuid();
            Exec("insert into Basic_WfHandcraftStep (Id, Name, Transactor, Handlers) values (@p0, '审批', @p1, @p2)", id, (int)type, string.Join(";", handlers));
            return id;
        }

        [Fact]
        public void ToDoList_AllKindsNewestFirst_ByStatus_StatusComment()
        {
            var user = new SimpleMemberInfo(Guid.NewGuid());
            DateTime t = new DateTime(2026, 3, 1, 9, 0, 0);
            // The test expects task types 1, 2 and 3 to come back as HandcraftTask, AutoTask and
            // FlowReferenceTask.
            Guid h = AddTask(1, user.Id, t, TaskStatusType.Waiting);
            Guid a = AddTask(2, user.Id, t.AddHours(2), TaskStatusType.Open | TaskStatusType.Waiting);
            Guid r = AddTask(3, user.Id, t.AddHours(1), TaskStatusType.Complete);
            // Belongs to another user, so it must not appear in this user's list.
            AddTask(1, Guid.NewGuid(), t, TaskStatusType.Waiting);

            var all = user.GetTasks().ToList();
            // Newest ReceiveDatetime comes first: a at 11:00, r at 10:00, h at 09:00.
            Assert.Equal(new[] { a, r, h }, all.Select(p => p.Id));
            Assert.IsType<AutoTask>(all[0]);
            Assert.IsType<FlowReferenceTask>(all[1]);
            Assert.IsType<HandcraftTask>(all[2]);

            // Filtering by Waiting keeps a, whose status combines Open and Waiting, so the filter
            // is expected to test for the flag rather than an exact value. The Complete task r is
            // dropped.
            Assert.Equal(new[] { a, h }, user.GetTasks(TaskStatusType.Waiting).Select(p => p.Id));
            Assert.Equal("待处理", all[2].GetTaskStatusComment());
            // For combined flags, the text of each set flag is joined with ';'.
            Assert.Equal("打开;待处理", all[0].GetTaskStatusComment());
        }

        [Fact]
        public void ConsignsInForceAndAll_Calendar()
        {
            var user = new SimpleMemberInfo(Guid.NewGuid());
            DateTime now = DateTime.Now;
            Guid inForce = AddConsign(user.Id, now.AddDays(-1), now.AddDays(1));
            Guid past = AddConsign(user.Id, now.AddDays(-9), now.AddDays(-2));
            Guid future = AddConsign(user.Id, now.AddDays(2), now.AddDays(9));
            AddConsign(Guid.NewGuid(), now.AddDays(-1), now.AddDays(1));

            // Only a consignment whose span contains now is in force; past and future ones appear
            // only in GetAllConsigns.
            Assert.Equal(new[] { inForce }, user.GetConsigns().Select(p => p.Id));
            // Both sides are sorted because no order is asserted for GetAllConsigns.
            Assert.Equal(new[] { inForce, past, future }.OrderBy(p => p), user.GetAllConsigns().Select(p => p.Id).OrderBy(p => p));

            Guid cal = Guid.NewGuid();
            // Calendar rows go to the database named by TestDb.App, not the platform one.
            ExecIn(TestDb.App, "insert into Basic_Calendar (ID, Name, IsDefault) values (@p0, '夜班', 0)", cal);
            ExecIn(TestDb.App, "insert into Basic_CalendarCycle (CalendarID, StartPoint, EndPoint) values (@p0, 1260, 1740)", cal);
            // Marks 2026-05-01 as not a work day, which IsHoliDay is expected to report as true.
            ExecIn(TestDb.App, "insert into Basic_CalendarDay (CalendarID, Day, IsWorkDay) values (@p0, @p1, 0)", cal, new DateTime(2026, 5, 1));
            ExecIn(TestDb.App, "insert into Basic_CalendarUserMap (UserID, CalendarID) values (@p0, @p1)", user.Id, cal);
            Calendar calendar = user.GetCalendar();
            Assert.Equal(1740, calendar.Cycles.Single().EndPoint);
            Assert.True(calendar.IsHoliDay(new DateTime(2026, 5, 1)));
        }

        static Guid AddConsign(Guid user, DateTime begin, DateTime end)
        {
            Guid id = Guid.NewGuid();
            Exec("insert into Basic_WfConsign (Id, UserId, ConsignUserId, BeginTime, EndTime) values (@p0, @p1, @p2, @p3, @p4)", id, user, Guid.NewGuid(), begin, end);
            return id;
        }

        // 组织: 上级单位 top > 本单位 unit > 下级单位 low; 发送人在 unit 的普通岗位上
        class Org
        {
            /// <summary>
            /// Fresh ids per instance, so each test builds its own three-level tree.
            /// </summary>
            public Guid Top = Guid.NewGuid(), Unit = Guid.NewGuid(), Low = Guid.NewGuid();
            public Guid Sender, TopMgr, Mgr, LowMgr, DutyHolder, RoleHolder, Duty = Guid.NewGuid(), Role = Guid.NewGuid();

            /// <summary>
            /// Inserts the three units into t4, each row's f3 holding the id of the unit above it.
            /// Each unit's path joins ancestor ids with '/'. Sender and DutyHolder sit in unit,
            /// TopMgr in top, and LowMgr and RoleHolder in low.
            /// </summary>
            public Org()
            {
                Exec("insert into t4 (f1, f2, f3) values (@p0, '总公司', null), (@p1, '分公司', @p0), (@p2, '项目部', @p1)", Top, Unit, Low);
                string tp = Top.ToString(), up = tp + "/" + Unit, lp = up + "/" + Low;
                Sender = Person(up, Guid.NewGuid(), false);
                TopMgr = Person(tp, Guid.NewGuid(), true);
                Mgr = Person(up, Guid.NewGuid(), true);
                LowMgr = Person(lp, Guid.NewGuid(), true);
                // Uses Duty as the station id, so the station can be configured on a step as the
                // duty.
                DutyHolder = Person(up, Duty, false);
                RoleHolder = Person(lp, Guid.NewGuid(), false);
                Exec("insert into Basic_RolePersonnel (RoleID, PersonnelID) values (@p0, @p1)", Role, RoleHolder);
            }

            /// <summary>
            /// Adds a t5 row for the person, a t6 row for the station under path, and a t7 row
            /// joining station and person. A manager's station is also listed in
            /// Basic_ManagerStation.
            /// </summary>
            static Guid Person(string path, Guid station, bool manager)
            {
                Guid id = Guid.NewGuid();
                Exec("insert into t5 (f1, f2, f3) values (@p0, '李四', null)", id);
                Exec("insert into t6 (f1, f2, f3) values (@p0, @p1, '岗位')", path, station);
                Exec("insert into t7 (f1, f2) values (@p0, @p1)", station, id);
                if (manager)
                    Exec("insert into Basic_ManagerStation (StationID) values (@p0)", station);
                return id;
            }
        }

        /// <summary>
        /// Asks for default handlers as seen from org.Sender, with null as the first argument; ids
        /// are sorted so the assertions ignore order.
        /// </summary>
        static Guid[] Handlers(TransactorType type, Org org, params Guid[] configured)
        {
            var step = HandcraftStepFactory.Instance().Load(AddStep(type, configured));
            return step.GetDefaultHandlers(null, new SimpleMemberInfo(org.Sender)).Select(p => p.Id).OrderBy(p => p).ToArray();
        }

        [Fact]
        public void DefaultHandlers_ConfiguredPeople_Manager_UnknownTypeEmpty()
        {
            var org = new Org();
            Guid p1 = Guid.NewGuid(), p2 = Guid.NewGuid();
            Assert.Equal(new[] { p1, p2 }.OrderBy(p => p), Handlers(TransactorType.OrPeople, org, p1, p2));
            // AndManager resolves only to the manager in the sender's own unit, not to the ones
            // above or below.
            Assert.Equal(new[] { org.Mgr }, Handlers(TransactorType.AndManager, org));
            // A value outside the enum is expected to give no handlers rather than throw, even
            // with a configured id.
            Assert.Empty(Handlers((TransactorType)99, org, p1));
        }

        [Fact]
        public void DisposeUsers_SuperAndLowerManagers_RoleAndUnitDutyHolders()
        {
            var org = new Org();
            // SuperManager picks the parent unit's manager, and LowerManager picks the child
            // unit's manager.
            Assert.Equal(new[] { org.TopMgr }, Handlers(TransactorType.SuperManager, org));
            Assert.Equal(new[] { org.LowMgr }, Handlers(TransactorType.LowerManager, org));
            Assert.Equal(new[] { org.RoleHolder }, Handlers(TransactorType.OrRole, org, org.Role));
            // AndUnitDuty is configured with the station id and resolves to its holder within the
            // sender's unit.
            Assert.Equal(new[] { org.DutyHolder }, Handlers(TransactorType.AndUnitDuty, org, org.Duty));
        }

        [Fact]
        public void Buttons_OfStepInSequence_OfButton_CreateCaches()
        {
            Guid step = AddStep(TransactorType.OrPeople);
            Guid b1 = Guid.NewGuid(), b2 = Guid.NewGuid(), b3 = Guid.NewGuid();
            foreach (var b in new[] { b1, b2, b3 })
                Exec("insert into Basic_WfButton (Id, Name) values (@p0, '按钮')", b);
            Guid c1 = Guid.NewGuid(), c2 = Guid.NewGuid();
            // c1 has Sequence 2 and references b2 and b3 as a ';' joined list; c2 has Sequence 1
            // and a null list.
            Exec("insert into Basic_WfButtonConfig (Id, ButtonId, StepId, Sequence, [References]) values (@p0, @p1, @p2, 2, @p3)", c1, b1, step, b2 + ";" + b3);
            Exec("insert into Basic_WfButtonConfig (Id, ButtonId, StepId, Sequence, [References]) values (@p0, @p1, @p2, 1, null)", c2, b2, step);

            var thisStep = HandcraftStepFactory.Instance().Load(step);
            var configs = WfButtonConfigFactory.Instance().GetWfButtonConfigs(thisStep).ToList();
            // Configs come back by ascending Sequence, so c2 precedes c1 although c1 was inserted
            // first. The null list yields empty References.
            Assert.Equal(new[] { c2, c1 }, configs.Select(p => p.Id));
            Assert.Equal(new[] { b2, b3 }, configs[1].References.Select(p => p.Id));
            Assert.Empty(configs[0].References);

            var button = WfButtonFactory.Instance().Load(b1);
            // Assert.Same expects one cached object for c1, whether it is looked up by step or by
            // button.
            Assert.Same(configs[1], WfButtonConfigFactory.Instance().GetWfButtonConfigs(button).Single());

            // The new config is never inserted through SQL. The test still expects it, with
            // Sequence 3, in the step's list after c1 once Step and Sequence are set.
            var created = WfButtonConfigFactory.Instance().Create();
            created.Step = thisStep;
            created.WfButton = button;
            created.Sequence = 3;
            Assert.Equal(new[] { c2, c1, created.Id }, WfButtonConfigFactory.Instance().GetWfButtonConfigs(thisStep).Select(p => p.Id));
        }

        [Fact]
        public void RemindSms_QueuesWithReceiverPhone_NullTaskNothing_RemoveWithdraws()
        {
            var user = new SimpleMemberInfo(Guid.NewGuid());
            // The third column of this t5 row supplies the phone number the queued SMS is sent to.
            Exec("insert into t5 (f1, f2, f3) values (@p0, '张三', '13900001111')", user.Id);
            Guid id = AddTask(1, user.Id, new DateTime(2026, 3, 1, 9, 0, 0), TaskStatusType.Waiting, "报销流程");
            var task = (HandcraftTask)user.GetTasks().Single();

            RemindSms.SendSms(new RuntimeEventArgs(), task);
            // A null task is expected to queue nothing; the count of 1 below checks this.
            RemindSms.SendSms(new RuntimeEventArgs(), null);
            // Code is the task id as a string, the same key RemoveSms takes below.
            Assert.Equal("13900001111|报销流程将于2026-03-03 09:00到期，请尽快处理。",
                Exec("select concat(Tel, '|', Msg) from SMS_Send where RecvID = @p0 and Code = @p1", user.Id, id.ToString()));
            Assert.Equal(1, Convert.ToInt32(Exec("select count(*) from SMS_Send where RecvID = @p0", user.Id)));

            RemindSms.RemoveSms(id.ToString());
            Assert.Equal(0, Convert.ToInt32(Exec("select count(*) from SMS_Send where RecvID = @p0", user.Id)));
        }

        [Fact]
        public void RemoveSms_KeepsMessagesAlreadySent()
        {
            string code = Guid.NewGuid().ToString();
            Guid user = Guid.NewGuid();
            // The first message is marked sent before the second is queued under the same code.
            // RemoveSms should then delete only the unsent one, so the scalar select finds just
            // "已发".
            Applications.SMS.Send.Append(Guid.NewGuid(), user, "13900002222", "已发", DateTime.Now, code);
            Exec("update SMS_Send set IsSent = 1 where Code = @p0", code);
            Applications.SMS.Send.Append(Guid.NewGuid(), user, "13900002222", "未发", DateTime.Now, code);

            RemindSms.RemoveSms(code);
            Assert.Equal("已发", Exec("select Msg from SMS_Send where Code = @p0", code));
        }
    }
}
