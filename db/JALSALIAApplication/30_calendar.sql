-- 工作日历 (JALSALIA.CalendarUtility)
DROP TABLE IF EXISTS Basic_CalendarUserMap;
DROP TABLE IF EXISTS Basic_CalendarDay;
DROP TABLE IF EXISTS Basic_CalendarCycle;
DROP TABLE IF EXISTS Basic_Calendar;

-- 日历；IsDefault=1 的一个为默认日历
CREATE TABLE Basic_Calendar (
  ID CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  IsDefault BIT NOT NULL DEFAULT 0
);

-- 每周的工作时段：自周一 00:00 起的分钟数
CREATE TABLE Basic_CalendarCycle (
  CalendarID CHAR(36) NOT NULL,
  StartPoint INT NOT NULL,
  EndPoint INT NOT NULL,
  PRIMARY KEY (CalendarID, StartPoint)
);

-- 按日期的例外：IsWorkDay=0 节假日，IsWorkDay=1 临时工作日
CREATE TABLE Basic_CalendarDay (
  CalendarID CHAR(36) NOT NULL,
  Day DATETIME(3) NOT NULL,
  IsWorkDay BIT NOT NULL,
  PRIMARY KEY (CalendarID, Day)
);

-- 人员所用的日历
CREATE TABLE Basic_CalendarUserMap (
  UserID CHAR(36) NOT NULL PRIMARY KEY,
  CalendarID CHAR(36) NOT NULL
);

-- 默认日历：周一至周五 09:00-17:30
INSERT INTO Basic_Calendar VALUES ('00000000-0000-0000-0000-000000000001', '默认日历', 1);
INSERT INTO Basic_CalendarCycle VALUES
  ('00000000-0000-0000-0000-000000000001', 540, 1050),
  ('00000000-0000-0000-0000-000000000001', 1980, 2490),
  ('00000000-0000-0000-0000-000000000001', 3420, 3930),
  ('00000000-0000-0000-0000-000000000001', 4860, 5370),
  ('00000000-0000-0000-0000-000000000001', 6300, 6810);

DROP PROCEDURE IF EXISTS Basic_Calendar_GetUserMap;
DELIMITER //
-- 人员的日历（无映射时取默认日历）：先返回工作时段，再返回例外日期
CREATE PROCEDURE Basic_Calendar_GetUserMap(IN UserID CHAR(36))
BEGIN
  DECLARE cid CHAR(36);
  SELECT m.CalendarID INTO cid FROM Basic_CalendarUserMap m WHERE m.UserID = UserID;
  IF cid IS NULL THEN
    SELECT c.ID INTO cid FROM Basic_Calendar c WHERE c.IsDefault = 1 LIMIT 1;
  END IF;
  SELECT StartPoint, EndPoint FROM Basic_CalendarCycle WHERE CalendarID = cid ORDER BY StartPoint;
  SELECT Day, IsWorkDay FROM Basic_CalendarDay WHERE CalendarID = cid;
END //
DELIMITER ;
