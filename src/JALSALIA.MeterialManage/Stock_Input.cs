/*
 * Models one stock receipt document and the steps that take it from entry to posting or reversal.
 * Each public property setter raises IsChange, and the two constructors decide whether the object
 * is new or a handle on an existing InputID. UpdateRedundanceData and UpdateRedundanceDataToTable
 * copy looked-up names and codes into the header and its detail rows, and UpInputMoney totals the
 * detail money. ExecRK posts the details into Stock_Store under a shared lock, using
 * weighted-average pricing and a log, and for InputMode 1 it creates and posts a mirrored output
 * document. DeleteRk reverses a receipt by adding a negative copy, which it posts, and an unposted
 * replacement. GetSn derives the next monthly serial used in receipt codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using JALSALIA;
using JALSALIA.Comm;
using JALSALIA.MeterialManage.Base;

namespace JALSALIA.MeterialManage
{
    public class Stock_Input
    {
        /// <summary>
        /// Static, so ExecRK calls on every instance in this process run one at a time; it does not
        /// coordinate with other processes.
        /// </summary>
        private static object thislock = new object();
        /// <summary>
        /// A separate static lock that serializes GetSn calls only.
        /// </summary>
        private static object locktmpobject = new object();

        private decimal _InputID;
        /// <summary>
        /// 入库流水号
        /// </summary>
        public decimal InputID
        {
            get { return _InputID; }
            // Like every public property here, the setter raises IsChange on any assignment,
            // including one that writes back the same value.
            set
            {
                _InputID = value;
                IsChange = true;
            }
        }

        private string _Code;
        /// <summary>
        /// 入库单编号
        /// </summary>
        public string Code
        {
            get { return _Code; }
            set
            {
                _Code = value;
                IsChange = true;
            }
        }

        private string _OutCode;
        /// <summary>
        /// 出库单编号
        /// </summary>
        public string OutCode
        {
            get { return _OutCode; }
            set
            {
                _OutCode = value;
                IsChange = true;
            }
        }

        private decimal _ProviderID;
        /// <summary>
        /// 供应商编号
        /// </summary>
        public decimal ProviderID
        {
            get { return _ProviderID; }
            set
            {
                _ProviderID = value;
                IsChange = true;
            }
        }

        private DateTime _InputDate;
        /// <summary>
        /// 入库日期
        /// </summary>
        public DateTime InputDate
        {
            get { return _InputDate; }
            set
            {
                _InputDate = value;
                IsChange = true;
            }
        }

        private decimal _InputMoney;
        /// <summary>
        /// 入库金额
        /// </summary>
        public decimal InputMoney
        {
            get { return _InputMoney; }
            set
            {
                _InputMoney = value;
                IsChange = true;
            }
        }

        private int _LogicDepotID;
        /// <summary>
        /// 逻辑仓库ID
        /// </summary>
        public int LogicDepotID
        {
            get { return _LogicDepotID; }
            set
            {
                _LogicDepotID = value;
                IsChange = true;
            }
        }

        private int _PhyDepotID;
        /// <summary>
        /// 物理仓库Id
        /// </summary>
        public int PhyDepotID
        {
            get { return _PhyDepotID; }
            set
            {
                _PhyDepotID = value;
                IsChange = true;
            }
        }

        private int _MemberID;
        /// <summary>
        /// 仓库管理员ID
        /// </summary>
        public int MemberID
        {
            get { return _MemberID; }
            set
            {
                _MemberID = value;
                IsChange = true;
            }
        }

        private int _InputMode;
        /// <summary>
        /// 入库方式  1-采购入库 2-自制入库 3 任务入库 4其他入库 100-多表入库
        /// </summary>
        public int InputMode
        {
            get { return _InputMode; }
            set
            {
                _InputMode = value;
                IsChange = true;
            }
        }

        private int _ProvideMode;
        /// <summary>
        /// 供应方式  1买进 2租赁
        /// </summary>
        public int ProvideMode
        {
            get { return _ProvideMode; }
            set
            {
                _ProvideMode = value;
                IsChange = true;
            }
        }

        private string _Note;
        /// <summary>
        /// 备注
        /// </summary>
        public string Note
        {
            get { return _Note; }
            set
            {
                _Note = value;
                IsChange = true;
            }
        }

        private int _State;
        /// <summary>
        /// 是否完成  0未审核 1已审核
        /// </summary>
        public int State
        {
            get { return _State; }
            set
            {
                _State = value;
                IsChange = true;
            }
        }

        private decimal _OldInputID;
        /// <summary>
        /// 原入库单Id
        /// </summary>
        public decimal OldInputID
        {
            get { return _OldInputID; }
            set
            {
                _OldInputID = value;
                IsChange = true;
            }
        }

        private string _SendMember;
        /// <summary>
        /// 送货人
        /// </summary>
        public string SendMember
        {
            get { return _SendMember; }
            set
            {
                _SendMember = value;
                IsChange = true;
            }
        }

        private string _CarCode;
        /// <summary>
        /// 车辆牌照号
        /// </summary>
        public string CarCode
        {
            get { return _CarCode; }
            set
            {
                _CarCode = value;
                IsChange = true;
            }
        }
        /// <summary>
        /// 	物料类型，表示该入库单是燃料入库单，还是非燃料入库单。0：直接物料人，1：燃料，2：其他类型或非燃料
        /// </summary>
        private int _MeterialType;

        public int MeterialType
        {
            get { return _MeterialType; }
            set
            {
                _MeterialType = value;
                IsChange = true;
            }
        }

        private string _R_ProviderName;
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string R_ProviderName
        {
            get { return _R_ProviderName; }
            set
            {
                _R_ProviderName = value;
                IsChange = true;
            }
        }

        private string _R_ProviderCode;
        /// <summary>
        /// 供方编码
        /// </summary>
        public string R_ProviderCode
        {
            get { return _R_ProviderCode; }
            set
            {
                _R_ProviderCode = value;
                IsChange = true;
            }
        }

        private string _R_PhyDepotName;
        /// <summary>
        /// 物理仓库名称
        /// </summary>
        public string R_PhyDepotName
        {
            get { return _R_PhyDepotName; }
            set
            {
                _R_PhyDepotName = value;
                IsChange = true;
            }
        }

        private string _R_LogicDepotName;
        /// <summary>
        /// 逻辑仓库名称
        /// </summary>
        public string R_LogicDepotName
        {
            get { return _R_LogicDepotName; }
            set
            {
                _R_LogicDepotName = value;
                IsChange = true;
            }
        }

        private string _R_ManagerName;
        /// <summary>
        /// 仓库管理人姓名	仓库管理人姓名
        /// </summary>
        public string R_ManagerName
        {
            get { return _R_ManagerName; }
            set
            {
                _R_ManagerName = value;
                IsChange = true;
            }
        }


        private decimal _AccountID;
        /// <summary>
        /// 核算项目编号	 对应"项目核算设置"表中的Id字段
        /// </summary>
        public decimal AccountID
        {
            get { return _AccountID; }
            set
            {
                _AccountID = value;
                IsChange = true;
            }
        }

        private decimal _MasterManagerID;
        /// <summary>
        /// 总库管理员ID	总库管理员ID
        /// </summary>
        public decimal MasterManagerID
        {
            get { return _MasterManagerID; }
            set
            {
                _MasterManagerID = value;
                IsChange = true;
            }
        }

        private string _MasterManagerName;
        /// <summary>
        /// 总库管理员名称	总库管理员名称
        /// </summary>
        public string MasterManagerName
        {
            get { return _MasterManagerName; }
            set
            {
                _MasterManagerName = value;
                IsChange = true;
            }
        }


        private decimal _MeterialTypeID;

        public decimal MeterialTypeID
        {
            get { return _MeterialTypeID; }
            set { _MeterialTypeID = value; IsChange = true; }
        }

        private string _R_MeterialTypeName;

        public string R_MeterialTypeName
        {
            get { return _R_MeterialTypeName; }
            set { _R_MeterialTypeName = value; IsChange = true; }
        }

        private string _R_MeterialTypeCode;

        public string R_MeterialTypeCode
        {
            get { return _R_MeterialTypeCode; }
            set { _R_MeterialTypeCode = value; IsChange = true; }
        }
        /// <summary>
        /// 数据是否发生变化
        /// </summary>
        private bool _IsChange;

        /// <summary>
        /// Only this class can assign it: the id constructor clears it, the parameterless
        /// constructor and every property setter set it, and nothing shown resets it afterwards.
        /// </summary>
        public bool IsChange
        {
            get { return _IsChange; }
            private set { _IsChange = value; }
        }

        private bool _IsNewData;
        /// <summary>
        /// 是否是新创建的数据
        /// </summary>
        public bool IsNewData
        {
            // Set only by the constructors: true for the parameterless one, false when opening by
            // id.
            get { return _IsNewData; }
            private set { _IsNewData = value; }
        }


        /// <summary>
        /// 打开数据并生成主键对象
        /// </summary>
        /// <param name="InputID">主键</param>

        public Stock_Input(decimal InputID)
        {
            IsChange = false;
            IsNewData = false;
            // Writes the field instead of the property so that opening by id leaves IsChange
            // false; no other field is loaded here.
            _InputID = InputID;

        }

        /// <summary>
        /// 初始化对象，创建一个新对象后，用Getdata方法来添加属性数据。
        /// </summary>
        public Stock_Input()
        {
            // A new object starts with both flags true.
            IsNewData = true;
            IsChange = true;
        }

        /// <summary>
        /// 判断是否已经使用，如果已经使用不能修改。
        /// </summary>
        /// <returns></returns>
        public bool IsLock()
        {
            // The query selects at most one detail row for this InputID; the receipt counts as
            // locked as soon as any detail row exists.
            string strSql = "Select top 1 *  From Stock_InputDetail where InputID = " + this.InputID.ToString();
            return JALSALIA.Comm.DBHelper.CheckDataExists(JALSALIA.Comm.DBHelper.CreateDataConnection(JALSALIA.Comm.Config.JALSALIAApplicationConnectString), strSql);
        }


        /// <summary>
        /// 获取需要冗余的数据并更新到主表
        /// </summary>
        public void UpdateRedundanceData()
        {
            // Each lookup below runs only for a positive id and only overwrites fields when the
            // record is found; otherwise the earlier R_ values stay as they are.
            if (this.MeterialTypeID > 0)
            {
                Stock_MeterialType MeterialTypeItem = Stock_MeterialTypeOP.OpenOne(MeterialTypeID);
                if (MeterialTypeItem != null)
                {
                    this.R_MeterialTypeCode = MeterialTypeItem.Code;
                    this.R_MeterialTypeName = MeterialTypeItem.TypeName;
                }
            }
            if (ProviderID > 0)
            {
                Stock_Provider P = Stock_ProviderOP.OpenOne(this.ProviderID);
                if (P != null)
                {
                    this.R_ProviderCode = P.Code;
                    this.R_ProviderName = P.Name;
                }
            }

            // This block must run before the next two: it replaces PhyDepotID and MasterManagerID
            // from the logic depot, and those blocks read the new values.
            if (LogicDepotID > 0)
            {
                Stock_LogicDepot LD = Stock_LogicDepotOP.OpenOne(LogicDepotID);
                if (LD != null)
                {
                    this.R_LogicDepotName = LD.Name;
                    this.PhyDepotID = LD.PDID;
                    this.MasterManagerID = LD.MasterManagerID;
                }
            }
            if (PhyDepotID > 0)
            {
                Stock_PhysicsDepot PD = Stock_PhysicsDepotOP.OpenOne(PhyDepotID);
                if (PD != null)
                {
                    this.R_PhyDepotName = PD.Name;
                }
            }
            if (MasterManagerID > 0)
            {
                // The decimal-to-int cast drops any fraction and throws OverflowException outside
                // the int range.
                Stock_Manager M = Stock_ManagerOP.OpenOne((int)MasterManagerID);
                if (M != null)
                {
                    this.MasterManagerName = M.Name;
                }
            }
            if (MemberID > 0)
            {
                // MemberID and MasterManagerID both resolve through Stock_ManagerOP; one fills
                // R_ManagerName, the other MasterManagerName.
                Stock_Manager M = Stock_ManagerOP.OpenOne(MemberID);
                if (M != null)
                {
                    this.R_ManagerName = M.Name;
                }
            }
        }


        /// <summary>
        /// 把冗余数据更新到明细表
        /// </summary>
        public void UpdateRedundanceDataToTable()
        {
            string strSql = "";
            // Updates every detail row of this receipt. A null Code or OutCode comes back null
            // from SqlText and concatenates as an empty string, so the column is set to '' and not
            // NULL.
            strSql = "Update Stock_InputDetail set R_Code='" + SqlText(this.Code) + "',R_OutCode='" + SqlText(this.OutCode) + "' where InputID=" + this.InputID.ToString();
            DBHelper.ExecCommand(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), strSql);
        }

        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal; for
            // example a'b becomes a''b.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 改变主表的金额
        /// </summary>
        public void UpInputMoney()
        {
            Stock_InputDetailOP OP = new Stock_InputDetailOP();
            // Sums Money over all detail rows with this InputID, and with no rows the sum is 0.
            // Edit is then given the whole object, not just InputMoney.
            this.InputMoney = OP.GetData(" InputID=" + InputID.ToString()).Sum(a => a.Money);
            Stock_InputOP.Edit(this);
        }


        public void ExecRK()
        {

            lock (thislock)
            {
                Stock_StoreOP stockop = new Stock_StoreOP();
                Stock_InputDetailOP InputDetailOP = new Stock_InputDetailOP();
                Stock_Store stock = null;
                // The state check reads the stored record, not this instance, so a receipt already
                // stored with State 1 is skipped even if this object still holds 0. The rest of
                // the method uses this instance's fields.
                Stock_Input input = Stock_InputOP.OpenOne(this.InputID);
                if (input.State == 0)
                {

                    List<Stock_InputDetail> InputDetaills = InputDetailOP.GetData(" InputID=" + InputID.ToString());
                    foreach (Stock_InputDetail inputDetail in InputDetaills)
                    {
                        // Only the first store row matching this depot and material is used.
                        List<Stock_Store> stockls = stockop.GetData(" StockDepotID=" + this.LogicDepotID.ToString() + " and MeterialID =" + inputDetail.MeterialID.ToString() + " ");
                        if (stockls.Count > 0)
                        {
                            stock = stockls[0];
                            Stock_Store_Log stockLog = new Stock_Store_Log();
                            // The bill id ties the log entry to this receipt line; for example
                            // InputID 12 and ItemID 3 give "Input-12-3".
                            Stock_Store_Copy.SetBillID(stockLog, "Input-" + inputDetail.InputID + "-" + inputDetail.ItemID);
                            // CopyFrom is called on the store row before it changes, and SetNew
                            // after the update below.
                            Stock_Store_Copy.CopyFrom(stockLog, stock);

                            // If the result is zero units, for example when a negative reversal
                            // line empties the stock, quantity and money are zeroed and StockPrice
                            // keeps its old value, which avoids dividing by zero.
                            if (stock.StockNum + inputDetail.Num == 0)
                            {
                                stock.StockNum = 0;
                                stock.StockMoney = 0;
                            }
                            else
                            {
                                // Weighted average: 10 units worth 100 plus 5 units at 13 gives
                                // (100 + 65) / 15 = 11, then 15 units and money 15 × 11 = 165.
                                // Money is recomputed from the new price, not added up.
                                stock.StockPrice = (stock.StockMoney + inputDetail.Num * inputDetail.Price) / (stock.StockNum + inputDetail.Num);
                                stock.StockNum = stock.StockNum + inputDetail.Num;
                                stock.StockMoney = stock.StockNum * stock.StockPrice;

                            }

                            Stock_Store_Copy.SetNew(stockLog, stock);
                            Stock_StoreOP.Edit(stock);
                            Stock_Store_LogOP.Add(stockLog);
                        }
                        else
                        {
                            stock = new Stock_Store();
                            stock.StockPrice = inputDetail.Price;
                            stock.StockNum = inputDetail.Num;
                            stock.StockMoney = stock.StockNum * stock.StockPrice;
                            stock.StockDepotID = this.LogicDepotID;
                            stock.MeterialID = inputDetail.MeterialID;
                            stock.IsLeasehold = 0;
                            Stock_Store_Log stockLog = new Stock_Store_Log();
                            Stock_Store_Copy.SetBillID(stockLog, "Input-" + inputDetail.InputID + "-" + inputDetail.ItemID);
                            Stock_Store_Copy.CopyFrom(stockLog, stock);
                            // No store row existed, so the log's original figures are zeroed after
                            // CopyFrom filled them from the new row.
                            stockLog.OriginalStockPrice = 0;
                            stockLog.OriginalStockNum = 0;
                            stockLog.OriginalStockMoney = 0;
                            Stock_Store_Copy.SetNew(stockLog, stock);
                            Stock_StoreOP.Add(stock);
                            Stock_Store_LogOP.Add(stockLog);
                        }
                    }
                    //自动转成一进一出 
                    if (InputMode == 1)
                    {
                        // For InputMode 1, an output document is created for the same depot, date,
                        // manager and material type, then posted through ExecCK while this lock is
                        // still held.
                        Stock_Output output = new Stock_Output();

                        output.AccountID = AccountID;
                        output.MeterialType = MeterialType;
                        output.OutDate = InputDate;
                        output.OutMode = 0;
                        //如果找到到断项目 ，则写上项目号
                        Stock_ProjectDepotOP ProjectDepotOP = new Stock_ProjectDepotOP();
                        List<Stock_ProjectDepot> ProjectDepotList = ProjectDepotOP.GetData(" LogincDepotID =" + LogicDepotID.ToString());
                        if (ProjectDepotList.Count > 0)
                        {
                            // Only the first project linked to the depot is used; if there is
                            // none, ProjectID is 0.
                            output.ProjectID = ProjectDepotList[0].ProjectID;
                        }
                        else
                        {
                            output.ProjectID = 0;
                        }
                        output.State = 0;
                        output.StockDepotID = LogicDepotID;
                        output.StockManagerID = MemberID;
                        output.MeterialTypeID = MeterialTypeID;
                        Stock_OutputOP.Add(output);
                        // The code is assigned only after Add, from output.GetSn, and then saved
                        // with a second Edit.
                        output.Code = JALSALIA.MeterialManage.Base.Code.OutPutCode((int)output.GetSn());
                        Stock_OutputOP.Edit(output);
                        foreach (Stock_InputDetail inputDetail in InputDetaills)
                        {
                            // Each receipt line gives one output line with the same quantity,
                            // price and money, and RealNum equal to Num.
                            Stock_OutDetailOP.Add(new Stock_OutDetail()
                            {
                                MeterialBreedID = inputDetail.MeterialBreedID,
                                MeterialID = inputDetail.MeterialID,
                                Note = "一进一出",
                                Num = inputDetail.Num,
                                Price = inputDetail.Price,
                                FactoryID = inputDetail.FactoryID,
                                Money = inputDetail.Money,
                                R_IsTurnOverMeterial = inputDetail.R_IsTurnOverMeterial,
                                RealNum = inputDetail.Num,
                                OutPutID = output.OutputID
                            });
                        }
                        // The output total is computed before ExecCK posts it.
                        output.UpOutputMoney();
                        output.ExecCK();
                    }
                    // State is set and saved only after every line has been posted. An exception
                    // earlier leaves the stored State at 0, while store rows already changed stay
                    // changed.
                    this.State = 1;
                    Stock_InputOP.Edit(this);
                }
            }
        }

        /// <summary>
        /// 冲消入库单，原入库单，生成一个负的入库单，和一个新的入库单
        /// </summary>
        public void DeleteRk()
        {

            #region 第一步: 生成红字入库单
            // The red receipt copies the original header with negated money, and marks its Code,
            // OutCode and Note. It gets no serial from GetSn, and GetSn skips codes ending in R.
            Stock_Input newInput = new Stock_Input();
            newInput.AccountID = AccountID;
            newInput.CarCode = CarCode;
            newInput.Code = Code + "R";
            newInput.InputDate = InputDate;
            newInput.InputMode = InputMode;
            newInput.InputMoney = 0 - InputMoney;
            newInput.LogicDepotID = LogicDepotID;
            newInput.MeterialType = MeterialType;
            newInput.Note = Note + "(红字冲销)";
            newInput.OutCode = OutCode + "R";
            newInput.ProvideMode = ProvideMode;
            newInput.ProviderID = ProviderID;
            newInput.SendMember = SendMember;
            newInput.State = 0;
            newInput.MemberID = MemberID;
            newInput.MeterialTypeID = MeterialTypeID;
            // OldInputID is set only after Add and saved with a second Edit, as with the
            // replacement's code below.
            Stock_InputOP.Add(newInput);
            /// 指向原入库单。
            newInput.OldInputID = InputID;
            Stock_InputOP.Edit(newInput);
            // The original receipt's OldInputID is set to its own InputID and saved.
            this.OldInputID = InputID;
            Stock_InputOP.Edit(this);
            #endregion
            #region 第二步：生成新的入库单
            // The replacement copies the original header with OldInputID 0 and State 0, and is
            // left unposted.
            Stock_Input replacementInput = new Stock_Input();
            replacementInput.AccountID = AccountID;
            replacementInput.CarCode = CarCode;
            replacementInput.InputDate = InputDate;
            replacementInput.InputMode = InputMode;
            replacementInput.InputMoney = InputMoney;
            replacementInput.LogicDepotID = LogicDepotID;
            replacementInput.MeterialType = MeterialType;
            replacementInput.Note = Note;
            replacementInput.OutCode = OutCode;
            replacementInput.ProvideMode = ProvideMode;
            replacementInput.ProviderID = ProviderID;
            replacementInput.SendMember = SendMember;
            replacementInput.State = 0;
            replacementInput.MemberID = MemberID;
            replacementInput.OldInputID = 0;
            replacementInput.MeterialTypeID = MeterialTypeID;
            Stock_InputOP.Add(replacementInput);
            ///重新生成入库编号
            replacementInput.Code = JALSALIA.MeterialManage.Base.Code.InputCode((int)replacementInput.GetSn());
            Stock_InputOP.Edit(replacementInput);
            #endregion

            #region 第三步 创建新对应明细
            Stock_InputDetailOP InputDetailOP = new Stock_InputDetailOP();
            List<Stock_InputDetail> InputDetaills = InputDetailOP.GetData(" InputID = " + InputID.ToString());
            // Each original line gives a negated line on the red receipt and an identical line on
            // the replacement. For example, 5 units at 13 with money 65 becomes -5 units and -65
            // money at the same price.
            foreach (Stock_InputDetail inputDetail in InputDetaills)
            {

                Stock_InputDetailOP.Add(new Stock_InputDetail()
                {
                    InputID = newInput.InputID,
                    MeterialBreedID = inputDetail.MeterialBreedID,
                    MeterialID = inputDetail.MeterialID,
                    FactoryID = inputDetail.FactoryID,
                    R_IsTurnOverMeterial = inputDetail.R_IsTurnOverMeterial,
                    Money = 0 - inputDetail.Money,
                    Note = inputDetail.Note,
                    Num = 0 - inputDetail.Num,
                    Price = inputDetail.Price,
                    DirectPrice = inputDetail.DirectPrice,
                    R_Code = newInput.Code,
                    InputDate = newInput.InputDate,
                });
                // The replacement line carries the newly generated replacement code in R_Code.
                Stock_InputDetailOP.Add(new Stock_InputDetail()
                {
                    InputID = replacementInput.InputID,
                    MeterialBreedID = inputDetail.MeterialBreedID,
                    MeterialID = inputDetail.MeterialID,
                    FactoryID = inputDetail.FactoryID,
                    R_IsTurnOverMeterial = inputDetail.R_IsTurnOverMeterial,
                    Money = inputDetail.Money,
                    Note = inputDetail.Note,
                    Num = inputDetail.Num,
                    Price = inputDetail.Price,
                    DirectPrice = inputDetail.DirectPrice,
                    R_Code = replacementInput.Code,
                    InputDate = replacementInput.InputDate,
                });
            }
            #endregion
            // Only the red receipt is posted, so its negative lines reduce stock. For example, 15
            // units worth 165 minus 5 units worth 65 gives price (165 - 65) / 10 = 10 and 10
            // units. Because InputMode is copied, reversing a mode 1 receipt also creates an
            // output document with negative lines.
            newInput.ExecRK();

        }
        /// <summary>
        /// 得到当前单据的序列号数据
        /// </summary>
        /// <returns></returns>
        public decimal GetSn()
        {

            // Keeps concurrent GetSn calls in this process from reading the same last code.
            lock (locktmpobject)//加锁防止出现重复编码
            {
                int year = this.InputDate.Year;
                int month = this.InputDate.Month;
                decimal sn = 0;
                string lastCode = "";
                // Takes the latest code in the year and month of InputDate, below this InputID and
                // not ending in R, so the document itself and red receipts are ignored.
                string Sql = "Select top 1 Code from Stock_Input where year(InputDate)=" + year + " and month(InputDate)=" + month + " and InputID<" + this.InputID + " and Code not like '%R' order by InputID desc ";
                DataSet ds = DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), Sql);
                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            lastCode = ds.Tables[0].Rows[0][0].ToString();
                            // The serial is the Config.RkCodeSize characters that follow the first
                            // Config.Stock_InputPreCode.Length + 4 characters. Substring throws if
                            // the code is shorter, and decimal.Parse throws if those characters
                            // are not a number.
                            sn = decimal.Parse(lastCode.Trim().Substring(Config.Stock_InputPreCode.Length + 4, Config.RkCodeSize));
                        }
                    }
                }
                // With no earlier code this month the result is 1; a parsed 41 gives 42.
                return ++sn;
            }

        }
    }
}
