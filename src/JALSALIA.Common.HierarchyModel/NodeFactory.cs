using System;
using System.Collections.Generic;

namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 节点工厂：加载节点并缓存已加载的节点
    /// </summary>
    /// <typeparam name="T">节点类型</typeparam>
    public abstract class NodeFactory<T> where T : Node
    {
        private List<T> _Items = new List<T>();

        protected NodeFactory() { }

        /// <summary>
        /// 缓存中的节点
        /// </summary>
        protected List<T> Items
        {
            get { return _Items; }
        }

        /// <summary>
        /// 创建一个新节点
        /// </summary>
        /// <returns></returns>
        public abstract T Create();

        /// <summary>
        /// 根据编号获取数据实体
        /// </summary>
        protected abstract object GetEntity(Guid Id);

        /// <summary>
        /// 从数据实体加载节点
        /// </summary>
        protected abstract T LoadByEntity(object Entity);

        /// <summary>
        /// 在缓存中查找节点
        /// </summary>
        /// <param name="Id">编号</param>
        /// <returns>未缓存时为 null</returns>
        protected T FindByCache(Guid Id)
        {
            return _Items.Find(p => p.Id == Id);
        }

        /// <summary>
        /// 加载节点：先查缓存，否则从数据库读出并放入缓存
        /// </summary>
        /// <param name="Id">编号</param>
        /// <returns>不存在时为 null</returns>
        public T Load(Guid Id)
        {
            T node = FindByCache(Id);
            if (node == null)
            {
                node = LoadByEntity(GetEntity(Id));
                if (node != null)
                {
                    node.SerializStatus = SerializStatusType.None;
                    _Items.Add(node);
                }
            }
            return node;
        }

        /// <summary>
        /// 加载节点
        /// </summary>
        /// <param name="Id">编号字符串</param>
        /// <returns></returns>
        public T Load(string Id)
        {
            return Load(new Guid(Id));
        }
    }
}
