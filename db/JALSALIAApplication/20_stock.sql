-- 物资库：库存、入库单、出库单、调拨单和库存日志 (JALSALIA.MeterialManage)
-- 主键为自增列；Insert_ 过程以第一个结果集返回新主键。过程参数与列同名：列一律用别名限定。

-- 基础资料：物资、物资类型、品牌、供应商、仓库、管理员、项目仓库
DROP TABLE IF EXISTS Stock_Meterial;
CREATE TABLE Stock_Meterial (
  MeterialID INT NOT NULL PRIMARY KEY,
  Code VARCHAR(200),
  Name VARCHAR(200),
  TypeID INT,
  R_MeterialTypeCode VARCHAR(200),
  R_MeterialTypeName VARCHAR(200),
  Unit VARCHAR(200),
  IsTurnOverMeterial INT
);

DROP TABLE IF EXISTS Stock_MeterialType;
CREATE TABLE Stock_MeterialType (
  MeterialTypeID INT NOT NULL PRIMARY KEY,
  Code VARCHAR(200),
  TypeName VARCHAR(200)
);

DROP TABLE IF EXISTS Stock_MeterialBreed;
CREATE TABLE Stock_MeterialBreed (
  MeterialBreedID INT NOT NULL PRIMARY KEY,
  MeterialID INT,
  Name VARCHAR(200)
);

DROP TABLE IF EXISTS Stock_Provider;
CREATE TABLE Stock_Provider (
  ProviderID INT NOT NULL PRIMARY KEY,
  Code VARCHAR(200),
  Name VARCHAR(200)
);

DROP TABLE IF EXISTS Stock_LogicDepot;
CREATE TABLE Stock_LogicDepot (
  LogicDepotID INT NOT NULL PRIMARY KEY,
  Name VARCHAR(200),
  PDID INT,
  MasterManagerID INT
);

DROP TABLE IF EXISTS Stock_PhysicsDepot;
CREATE TABLE Stock_PhysicsDepot (
  PDID INT NOT NULL PRIMARY KEY,
  Name VARCHAR(200)
);

DROP TABLE IF EXISTS Stock_Manager;
CREATE TABLE Stock_Manager (
  ManagerID INT NOT NULL PRIMARY KEY,
  Name VARCHAR(200)
);

DROP TABLE IF EXISTS Stock_ProjectDepot;
CREATE TABLE Stock_ProjectDepot (
  ProjectID INT NOT NULL,
  LogincDepotID INT NOT NULL,
  PRIMARY KEY (ProjectID, LogincDepotID)
);

-- 库存日志 (JALSALIA.MeterialManage.Stock_Store_Log)
DROP TABLE IF EXISTS Stock_Store_Log;
CREATE TABLE Stock_Store_Log (
  StoreLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  StockDepotID INT,
  MeterialID INT,
  BillID VARCHAR(200),
  OriginalStockPrice DECIMAL(18,4),
  OriginalStockNum DECIMAL(18,4),
  OriginalStockMoney DECIMAL(18,4),
  StockPrice DECIMAL(18,4),
  StockNum DECIMAL(18,4),
  StockMoney DECIMAL(18,4),
  R_MeterialName VARCHAR(200),
  R_MeterialCode VARCHAR(200),
  R_IsTurnOverMeterial INT,
  R_LogicDepotID INT,
  R_PhyDepotID INT,
  R_LogincDepotName VARCHAR(200),
  R_PhyDepotName VARCHAR(200),
  R_MeterialTypeID INT,
  R_MeterialTypeName VARCHAR(200),
  R_MeterialTypeCode VARCHAR(200),
  R_Unit VARCHAR(200),
  IsLeasehold INT
);

-- 库存 (JALSALIA.MeterialManage.Stock_Store)
DROP TABLE IF EXISTS Stock_Store;
CREATE TABLE Stock_Store (
  StoreID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  StockDepotID INT,
  MeterialID INT,
  StockNum DECIMAL(18,4),
  StockPrice DECIMAL(18,4),
  StockMoney DECIMAL(18,4),
  IsLeasehold INT,
  R_IsTurnOverMeterial INT
);

