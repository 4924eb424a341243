/*
 * Wraps a started Quartz.NET scheduler and blocks on each asynchronous call. Jobs are keyed by
 * their code, so ScheduleJob and DeleteJob must be given the same code string.
 */
using System;
using Quartz;
using Quartz.Impl;

namespace JALSALIA.JobSchedulers
{
	/// <summary>
	/// 作业调度器（Quartz.NET）。作业参数放在作业的 JobDataMap 中，键为 "JobParamater"
	/// </summary>
	public class Scheduler
	{
		private IScheduler scheduler;

		public Scheduler()
		{
			// The constructor blocks until the default scheduler is created and started.
			scheduler = new StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();
			scheduler.Start().GetAwaiter().GetResult();
		}

		/// <summary>
		/// 调度作业，返回下次执行时间
		/// </summary>
		public DateTime? ScheduleJob(string code, Type jobType, string jobParamater, ITrigger trigger)
		{
			IJobDetail job = JobBuilder.Create(jobType).WithIdentity(code).UsingJobData("JobParamater", jobParamater).Build();
			// The first fire time, a DateTimeOffset, is converted to this machine's local time.
			// Scheduling a code that is already in use makes Quartz throw.
			return scheduler.ScheduleJob(job, trigger).GetAwaiter().GetResult().LocalDateTime;
		}

		/// <summary>
		/// 删除作业
		/// </summary>
		public void DeleteJob(string code)
		{
			scheduler.DeleteJob(new JobKey(code)).GetAwaiter().GetResult();
		}
	}
}
