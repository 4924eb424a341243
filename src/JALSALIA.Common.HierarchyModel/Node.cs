/*
 * Base for nodes identified by a Guid. The parameterless constructor assigns a fresh Guid, and
 * NodeFactory sets SerializStatus when it caches a loaded node.
 */
using System;

namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 以编号标识、由节点工厂缓存的节点
    /// </summary>
    public abstract class Node
    {
        protected Node() : this(Guid.NewGuid()) { }

        protected Node(Guid id)
        {
            Id = id;
        }

        /// <summary>
        /// 编号
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// 序列化状态
        /// </summary>
        public SerializStatusType SerializStatus { get; set; }
    }
}