-- 入库单 (JALSALIA.MeterialManage.Stock_Input)
DROP TABLE IF EXISTS Stock_Input;
CREATE TABLE Stock_Input (
  InputID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Code VARCHAR(200),
  OutCode VARCHAR(200),
  ProviderID INT,
  InputDate DATETIME(3),
  InputMoney DECIMAL(18,4),
  LogicDepotID INT,
  PhyDepotID INT,
  MemberID INT,
  InputMode INT,
  ProvideMode INT,
  Note VARCHAR(1000),
  State INT,
  OldInputID INT,
  SendMember VARCHAR(200),
  CarCode VARCHAR(200),
  MeterialType INT,
  R_ProviderName VARCHAR(200),
  R_ProviderCode VARCHAR(200),
  R_PhyDepotName VARCHAR(200),
  R_LogicDepotName VARCHAR(200),
  R_ManagerName VARCHAR(200),
  AccountID INT,
  MasterManagerID INT,
  MasterManagerName VARCHAR(200),
  MeterialTypeID INT,
  R_MeterialTypeName VARCHAR(200),
  R_MeterialTypeCode VARCHAR(200)
);

-- 入库单明细 (JALSALIA.MeterialManage.Stock_InputDetail)
DROP TABLE IF EXISTS Stock_InputDetail;
CREATE TABLE Stock_InputDetail (
  ItemID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  InputID INT,
  MeterialID INT,
  MeterialBreedID INT,
  FactoryID INT,
  Num DECIMAL(18,4),
  Price DECIMAL(18,4),
  Money DECIMAL(18,4),
  DirectPrice DECIMAL(18,4),
  Note VARCHAR(1000),
  R_Code VARCHAR(200),
  R_LogicDepotID INT,
  R_LogincDepotName VARCHAR(200),
  R_ProviderID INT,
  R_MeterialCode VARCHAR(200),
  R_BreedName VARCHAR(200),
  R_IsTurnOverMeterial INT,
  InputDate DATETIME(3),
  R_OutCode VARCHAR(200)
);

-- 出库单 (JALSALIA.MeterialManage.Stock_Output)
DROP TABLE IF EXISTS Stock_Output;
CREATE TABLE Stock_Output (
  OutputID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Code VARCHAR(200),
  AccountID INT,
  ProjectID INT,
  StockDepotID INT,
  StockManagerID INT,
  MeterialTypeID INT,
  MeterialType INT,
  OutMode INT,
  State INT,
  OutDate DATETIME(3),
  OutputMoney DECIMAL(18,4)
);

-- 出库单明细 (JALSALIA.MeterialManage.Stock_OutDetail)
DROP TABLE IF EXISTS Stock_OutDetail;
CREATE TABLE Stock_OutDetail (
  ItemID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  OutPutID INT,
  MeterialID INT,
  MeterialBreedID INT,
  FactoryID INT,
  Num DECIMAL(18,4),
  RealNum DECIMAL(18,4),
  Price DECIMAL(18,4),
  Money DECIMAL(18,4),
  Note VARCHAR(1000),
  R_IsTurnOverMeterial INT
);

-- 调拨单 (JALSALIA.MeterialManage.Stock_Exchange)
DROP TABLE IF EXISTS Stock_Exchange;
CREATE TABLE Stock_Exchange (
  ExchangID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Code VARCHAR(200),
  InputStockID INT,
  OutputStockID INT,
  InputManagerID INT,
  OutputManagerID INT,
  InputMoney DECIMAL(18,4),
  OutMoney DECIMAL(18,4),
  OutputDate DATETIME(3),
  InputDate DATETIME(3),
  Note VARCHAR(1000),
  MeterialType INT,
  InputType INT,
  State INT,
  R_InLogicDepotName VARCHAR(200),
  R_InPhyDepotID INT,
  R_InPhyDepotName VARCHAR(200),
  R_OutLogicDepotName VARCHAR(200),
  R_OutPhyDepotName VARCHAR(200),
  R_OutPhyDepotID INT,
  R_InManagerName VARCHAR(200),
  R_InMasterManagerID INT,
  R_InMasterManagerName VARCHAR(200),
  R_OutManagerName VARCHAR(200),
  R_OutMasterManagerID INT,
  R_OutMasterManagerName VARCHAR(200),
  AccountID INT,
  ProvideMode INT,
  OldExchangeID INT,
  MeterialTypeID INT,
  R_MeterialTypeName VARCHAR(200),
  R_MeterialTypeCode VARCHAR(200)
);

