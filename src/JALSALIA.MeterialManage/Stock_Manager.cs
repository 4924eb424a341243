/*
 * Loads a warehouse manager's name by integer ManagerID through Stock_ManagerOP.OpenOne, which
 * returns null when no row matches.
 */
using System.Data;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"仓库管理员"数据实体对象</summary>
    public class Stock_Manager
    {
        /// <summary>
        /// The setter flags IsChange, so the object that Read builds already has IsChange set.
        /// </summary>
        private string _Name;
        /// <summary>管理员姓名</summary>
        public string Name { get { return _Name; } set { _Name = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }
    }

    /// <summary>"仓库管理员"数据操作</summary>
    public class Stock_ManagerOP
    {
        /// <summary>按主键打开一条数据，没有时返回null</summary>
        public static Stock_Manager OpenOne(int KeyID)
        {
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_Manager where ManagerID=" + KeyID.ToString());
            return ds.Tables[0].Rows.Count > 0 ? Read(ds.Tables[0].Rows[0]) : null;
        }

        /// <summary>
        /// Only the Name column is mapped; the row's other columns are ignored.
        /// </summary>
        private static Stock_Manager Read(DataRow dr)
        {
            return new Stock_Manager
            {
                Name = Config.NullProcess("string", dr["Name"].ToString())
            };
        }
    }
}
