-- 考勤记录 (Applications.TimeCard.App_TimeCard)
CREATE TABLE App_TimeCard (
  ID CHAR(36) NOT NULL PRIMARY KEY,
  UserID CHAR(36) NOT NULL,
  DDate DATETIME(3) NULL,
  DUTime DATETIME(3) NULL,
  DLtime DATETIME(3) NULL
);
