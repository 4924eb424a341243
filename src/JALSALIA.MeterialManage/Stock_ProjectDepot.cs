/*
 * Reads project-to-logical-depot mappings by a caller's SQL condition, keeping only each row's
 * ProjectID. GetData appends the condition after 1=1 and maps every returned row through Read,
 * giving an empty list when nothing matches.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"项目与逻辑仓库的对应"数据实体对象</summary>
    public class Stock_ProjectDepot
    {
        /// <summary>
        /// Assigned in Read, so loaded objects report IsChange as true.
        /// </summary>
        private decimal _ProjectID;
        /// <summary>项目ID</summary>
        public decimal ProjectID { get { return _ProjectID; } set { _ProjectID = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }
    }

    /// <summary>"项目与逻辑仓库的对应"数据操作</summary>
    public class Stock_ProjectDepotOP
    {
        /// <summary>按条件读取数据列表</summary>
        public List<Stock_ProjectDepot> GetData(string Where)
        {
            // Where must be a full condition; an empty string leaves a trailing "and", which is
            // invalid SQL.
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_ProjectDepot where 1=1 and " + Where);
            return ds.Tables[0].Rows.Cast<DataRow>().Select(Read).ToList();
        }

        /// <summary>
        /// Only ProjectID is mapped and parsed as decimal, which throws FormatException on
        /// non-numeric text.
        /// </summary>
        private static Stock_ProjectDepot Read(DataRow dr)
        {
            return new Stock_ProjectDepot
            {
                ProjectID = decimal.Parse(Config.NullProcess("decimal", dr["ProjectID"].ToString()))
            };
        }
    }
}