-- 调拨单明细 (JALSALIA.MeterialManage.Stock_ExchageDetail)
DROP TABLE IF EXISTS Stock_ExchageDetail;
CREATE TABLE Stock_ExchageDetail (
  ItemID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ExchangeID INT,
  MeterialID INT,
  MeterialBreedID INT,
  FactoryID INT,
  ExchangeNum DECIMAL(18,4),
  RealNum DECIMAL(18,4),
  OutPrice DECIMAL(18,4),
  OutMoney DECIMAL(18,4),
  InputPrice DECIMAL(18,4),
  InputMoney DECIMAL(18,4),
  InputStockID INT,
  OutPutStockID INT,
  OutPutDate DATETIME(3),
  InputDate DATETIME(3),
  R_MeterialName VARCHAR(200),
  R_Unit VARCHAR(200),
  R_Code VARCHAR(200)
);

DELIMITER //

DROP PROCEDURE IF EXISTS Insert_Stock_Store //
CREATE PROCEDURE Insert_Stock_Store(StockDepotID INT, MeterialID INT, StockNum DECIMAL(18,4), StockPrice DECIMAL(18,4), StockMoney DECIMAL(18,4), IsLeasehold INT, R_IsTurnOverMeterial INT)
BEGIN
  INSERT INTO Stock_Store (StockDepotID, MeterialID, StockNum, StockPrice, StockMoney, IsLeasehold, R_IsTurnOverMeterial)
  VALUES (StockDepotID, MeterialID, StockNum, StockPrice, StockMoney, IsLeasehold, R_IsTurnOverMeterial);
  SELECT LAST_INSERT_ID();
END //

DROP PROCEDURE IF EXISTS Update_Stock_Store //
CREATE PROCEDURE Update_Stock_Store(StoreID INT, StockDepotID INT, MeterialID INT, StockNum DECIMAL(18,4), StockPrice DECIMAL(18,4), StockMoney DECIMAL(18,4), IsLeasehold INT, R_IsTurnOverMeterial INT)
proc: BEGIN
  -- 负数库存直接返回，不更新
  IF StockNum < 0 THEN LEAVE proc; END IF;
  UPDATE Stock_Store t SET t.StockDepotID = StockDepotID, t.MeterialID = MeterialID, t.StockNum = StockNum, t.StockPrice = StockPrice, t.StockMoney = StockMoney, t.IsLeasehold = IsLeasehold, t.R_IsTurnOverMeterial = R_IsTurnOverMeterial
  WHERE t.StoreID = StoreID;
END //

DROP PROCEDURE IF EXISTS Insert_Stock_Input //
CREATE PROCEDURE Insert_Stock_Input(Code VARCHAR(200), OutCode VARCHAR(200), ProviderID INT, InputDate DATETIME(3), InputMoney DECIMAL(18,4), LogicDepotID INT, PhyDepotID INT, MemberID INT, InputMode INT, ProvideMode INT, Note VARCHAR(1000), State INT, OldInputID INT, SendMember VARCHAR(200), CarCode VARCHAR(200), MeterialType INT, R_ProviderName VARCHAR(200), R_ProviderCode VARCHAR(200), R_PhyDepotName VARCHAR(200), R_LogicDepotName VARCHAR(200), R_ManagerName VARCHAR(200), AccountID INT, MasterManagerID INT, MasterManagerName VARCHAR(200), MeterialTypeID INT, R_MeterialTypeName VARCHAR(200), R_MeterialTypeCode VARCHAR(200))
BEGIN
  INSERT INTO Stock_Input (Code, OutCode, ProviderID, InputDate, InputMoney, LogicDepotID, PhyDepotID, MemberID, InputMode, ProvideMode, Note, State, OldInputID, SendMember, CarCode, MeterialType, R_ProviderName, R_ProviderCode, R_PhyDepotName, R_LogicDepotName, R_ManagerName, AccountID, MasterManagerID, MasterManagerName, MeterialTypeID, R_MeterialTypeName, R_MeterialTypeCode)
  VALUES (Code, OutCode, ProviderID, InputDate, InputMoney, LogicDepotID, PhyDepotID, MemberID, InputMode, ProvideMode, Note, State, OldInputID, SendMember, CarCode, MeterialType, R_ProviderName, R_ProviderCode, R_PhyDepotName, R_LogicDepotName, R_ManagerName, AccountID, MasterManagerID, MasterManagerName, MeterialTypeID, R_MeterialTypeName, R_MeterialTypeCode);
  SELECT LAST_INSERT_ID();
