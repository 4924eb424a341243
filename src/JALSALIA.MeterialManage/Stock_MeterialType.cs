/*
 * Reads a material type's code and name by decimal MeterialTypeID. OpenOne queries the row, and
 * Read copies its Code and TypeName columns, passed through Config.NullProcess, into a new
 * Stock_MeterialType. When no row matches, OpenOne returns null.
 */
using System.Data;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"物资类型"数据实体对象</summary>
    public class Stock_MeterialType
    {
        /// <summary>
        /// As with every property here, the setter flags IsChange, so a loaded object already
        /// reports a change.
        /// </summary>
        private string _Code;
        /// <summary>类型编码</summary>
        public string Code { get { return _Code; } set { _Code = value; IsChange = true; } }

        private string _TypeName;
        /// <summary>类型名称</summary>
        public string TypeName { get { return _TypeName; } set { _TypeName = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }
    }

    /// <summary>"物资类型"数据操作</summary>
    public class Stock_MeterialTypeOP
    {
        /// <summary>按主键打开一条数据，没有时返回null</summary>
        public static Stock_MeterialType OpenOne(decimal KeyID)
        {
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_MeterialType where MeterialTypeID=" + KeyID.ToString());
            return ds.Tables[0].Rows.Count > 0 ? Read(ds.Tables[0].Rows[0]) : null;
        }

        /// <summary>
        /// Neither mapped column is parsed, so Read does no numeric conversion; the row's other
        /// columns are ignored.
        /// </summary>
        private static Stock_MeterialType Read(DataRow dr)
        {
            return new Stock_MeterialType
            {
                Code = Config.NullProcess("string", dr["Code"].ToString()),
                TypeName = Config.NullProcess("string", dr["TypeName"].ToString())
            };
        }
    }
}
