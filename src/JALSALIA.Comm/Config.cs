/*
 * Holds the application database connection string and the prefixes and serial-number widths for
 * document codes. NullProcess supplies Parse-friendly defaults for empty database values.
 */
using System.Configuration;

namespace JALSALIA.Comm
{
    /// <summary>系统配置：连接字符串、单据编号的前缀与流水号位数</summary>
    public static class Config
    {
        /// <summary>物资库连接字符串</summary>
        public static string JALSALIAApplicationConnectString
        {
            get { return ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString; }
        }

        /// <summary>入库单编号前缀</summary>
        public static string Stock_InputPreCode = "RK";
        /// <summary>入库单流水号位数</summary>
        public static int RkCodeSize = 4;
        /// <summary>出库单编号前缀</summary>
        public static string Stock_OutputPreCode = "CK";
        /// <summary>出库单流水号位数</summary>
        public static int CkCodeSize = 4;
        /// <summary>调拨单编号前缀</summary>
        public static string Stock_ExchangePreCode = "DB";
        /// <summary>调拨单流水号位数</summary>
        public static int ExchangeCodeSize = 4;

        /// <summary>把数据库中的空值转换成该类型Parse可以接受的值</summary>
        /// <param name="type">类型：decimal、int、string、DateTime</param>
        /// <param name="value">数据库中的值</param>
        public static string NullProcess(string type, string value)
        {
            // A non-empty value is returned unchanged whatever the type.
            if (!string.IsNullOrEmpty(value))
                return value;
            // The type is matched case-insensitively. Any type other than string or datetime gets
            // "0". For example, NullProcess("DateTime", null) returns "1900-01-01" and
            // NullProcess("int", "") returns "0". A null type throws here, but only when the value
            // is empty.
            switch (type.ToLower())
            {
                case "string": return "";
                case "datetime": return "1900-01-01";
                default: return "0";
            }
        }
    }
}
