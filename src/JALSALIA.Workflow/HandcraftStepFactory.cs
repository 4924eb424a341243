/*
 * Singleton factory that creates manual workflow steps and loads them from the
 * Basic_WfHandcraftStep table, with caching done by NodeFactory's Load. Loading copies the stored
 * transactor number into a TransactorType and turns the semicolon-separated Handlers text into one
 * SimpleMemberInfo per id.
 */
using System;
using System.Linq;
using JALSALIA.Common;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Extensions.Workflow;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 人工步骤工厂
    /// </summary>
    public class HandcraftStepFactory : NodeFactory<HandcraftStep>
    {
        private static HandcraftStepFactory _Factory = new HandcraftStepFactory();

        private HandcraftStepFactory() : base() { }

        /// <summary>
        /// 获取实例
        /// </summary>
        public static HandcraftStepFactory Instance()
        {
            return _Factory;
        }

        /// <summary>
        /// 创建一个新的人工步骤
        /// </summary>
        public override HandcraftStep Create()
        {
            HandcraftStep stepObj = new HandcraftStep();
            // Marked IsNew so it can be told apart from nodes read through Load, which are set to
            // None.
            stepObj.SerializStatus = SerializStatusType.IsNew;
            this.Items.Add(stepObj);
            return stepObj;
        }

        /// <summary>
        /// 根据编号获取数据实体
        /// </summary>
        protected override object GetEntity(Guid Id)
        {
            using (Basic_WokflowDataClassesDataContext dataContext = new Basic_WokflowDataClassesDataContext())
                return dataContext.Basic_WfHandcraftStep.FirstOrDefault(p => p.Id == Id);
        }

        /// <summary>
        /// 从实体对象中加载人工步骤
        /// </summary>
        protected override HandcraftStep LoadByEntity(object Entity)
        {
            Basic_WfHandcraftStep entityObj = Entity as Basic_WfHandcraftStep;
            if (entityObj == null)
                return null;

            HandcraftStep stepObj = new HandcraftStep(entityObj.Id);
            // The cast does no range check, so a stored number outside the declared members passes
            // through as an unnamed TransactorType value.
            stepObj.Transactor = (TransactorType)entityObj.Transactor;
            if (!string.IsNullOrEmpty(entityObj.Handlers))
            {
                // Empty pieces are dropped, so "a;;b;" gives two handlers; each remaining piece
                // must parse as a Guid, or new Guid throws FormatException.
                foreach (string strId in entityObj.Handlers.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    stepObj.Handlers.Add(new SimpleMemberInfo(new Guid(strId)));
                }
            }
            return stepObj;
        }
    }
}
