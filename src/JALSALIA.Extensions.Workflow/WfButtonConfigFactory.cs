/*
 * Builds, caches and loads workflow button configurations, each tying a button to a handcraft step
 * with a sequence number and a list of referenced buttons. One shared factory instance keeps every
 * configuration in its Items cache. Create adds fresh objects marked IsNew. The two
 * GetWfButtonConfigs overloads read matching rows from the workflow data context, turn the rows
 * not yet cached into objects through LoadByEntity, and add them marked None. Both then answer
 * from the cache rather than from the query, so objects already cached, including new unsaved
 * ones, appear with the loaded ones, ordered by Sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 工作流按钮配置工厂
    /// </summary>
    public class WfButtonConfigFactory : NodeFactory<WfButtonConfig>
    {
        /// <summary>
        /// Shared instance, created by the first call to Instance and returned on every later call;
        /// the private constructor keeps other code from making more.
        /// </summary>
        private static WfButtonConfigFactory _Factory = null;

        private WfButtonConfigFactory() : base() { }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public static WfButtonConfigFactory Instance()
        {
            if (_Factory == null)
            {
                _Factory = new WfButtonConfigFactory();
            }
            return _Factory;
        }

        /// <summary>
        /// 创建一个新的工作按钮配置
        /// </summary>
        /// <returns></returns>
        public override WfButtonConfig Create()
        {
            WfButtonConfig configObj = new WfButtonConfig();
            configObj.WfButton = null;
            configObj.Sequence = 0;
            configObj.Step = null;

            //以下是付字段初始值
            configObj.SerializStatus = SerializStatusType.IsNew;  //默认为新创建
            // Adding the object to Items lets the GetWfButtonConfigs queries return it before it
            // is ever stored, once its Step (or WfButton) is set.
            this.Items.Add(configObj);
            return configObj;
        }

        /// <summary>
        /// 根据编号获取数据实体
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        protected override object GetEntity(Guid Id)
        {
            // The context is disposed when the method returns; the result is null when no row has
            // this Id.
            using (Basic_WokflowDataClassesDataContext dataContext = new Basic_WokflowDataClassesDataContext())
                return dataContext.Basic_WfButtonConfig.FirstOrDefault(p => p.Id == Id);
        }

        /// <summary>
        /// 从实体对象中加载工作流按钮配置
        /// </summary>
        /// <param name="Entity"></param>
        /// <returns></returns>
        protected override WfButtonConfig LoadByEntity(object Entity)
        {
            // A null entity or any other entity type gives null instead of throwing.
            Basic_WfButtonConfig entityObj = Entity as Basic_WfButtonConfig;
            if (entityObj == null)
                return null;

            WfButtonConfig configObj = new WfButtonConfig(entityObj.Id);
            // The button and the step are resolved through their own factories from the stored
            // ids, so this config shares those objects with the factories' caches.
            configObj.WfButton = WfButtonFactory.Instance().Load(entityObj.ButtonId);
            configObj.Sequence = entityObj.Sequence;
            configObj.Step = HandcraftStepFactory.Instance().Load(entityObj.StepId);
            if (!string.IsNullOrEmpty(entityObj.References))
            {
                // References holds button ids joined by semicolons, and empty pieces are dropped,
                // so "a;;b;" gives two loads, one for "a" and one for "b"; a null or empty string
                // leaves References untouched.
                string[] refs = entityObj.References.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string strId in refs)
                {
                    configObj.References.Add(WfButtonFactory.Instance().Load(strId));
                }
            }

            return configObj;
        }

        /// <summary>
        /// 获取缓存中的按钮配置列表
        /// </summary>
        /// <param name="thisStep">配置对应的步骤</param>
        /// <returns></returns>
        public IEnumerable<WfButtonConfig> GetWfButtonConfigs(HandcraftStep thisStep)
        {
            Basic_WfButtonConfig[] entities;
            using (Basic_WokflowDataClassesDataContext dataContext = new Basic_WokflowDataClassesDataContext())
                entities = dataContext.Basic_WfButtonConfig.Where(p => p.StepId == thisStep.Id).OrderBy(p => p.Sequence).ToArray();

            WfButtonConfig configObj;
            foreach (Basic_WfButtonConfig entityObj in entities)
            {
                // A cached object takes precedence over the row, so edits already made to it in
                // memory are kept. Only rows missing from the cache are built, marked None as
                // matching the stored data, and added.
                configObj = this.FindByCache(entityObj.Id);
                if (configObj == null)
                {
                    configObj = LoadByEntity(entityObj);
                    configObj.SerializStatus = SerializStatusType.None;
                    this.Items.Add(configObj);
                }
            }

            // The filter runs over the whole cache, not over the rows just read, and skips
            // configurations whose Step is null.
            return from p in this.Items where p.Step != null && p.Step.Id == thisStep.Id orderby p.Sequence select p;

        }

        /// <summary>
        /// 获取缓存中的按钮配置列表
        /// </summary>
        /// <returns></returns>
        public IEnumerable<WfButtonConfig> GetWfButtonConfigs(WfButton Button)
        {
            Basic_WfButtonConfig[] entities;
            using (Basic_WokflowDataClassesDataContext dataContext = new Basic_WokflowDataClassesDataContext())
                entities = dataContext.Basic_WfButtonConfig.Where(p => p.ButtonId == Button.Id).OrderBy(p => p.Sequence).ToArray();

            WfButtonConfig configObj;
            foreach (Basic_WfButtonConfig entityObj in entities)
            {
                configObj = this.FindByCache(entityObj.Id);
                if (configObj == null)
                {
                    configObj = LoadByEntity(entityObj);
                    configObj.SerializStatus = SerializStatusType.None;
                    this.Items.Add(configObj);
                }
            }
            // Matches the button with == on the object rather than by Id, and also drops
            // configurations that have no step.
            return from p in this.Items where p.Step != null && p.WfButton == Button orderby p.Sequence select p;
        }
    }
}