END //

DROP PROCEDURE IF EXISTS Update_Stock_Input //
CREATE PROCEDURE Update_Stock_Input(InputID INT, Code VARCHAR(200), OutCode VARCHAR(200), ProviderID INT, InputDate DATETIME(3), InputMoney DECIMAL(18,4), LogicDepotID INT, PhyDepotID INT, MemberID INT, InputMode INT, ProvideMode INT, Note VARCHAR(1000), State INT, OldInputID INT, SendMember VARCHAR(200), CarCode VARCHAR(200), MeterialType INT, R_ProviderName VARCHAR(200), R_ProviderCode VARCHAR(200), R_PhyDepotName VARCHAR(200), R_LogicDepotName VARCHAR(200), R_ManagerName VARCHAR(200), AccountID INT, MasterManagerID INT, MasterManagerName VARCHAR(200), MeterialTypeID INT, R_MeterialTypeName VARCHAR(200), R_MeterialTypeCode VARCHAR(200))
BEGIN
  UPDATE Stock_Input t SET t.Code = Code, t.OutCode = OutCode, t.ProviderID = ProviderID, t.InputDate = InputDate, t.InputMoney = InputMoney, t.LogicDepotID = LogicDepotID, t.PhyDepotID = PhyDepotID, t.MemberID = MemberID, t.InputMode = InputMode, t.ProvideMode = ProvideMode, t.Note = Note, t.State = State, t.OldInputID = OldInputID, t.SendMember = SendMember, t.CarCode = CarCode, t.MeterialType = MeterialType, t.R_ProviderName = R_ProviderName, t.R_ProviderCode = R_ProviderCode, t.R_PhyDepotName = R_PhyDepotName, t.R_LogicDepotName = R_LogicDepotName, t.R_ManagerName = R_ManagerName, t.AccountID = AccountID, t.MasterManagerID = MasterManagerID, t.MasterManagerName = MasterManagerName, t.MeterialTypeID = MeterialTypeID, t.R_MeterialTypeName = R_MeterialTypeName, t.R_MeterialTypeCode = R_MeterialTypeCode
  WHERE t.InputID = InputID;
END //

DROP PROCEDURE IF EXISTS Insert_Stock_InputDetail //
CREATE PROCEDURE Insert_Stock_InputDetail(InputID INT, MeterialID INT, MeterialBreedID INT, FactoryID INT, Num DECIMAL(18,4), Price DECIMAL(18,4), Money DECIMAL(18,4), DirectPrice DECIMAL(18,4), Note VARCHAR(1000), R_Code VARCHAR(200), R_LogicDepotID INT, R_LogincDepotName VARCHAR(200), R_ProviderID INT, R_MeterialCode VARCHAR(200), R_IsTurnOverMeterial INT, InputDate DATETIME(3))
BEGIN
  INSERT INTO Stock_InputDetail (InputID, MeterialID, MeterialBreedID, FactoryID, Num, Price, Money, DirectPrice, Note, R_Code, R_LogicDepotID, R_LogincDepotName, R_ProviderID, R_MeterialCode, R_IsTurnOverMeterial, InputDate, R_BreedName)
  VALUES (InputID, MeterialID, MeterialBreedID, FactoryID, Num, Price, Money, DirectPrice, Note, R_Code, R_LogicDepotID, R_LogincDepotName, R_ProviderID, R_MeterialCode, R_IsTurnOverMeterial, InputDate, (SELECT b.Name FROM Stock_MeterialBreed b WHERE b.MeterialBreedID = MeterialBreedID));
  SELECT LAST_INSERT_ID();
END //

