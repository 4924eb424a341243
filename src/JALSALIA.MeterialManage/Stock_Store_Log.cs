/*
 * Holds one stock store log record together with copied material and depot details, and tracks
 * whether the record is new and whether any property has been set. Every property setter marks the
 * record changed. The constructor taking an id builds an unchanged existing record; the
 * parameterless one builds a new, changed record. UpdateRedundanceData fills the copied R_ fields
 * by looking up the material, then the logic depot, then the physical depot through their OP
 * classes, so MeterialID and StockDepotID must be set before it is called.
 */
namespace JALSALIA.MeterialManage
{
    /// <summary>
    /// "物资库管理系统"数据实体对象
    /// </summary>
    public class Stock_Store_Log
    {
        private decimal _StoreLogID;
        private decimal _StockDepotID;
        private decimal _MeterialID;
        private string _BillID;
        /// <summary>
        /// Original and current price, money and quantity are stored side by side; nothing here
        /// derives one set from the other.
        /// </summary>
        private decimal _OriginalStockPrice;
        private decimal _OriginalStockMoney;
        private decimal _OriginalStockNum;
        private decimal _StockPrice;
        private decimal _StockMoney;
        private decimal _StockNum;
        /// <summary>
        /// The R_ fields are copies of data held in other records and are written by
        /// UpdateRedundanceData.
        /// </summary>
        private string _R_MeterialName;
        private string _R_MeterialCode;
        private int _R_IsTurnOverMeterial;
        private decimal _R_LogicDepotID;
        private decimal _R_PhyDepotID;
        private string _R_LogincDepotName;
        private string _R_PhyDepotName;
        private decimal _R_MeterialTypeID;
        private string _R_MeterialTypeName;
        private string _R_MeterialTypeCode;
        private string _R_Unit;
        private int _IsLeasehold;

        public Stock_Store_Log(decimal StoreLogID)
        {
            IsChange = false;
            IsNewData = false;
            // Writes the field directly rather than through the property, so the record still
            // reports IsChange false after construction.
            this._StoreLogID = StoreLogID;
        }

        public Stock_Store_Log()
        {
            IsNewData = true;
            IsChange = true;
        }

        public decimal StoreLogID
        {
            get { return _StoreLogID; }
            // Each setter sets IsChange even when the new value equals the old one.
            set { _StoreLogID = value; IsChange = true; }
        }
        public decimal StockDepotID
        {
            get { return _StockDepotID; }
            set { _StockDepotID = value; IsChange = true; }
        }

        public string BillID
        {
            get { return _BillID; }
            set { _BillID = value; IsChange = true; }
        }

        public decimal MeterialID
        {
            get { return _MeterialID; }
            set { _MeterialID = value; IsChange = true; }
        }

