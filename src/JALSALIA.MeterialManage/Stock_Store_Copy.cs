/*
 * Fills a Stock_Store_Log from a Stock_Store in two steps around a stock change. CopyFrom records
 * the identity fields and the before values into Original*, and SetNew records the after values
 * into Stock*. Callers must therefore call CopyFrom before changing the store and SetNew after it,
 * as ExecCK does.
 */
namespace JALSALIA.MeterialManage
{
    /// <summary>把库存的变化写进库存日志：单据、变化前(Original*)、变化后(Stock*)</summary>
    public static class Stock_Store_Copy
    {
        /// <summary>日志对应的单据</summary>
        public static void SetBillID(Stock_Store_Log log, string billID)
        {
            log.BillID = billID;
        }

        /// <summary>变化前的库存</summary>
        public static void CopyFrom(Stock_Store_Log log, Stock_Store store)
        {
            // Depot, material and leasehold flag are set only here, not in SetNew.
            log.StockDepotID = store.StockDepotID;
            log.MeterialID = store.MeterialID;
            log.IsLeasehold = store.IsLeasehold;
            log.OriginalStockPrice = store.StockPrice;
            log.OriginalStockNum = store.StockNum;
            log.OriginalStockMoney = store.StockMoney;
        }

        /// <summary>变化后的库存</summary>
        public static void SetNew(Stock_Store_Log log, Stock_Store store)
        {
            // Only the three amounts are written, taken from the store after it has been changed.
            log.StockPrice = store.StockPrice;
            log.StockNum = store.StockNum;
            log.StockMoney = store.StockMoney;
        }
    }
}
