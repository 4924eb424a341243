/*
 * Keeps the jobs stored in the Basic_JobSchedulers table registered in a shared scheduler and
 * mirrored in the _JobDetail dictionary. The static constructor loads every stored row at first
 * use. InsertJob, UpdateJob and DeleteJob write the table first, then adjust the scheduler and the
 * dictionary. ScheduleJob is the only place entries are added, and GetJob/GetJobs return Clone()
 * results instead of the stored entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Basic_JobSchedulers
{
	public static class JobSchedulers
	{
		public static bool Initialize = false;
		/// <summary>
		/// One scheduler for all callers; jobs in it are addressed by the same Code used as the
		/// dictionary key.
		/// </summary>
		static JALSALIA.JobSchedulers.Scheduler eScheduler = new JALSALIA.JobSchedulers.Scheduler();
		/// <summary>
		/// Dictionary.Add throws on a duplicate Code, so a code must be removed before ScheduleJob
		/// registers it again, as UpdateJob does.
		/// </summary>
		internal static Dictionary<string, JobDetail> _JobDetail = new Dictionary<string, JobDetail>();

		static JobSchedulers()
		{
			// Runs once, before the first member access; an exception here surfaces as
			// TypeInitializationException on every later use of the class.
			using (DataClassesDataContext db = new DataClassesDataContext())
			{
				foreach (Basic_JobSchedulers item in db.Basic_JobSchedulers)
					ScheduleJob(new JobDetail(item));
			}
		}

		internal static void ScheduleJob(JobDetail jobDetail)
		{
			// An invalid job, or one whose type names do not resolve, is not scheduled but is
			// still recorded below.
			if (jobDetail.Valid)
			{
				Type jobType = Type.GetType(jobDetail.JobType, false);
				Type triggerType = Type.GetType(jobDetail.TriggerType, false);
				if (jobType != null && triggerType != null)
				{
					// Any exception from building the trigger or scheduling is swallowed; the job
					// is still registered, without a new NextFireTime.
					try
					{
						Trigger trigger = jobDetail.TriggerType.CreateTypeInstance(jobDetail.TriggerParamater) as Trigger;
						jobDetail.NextFireTime = eScheduler.ScheduleJob(jobDetail.Code, jobType, jobDetail.JobParamater, trigger.ToITrigger());
					}
					catch { }
				}
			}
			_JobDetail.Add(jobDetail.Code, jobDetail.Clone());
		}

		public static void DeleteJob(string code)
		{
			// A code not in the dictionary is ignored, so its table row is left untouched.
			if (_JobDetail.ContainsKey(code))
			{
				using (DataClassesDataContext db = new DataClassesDataContext())
				{
					db.Basic_JobSchedulers.DeleteAllOnSubmit(
						from j in db.Basic_JobSchedulers
						where j.Code == code
						select j);
					db.SubmitChanges();
				}
				eScheduler.DeleteJob(code);
				_JobDetail.Remove(code);
			}
		}

		public static void UpdateJob(JobDetail jobDetail)
		{
			using (DataClassesDataContext db = new DataClassesDataContext())
			{
				Basic_JobSchedulers job = (from j in db.Basic_JobSchedulers
										   where j.Code == jobDetail.Code
										   select j).FirstOrDefault();
				if (job == null)
					throw new ArgumentException("没有找到需要更新的作业。");
				job.JobParamater = jobDetail.JobParamater;
				job.JobType = jobDetail.JobType;
				job.Name = jobDetail.Name;
				job.TriggerType = jobDetail.TriggerType;
				job.TriggerParamater = jobDetail.TriggerParamater;
				job.Valid = jobDetail.Valid;
				db.SubmitChanges();
			}
			// Cleared so that a job that is now invalid or fails to schedule shows no fire time.
			jobDetail.NextFireTime = null;
			eScheduler.DeleteJob(jobDetail.Code);
			_JobDetail.Remove(jobDetail.Code);
			ScheduleJob(jobDetail);
		}

		public static void InsertJob(JobDetail jobDetail)
		{
			using (DataClassesDataContext db = new DataClassesDataContext())
			{
				if (db.Basic_JobSchedulers.Where(j => j.Code.Equals(jobDetail.Code)).Count() > 0)
					throw new ArgumentException("Code 已经存在。");
				Basic_JobSchedulers job = new Basic_JobSchedulers();
				job.Code = jobDetail.Code;
				job.JobParamater = jobDetail.JobParamater;
				job.JobType = jobDetail.JobType;
				job.Name = jobDetail.Name;
				job.PreviousFireTime = jobDetail.PreviousFireTime;
				job.TriggerParamater = jobDetail.TriggerParamater;
				job.TriggerType = jobDetail.TriggerType;
				job.Valid = jobDetail.Valid;
				db.Basic_JobSchedulers.InsertOnSubmit(job);
				db.SubmitChanges();
			}
			ScheduleJob(jobDetail);
		}

		public static JobDetail[] GetJobs()
		{
			var jobs = _JobDetail.Values.ToArray();
			JobDetail[] result = new JobDetail[jobs.Length];
			for (int i = 0; i < jobs.Length; i++)
				result[i] = jobs[i].Clone();
			return result;
		}

		public static JobDetail GetJob(string code)
		{
			if (_JobDetail.ContainsKey(code))
				return _JobDetail[code].Clone();
			return null;
		}
	}
}
