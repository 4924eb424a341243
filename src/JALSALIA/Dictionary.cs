/*
 * Loads the whole dictionary table and rebuilds it as a tree of Items, returned as an array of
 * roots that ToXElement can turn into nested XML. GetRootItems makes two passes over one result
 * view. The first pass creates an Item per row, keyed by ID. The second hangs each Item under its
 * parent or, failing that, among the roots.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Linq;
using JALSALIA.Extensions;

namespace JALSALIA
{
    /// <summary>
    /// 数据字典(表 dictionary)
    /// </summary>
    public class Dictionary
    {
        private static readonly Dictionary _Instance = new Dictionary();

        private Dictionary()
        {
        }

        /// <summary>
        /// 数据字典的实例
        /// </summary>
        public static Dictionary Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// 获取根条目(及其下级条目)
        /// </summary>
        /// <returns>返回根条目</returns>
        public Item[] GetRootItems()
        {
            // Rows are ordered by Name and both passes keep view order, so siblings and roots end
            // up sorted by Name.
            DataView dv = DBCommon.Instance.GetResultViewBySql("select ID, ParentID, Name, Value from dictionary order by Name");
            Dictionary<Guid, Item> items = new Dictionary<Guid, Item>();
            foreach (DataRowView drv in dv)
            {
                // A repeated ID makes Add throw, and a NULL Name or Value becomes an empty string
                // through DBNull.ToString.
                items.Add((Guid)drv["ID"], new Item((Guid)drv["ID"], drv["Name"].ToString(), drv["Value"].ToString()));
            }
            List<Item> roots = new List<Item>();
            foreach (DataRowView drv in dv)
            {
                Item parent;
                // A NULL ParentID (DBNull, not a Guid) or one naming no loaded row makes the item
                // a root. For example, rows A (no parent), B (parent A) and C (parent missing)
                // give roots A and C, with B under A.
                if (drv["ParentID"] is Guid && items.TryGetValue((Guid)drv["ParentID"], out parent))
                    parent.Children.Add(items[(Guid)drv["ID"]]);
                else
                    roots.Add(items[(Guid)drv["ID"]]);
            }
            return roots.ToArray();
        }

        /// <summary>
        /// 字典条目
        /// </summary>
        public class Item
        {
            private Guid _ID;
            private string _Name;
            private string _Value;
            private List<Item> _Children = new List<Item>();

            internal Item(Guid id, string name, string value)
            {
                this._ID = id;
                this._Name = name;
                this._Value = value;
            }

            /// <summary>
            /// 条目标识
            /// </summary>
            public Guid ID
            {
                get { return this._ID; }
            }

            internal List<Item> Children
            {
                get { return this._Children; }
            }

            /// <summary>
            /// 转换为XML: Item 元素, 字段为属性, 下级条目为子元素
            /// </summary>
            public XElement ToXElement()
            {
                // Children are added recursively, so the XML nests exactly as deep as the tree.
                XElement e = new XElement("Item", new XAttribute("ID", this.ID), new XAttribute("Name", this._Name), new XAttribute("Value", this._Value));
                foreach (Item child in this._Children)
                {
                    e.Add(child.ToXElement());
                }
                return e;
            }
        }
    }
}
