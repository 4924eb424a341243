/*
 * LINQ to SQL context over the JALSALIA database, connected through the JALSALIAConnectionString
 * entry. It exposes the workflow button configuration, button, handcraft step, task and consign
 * tables. The Task and Consign tables appear under the property names Basic_WfTask and
 * Basic_WfConsign.
 */
using System.Configuration;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 工作流数据（JALSALIA 库）
    /// </summary>
    [Database(Name = "JALSALIA")]
    public class Basic_WokflowDataClassesDataContext : DataContext
    {
        /// <summary>
        /// Shared by all context instances instead of being created per context.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        public Basic_WokflowDataClassesDataContext()
            : base(ConfigurationManager.ConnectionStrings["JALSALIAConnectionString"].ConnectionString, mappingSource)
        {
        }

        public Table<Basic_WfButtonConfig> Basic_WfButtonConfig
        {
            get { return this.GetTable<Basic_WfButtonConfig>(); }
        }

        public Table<Basic_WfButton> Basic_WfButton
        {
            get { return this.GetTable<Basic_WfButton>(); }
        }

        public Table<Basic_WfHandcraftStep> Basic_WfHandcraftStep
        {
            get { return this.GetTable<Basic_WfHandcraftStep>(); }
        }

        public Table<Task> Basic_WfTask
        {
            get { return this.GetTable<Task>(); }
        }

        public Table<Consign> Basic_WfConsign
        {
            get { return this.GetTable<Consign>(); }
        }
    }
}