DROP PROCEDURE IF EXISTS Insert_Stock_Output //
CREATE PROCEDURE Insert_Stock_Output(Code VARCHAR(200), AccountID INT, ProjectID INT, StockDepotID INT, StockManagerID INT, MeterialTypeID INT, MeterialType INT, OutMode INT, State INT, OutDate DATETIME(3), OutputMoney DECIMAL(18,4))
BEGIN
  INSERT INTO Stock_Output (Code, AccountID, ProjectID, StockDepotID, StockManagerID, MeterialTypeID, MeterialType, OutMode, State, OutDate, OutputMoney)
  VALUES (Code, AccountID, ProjectID, StockDepotID, StockManagerID, MeterialTypeID, MeterialType, OutMode, State, OutDate, OutputMoney);
  SELECT LAST_INSERT_ID();
END //

DROP PROCEDURE IF EXISTS Update_Stock_Output //
CREATE PROCEDURE Update_Stock_Output(OutputID INT, Code VARCHAR(200), AccountID INT, ProjectID INT, StockDepotID INT, StockManagerID INT, MeterialTypeID INT, MeterialType INT, OutMode INT, State INT, OutDate DATETIME(3), OutputMoney DECIMAL(18,4))
BEGIN
  UPDATE Stock_Output t SET t.Code = Code, t.AccountID = AccountID, t.ProjectID = ProjectID, t.StockDepotID = StockDepotID, t.StockManagerID = StockManagerID, t.MeterialTypeID = MeterialTypeID, t.MeterialType = MeterialType, t.OutMode = OutMode, t.State = State, t.OutDate = OutDate, t.OutputMoney = OutputMoney
  WHERE t.OutputID = OutputID;
END //

DROP PROCEDURE IF EXISTS Insert_Stock_OutDetail //
CREATE PROCEDURE Insert_Stock_OutDetail(OutPutID INT, MeterialID INT, MeterialBreedID INT, FactoryID INT, Num DECIMAL(18,4), RealNum DECIMAL(18,4), Price DECIMAL(18,4), Money DECIMAL(18,4), Note VARCHAR(1000), R_IsTurnOverMeterial INT)
BEGIN
  INSERT INTO Stock_OutDetail (OutPutID, MeterialID, MeterialBreedID, FactoryID, Num, RealNum, Price, Money, Note, R_IsTurnOverMeterial)
  VALUES (OutPutID, MeterialID, MeterialBreedID, FactoryID, Num, RealNum, Price, Money, Note, R_IsTurnOverMeterial);
  SELECT LAST_INSERT_ID();
END //

DROP PROCEDURE IF EXISTS Update_Stock_OutDetail //
CREATE PROCEDURE Update_Stock_OutDetail(ItemID INT, OutPutID INT, MeterialID INT, MeterialBreedID INT, FactoryID INT, Num DECIMAL(18,4), RealNum DECIMAL(18,4), Price DECIMAL(18,4), Money DECIMAL(18,4), Note VARCHAR(1000), R_IsTurnOverMeterial INT)
BEGIN
  UPDATE Stock_OutDetail t SET t.OutPutID = OutPutID, t.MeterialID = MeterialID, t.MeterialBreedID = MeterialBreedID, t.FactoryID = FactoryID, t.Num = Num, t.RealNum = RealNum, t.Price = Price, t.Money = Money, t.Note = Note, t.R_IsTurnOverMeterial = R_IsTurnOverMeterial
  WHERE t.ItemID = ItemID;
END //

