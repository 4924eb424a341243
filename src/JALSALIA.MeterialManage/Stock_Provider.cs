/*
 * Reads a supplier's code and name by decimal ProviderID. OpenOne returns null when no row
 * matches; otherwise Read builds a Stock_Provider from the first row.
 */
using System.Data;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"供应商"数据实体对象</summary>
    public class Stock_Provider
    {
        /// <summary>
        /// Every setter flags IsChange, so the two assignments in Read leave it true.
        /// </summary>
        private string _Code;
        /// <summary>供应商编码</summary>
        public string Code { get { return _Code; } set { _Code = value; IsChange = true; } }

        private string _Name;
        /// <summary>供应商名称</summary>
        public string Name { get { return _Name; } set { _Name = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }
    }

    /// <summary>"供应商"数据操作</summary>
    public class Stock_ProviderOP
    {
        /// <summary>按主键打开一条数据，没有时返回null</summary>
        public static Stock_Provider OpenOne(decimal KeyID)
        {
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_Provider where ProviderID=" + KeyID.ToString());
            // Only the first result row is used.
            return ds.Tables[0].Rows.Count > 0 ? Read(ds.Tables[0].Rows[0]) : null;
        }

        /// <summary>
        /// Neither column is parsed; both pass through Config.NullProcess with the string tag.
        /// </summary>
        private static Stock_Provider Read(DataRow dr)
        {
            return new Stock_Provider
            {
                Code = Config.NullProcess("string", dr["Code"].ToString()),
                Name = Config.NullProcess("string", dr["Name"].ToString())
            };
        }
    }
}
