/*
 * Queues and cancels SMS reminders about handcraft tasks nearing their deadline, through
 * Applications.SMS.Send; SendSms passes the task id as the message code.
 */
using System;
using JALSALIA.Workflow;
using Applications.Examine;
using Send = Applications.SMS.Send;

namespace JALSALIA.Extensions.Workflow
{
    public static class RemindSms
    {
        public static void SendSms(RuntimeEventArgs e, HandcraftTask task)
        {
            // A null task queues nothing.
            if (task == null)
                return;

            DateTime t = DateTime.Now;
            // The text names the flow instance and its deadline in yyyy-MM-dd HH:mm form.
            string msg = task.FlowInstance.Name + "将于" + task.NeedCompleteTime.ToString("yyyy-MM-dd HH:mm") + "到期，请尽快处理。";
            string tel = Applications.SMS.Helper.GetTelByMemID(task.ReceiveUser.Id);
            Send.Append(task.SendUser.Id, task.ReceiveUser.Id, tel, msg, t, task.Id.ToString());
        }


        public static void RemoveSms(string code)
        {
            Send.Remove(code);
        }
    }
}
