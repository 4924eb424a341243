/*
 * Loads one material row by decimal MeterialID into Stock_Meterial, with its code, name, unit,
 * type ID, a turnover flag, and a type code and name stored on the same row. OpenOne runs the
 * query and passes the first row to Read; with no match it returns null.
 */
using System.Data;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{
    /// <summary>"物资"数据实体对象</summary>
    public class Stock_Meterial
    {
        private string _Code;
        /// <summary>物资编码</summary>
        public string Code { get { return _Code; } set { _Code = value; IsChange = true; } }

        private string _Name;
        /// <summary>物资名称</summary>
        public string Name { get { return _Name; } set { _Name = value; IsChange = true; } }

        private decimal _TypeID;
        /// <summary>物资类型ID</summary>
        public decimal TypeID { get { return _TypeID; } set { _TypeID = value; IsChange = true; } }

        /// <summary>
        /// The R_ prefixed type code and name are read from this material row's own columns. They
        /// are not looked up from Stock_MeterialType.
        /// </summary>
        private string _R_MeterialTypeCode;
        /// <summary>物资类型编码</summary>
        public string R_MeterialTypeCode { get { return _R_MeterialTypeCode; } set { _R_MeterialTypeCode = value; IsChange = true; } }

        private string _R_MeterialTypeName;
        /// <summary>物资类型名称</summary>
        public string R_MeterialTypeName { get { return _R_MeterialTypeName; } set { _R_MeterialTypeName = value; IsChange = true; } }

        private string _Unit;
        /// <summary>计量单位</summary>
        public string Unit { get { return _Unit; } set { _Unit = value; IsChange = true; } }

        /// <summary>
        /// Held as an int and parsed with int.Parse; no code in this file restricts it to 0 or 1.
        /// </summary>
        private int _IsTurnOverMeterial;
        /// <summary>是否周转材料 0否 1是</summary>
        public int IsTurnOverMeterial { get { return _IsTurnOverMeterial; } set { _IsTurnOverMeterial = value; IsChange = true; } }

        /// <summary>数据是否发生变化</summary>
        public bool IsChange { get; private set; }
    }

    /// <summary>"物资"数据操作</summary>
    public class Stock_MeterialOP
    {
        /// <summary>按主键打开一条数据，没有时返回null</summary>
        public static Stock_Meterial OpenOne(decimal KeyID)
        {
            DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), "select * from Stock_Meterial where MeterialID=" + KeyID.ToString());
            // Only the first matching row becomes an entity.
            return ds.Tables[0].Rows.Count > 0 ? Read(ds.Tables[0].Rows[0]) : null;
        }

        /// <summary>
        /// Every column passes through Config.NullProcess with its type tag. Only TypeID and
        /// IsTurnOverMeterial are then parsed, and a non-numeric result throws FormatException.
        /// </summary>
        private static Stock_Meterial Read(DataRow dr)
        {
            return new Stock_Meterial
            {
                Code = Config.NullProcess("string", dr["Code"].ToString()),
                Name = Config.NullProcess("string", dr["Name"].ToString()),
                TypeID = decimal.Parse(Config.NullProcess("decimal", dr["TypeID"].ToString())),
                R_MeterialTypeCode = Config.NullProcess("string", dr["R_MeterialTypeCode"].ToString()),
                R_MeterialTypeName = Config.NullProcess("string", dr["R_MeterialTypeName"].ToString()),
                Unit = Config.NullProcess("string", dr["Unit"].ToString()),
                IsTurnOverMeterial = int.Parse(Config.NullProcess("int", dr["IsTurnOverMeterial"].ToString()))
            };
        }
    }
}