DROP PROCEDURE IF EXISTS Insert_Stock_Exchange //
CREATE PROCEDURE Insert_Stock_Exchange(Code VARCHAR(200), InputStockID INT, OutputStockID INT, InputManagerID INT, OutputManagerID INT, InputMoney DECIMAL(18,4), OutMoney DECIMAL(18,4), OutputDate DATETIME(3), InputDate DATETIME(3), Note VARCHAR(1000), MeterialType INT, InputType INT, State INT, R_InLogicDepotName VARCHAR(200), R_InPhyDepotID INT, R_InPhyDepotName VARCHAR(200), R_OutLogicDepotName VARCHAR(200), R_OutPhyDepotName VARCHAR(200), R_OutPhyDepotID INT, R_InManagerName VARCHAR(200), R_InMasterManagerID INT, R_InMasterManagerName VARCHAR(200), R_OutManagerName VARCHAR(200), R_OutMasterManagerID INT, R_OutMasterManagerName VARCHAR(200), AccountID INT, ProvideMode INT, OldExchangeID INT, MeterialTypeID INT, R_MeterialTypeName VARCHAR(200), R_MeterialTypeCode VARCHAR(200))
BEGIN
  INSERT INTO Stock_Exchange (Code, InputStockID, OutputStockID, InputManagerID, OutputManagerID, InputMoney, OutMoney, OutputDate, InputDate, Note, MeterialType, InputType, State, R_InLogicDepotName, R_InPhyDepotID, R_InPhyDepotName, R_OutLogicDepotName, R_OutPhyDepotName, R_OutPhyDepotID, R_InManagerName, R_InMasterManagerID, R_InMasterManagerName, R_OutManagerName, R_OutMasterManagerID, R_OutMasterManagerName, AccountID, ProvideMode, OldExchangeID, MeterialTypeID, R_MeterialTypeName, R_MeterialTypeCode)
  VALUES (Code, InputStockID, OutputStockID, InputManagerID, OutputManagerID, InputMoney, OutMoney, OutputDate, InputDate, Note, MeterialType, InputType, State, R_InLogicDepotName, R_InPhyDepotID, R_InPhyDepotName, R_OutLogicDepotName, R_OutPhyDepotName, R_OutPhyDepotID, R_InManagerName, R_InMasterManagerID, R_InMasterManagerName, R_OutManagerName, R_OutMasterManagerID, R_OutMasterManagerName, AccountID, ProvideMode, OldExchangeID, MeterialTypeID, R_MeterialTypeName, R_MeterialTypeCode);
  SELECT LAST_INSERT_ID();
END //

DROP PROCEDURE IF EXISTS Update_Stock_Exchange //
CREATE PROCEDURE Update_Stock_Exchange(ExchangID INT, Code VARCHAR(200), InputStockID INT, OutputStockID INT, InputManagerID INT, OutputManagerID INT, InputMoney DECIMAL(18,4), OutMoney DECIMAL(18,4), OutputDate DATETIME(3), InputDate DATETIME(3), Note VARCHAR(1000), MeterialType INT, InputType INT, State INT, R_InLogicDepotName VARCHAR(200), R_InPhyDepotID INT, R_InPhyDepotName VARCHAR(200), R_OutLogicDepotName VARCHAR(200), R_OutPhyDepotName VARCHAR(200), R_OutPhyDepotID INT, R_InManagerName VARCHAR(200), R_InMasterManagerID INT, R_InMasterManagerName VARCHAR(200), R_OutManagerName VARCHAR(200), R_OutMasterManagerID INT, R_OutMasterManagerName VARCHAR(200), AccountID INT, ProvideMode INT, OldExchangeID INT, MeterialTypeID INT, R_MeterialTypeName VARCHAR(200), R_MeterialTypeCode VARCHAR(200))
BEGIN
  UPDATE Stock_Exchange t SET t.Code = Code, t.InputStockID = InputStockID, t.OutputStockID = OutputStockID, t.InputManagerID = InputManagerID, t.OutputManagerID = OutputManagerID, t.InputMoney = InputMoney, t.OutMoney = OutMoney, t.OutputDate = OutputDate, t.InputDate = InputDate, t.Note = Note, t.MeterialType = MeterialType, t.InputType = InputType, t.State = State, t.R_InLogicDepotName = R_InLogicDepotName, t.R_InPhyDepotID = R_InPhyDepotID, t.R_InPhyDepotName = R_InPhyDepotName, t.R_OutLogicDepotName = R_OutLogicDepotName, t.R_OutPhyDepotName = R_OutPhyDepotName, t.R_OutPhyDepotID = R_OutPhyDepotID, t.R_InManagerName = R_InManagerName, t.R_InMasterManagerID = R_InMasterManagerID, t.R_InMasterManagerName = R_InMasterManagerName, t.R_OutManagerName = R_OutManagerName, t.R_OutMasterManagerID = R_OutMasterManagerID, t.R_OutMasterManagerName = R_OutMasterManagerName, t.AccountID = AccountID, t.ProvideMode = ProvideMode, t.OldExchangeID = OldExchangeID, t.MeterialTypeID = MeterialTypeID, t.R_MeterialTypeName = R_MeterialTypeName, t.R_MeterialTypeCode = R_MeterialTypeCode
  WHERE t.ExchangID = ExchangID;
