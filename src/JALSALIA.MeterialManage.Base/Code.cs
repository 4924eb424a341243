/*
 * Builds document numbers for inputs, outputs and exchanges. Each public method takes its own
 * prefix and padding width from Config and hands them, with the serial number, to Make, which
 * joins them to the current year and month.
 */
using System;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage.Base
{
    /// <summary>单据编号：前缀 + 年月(yyMM) + 补零的流水号，GetSn按同样的格式读回流水号</summary>
    public static class Code
    {
        /// <summary>入库单编号</summary>
        public static string InputCode(int sn)
        {
            return Make(Config.Stock_InputPreCode, sn, Config.RkCodeSize);
        }

        /// <summary>出库单编号</summary>
        public static string OutPutCode(int sn)
        {
            return Make(Config.Stock_OutputPreCode, sn, Config.CkCodeSize);
        }

        /// <summary>调拨单编号</summary>
        public static string ExchangeCode(int sn)
        {
            return Make(Config.Stock_ExchangePreCode, sn, Config.ExchangeCodeSize);
        }

        private static string Make(string preCode, int sn, int size)
        {
            // The yyMM part is taken from DateTime.Now at the moment of the call. PadLeft only
            // widens, so sn 7 with size 4 gives 0007, while sn 12345 with size 4 stays 12345.
            return preCode + DateTime.Now.ToString("yyMM") + sn.ToString().PadLeft(size, '0');
        }
    }
}
