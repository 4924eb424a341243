-- 工作流：流程实例、任务、委托、人工步骤、按钮及其配置 (JALSALIA.Workflow, JALSALIA.Extensions.Workflow)
DROP TABLE IF EXISTS Basic_WfFlowInstance;
CREATE TABLE Basic_WfFlowInstance (
  Id CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(200) NULL
);

-- TaskType: 1 人工任务, 2 自动任务, 3 流程引用任务; Status: TaskStatusType 标志之和
DROP TABLE IF EXISTS Basic_WfTask;
CREATE TABLE Basic_WfTask (
  Id CHAR(36) NOT NULL PRIMARY KEY,
  TaskType INT NOT NULL,
  FlowInstanceId CHAR(36) NOT NULL,
  SendUserId CHAR(36) NOT NULL,
  ReceiveUserId CHAR(36) NOT NULL,
  ReceiveDatetime DATETIME(3) NOT NULL,
  NeedCompleteTime DATETIME(3) NOT NULL,
  Status INT NOT NULL,
  KEY IX_Basic_WfTask_ReceiveUserId (ReceiveUserId)
);

-- 委托：UserId 在 BeginTime 至 EndTime 间把工作交给 ConsignUserId
DROP TABLE IF EXISTS Basic_WfConsign;
CREATE TABLE Basic_WfConsign (
  Id CHAR(36) NOT NULL PRIMARY KEY,
  UserId CHAR(36) NOT NULL,
  ConsignUserId CHAR(36) NOT NULL,
  BeginTime DATETIME(3) NOT NULL,
  EndTime DATETIME(3) NOT NULL,
  KEY IX_Basic_WfConsign_UserId (UserId)
);

-- Transactor: TransactorType 的值; Handlers: 人员、单位、角色或职务编号，以";"分隔
DROP TABLE IF EXISTS Basic_WfHandcraftStep;
CREATE TABLE Basic_WfHandcraftStep (
  Id CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(200) NULL,
  Transactor INT NOT NULL,
  Handlers VARCHAR(4000) NULL
);

DROP TABLE IF EXISTS Basic_WfButton;
CREATE TABLE Basic_WfButton (
  Id CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(100) NULL
);

-- References: 引用的按钮编号，以";"分隔
DROP TABLE IF EXISTS Basic_WfButtonConfig;
CREATE TABLE Basic_WfButtonConfig (
  Id CHAR(36) NOT NULL PRIMARY KEY,
  ButtonId CHAR(36) NOT NULL,
  StepId CHAR(36) NOT NULL,
  Sequence INT NOT NULL,
  `References` VARCHAR(4000) NULL,
  KEY IX_Basic_WfButtonConfig_StepId (StepId),
  KEY IX_Basic_WfButtonConfig_ButtonId (ButtonId)
);

-- 短信发件箱 (Applications.SMS.Send)：短信网关发送 IsSent = 0 的短信后置 1
DROP TABLE IF EXISTS SMS_Send;
CREATE TABLE SMS_Send (
  ID CHAR(36) NOT NULL PRIMARY KEY,
  SendID CHAR(36) NOT NULL,
  RecvID CHAR(36) NOT NULL,
  Tel VARCHAR(50) NULL,
  Msg VARCHAR(500) NOT NULL,
  SendTime DATETIME(3) NOT NULL,
  Code VARCHAR(100) NULL,
  IsSent BIT NOT NULL DEFAULT 0,
  KEY IX_SMS_Send_Code (Code)
);