END //

DROP PROCEDURE IF EXISTS Insert_Stock_ExchageDetail //
CREATE PROCEDURE Insert_Stock_ExchageDetail(ExchangeID INT, MeterialID INT, MeterialBreedID INT, FactoryID INT, ExchangeNum DECIMAL(18,4), RealNum DECIMAL(18,4), OutPrice DECIMAL(18,4), OutMoney DECIMAL(18,4), InputPrice DECIMAL(18,4), InputMoney DECIMAL(18,4), InputStockID INT, OutPutStockID INT, OutPutDate DATETIME(3), InputDate DATETIME(3), R_MeterialName VARCHAR(200), R_Unit VARCHAR(200))
BEGIN
  INSERT INTO Stock_ExchageDetail (ExchangeID, MeterialID, MeterialBreedID, FactoryID, ExchangeNum, RealNum, OutPrice, OutMoney, InputPrice, InputMoney, InputStockID, OutPutStockID, OutPutDate, InputDate, R_MeterialName, R_Unit)
  VALUES (ExchangeID, MeterialID, MeterialBreedID, FactoryID, ExchangeNum, RealNum, OutPrice, OutMoney, InputPrice, InputMoney, InputStockID, OutPutStockID, OutPutDate, InputDate, R_MeterialName, R_Unit);
  SELECT LAST_INSERT_ID();
END //

DROP PROCEDURE IF EXISTS Update_Stock_ExchageDetail //
CREATE PROCEDURE Update_Stock_ExchageDetail(ItemID INT, ExchangeID INT, MeterialID INT, MeterialBreedID INT, FactoryID INT, ExchangeNum DECIMAL(18,4), RealNum DECIMAL(18,4), OutPrice DECIMAL(18,4), OutMoney DECIMAL(18,4), InputPrice DECIMAL(18,4), InputMoney DECIMAL(18,4), InputStockID INT, OutPutStockID INT, OutPutDate DATETIME(3), InputDate DATETIME(3), R_MeterialName VARCHAR(200), R_Unit VARCHAR(200))
BEGIN
  UPDATE Stock_ExchageDetail t SET t.ExchangeID = ExchangeID, t.MeterialID = MeterialID, t.MeterialBreedID = MeterialBreedID, t.FactoryID = FactoryID, t.ExchangeNum = ExchangeNum, t.RealNum = RealNum, t.OutPrice = OutPrice, t.OutMoney = OutMoney, t.InputPrice = InputPrice, t.InputMoney = InputMoney, t.InputStockID = InputStockID, t.OutPutStockID = OutPutStockID, t.OutPutDate = OutPutDate, t.InputDate = InputDate, t.R_MeterialName = R_MeterialName, t.R_Unit = R_Unit
  WHERE t.ItemID = ItemID;
END //

DROP PROCEDURE IF EXISTS Insert_Stock_Store_Log //
CREATE PROCEDURE Insert_Stock_Store_Log(StockDepotID INT, MeterialID INT, BillID VARCHAR(200), OriginalStockPrice DECIMAL(18,4), OriginalStockNum DECIMAL(18,4), OriginalStockMoney DECIMAL(18,4), StockPrice DECIMAL(18,4), StockNum DECIMAL(18,4), StockMoney DECIMAL(18,4), R_MeterialName VARCHAR(200), R_MeterialCode VARCHAR(200), R_IsTurnOverMeterial INT, R_LogicDepotID INT, R_PhyDepotID INT, R_LogincDepotName VARCHAR(200), R_PhyDepotName VARCHAR(200), R_MeterialTypeID INT, R_MeterialTypeName VARCHAR(200), R_MeterialTypeCode VARCHAR(200), R_Unit VARCHAR(200), IsLeasehold INT)
BEGIN
  INSERT INTO Stock_Store_Log (StockDepotID, MeterialID, BillID, OriginalStockPrice, OriginalStockNum, OriginalStockMoney, StockPrice, StockNum, StockMoney, R_MeterialName, R_MeterialCode, R_IsTurnOverMeterial, R_LogicDepotID, R_PhyDepotID, R_LogincDepotName, R_PhyDepotName, R_MeterialTypeID, R_MeterialTypeName, R_MeterialTypeCode, R_Unit, IsLeasehold)
  VALUES (StockDepotID, MeterialID, BillID, OriginalStockPrice, OriginalStockNum, OriginalStockMoney, StockPrice, StockNum, StockMoney, R_MeterialName, R_MeterialCode, R_IsTurnOverMeterial, R_LogicDepotID, R_PhyDepotID, R_LogincDepotName, R_PhyDepotName, R_MeterialTypeID, R_MeterialTypeName, R_MeterialTypeCode, R_Unit, IsLeasehold);
  SELECT LAST_INSERT_ID();
