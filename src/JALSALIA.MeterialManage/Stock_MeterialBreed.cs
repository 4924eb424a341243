/*
 * Reads a brand's name by decimal MeterialBreedID. Stock_MeterialBreedOP.OpenOne returns a
 * Stock_MeterialBreed built from the first matching row, or null when none matches.
 */
using System.Data;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"物资品牌"数据实体对象</summary>
    public class Stock_MeterialBreed
    {
        /// <summary>
        /// Setting Name flags IsChange, and that includes the assignment made in Read.
        /// </summary>
        private string _Name;
        /// <summary>品牌名称</summary>
        public string Name { get { return _Name; } set { _Name = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }
    }

    /// <summary>"物资品牌"数据操作</summary>
    public class Stock_MeterialBreedOP
    {
        /// <summary>按主键打开一条数据，没有时返回null</summary>
        public static Stock_MeterialBreed OpenOne(decimal KeyID)
        {
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_MeterialBreed where MeterialBreedID=" + KeyID.ToString());
            return ds.Tables[0].Rows.Count > 0 ? Read(ds.Tables[0].Rows[0]) : null;
        }

        /// <summary>
        /// Only Name is mapped, after Config.NullProcess with the string tag.
        /// </summary>
        private static Stock_MeterialBreed Read(DataRow dr)
        {
            return new Stock_MeterialBreed
            {
                Name = Config.NullProcess("string", dr["Name"].ToString())
            };
        }
    }
}
