-- 定时作业 (Basic_JobSchedulers.Basic_JobSchedulers)
DROP TABLE IF EXISTS Basic_JobSchedulers;
CREATE TABLE Basic_JobSchedulers (
  Code VARCHAR(50) NOT NULL PRIMARY KEY,
  Name VARCHAR(100) NULL,
  JobType VARCHAR(300) NULL,
  JobParamater VARCHAR(1000) NULL,
  TriggerType VARCHAR(300) NULL,
  TriggerParamater VARCHAR(1000) NULL,
  Valid BIT NOT NULL,
  PreviousFireTime DATETIME(3) NULL
);
