/*
 * Loads one logical depot row by its integer key into a Stock_LogicDepot entity. OpenOne queries
 * the table through DBHelper and hands the first row, if there is one, to Read. Read passes each
 * column through Config.NullProcess with a type tag and then parses it into the typed property.
 */
using System.Data;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"逻辑仓库"数据实体对象</summary>
    public class Stock_LogicDepot
    {
        /// <summary>
        /// Each backing field is written only through its property setter, and every setter flags
        /// IsChange. Read fills the object through these setters, so a freshly loaded entity
        /// already reports IsChange as true.
        /// </summary>
        private int _LogicDepotID;
        /// <summary>逻辑仓库ID</summary>
        public int LogicDepotID { get { return _LogicDepotID; } set { _LogicDepotID = value; IsChange = true; } }

        private string _Name;
        /// <summary>逻辑仓库名称</summary>
        public string Name { get { return _Name; } set { _Name = value; IsChange = true; } }

        private int _PDID;
        /// <summary>所属物理仓库ID</summary>
        public int PDID { get { return _PDID; } set { _PDID = value; IsChange = true; } }

        private decimal _MasterManagerID;
        /// <summary>总库管理员ID</summary>
        public decimal MasterManagerID { get { return _MasterManagerID; } set { _MasterManagerID = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }
    }

    /// <summary>"逻辑仓库"数据操作</summary>
    public class Stock_LogicDepotOP
    {
        /// <summary>按主键打开一条数据，没有时返回null</summary>
        public static Stock_LogicDepot OpenOne(int KeyID)
        {
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_LogicDepot where LogicDepotID=" + KeyID.ToString());
            // Only the first result row is read; further matching rows are ignored, and no match
            // returns null.
            return ds.Tables[0].Rows.Count > 0 ? Read(ds.Tables[0].Rows[0]) : null;
        }

        /// <summary>
        /// int.Parse and decimal.Parse throw FormatException if the text that Config.NullProcess
        /// returns for a column is not numeric.
        /// </summary>
        private static Stock_LogicDepot Read(DataRow dr)
        {
            return new Stock_LogicDepot
            {
                LogicDepotID = int.Parse(Config.NullProcess("int", dr["LogicDepotID"].ToString())),
                Name = Config.NullProcess("string", dr["Name"].ToString()),
                PDID = int.Parse(Config.NullProcess("int", dr["PDID"].ToString())),
                MasterManagerID = decimal.Parse(Config.NullProcess("decimal", dr["MasterManagerID"].ToString()))
            };
        }
    }
}