        public decimal OriginalStockPrice
        {
            get { return _OriginalStockPrice; }
            set { _OriginalStockPrice = value; IsChange = true; }
        }
        public decimal OriginalStockMoney
        {
            get { return _OriginalStockMoney; }
            set { _OriginalStockMoney = value; IsChange = true; }
        }
        public decimal OriginalStockNum
        {
            get { return _OriginalStockNum; }
            set { _OriginalStockNum = value; IsChange = true; }
        }
        public decimal StockPrice
        {
            get { return _StockPrice; }
            set { _StockPrice = value; IsChange = true; }
        }
        public decimal StockMoney
        {
            get { return _StockMoney; }
            set { _StockMoney = value; IsChange = true; }
        }
        public decimal StockNum
        {
            get { return _StockNum; }
            set { _StockNum = value; IsChange = true; }
        }
        public string R_MeterialName
        {
            get { return _R_MeterialName; }
            set { _R_MeterialName = value; IsChange = true; }
        }
        public string R_MeterialCode
        {
            get { return _R_MeterialCode; }
            set { _R_MeterialCode = value; IsChange = true; }
        }
        public int R_IsTurnOverMeterial
        {
            get { return _R_IsTurnOverMeterial; }
            set { _R_IsTurnOverMeterial = value; IsChange = true; }
        }
        public decimal R_LogicDepotID
        {
            get { return _R_LogicDepotID; }
            set { _R_LogicDepotID = value; IsChange = true; }
        }
        public decimal R_PhyDepotID
        {
            get { return _R_PhyDepotID; }
            set { _R_PhyDepotID = value; IsChange = true; }
        }
        public string R_LogincDepotName
        {
            get { return _R_LogincDepotName; }
            set { _R_LogincDepotName = value; IsChange = true; }
        }
        public string R_PhyDepotName
        {
            get { return _R_PhyDepotName; }
            set { _R_PhyDepotName = value; IsChange = true; }
        }
        public decimal R_MeterialTypeID
        {
            get { return _R_MeterialTypeID; }
            set { _R_MeterialTypeID = value; IsChange = true; }
        }
        public string R_MeterialTypeName
        {
            get { return _R_MeterialTypeName; }
            set { _R_MeterialTypeName = value; IsChange = true; }
        }
        public string R_MeterialTypeCode
        {
            get { return _R_MeterialTypeCode; }
            set { _R_MeterialTypeCode = value; IsChange = true; }
        }
        public string R_Unit
        {
            get { return _R_Unit; }
            set { _R_Unit = value; IsChange = true; }
        }
        public int IsLeasehold
        {
            get { return _IsLeasehold; }
            set { _IsLeasehold = value; IsChange = true; }
        }

        /// <summary>
        /// Only the constructors and the property setters write this flag; nothing in this class
        /// resets it to false after construction.
        /// </summary>
        private bool isChange;
        public bool IsChange
        {
            get { return isChange; }
            private set { isChange = value; }
        }

        /// <summary>
        /// True only for objects built with the parameterless constructor; it has no public setter.
        /// </summary>
        private bool isNewData;
        public bool IsNewData
        {
            get { return isNewData; }
            private set { isNewData = value; }
        }

        public void UpdateRedundanceData()
        {
            // A zero or negative id skips the lookup, and a lookup that finds nothing leaves the
            // earlier copied values in place.
            if (MeterialID > 0)
            {
                Stock_Meterial meterialObj = Stock_MeterialOP.OpenOne(MeterialID);
                if (meterialObj != null)
                {
                    // Each assignment goes through a setter, so a successful lookup marks the
                    // record changed.
                    R_MeterialCode = meterialObj.Code;
                    R_MeterialName = meterialObj.Name;
                    R_MeterialTypeCode = meterialObj.R_MeterialTypeCode;
                    R_MeterialTypeID = meterialObj.TypeID;
                    R_MeterialTypeName = meterialObj.R_MeterialTypeName;
                    R_Unit = meterialObj.Unit;
                    R_IsTurnOverMeterial = meterialObj.IsTurnOverMeterial;
                }
            }
            if (StockDepotID > 0)
            {
                // The explicit decimal-to-int cast truncates toward zero, so 12.7 becomes 12, and
                // it throws OverflowException for values outside the int range.
                Stock_LogicDepot logicDepotObj = Stock_LogicDepotOP.OpenOne((int)StockDepotID);
                if (logicDepotObj != null)
                {
                    R_LogicDepotID = logicDepotObj.LogicDepotID;
                    R_LogincDepotName = logicDepotObj.Name;
                    R_PhyDepotID = logicDepotObj.PDID;
                    // The physical depot name first takes the logic depot's name; the next step
                    // replaces it only when the physical depot is found.
                    R_PhyDepotName = logicDepotObj.Name;
                }
            }
            // This step must run after the logic depot step because it uses the PDID just copied;
            // if that lookup was skipped or found nothing, the earlier R_PhyDepotID value is used
            // instead.
            if (R_PhyDepotID > 0)
            {
                Stock_PhysicsDepot phyDepotObj = Stock_PhysicsDepotOP.OpenOne((int)R_PhyDepotID);
                if (phyDepotObj != null)
                {
                    R_PhyDepotName = phyDepotObj.Name;
                }
            }
        }

        public void UpdateRedundanceDataToTable()
        {
        }
    }
}
