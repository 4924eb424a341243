-- 数据字典 (JALSALIA.Dictionary): 条目及其上下级 (根条目 ParentID 为 NULL)
DROP TABLE IF EXISTS dictionary;
CREATE TABLE dictionary (
  ID CHAR(36) NOT NULL PRIMARY KEY,
  ParentID CHAR(36) NULL,
  Name VARCHAR(200) NOT NULL,
  Value VARCHAR(500) NULL
);
