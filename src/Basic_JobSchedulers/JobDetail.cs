using System;

namespace Basic_JobSchedulers
{
	/// <summary>
	/// 作业明细：表 Basic_JobSchedulers 的一行及其下次执行时间
	/// </summary>
	public class JobDetail
	{
		public JobDetail(Basic_JobSchedulers job)
		{
			Code = job.Code;
			Name = job.Name;
			JobType = job.JobType;
			JobParamater = job.JobParamater;
			TriggerType = job.TriggerType;
			TriggerParamater = job.TriggerParamater;
			Valid = job.Valid;
			PreviousFireTime = job.PreviousFireTime;
		}

		/// <summary>
		/// 作业编码
		/// </summary>
		public string Code { get; set; }

		/// <summary>
		/// 作业名称
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 作业类型（实现 Quartz.IJob 的类型名）
		/// </summary>
		public string JobType { get; set; }

		/// <summary>
		/// 作业参数
		/// </summary>
		public string JobParamater { get; set; }

		/// <summary>
		/// 触发器类型（Trigger 的子类的类型名）
		/// </summary>
		public string TriggerType { get; set; }

		/// <summary>
		/// 触发器参数
		/// </summary>
		public string TriggerParamater { get; set; }

		/// <summary>
		/// 是否有效
		/// </summary>
		public bool Valid { get; set; }

		/// <summary>
		/// 上次执行时间
		/// </summary>
		public DateTime? PreviousFireTime { get; set; }

		/// <summary>
		/// 下次执行时间，未调度时为 null
		/// </summary>
		public DateTime? NextFireTime { get; set; }

		public JobDetail Clone()
		{
			return (JobDetail)MemberwiseClone();
		}
	}
}
