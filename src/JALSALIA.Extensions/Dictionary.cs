/*
 * Keeps an in-memory XML copy of the data dictionary and refreshes parts of it when items change.
 * The static constructor loads every root item from JALSALIA.Dictionary.Instance into _Items and
 * subscribes three private handlers to the update, insert and delete events. Code that changes the
 * dictionary calls OnUpdateEventHandler, OnInsertEventHandler or OnDeleteEventHandler, which raise
 * those events with the dictionary instance as sender. Each handler passes one item to UpdateData,
 * which rebuilds the matching Item element in place under a lock on _Items, and readers get a
 * detached copy through Items, parsed from the cache's text.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Web;
using System.Collections.Generic;

namespace JALSALIA.Extensions
{
    public static class Dictionary
    {
        /// <summary>
        /// 数据获取状态
        /// </summary>
        public static bool Initialize = false;

        #region 定义事件
        /// <summary>
        /// 更新操作的事件处理
        /// </summary>
        /// <param name="sender">事件的拥有者</param>
        /// <param name="e">更新事件的参数</param>
        public delegate void UpdateEventHandler(object sender, UpdateEventArgs e);

        /// <summary>
        /// Backing delegate for OnUpdate. The raise methods below invoke these fields directly
        /// rather than going through the events.
        /// </summary>
        private static UpdateEventHandler OnUpdateEvent;

        /// <summary>
        /// 更新事件触发
        /// </summary>
        public static event UpdateEventHandler OnUpdate
        {
            // MethodImplOptions.Synchronized on a static accessor locks on the Dictionary type, so
            // handlers added or removed from several threads do not overwrite each other's
            // changes.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                OnUpdateEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                OnUpdateEvent -= value;
            }
        }

        /// <summary>
        /// 删除操作的事件处理
        /// </summary>
        /// <param name="sender">事件的拥有者</param>
        /// <param name="e">删除事件的参数</param>
        public delegate void DeleteEventHandler(object sender, DeleteEventArgs e);

        private static DeleteEventHandler OnDeleteEvent;

        /// <summary>
        /// 删除事件触发
        /// </summary>
        public static event DeleteEventHandler OnDelete
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                OnDeleteEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                OnDeleteEvent -= value;
            }
        }

        /// <summary>
        /// 插入操作事件处理
        /// </summary>
        /// <param name="sender">事件拥有者</param>
        /// <param name="e">插入事件的参数</param>
        public delegate void InsertEventHandler(object sender, InsertEventArgs e);

        private static InsertEventHandler OnInsertEvent;

        /// <summary>
        /// 插入事件触发
        /// </summary>
        public static event InsertEventHandler OnInsert
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                OnInsertEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                OnInsertEvent -= value;
            }
        }

        /// <summary>
        /// 触发更新事件
        /// </summary>
        /// <param name="e">更新事件自定义参数</param>
        public static void OnUpdateEventHandler(UpdateEventArgs e)
        {
            // Any use of a static member first runs the static constructor, so the cache's own
            // handler is subscribed before the first raise. Handlers run in the order they were
            // added.
            if (OnUpdateEvent != null)
                OnUpdateEvent(JALSALIA.Dictionary.Instance , e);
        }

        /// <summary>
        /// 触发删除操作事件
        /// </summary>
        /// <param name="e">删除的参数</param>
        public static void OnDeleteEventHandler(DeleteEventArgs e)
        {
            if (OnDeleteEvent != null)
                OnDeleteEvent(JALSALIA.Dictionary.Instance , e);
        }

        /// <summary>
        /// 触发插入事件
        /// </summary>
        /// <param name="e">插入的参数</param>
        public static void OnInsertEventHandler(InsertEventArgs e)
        {
            if (OnInsertEvent != null)
                OnInsertEvent(JALSALIA.Dictionary.Instance , e);
        }

        /// <summary>
        /// 更新事件的参数类
        /// </summary>
        public class UpdateEventArgs : EventArgs
        {
            /// <summary>
            /// 要更新的字典条目
            /// </summary>
            private JALSALIA.Dictionary.Item _Item;
            /// <summary>
            /// 旧的XML
            /// </summary>
            private XElement _OldItem;
            /// <summary>
            /// 构造方法
            /// </summary>
            /// <param name="item">要更新的字典条目</param>
            /// <param name="oldItem">旧的XML</param>
            public UpdateEventArgs(JALSALIA.Dictionary.Item item , XElement oldItem)
            {
                // The setters are private, so Item and OldItem are fixed once the argument is
                // built. The cache handler reads only Item, and OldItem is left for other
                // subscribers.
                this.Item = item;
                this.OldItem = oldItem;
            }
            /// <summary>
            /// 要更新的字典条目
            /// </summary>
            public JALSALIA.Dictionary.Item Item
            {
                get { return _Item; }
                private set { _Item = value; }
            }
            /// <summary>
            /// 旧的XML
            /// </summary>
            public XElement OldItem
            {
                get { return _OldItem; }
                private set { _OldItem = value; }
            }
        }

        /// <summary>
        /// 删除事件的参数类
        /// </summary>
        public class DeleteEventArgs : EventArgs
        {
            /// <summary>
            /// 要删除的XML条目
            /// </summary>
            private XElement _Item;
            /// <summary>
            /// 父条目
            /// </summary>
            private JALSALIA.Dictionary.Item _ParentItem;
            /// <summary>
            /// 构造方法
            /// </summary>
            /// <param name="item">要删除的XML条目</param>
            public DeleteEventArgs(XElement item, JALSALIA.Dictionary.Item parentItem)
            {
                // Item is the removed entry as XML, while ParentItem is a dictionary item. The
                // cache handler rebuilds from ParentItem, not from the removed element.
                this.Item = item;
                this.ParentItem = parentItem;
            }
            /// <summary>
            /// 要删除的XML条目
            /// </summary>
            public XElement Item
            {
                get { return _Item; }
                private set { _Item = value; }
            }
            /// <summary>
            /// 父条目
            /// </summary>
            public JALSALIA.Dictionary.Item ParentItem
            {
                get { return _ParentItem; }
                private set { _ParentItem = value; }
            }
        }

        /// <summary>
        /// 插入事件的参数类
        /// </summary>
        public class InsertEventArgs : EventArgs
        {

            /// <summary>
            /// The cache handler uses only ParentItem, rebuilding the parent's element rather than
            /// adding Item to the tree by itself.
            /// </summary>
            private JALSALIA.Dictionary.Item _Item;

            private JALSALIA.Dictionary.Item _ParentItem;
            /// <summary>
            /// 构造方法
            /// </summary>
            /// <param name="item">要插入的条目</param>
            /// <param name="parentItem">插入的父类条目</param>
            public InsertEventArgs(JALSALIA.Dictionary.Item item, JALSALIA.Dictionary.Item parentItem)
            {
                this.Item = item;
                this.ParentItem = parentItem;
            }
            /// <summary>
            /// 要插入的条目
            /// </summary>
            public JALSALIA.Dictionary.Item Item
            {
                get { return _Item; }
                private set { _Item = value; }
            }
            /// <summary>
            /// 插入的父类条目
            /// </summary>
            public JALSALIA.Dictionary.Item ParentItem
            {
                get { return _ParentItem; }
                private set { _ParentItem = value; }
            }
        }
        #endregion
        /// <summary>
        /// 数据字典缓存
        /// </summary>
        private static XElement _Items = new XElement("Dictionary");
        /// <summary>
        /// 数据字典缓存
        /// </summary>
        public static XElement Items { get { lock (_Items) return XElement.Parse(_Items.ToString()); } }
        /// <summary>
        /// 初始化加载数据字典
        /// </summary>
        static Dictionary()
        {
            // Runs once, before any static member is used, and adds one element per root item
            // under the root element named Dictionary. If GetRootItems throws, the type
            // initializer fails and every later use of this class throws
            // TypeInitializationException.
            JALSALIA.Dictionary.Item[] items = JALSALIA.Dictionary.Instance.GetRootItems();
            for (int i = 0; i < items.Length; i++)
            {
                JALSALIA.Dictionary.Item item = items[i];
                // No lock is taken here because the runtime lets no other thread use the class
                // until the static constructor finishes.
                _Items.Add(item.ToXElement());
            }

            // These handlers are added before anyone can subscribe through the events, so they
            // come first in each invocation list. The cache is therefore refreshed before any
            // later subscriber runs.
            OnDeleteEvent += new DeleteEventHandler(Dictionary_OnDelete);
            OnInsertEvent += new InsertEventHandler(Dictionary_OnInsert);
            OnUpdateEvent += new UpdateEventHandler(Dictionary_OnUpdate);
        }


        /// <summary>
        /// 更新指定的字典项目
        /// </summary>
        private static void Dictionary_OnUpdate(object sender, UpdateEventArgs e)
        {
            // An update rebuilds the changed item's own element from its current state.
            UpdateData(e.Item);
        }

        /// <summary>
        /// 插入新的字典项目
        /// </summary>
        private static void Dictionary_OnInsert(object sender, InsertEventArgs e)
        {
            // An insert rebuilds the parent's element instead of adding the child. ParentItem must
            // not be null, since UpdateData reads its ID.
            UpdateData(e.ParentItem);
        }

        /// <summary>
        /// 删除字典项目
        /// </summary>
        private static void Dictionary_OnDelete(object sender, DeleteEventArgs e)
        {
            // A delete also rebuilds the parent's element, so the cached parent is replaced by its
            // fresh XML.
            UpdateData(e.ParentItem);
        }

        /// <summary>
        /// 更新数据缓存
        /// </summary>
        /// <param name="item">要更新的项目</param>
        private static void UpdateData(JALSALIA.Dictionary.Item item)
        {
            // The Items getter takes the same lock, so a reader never copies the tree while an
            // element is half rebuilt. _Items is never reassigned, so both sides lock the same
            // object.
            lock (_Items)
            {
                // 查找更新的项目
                XElement dictItem = (from d in _Items.Descendants("Item") where d.Attribute("ID").Value.Equals(item.ID.ToString()) select d).FirstOrDefault();
                // The query searches all nested Item elements, not only the top level, and takes
                // the first whose ID attribute text equals item.ID.ToString(). An Item element
                // without an ID attribute makes the query throw NullReferenceException, and when
                // nothing matches the cache is left as it was.
                if (dictItem != null)
                {
                    // 获取更新后的XML项目
                    XElement newItem = item.ToXElement();
                    // RemoveAll clears both attributes and child nodes while the element itself
                    // stays at its position among its siblings. Only its content is swapped for
                    // the new item's attributes and elements.
                    dictItem.RemoveAll();
                    // 添加到缓存
                    dictItem.Add(newItem.Attributes() , newItem.Elements());
                }
            }
        }
    }
}
