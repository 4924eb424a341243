-- 个人日程 (JALSALIA.Common.Addon.Data.CreateGrid)
DROP TABLE IF EXISTS calendar_note;
CREATE TABLE calendar_note (
  memberid CHAR(36) NOT NULL,
  begindate DATETIME(3) NOT NULL,
  enddate DATETIME(3) NOT NULL,
  ThisContent VARCHAR(2000) NULL,
  KEY ix_calendar_note_member (memberid)
);
