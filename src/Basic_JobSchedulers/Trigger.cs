using Quartz;

namespace Basic_JobSchedulers
{
	/// <summary>
	/// 作业的触发器；子类有一个以触发器参数（string）为参数的构造函数
	/// </summary>
	public abstract class Trigger
	{
		public abstract ITrigger ToITrigger();
	}

	/// <summary>
	/// Cron 触发器，参数为 Quartz 的 Cron 表达式（如 "0 0 2 * * ?"）
	/// </summary>
	public class CronTrigger : Trigger
	{
		private string cronExpression;

		public CronTrigger(string paramater)
		{
			cronExpression = paramater;
		}

		public override ITrigger ToITrigger()
		{
			return TriggerBuilder.Create().WithCronSchedule(cronExpression).Build();
		}
	}
}
