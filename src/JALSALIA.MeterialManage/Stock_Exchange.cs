/*
 * Models a stock transfer document that moves material from the depot in OutputStockID to the
 * depot in InputStockID, with R_ fields holding names copied in from depot, manager and
 * material-type lookups. The transfer runs in two ordered steps: ExecExchangeOut moves the saved
 * State from 0 to 1 and takes stock out of the source depot, then ExecExchangeIn moves it from 1
 * to 2 and adds stock to the target depot at a weighted average price. Each step rewrites the
 * detail rows, writes a store log row for each stock change, saves the header and then recomputes
 * the totals through UpMoney. ExecDelete builds a negated reversal document and a positive
 * replacement copy, then replays on the reversal whichever steps the original had done. The out,
 * test and in steps share one static lock, so only one of them runs at a time within the process.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using JALSALIA.Comm;
using System.Data.SqlClient;
using JALSALIA.MeterialManage.Base;
using System.Linq;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace JALSALIA.MeterialManage
{
    public class Stock_Exchange
    {
        /// <summary>
        /// Per-instance lock used only by GetSn, so it serializes GetSn calls on the same object
        /// but not across different documents.
        /// </summary>
        object locktmpobject = new object();
        /// <summary>
        /// Marks the object as an existing, unchanged record that holds only its key. The field is
        /// written directly so the ExchangID setter does not raise IsChange; no other field is
        /// loaded here.
        /// </summary>
        public Stock_Exchange(decimal ExchangID)
        {
            IsChange = false;
            IsNewData = false;
            _ExchangID = ExchangID;
        }

        /// <summary>
        /// A new, unsaved document; IsChange starts true so the record counts as dirty from the
        /// start.
        /// </summary>
        public Stock_Exchange()
        {
            IsNewData = true;
            IsChange = true;
        }

        private decimal _ExchangID;
        /// <summary>
        /// Primary key of the header; detail rows point to it through ExchangeID, and every query
        /// in this class filters on it.
        /// </summary>
        public decimal ExchangID
        {
            get { return _ExchangID; }
            set { _ExchangID = value; IsChange = true; }
        }

        private string _Code;
        /// <summary>
        /// GetSn ignores codes that end in "R", which is the suffix ExecDelete puts on reversal
        /// documents.
        /// </summary>
        public string Code
        {
            get { return _Code; }
            set { _Code = value; IsChange = true; }
        }

        private decimal _InputStockID;
        /// <summary>
        /// Destination logical depot; ExecExchangeIn searches this depot for existing store rows.
        /// </summary>
        public decimal InputStockID
        {
            get { return _InputStockID; }
            set { _InputStockID = value; IsChange = true; }
        }

        private decimal _OutputStockID;
        /// <summary>
        /// Source logical depot; ExecExchangeOut and TestExchangeOut search this depot for store
        /// rows.
        /// </summary>
        public decimal OutputStockID
        {
            get { return _OutputStockID; }
            set { _OutputStockID = value; IsChange = true; }
        }

        private decimal _InputManagerID;
        public decimal InputManagerID
        {
            get { return _InputManagerID; }
            set { _InputManagerID = value; IsChange = true; }
        }

        private decimal _OutputManagerID;
        public decimal OutputManagerID
        {
            get { return _OutputManagerID; }
            set { _OutputManagerID = value; IsChange = true; }
        }

        private decimal _InputMoney;
        /// <summary>
        /// 调入总价
        /// </summary>
        public decimal InputMoney
        {
            get { return _InputMoney; }
            set { _InputMoney = value; IsChange = true; }
        }

        private decimal _OutMoney;
        /// <summary>
        /// 调出总价
        /// </summary>
        public decimal OutMoney
        {
            get { return _OutMoney; }
            set { _OutMoney = value; IsChange = true; }
        }

        private DateTime _OutputDate;
        /// <summary>
        /// Set to the current time by ExecExchangeOut; GetSn numbers codes within the year and
        /// month of this date.
        /// </summary>
        public DateTime OutputDate
        {
            get { return _OutputDate; }
            set { _OutputDate = value; IsChange = true; }
        }

        private DateTime _InputDate;
        /// <summary>
        /// Set to the current time by ExecExchangeIn.
        /// </summary>
        public DateTime InputDate
        {
            get { return _InputDate; }
            set { _InputDate = value; IsChange = true; }
        }

        private string _Note;
        public string Note
        {
            get { return _Note; }
            set { _Note = value; IsChange = true; }
        }

        private int _MeterialType;
        /// <summary>
        /// Copied into R_IsTurnOverMeterial when ExecExchangeIn has to create a new store row.
        /// </summary>
        public int MeterialType
        {
            get { return _MeterialType; }
            set { _MeterialType = value; IsChange = true; }
        }

        private int _InputType;
        /// <summary>
        /// 调出,调进,两边调拨
        /// </summary>
        public int InputType
        {
            get { return _InputType; }
            set { _InputType = value; IsChange = true; }
        }

        private int _State;
        //状态 0 未调出 1 已调出未调入 2 已调入
        public int State
        {
            get { return _State; }
            set { _State = value; IsChange = true; }
        }

        private string _R_InLogicDepotName;
        /// <summary>
        /// 传入仓库名称
        /// </summary>
        public string R_InLogicDepotName
        {
            get { return _R_InLogicDepotName; }
            set { _R_InLogicDepotName = value; IsChange = true; }
        }

        private decimal _R_InPhyDepotID;
        /// <summary>
        /// Filled by UpdateRedundanceData from the PDID of the input logical depot, then used to
        /// look up R_InPhyDepotName.
        /// </summary>
        public decimal R_InPhyDepotID
        {
            get { return _R_InPhyDepotID; }
            set { _R_InPhyDepotID = value; IsChange = true; }
        }

        private string _R_InPhyDepotName;
        public string R_InPhyDepotName
        {
            get { return _R_InPhyDepotName; }
            set { _R_InPhyDepotName = value; IsChange = true; }
        }

        private string _R_OutLogicDepotName;
        /// <summary>
        /// 传出仓库名称
        /// </summary>
        public string R_OutLogicDepotName
        {
            get { return _R_OutLogicDepotName; }
            set { _R_OutLogicDepotName = value; IsChange = true; }
        }

        private string _R_OutPhyDepotName;
        public string R_OutPhyDepotName
        {
            get { return _R_OutPhyDepotName; }
            set { _R_OutPhyDepotName = value; IsChange = true; }
        }

        private decimal _R_OutPhyDepotID;
        public decimal R_OutPhyDepotID
        {
            get { return _R_OutPhyDepotID; }
            set { _R_OutPhyDepotID = value; IsChange = true; }
        }

        private string _R_InManagerName;
        public string R_InManagerName
        {
            get { return _R_InManagerName; }
            set { _R_InManagerName = value; IsChange = true; }
        }

        private decimal _R_InMasterManagerID;
        /// <summary>
        /// Filled from the input logical depot's MasterManagerID, then resolved to
        /// R_InMasterManagerName.
        /// </summary>
        public decimal R_InMasterManagerID
        {
            get { return _R_InMasterManagerID; }
            set { _R_InMasterManagerID = value; IsChange = true; }
        }

        private string _R_InMasterManagerName;
        public string R_InMasterManagerName
        {
            get { return _R_InMasterManagerName; }
            set { _R_InMasterManagerName = value; IsChange = true; }
        }

        private string _R_OutManagerName;
        public string R_OutManagerName
        {
            get { return _R_OutManagerName; }
            set { _R_OutManagerName = value; IsChange = true; }
        }

        private decimal _R_OutMasterManagerID;
        /// <summary>
        /// Filled from the output logical depot's MasterManagerID, then resolved to
        /// R_OutMasterManagerName.
        /// </summary>
        public decimal R_OutMasterManagerID
        {
            get { return _R_OutMasterManagerID; }
            set { _R_OutMasterManagerID = value; IsChange = true; }
        }

        private string _R_OutMasterManagerName;
        public string R_OutMasterManagerName
        {
            get { return _R_OutMasterManagerName; }
            set { _R_OutMasterManagerName = value; IsChange = true; }
        }

        private decimal _AccountID;
        /// <summary>
        /// 成本归属，材料购置的归属，主要用于后期的材料成本归属
        /// </summary>
        public decimal AccountID
        {
            get { return _AccountID; }
            set { _AccountID = value; IsChange = true; }
        }

        private decimal _ProvideMode;
        public decimal ProvideMode
        {
            get { return _ProvideMode; }
            set { _ProvideMode = value; IsChange = true; }
        }

        private decimal _OldExchangeID;
        /// <summary>
        /// 将单据红冲以后产生的编号，并且冲红以后产生的编号不会出现，原始单据的主键编号
        /// </summary>
        public decimal OldExchangeID
        {
            get { return _OldExchangeID; }
            set { _OldExchangeID = value; IsChange = true; }
        }

        private decimal _MeterialTypeID;
        /// <summary>
        /// 物资类型，主要用于特殊物资的账簿记录
        /// </summary>
        public decimal MeterialTypeID
        {
            get { return _MeterialTypeID; }
            set { _MeterialTypeID = value; IsChange = true; }
        }

        private string _R_MeterialTypeName;
        /// <summary>
        /// 物资类型名称，冗余字段
        /// </summary>
        public string R_MeterialTypeName
        {
            get { return _R_MeterialTypeName; }
            set { _R_MeterialTypeName = value; IsChange = true; }
        }

        private string _R_MeterialTypeCode;
        /// <summary>
        /// 物资类型编号，冗余字段
        /// </summary>
        public string R_MeterialTypeCode
        {
            get { return _R_MeterialTypeCode; }
            set { _R_MeterialTypeCode = value; IsChange = true; }
        }
        #region 辅助字段
        private bool _IsChange;
        /// <summary>
        /// Every public setter sets this to true. Only the constructors set it back to false, and
        /// nothing in this class clears it after a save.
        /// </summary>
        public bool IsChange
        {
            get { return _IsChange; }
            private set { _IsChange = value; }
        }

        private bool _IsNewData;
        /// <summary>
        /// True only for objects made with the parameterless constructor.
        /// </summary>
        public bool IsNewData
        {
            get { return _IsNewData; }
            private set { _IsNewData = value; }
        }
        #endregion


        /// <summary>
        /// 更新调拨单的总价，一般情况在保存明细后调用
        /// </summary>
        public void UpMoney()
        {
            // Both totals are summed over all detail rows of this document and then saved with
            // Edit. With no detail rows both sums are 0.
            Stock_ExchageDetailOP DetailOP = new Stock_ExchageDetailOP();
            InputMoney = DetailOP.GetData(" ExchangeID = " + ExchangID.ToString())
                .Sum(a => a.InputMoney);
            OutMoney= DetailOP.GetData(" ExchangeID = " + ExchangID.ToString())
                .Sum(a => a.OutMoney);
            Stock_ExchangeOP.Edit(this);
        }

        /// <summary>
        /// 判断改记录是否被锁
        /// </summary>
        /// <returns></returns>
        public bool IsLock()
        {
            // Returns true as soon as at least one detail row exists for this document; no lock
            // state is read.
            string strsql = "Select top 1 *  From Stock_ExchageDetail where ExchangeID = " + ExchangID.ToString();
            return DBHelper.CheckDataExists(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), strsql);
        }
        /// <summary>
        /// Static, so ExecExchangeOut, TestExchangeOut and ExecExchangeIn are serialized across all
        /// instances in the process.
        /// </summary>
        static object thislock = new object();
        /// <summary>
        /// 判断库存情况-调拨出库
        /// </summary>
        /// <returns></returns>
        public string ExecExchangeOut()
        {
            string Ret = "";
            lock (thislock)
            {
                // The State guard reads the stored record, not this object. Once State 1 has been
                // saved, a second call does nothing and returns an empty string.
                Stock_Exchange ExchangeItem = Stock_ExchangeOP.OpenOne(ExchangID);
                if (ExchangeItem.State == 0)
                {
                    Stock_StoreOP StoreOP = new Stock_StoreOP();
                    Stock_ExchageDetailOP DetailOP = new Stock_ExchageDetailOP();
                    Stock_Store outstore = null;
                    List<Stock_ExchageDetail> DetailList = DetailOP.GetData(" ExchangeID=" + ExchangID.ToString());

                    // Loads every store row in the source depot for any material on this document
                    // in one query; each detail then matches against this list in memory.
                    List<Stock_Store> StoreList = StoreOP.GetData(" StockDepotID=" + OutputStockID.ToString() + " and MeterialID in (select MeterialID from Stock_ExchageDetail where ExchangeID=" + ExchangID.ToString() + ")");
                    //根据明细中的记录循环获取库存物资，保证数量足够，如果不足以调拨的数量，则掉价掉完，并且出报警给操作人员
                    //由于存储过程检测到负数库存是直接retuen所以数量不会为负数，会大于0
                    foreach (Stock_ExchageDetail item in DetailList)
                    {
                        IEnumerable<Stock_Store> storelist = StoreList.Where(storeitem => storeitem.MeterialID == item.MeterialID);
                        if (storelist.Count() > 0)
                        {
                            // When a depot holds several rows for one material, only the first is
                            // used.
                            outstore = storelist.ToList()[0];
                            Stock_Store_Log StoreLog = new Stock_Store_Log();

                            // The bill id ties the log to this detail, for example
                            // "Exchange_Out-12-3" for exchange 12, item 3. CopyFrom runs while the
                            // store row still holds its old values, and SetNew runs after the
                            // change.
                            Stock_Store_Copy.SetBillID(StoreLog, "Exchange_Out-" + item.ExchangeID + "-" + item.ItemID);
                            Stock_Store_Copy.CopyFrom(StoreLog, outstore);

                            // Example: a stock of 10 at price 5 with ExchangeNum 4 leaves 6 in
                            // stock with a money value of 30. The price itself does not change,
                            // and nothing stops the quantity from going below zero.
                            outstore.StockNum = outstore.StockNum - (item.ExchangeNum);
                            outstore.StockMoney = outstore.StockNum * outstore.StockPrice;
                            Stock_Store_Copy.SetNew(StoreLog, outstore);
                            Stock_Store_LogOP.Add(StoreLog);
                            Stock_StoreOP.Edit(outstore);
                            // The full requested quantity always counts as moved, at the store's
                            // current price. In the example that gives RealNum 4, OutPrice 5 and
                            // OutMoney 20.
                            item.RealNum = item.ExchangeNum;
                            item.OutPrice = outstore.StockPrice;
                            // Example: a stock of 3 with ExchangeNum 4 leaves -1, so a warning
                            // item is added, but the deduction still stands.
                            if (outstore.StockNum < 0)//这个情况下不会触发，暂时的
                            {
                                // Adding an enum member to a string inserts the member's name, not
                                // its number.
                                Ret += "<li> " + CkInfo.库存物资已调拨出库但库存数量不足 + "【" + item.R_MeterialName + "】";
                            }
                        }
                        else
                        {
                            // With no stock row, the detail is zeroed so its OutMoney is 0;
                            // ExecExchangeIn will then add a quantity of 0 for it.
                            item.RealNum = 0;
                            item.OutPrice = 0;
                            Ret += "<li> " + CkInfo.库存中没有需要调拨出库的物资 + "【" + item.R_MeterialName + "】";
                        }
                        item.OutMoney = item.RealNum * item.OutPrice;
                        Stock_ExchageDetailOP.Edit(item);
                    }
                    // The state advances even when some details produced warnings.
                    State = 1;//调出状态
                    if (Ret.Length > 0)
                    {
                        // Warnings are returned as an HTML list; without warnings the result is
                        // the name of the success member of CkInfo.
                        Ret = "<ul> 出库成功但存在下面的情况:" + Ret + "</ul>";
                    }
                    else
                    {
                        Ret = CkInfo.调拨出库成功.ToString();
                    }
                    OutputDate = DateTime.Now;
                    // The header is saved here with the new State and date, and UpMoney then saves
                    // it again with the recomputed totals.
                    Stock_ExchangeOP.Edit(this);
                    UpMoney();
                }
            }
            return Ret;
        }

        /// <summary>
        /// 判断库存情况-调拨出库
        /// </summary>
        /// <returns></returns>
        public bool TestExchangeOut()
        {
            // Returns true unless the saved State is 0 and some detail either has no stock row in
            // the source depot or needs more than the first matching row holds. Any other State
            // returns true without checking. Nothing is written.
            bool Ret = true;
            lock (thislock)
            {
                Stock_Exchange ExchangeItem = Stock_ExchangeOP.OpenOne(ExchangID);
                if (ExchangeItem.State == 0)
                {
                    Stock_StoreOP StoreOP = new Stock_StoreOP();
                    Stock_ExchageDetailOP DetailOP = new Stock_ExchageDetailOP();
                    List<Stock_ExchageDetail> DetailList = DetailOP.GetData(" ExchangeID=" + ExchangID.ToString());

                    List<Stock_Store> StoreList = StoreOP.GetData(" StockDepotID=" + OutputStockID.ToString() + " and MeterialID in (select MeterialID from Stock_ExchageDetail where ExchangeID=" + ExchangID.ToString() + ")");
                    //根据明细中的记录循环获取库存物资，保证数量足够，如果不足以调拨的数量，则掉价掉完，并且出报警给操作人员
                    //由于存储过程检测到负数库存是直接retuen所以数量不会为负数，会大于0
                    foreach (Stock_ExchageDetail item in DetailList)
                    {
                        IEnumerable<Stock_Store> storelist = StoreList.Where(storeitem => storeitem.MeterialID == item.MeterialID);
                        if (storelist.Count() > 0)
                        {
                            // Example: StockNum 3 against ExchangeNum 4 fails, while an exact
                            // match of 4 against 4 passes.
                            if (storelist.FirstOrDefault().StockNum < item.ExchangeNum)
                            {
                                Ret = false;
                                break;
                            }
                        }
                        else
                        {
                            Ret = false;
                            break;
                        }

                    }

                }
            }
            return Ret;
        }

        /// <summary>
        /// 执行调拨的调入 注意应该在调拨的调出完成后执行
        /// </summary>
        public void ExecExchangeIn()
        {
            //判断库存物资，如果没有，则新建物资，产生的医库存行
            lock (thislock)
            {
                // Requires the out step to have saved State 1, so calling this before
                // ExecExchangeOut does nothing.
                Stock_Exchange ExchangeItem = Stock_ExchangeOP.OpenOne(ExchangID);
                if (ExchangeItem.State == 1)
                {
                    Stock_StoreOP StoreOP = new Stock_StoreOP();
                    Stock_ExchageDetailOP DetailOP = new Stock_ExchageDetailOP();
                    Stock_Store instore = null;

                    List<Stock_ExchageDetail> DetailList = DetailOP.GetData(" ExchangeID=" + ExchangID.ToString());

                    // Same in-memory matching as the out step, but against the destination depot.
                    List<Stock_Store> StoreList = StoreOP.GetData(" StockDepotID=" + InputStockID + " and MeterialID in (select MeterialID from Stock_ExchageDetail where ExchangeID=" + ExchangID.ToString() + ")");
                    //根据明细中的记录循环获取库存物资，保证数量足够，如果不足以调拨的数量，则掉价掉完，并且出报警给操作人员
                    //由于存储过程检测到负数库存是直接retuen所以数量不会为负数，会大于0
                    foreach (Stock_ExchageDetail item in DetailList)
                    {
                        IEnumerable<Stock_Store> storelist = StoreList.Where(storeitem => storeitem.MeterialID == item.MeterialID);
                        if (storelist.Count() > 0)
                        {
                            instore = storelist.ToList()[0];
                            Stock_Store_Log StoreLog = new Stock_Store_Log();
                            Stock_Store_Copy.SetBillID(StoreLog, "Exchange_In-" + item.ExchangeID + "-" + item.ItemID);
                            Stock_Store_Copy.CopyFrom(StoreLog, instore);

                            // If the existing quantity plus the incoming quantity is exactly zero,
                            // the row is emptied and the price is left unchanged, which avoids
                            // dividing by zero in the weighted average.
                            if ((instore.StockNum + item.RealNum) == 0)
                            {
                                instore.StockNum = 0;
                                instore.StockMoney = 0;
                            }
                            else
                            {
                                // Weighted average: a row holding 6 with a money value of 30 that
                                // receives 4 at OutPrice 7 gets a price of (30 + 28) / 10 = 5.8, a
                                // quantity of 10 and a money value of 58.
                                instore.StockPrice = (instore.StockMoney + (item.RealNum * item.OutPrice)) / (instore.StockNum + item.RealNum);
                                instore.StockNum = instore.StockNum + item.RealNum;
                                instore.StockMoney = instore.StockNum * instore.StockPrice;
                            }
                            Stock_Store_Copy.SetNew(StoreLog, instore);
                            Stock_Store_LogOP.Add(StoreLog);
                            Stock_StoreOP.Edit(instore);
                            // The incoming line is valued at the new average price, not at the
                            // price it left the source depot with.
                            item.InputPrice = instore.StockPrice;
                        }
                        else
                        {
                            // No row exists for this material in the target depot, so one is
                            // created with the incoming quantity and the out price. This happens
                            // even when RealNum is 0.
                            instore = new Stock_Store();
                            instore.MeterialID = item.MeterialID;
                            instore.R_IsTurnOverMeterial = MeterialType;
                            instore.IsLeasehold = 0;
                            instore.StockNum = item.RealNum;
                            instore.StockPrice = item.OutPrice;
                            instore.StockMoney = instore.StockNum * instore.StockPrice;
                            // The depot is taken from the detail's InputStockID, while the search
                            // above used the header's InputStockID.
                            instore.StockDepotID = item.InputStockID;
                            item.InputPrice = item.OutPrice;
                            Stock_Store_Log StoreLog = new Stock_Store_Log();
                            Stock_Store_Copy.SetBillID(StoreLog, "Exchange_In-" + item.ExchangeID + "-" + item.ItemID);
                            Stock_Store_Copy.CopyFrom(StoreLog, instore);

                            // The log records an empty starting stock, since the row did not exist
                            // before this transfer.
                            StoreLog.OriginalStockPrice = 0;
                            StoreLog.OriginalStockNum = 0;
                            StoreLog.OriginalStockMoney = 0;
                            Stock_Store_Copy.SetNew(StoreLog, instore);
                            Stock_StoreOP.Add(instore);
                            Stock_Store_LogOP.Add(StoreLog);
                        }
                        // InputMoney uses RealNum from the out step, not ExchangeNum.
                        item.InputMoney = item.InputPrice * item.RealNum;
                        Stock_ExchageDetailOP.Edit(item);
                    }
                    State = 2;//调入完成状态
                    InputDate = DateTime.Now;
                    // As in the out step, the header is saved with State 2 and then saved again by
                    // UpMoney.
                    Stock_ExchangeOP.Edit(this);
                    UpMoney();
                }
            }
        }


        /// <summary>
        /// 产生红冲单据
        /// </summary>
        public void ExecDelete()
        {
            //执行当前单据红冲，红冲的方法就是直接复制，将原来的数量给予红冲以后的数量，加上红字前缀的编号，数量
            //改单据是被新医的原始单据红冲的，所以，他的oldid是没有的，与医有的新单据形成自己红冲自己的情况
            Stock_Exchange NewExchange = new Stock_Exchange();
            // The reversal header copies this document with both money totals negated, takes Code
            // plus "R" and points OldExchangeID back to this document. It starts at State 0 so the
            // replayed steps below pass their guards.
            NewExchange.AccountID = AccountID;
            NewExchange.Code = Code + "R";
            NewExchange.MeterialType = MeterialType;
            NewExchange.InputDate = InputDate;
            NewExchange.InputManagerID = InputManagerID;
            NewExchange.InputMoney = 0 - InputMoney;
            NewExchange.InputStockID = InputStockID;
            NewExchange.InputType = InputType;
            NewExchange.Note = Note;
            NewExchange.OldExchangeID = ExchangID;
            NewExchange.OutMoney = 0 - OutMoney;
            NewExchange.OutputDate = OutputDate;
            NewExchange.OutputManagerID = OutputManagerID;
            NewExchange.OutputStockID = OutputStockID;
            NewExchange.ProvideMode = ProvideMode;
            NewExchange.State = 0;
            NewExchange.MeterialTypeID = MeterialTypeID;
            Stock_ExchangeOP.Add(NewExchange);

            // The original document stores its own id in OldExchangeID.
            OldExchangeID = ExchangID;
            Stock_ExchangeOP.Edit(this);//更新老数据//原始记录产生被新单据冲红的编号

            // The replacement is a positive copy with OldExchangeID 0 and State 0, so its stock
            // steps still have to be run separately.
            Stock_Exchange ReplacementExchange = new Stock_Exchange();
            ReplacementExchange.AccountID = AccountID;
            ReplacementExchange.MeterialType = MeterialType;
            ReplacementExchange.InputDate = InputDate;
            ReplacementExchange.InputManagerID = InputManagerID;
            ReplacementExchange.InputMoney = InputMoney;
            ReplacementExchange.InputStockID = InputStockID;
            ReplacementExchange.InputType = InputType;
            ReplacementExchange.Note = Note;
            ReplacementExchange.OldExchangeID = 0;
            ReplacementExchange.OutMoney = OutMoney;
            ReplacementExchange.OutputDate = OutputDate;
            ReplacementExchange.OutputManagerID = OutputManagerID;
            ReplacementExchange.OutputStockID = OutputStockID;
            ReplacementExchange.ProvideMode = ProvideMode;
            ReplacementExchange.State = 0;
            ReplacementExchange.MeterialTypeID = MeterialTypeID;
            Stock_ExchangeOP.Add(ReplacementExchange);
            // The code can only be built after Add, because GetSn compares against this document's
            // ExchangID. It also uses the copied OutputDate to choose the month.
            ReplacementExchange.Code = (Base.Code.ExchangeCode((int)ReplacementExchange.GetSn()));
            Stock_ExchangeOP.Edit(ReplacementExchange);

            Stock_ExchageDetailOP DetailOP = new Stock_ExchageDetailOP();
            // Each original detail yields two new rows: a negated one under the reversal document
            // and an identical one under the replacement.
            List<Stock_ExchageDetail> DetailList = DetailOP.GetData(" ExchangeID = " + ExchangID.ToString());
            foreach (Stock_ExchageDetail item in DetailList)
            {
                Stock_ExchageDetail NewExchangeDetail = new Stock_ExchageDetail();
                NewExchangeDetail.FactoryID = item.FactoryID;
                NewExchangeDetail.MeterialBreedID = item.MeterialBreedID;
                NewExchangeDetail.MeterialID = item.MeterialID;
                NewExchangeDetail.RealNum = (0 - item.RealNum);//可能是红冲，需要负的，原有为正数，所以 RealNum(可能负数)应该是-RealNum(实际可能正数)
                NewExchangeDetail.R_Unit = item.R_Unit;
                NewExchangeDetail.OutPutStockID = item.OutPutStockID;
                NewExchangeDetail.OutPrice = item.OutPrice;
                NewExchangeDetail.OutMoney = 0 - item.OutMoney;
                NewExchangeDetail.InputStockID = item.InputStockID;
                NewExchangeDetail.InputPrice = item.InputPrice;
                NewExchangeDetail.InputMoney = 0 - item.InputMoney;
                // ExecExchangeOut sets RealNum from ExchangeNum, so this negative value is what
                // drives the replayed deduction.
                NewExchangeDetail.ExchangeNum = (0 - item.ExchangeNum);
                // Relies on the ExchangID that NewExchange holds after Add.
                NewExchangeDetail.ExchangeID = NewExchange.ExchangID;//产生红冲单据
                NewExchangeDetail.OutPutDate = item.OutPutDate;
                NewExchangeDetail.InputDate = item.InputDate;
                Stock_ExchageDetailOP.Add(NewExchangeDetail);

                NewExchangeDetail = new Stock_ExchageDetail();
                NewExchangeDetail.FactoryID = item.FactoryID;
                NewExchangeDetail.MeterialBreedID = item.MeterialBreedID;
                NewExchangeDetail.MeterialID = item.MeterialID;
                NewExchangeDetail.RealNum = item.RealNum;
                NewExchangeDetail.R_Unit = item.R_Unit;
                NewExchangeDetail.OutPutStockID = item.OutPutStockID;
                NewExchangeDetail.OutPrice = item.OutPrice;
                NewExchangeDetail.OutMoney = item.OutMoney;
                NewExchangeDetail.InputStockID = item.InputStockID;
                NewExchangeDetail.InputPrice = item.InputPrice;
                NewExchangeDetail.InputMoney = item.InputMoney;
                NewExchangeDetail.ExchangeNum = item.ExchangeNum;
                NewExchangeDetail.ExchangeID = ReplacementExchange.ExchangID;//产生新单据的明细
                NewExchangeDetail.OutPutDate = item.OutPutDate;
                NewExchangeDetail.InputDate = item.InputDate;
                Stock_ExchageDetailOP.Add(NewExchangeDetail);
            }
            // The original's in-memory State picks the steps to replay. With ExchangeNum -4, the
            // out step adds 4 back to a source stock of 6, giving 10, at the current store price.
            if (State == 1)
            {
                NewExchange.ExecExchangeOut();
            }
            if (State == 2)
            {
                // The out step must come first, because the in step only runs once the reversal's
                // saved State is 1. A negative RealNum then takes stock back out of the target
                // depot.
                NewExchange.ExecExchangeOut();
                NewExchange.ExecExchangeIn();
            }
        }


        /// <summary>
        /// Returns one more than the sequence number in the latest non-reversal code from the same
        /// year and month of OutputDate with a smaller ExchangID, or 1 if no such code exists.
        /// </summary>
        public decimal GetSn()
        {
            int nYear = this.OutputDate.Year;
            int nMonth = this.OutputDate.Month;
            decimal Ret = 0;
            lock (locktmpobject)
            {
                string lastCode = "";
                // The code filter drops reversal codes that end in "R" so they don't take up
                // sequence numbers.
                string sqlstr = "Select top 1 Code from Stock_Exchange where year(OutputDate)=" + nYear + " and month(OutputDate)=" + nMonth + " and ExchangID<" + this.ExchangID.ToString() + " and Code not like '%R' order by ExchangID desc ";
                DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), sqlstr);
                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            lastCode = ds.Tables[0].Rows[0][0].ToString();
                            // The number is read after the configured prefix plus four more
                            // characters. For example, with a two-character prefix and
                            // ExchangeCodeSize 4, the characters at indexes 6 to 9 are read, so
                            // "0012" gives a result of 13. A code that is too short or not numeric
                            // there throws.
                            Ret = decimal.Parse(lastCode.Trim().Substring(Config.Stock_ExchangePreCode.Length + 4, Config.ExchangeCodeSize));
                        }
                    }
                }
                return Ret + 1;
            }
        }

        /// <summary>
        /// ExecExchangeOut uses the member names as message text; only the success member is
        /// returned on its own.
        /// </summary>
        public enum CkInfo
        {
            调拨出库成功 = 0,
            库存中没有需要调拨出库的物资 = 1,
            库存物资已调拨出库但库存数量不足 = 2
            //实际上这个库存物资不存在就调拨出库是不可能发生的情况
        }


        /// <summary>
        ///对相同字段进行更新，函数不会改变对象的状态
        /// </summary>
        public void UpdateRedundanceData()
        {
            // Each lookup runs only for a positive id and only copies values when the record is
            // found, so unknown ids leave the old names in place. Each assignment goes through a
            // setter, so IsChange becomes true whenever a lookup succeeds.
            if (MeterialTypeID > 0)
            {
                Stock_MeterialType MeterialTypeItem = Stock_MeterialTypeOP.OpenOne(MeterialTypeID);
                if (MeterialTypeItem != null)
                {
                    this.R_MeterialTypeCode = MeterialTypeItem.Code;
                    this.R_MeterialTypeName = MeterialTypeItem.TypeName;
                }
            }
            if (InputStockID > 0)
            {
                // The explicit casts from decimal to int throw OverflowException for ids outside
                // the int range.
                Stock_LogicDepot LogicDepotItem = Stock_LogicDepotOP.OpenOne((int)InputStockID);
                if (LogicDepotItem != null)
                {
                    R_InLogicDepotName = LogicDepotItem.Name;
                    // This must run before the physical depot lookup below, which reads the value
                    // set here; the same order holds for the master managers.
                    R_InPhyDepotID = LogicDepotItem.PDID;
                    R_InMasterManagerID = LogicDepotItem.MasterManagerID;
                }
            }
            if (R_InPhyDepotID > 0)
            {
                Stock_PhysicsDepot PhysicsDepotItem = Stock_PhysicsDepotOP.OpenOne((int)R_InPhyDepotID);
                if (PhysicsDepotItem != null)
                {
                    R_InPhyDepotName = PhysicsDepotItem.Name;
                }
            }
            if (OutputStockID > 0)
            {
                Stock_LogicDepot LogicDepotItem = Stock_LogicDepotOP.OpenOne((int)OutputStockID);
                if (LogicDepotItem != null)
                {
                    R_OutLogicDepotName = LogicDepotItem.Name;
                    R_OutMasterManagerID = LogicDepotItem.MasterManagerID;
                    R_OutPhyDepotID = LogicDepotItem.PDID;
                }
            }
            if (R_OutPhyDepotID > 0)
            {
                Stock_PhysicsDepot PhysicsDepotItem = Stock_PhysicsDepotOP.OpenOne((int)R_OutPhyDepotID);
                if (PhysicsDepotItem != null)
                {
                    R_OutPhyDepotName = PhysicsDepotItem.Name;
                }
            }
            if (InputManagerID > 0)
            {
                Stock_Manager ManagerItem = Stock_ManagerOP.OpenOne((int)InputManagerID);
                if (ManagerItem != null)
                {
                    R_InManagerName = ManagerItem.Name;
                }
            }
            if (OutputManagerID > 0)
            {
                Stock_Manager ManagerItem = Stock_ManagerOP.OpenOne((int)OutputManagerID);
                if (ManagerItem != null)
                {
                    R_OutManagerName = ManagerItem.Name;
                }
            }
            // R_InMasterManagerID may have been refreshed by the input depot lookup above, so the
            // name always matches the latest id.
            if (R_InMasterManagerID > 0)
            {
                Stock_Manager ManagerItem = Stock_ManagerOP.OpenOne((int)R_InMasterManagerID);
                if (ManagerItem != null)
                {
                    R_InMasterManagerName = ManagerItem.Name;
                }
            }
            if (R_OutMasterManagerID > 0)
            {
                Stock_Manager ManagerItem = Stock_ManagerOP.OpenOne((int)R_OutMasterManagerID);
                if (ManagerItem != null)
                {
                    R_OutMasterManagerName = ManagerItem.Name;
                }
            }
        }

        /// <summary>
        /// 直接更新数据库中的记录，字段没有冗余，小心使用
        /// </summary>
        public void UpdateRedundanceDataToTable()
        {
            string strSql = "";
            // Copies this document's Code into R_Code of all its detail rows in one statement.
            // Single quotes are doubled for the SQL literal, and a null Code throws before
            // anything runs.
            strSql += " Update Stock_ExchageDetail set R_Code='" + Code.Replace("'", "''") + "' where ExchangeID=" + ExchangID.ToString();
            DBHelper.ExecCommand(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), strSql);
        }

    }
}
