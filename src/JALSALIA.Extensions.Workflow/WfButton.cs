/*
 * Defines the workflow button node, its LINQ-mapped entity that holds only an Id, and a singleton
 * factory that ties both to NodeFactory. Create makes a button marked IsNew and adds it to the
 * factory's cache. Loading by id reads the Basic_WfButton row through a short-lived data context
 * and turns it into a button that carries just that id.
 */
using System;
using System.Data.Linq.Mapping;
using System.Linq;
using JALSALIA.Common.HierarchyModel;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 工作流按钮
    /// </summary>
    public class WfButton : Node
    {
        public WfButton() : base() { }

        public WfButton(Guid id) : base(id) { }
    }

    /// <summary>
    /// 工作流按钮的数据实体
    /// </summary>
    [Table(Name = "dbo.Basic_WfButton")]
    public class Basic_WfButton
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public Guid Id { get; set; }
    }

    /// <summary>
    /// 工作流按钮工厂
    /// </summary>
    public class WfButtonFactory : NodeFactory<WfButton>
    {
        /// <summary>
        /// Instance returns this one object, so its cache of buttons is shared by every caller for
        /// the life of the process.
        /// </summary>
        private static WfButtonFactory _Factory = new WfButtonFactory();

        private WfButtonFactory() : base() { }

        /// <summary>
        /// 获取实例
        /// </summary>
        public static WfButtonFactory Instance()
        {
            return _Factory;
        }

        /// <summary>
        /// 创建一个新的工作流按钮
        /// </summary>
        public override WfButton Create()
        {
            WfButton buttonObj = new WfButton();
            buttonObj.SerializStatus = SerializStatusType.IsNew;
            this.Items.Add(buttonObj);
            return buttonObj;
        }

        /// <summary>
        /// 根据编号获取数据实体
        /// </summary>
        protected override object GetEntity(Guid Id)
        {
            // FirstOrDefault runs the query before the context is disposed, and it yields null
            // when no row has that Id, which LoadByEntity then passes on as null.
            using (Basic_WokflowDataClassesDataContext dataContext = new Basic_WokflowDataClassesDataContext())
                return dataContext.Basic_WfButton.FirstOrDefault(p => p.Id == Id);
        }

        /// <summary>
        /// 从实体对象中加载工作流按钮
        /// </summary>
        protected override WfButton LoadByEntity(object Entity)
        {
            Basic_WfButton entityObj = Entity as Basic_WfButton;
            if (entityObj == null)
                return null;
            return new WfButton(entityObj.Id);
        }
    }
}
