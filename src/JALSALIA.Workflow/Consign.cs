/*
 * Reads delegations from dbo.Basic_WfConsign through LINQ to SQL. The mapped properties have no
 * setters, so their values arrive only through the Storage fields named in the Column attributes.
 * The singleton factory loads all of a user's delegations with a fresh data context on each call,
 * filtering by UserId in the query. GetConsignsByUser then narrows that list in memory to the
 * delegations in force now.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using JALSALIA.Common;
using JALSALIA.Extensions.Workflow;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 委托：用户在一段时间内把自己的工作交给他人处理
    /// </summary>
    [Table(Name = "dbo.Basic_WfConsign")]
    public class Consign
    {
        private Guid _Id;
        private Guid _UserId;
        private DateTime _BeginTime;
        private DateTime _EndTime;

        /// <summary>
        /// 编号
        /// </summary>
        [Column(Storage = "_Id", IsPrimaryKey = true)]
        public Guid Id
        {
            get { return _Id; }
        }

        [Column(Storage = "_UserId")]
        internal Guid UserId
        {
            get { return _UserId; }
        }

        [Column(Storage = "_BeginTime")]
        internal DateTime BeginTime
        {
            get { return _BeginTime; }
        }

        [Column(Storage = "_EndTime")]
        internal DateTime EndTime
        {
            get { return _EndTime; }
        }
    }

    /// <summary>
    /// 委托工厂
    /// </summary>
    public class ConsignFactory
    {
        private static ConsignFactory _Factory = new ConsignFactory();

        /// <summary>
        /// 获取实例
        /// </summary>
        public static ConsignFactory Instance()
        {
            return _Factory;
        }

        /// <summary>
        /// 用户当前有效的委托
        /// </summary>
        /// <param name="User">委托人</param>
        /// <returns></returns>
        public IEnumerable<Consign> GetConsignsByUser(SimpleMemberInfo User)
        {
            // The clock is read once so every delegation is judged against the same instant. Both
            // bounds count: with BeginTime 9:00, EndTime 17:00 and now exactly 17:00, the
            // delegation is still returned.
            DateTime now = DateTime.Now;
            return GetAllConsignsByUser(User).Where(p => p.BeginTime <= now && p.EndTime >= now).ToList();
        }

        /// <summary>
        /// 用户的全部委托
        /// </summary>
        /// <param name="User">委托人</param>
        /// <returns></returns>
        public IEnumerable<Consign> GetAllConsignsByUser(SimpleMemberInfo User)
        {
            Basic_WokflowDataClassesDataContext dataContext = new Basic_WokflowDataClassesDataContext();
            // ToList runs the query here, so callers get a finished list and never touch the data
            // context.
            return dataContext.Basic_WfConsign.Where(p => p.UserId == User.Id).ToList();
        }
    }
}
