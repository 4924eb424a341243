/*
 * Integration tests for JobSchedulers against the real table and a live Quartz scheduler.
 * RecordJob records each firing's job parameter in a shared dictionary, and FiresWith clears a
 * job's entry and then polls for up to about three seconds for the expected value. The static
 * constructor stores two rows, one good and one whose trigger cannot be built, so the loading of
 * stored jobs is checked. The tests then insert, update and delete jobs and compare the
 * scheduler's view with the table.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Basic_JobSchedulers;
using Quartz;
using Xunit;

namespace Enterprise.Tests
{
    public class JobSchedulerTests
    {
        public class RecordJob : IJob
        {
            public static ConcurrentDictionary<string, string> Fired = new ConcurrentDictionary<string, string>();

            public Task Execute(IJobExecutionContext context)
            {
                // Entries are keyed by the Quartz job key name, which FiresWith looks up by job
                // code, and hold the JobParamater entry of the job's data map.
                Fired[context.JobDetail.Key.Name] = context.JobDetail.JobDataMap.GetString("JobParamater");
                return Task.CompletedTask;
            }
        }

        // 参数为间隔秒数的触发器，参数不是数字时构造即出错
        public class SecondsTrigger : Trigger
        {
            int seconds;
            public SecondsTrigger(string paramater) { seconds = int.Parse(paramater); }
            public override ITrigger ToITrigger() { return TriggerBuilder.Create().WithSimpleSchedule(s => s.WithIntervalInSeconds(seconds)).Build(); }
        }

        /// <summary>
        /// Quartz cron fields are seconds, minutes, hours, day of month, month and day of week:
        /// EverySecond fires each second, and At3 fires daily at 03:00:00.
        /// </summary>
        const string EverySecond = "* * * * * ?", At3 = "0 0 3 * * ?";
        static readonly string Stored = NewCode(), StoredBadTrigger = NewCode();

        // 在 JobSchedulers 首次使用之前存入表中的作业
        static JobSchedulerTests()
        {
            using (var db = new DataClassesDataContext())
            {
                db.Basic_JobSchedulers.InsertOnSubmit(Row(Stored, "stored", EverySecond, true, null));
                // Row gives this job a cron TriggerType, which is then replaced by SecondsTrigger,
                // whose constructor fails on "no seconds".
                var bad = Row(StoredBadTrigger, "bad", "no seconds", true, null);
                bad.TriggerType = typeof(SecondsTrigger).AssemblyQualifiedName;
                db.Basic_JobSchedulers.InsertOnSubmit(bad);
                db.SubmitChanges();
            }
        }

        static string NewCode() { return "T" + Guid.NewGuid().ToString("N"); }

        static Basic_JobSchedulers.Basic_JobSchedulers Row(string code, string param, string cron, bool valid, string type)
        {
            return new Basic_JobSchedulers.Basic_JobSchedulers
            {
                Code = code, Name = "test", JobType = type ?? typeof(RecordJob).AssemblyQualifiedName, JobParamater = param,
                TriggerType = "Basic_JobSchedulers.CronTrigger, Enterprise", TriggerParamater = cron, Valid = valid
            };
        }

        static JobDetail Job(string code, string param, string cron, bool valid = true, string type = null)
        {
            return new JobDetail(Row(code, param, cron, valid, type));
        }

        static bool FiresWith(string code, string param)
        {
            RecordJob.Fired.TryRemove(code, out _);
            // 30 tries 100 ms apart, about 3 s; the sleep sits in the loop's increment, so it runs
            // only after a failed check.
            for (int i = 0; i < 30; i++, Thread.Sleep(100))
                if (RecordJob.Fired.TryGetValue(code, out string p) && p == param)
                    return true;
            return false;
        }

        [Fact]
        public void JobsAreStoredScheduledChangedAndRemoved()
        {
            Assert.True(FiresWith(Stored, "stored"));

            string code = NewCode();
            JobSchedulers.InsertJob(Job(code, "p1", At3));
            DateTime at3 = DateTime.Today.AddHours(3);
            // The next 03:00 is today's if it is still ahead, otherwise tomorrow's: at 01:00 it is
            // today 03:00, and at 05:00 it is tomorrow 03:00.
            Assert.Equal(at3 > DateTime.Now ? at3 : at3.AddDays(1), JobSchedulers.GetJob(code).NextFireTime);
            // GetJob must still report a time after the listed copy's NextFireTime is cleared, so
            // GetJobs must not hand out the objects the scheduler keeps.
            JobSchedulers.GetJobs().Single(j => j.Code == code).NextFireTime = null;
            Assert.NotNull(JobSchedulers.GetJob(code).NextFireTime);

            JobSchedulers.UpdateJob(Job(code, "p2", EverySecond));
            Assert.True(FiresWith(code, "p2"));
            using (var db = new DataClassesDataContext())
                Assert.Equal(EverySecond, db.Basic_JobSchedulers.Single(j => j.Code == code).TriggerParamater);

            JobSchedulers.DeleteJob(code);
            JobSchedulers.DeleteJob(Stored);
            Assert.Null(JobSchedulers.GetJob(code));
            using (var db = new DataClassesDataContext())
                Assert.False(db.Basic_JobSchedulers.Any(j => j.Code == code || j.Code == Stored));
            // False only after the full ~3 s wait, which shows that the deleted job no longer
            // fires.
            Assert.False(FiresWith(code, "p2"));
        }

        [Fact]
        public void InvalidJobsAreKeptButNotScheduled()
        {
            string off = NewCode(), badCron = NewCode(), badType = NewCode();
            JobSchedulers.InsertJob(Job(off, "x", EverySecond, false));
            JobSchedulers.InsertJob(Job(badCron, "x", "no cron"));
            JobSchedulers.InsertJob(Job(badType, "x", EverySecond, true, "Enterprise.Tests.NoSuchJob"));
            // All four stay readable through GetJob but have no NextFireTime: disabled, bad cron,
            // unknown job type, and a trigger whose constructor throws.
            foreach (string code in new[] { off, badCron, badType, StoredBadTrigger })
                Assert.Null(JobSchedulers.GetJob(code).NextFireTime);
            Assert.False(FiresWith(off, "x"));
            foreach (string code in new[] { off, badCron, badType, StoredBadTrigger })
                JobSchedulers.DeleteJob(code);
        }

        [Fact]
        public void ExistingCodeOrUnknownCodeIsRefused()
        {
            string code = NewCode();
            JobSchedulers.InsertJob(Job(code, "x", At3));
            Assert.Throws<ArgumentException>(() => JobSchedulers.InsertJob(Job(code, "y", At3)));
            Assert.Throws<ArgumentException>(() => JobSchedulers.UpdateJob(Job(NewCode(), "y", At3)));
            JobSchedulers.DeleteJob(code);
        }
    }
}