END //

DROP PROCEDURE IF EXISTS Update_Stock_Store_Log //
CREATE PROCEDURE Update_Stock_Store_Log(StoreLogID INT, StockDepotID INT, MeterialID INT, BillID VARCHAR(200), OriginalStockPrice DECIMAL(18,4), OriginalStockNum DECIMAL(18,4), OriginalStockMoney DECIMAL(18,4), StockPrice DECIMAL(18,4), StockNum DECIMAL(18,4), StockMoney DECIMAL(18,4), R_MeterialName VARCHAR(200), R_MeterialCode VARCHAR(200), R_IsTurnOverMeterial INT, R_LogicDepotID INT, R_PhyDepotID INT, R_LogincDepotName VARCHAR(200), R_PhyDepotName VARCHAR(200), R_MeterialTypeID INT, R_MeterialTypeName VARCHAR(200), R_MeterialTypeCode VARCHAR(200), R_Unit VARCHAR(200), IsLeasehold INT)
BEGIN
  UPDATE Stock_Store_Log t SET t.StockDepotID = StockDepotID, t.MeterialID = MeterialID, t.BillID = BillID, t.OriginalStockPrice = OriginalStockPrice, t.OriginalStockNum = OriginalStockNum, t.OriginalStockMoney = OriginalStockMoney, t.StockPrice = StockPrice, t.StockNum = StockNum, t.StockMoney = StockMoney, t.R_MeterialName = R_MeterialName, t.R_MeterialCode = R_MeterialCode, t.R_IsTurnOverMeterial = R_IsTurnOverMeterial, t.R_LogicDepotID = R_LogicDepotID, t.R_PhyDepotID = R_PhyDepotID, t.R_LogincDepotName = R_LogincDepotName, t.R_PhyDepotName = R_PhyDepotName, t.R_MeterialTypeID = R_MeterialTypeID, t.R_MeterialTypeName = R_MeterialTypeName, t.R_MeterialTypeCode = R_MeterialTypeCode, t.R_Unit = R_Unit, t.IsLeasehold = IsLeasehold
  WHERE t.StoreLogID = StoreLogID;
END //

DROP PROCEDURE IF EXISTS Delete_Stock_Store_Log //
CREATE PROCEDURE Delete_Stock_Store_Log(StoreLogID INT)
BEGIN
  DELETE t FROM Stock_Store_Log t WHERE t.StoreLogID = StoreLogID;
END //

DROP PROCEDURE IF EXISTS SelectOne_Stock_Store_Log //
CREATE PROCEDURE SelectOne_Stock_Store_Log(StoreLogID INT)
BEGIN
  SELECT t.* FROM Stock_Store_Log t WHERE t.StoreLogID = StoreLogID;
END //

-- @Where：不带 where 的条件，空时取全部
DROP PROCEDURE IF EXISTS Select_Stock_Store_Log //
CREATE PROCEDURE Select_Stock_Store_Log(`Where` VARCHAR(7000))
BEGIN
  SET @sql = CONCAT('select * from Stock_Store_Log', IF(TRIM(IFNULL(`Where`, '')) = '', '', CONCAT(' where ', `Where`)));
  PREPARE stmt FROM @sql;
  EXECUTE stmt;
  DEALLOCATE PREPARE stmt;
END //

DELIMITER ;

