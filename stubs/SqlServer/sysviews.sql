-- Stand-in for SQL Server's catalog views, for the tests and the example only (not the project's code):
-- sys.sysobjects, syscolumns, systypes, syscomments, sysindexkeys and extended_properties, as Data.GetTableColumns
-- reads them, are MariaDB views over information_schema of the session's catalog (DATABASE()). Load once per server.
CREATE DATABASE IF NOT EXISTS sys;

CREATE OR REPLACE VIEW sys.sysobjects AS
  SELECT CAST(CRC32(TABLE_NAME) AS SIGNED) AS id, TABLE_NAME AS name, IF(TABLE_TYPE = 'VIEW', 'V', 'U') AS xtype
  FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE();

-- xusertype: SQL Server's type ids (CHAR(36) is a Guid, TINYINT(1) a bit); cdefault: the id of the default's text
-- (MariaDB shows "no default" as NULL or 'NULL')
CREATE OR REPLACE VIEW sys.syscolumns AS
  SELECT CAST(CRC32(TABLE_NAME) AS SIGNED) AS id, CAST(ORDINAL_POSITION AS SIGNED) AS colid, COLUMN_NAME AS name,
    CASE
      WHEN COLUMN_TYPE = 'char(36)' THEN 36
      WHEN COLUMN_TYPE = 'tinyint(1)' OR DATA_TYPE = 'bit' THEN 104
      WHEN DATA_TYPE IN ('int', 'mediumint') THEN 56
      WHEN DATA_TYPE = 'bigint' THEN 127
      WHEN DATA_TYPE = 'smallint' THEN 52
      WHEN DATA_TYPE = 'tinyint' THEN 48
      WHEN DATA_TYPE = 'decimal' THEN 106
      WHEN DATA_TYPE IN ('double', 'float') THEN 62
      WHEN DATA_TYPE IN ('datetime', 'timestamp') THEN 61
      WHEN DATA_TYPE = 'date' THEN 40
      WHEN DATA_TYPE = 'time' THEN 41
      WHEN DATA_TYPE = 'char' THEN 175
      WHEN DATA_TYPE = 'varchar' THEN 167
      WHEN DATA_TYPE LIKE '%text' THEN 35
      WHEN DATA_TYPE IN ('binary', 'varbinary') THEN 165
      WHEN DATA_TYPE LIKE '%blob' THEN 34
      ELSE 231
    END AS xusertype,
    CAST(CASE
      WHEN COLUMN_TYPE = 'char(36)' THEN 16
      WHEN COLUMN_TYPE = 'tinyint(1)' OR DATA_TYPE = 'bit' THEN 1
      WHEN DATA_TYPE IN ('int', 'mediumint', 'float') THEN 4
      WHEN DATA_TYPE IN ('bigint', 'double', 'datetime', 'timestamp') THEN 8
      WHEN DATA_TYPE = 'smallint' THEN 2
      WHEN DATA_TYPE = 'tinyint' THEN 1
      WHEN DATA_TYPE = 'decimal' THEN CASE WHEN NUMERIC_PRECISION <= 9 THEN 5 WHEN NUMERIC_PRECISION <= 19 THEN 9 WHEN NUMERIC_PRECISION <= 28 THEN 13 ELSE 17 END
      WHEN DATA_TYPE = 'date' THEN 3
      WHEN DATA_TYPE LIKE '%text' OR DATA_TYPE LIKE '%blob' THEN 16
      ELSE LEAST(COALESCE(CHARACTER_MAXIMUM_LENGTH, 0), 8000)
    END AS SIGNED) AS length,
    IF(COALESCE(COLUMN_DEFAULT, 'NULL') = 'NULL', 0, CAST(CRC32(CONCAT(TABLE_NAME, '.', COLUMN_NAME)) AS SIGNED)) AS cdefault,
    IF(EXTRA LIKE '%auto_increment%', 128, 0) + IF(IS_NULLABLE = 'YES', 8, 0) AS status,
    IF(IS_NULLABLE = 'YES', 1, 0) AS isnullable,
    CAST(CASE WHEN DATA_TYPE IN ('datetime', 'timestamp') THEN 23 WHEN COLUMN_TYPE = 'tinyint(1)' OR DATA_TYPE = 'bit' THEN 1
      WHEN COLUMN_TYPE = 'char(36)' THEN 0 ELSE COALESCE(NUMERIC_PRECISION, 0) END AS SIGNED) AS xprec,
    CAST(COALESCE(NUMERIC_SCALE, DATETIME_PRECISION, 0) AS SIGNED) AS xscale
  FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE();

CREATE OR REPLACE VIEW sys.systypes AS
  SELECT 36 AS xusertype, 'uniqueidentifier' AS name UNION ALL SELECT 104, 'bit' UNION ALL SELECT 56, 'int'
  UNION ALL SELECT 127, 'bigint' UNION ALL SELECT 52, 'smallint' UNION ALL SELECT 48, 'tinyint'
  UNION ALL SELECT 106, 'decimal' UNION ALL SELECT 62, 'float' UNION ALL SELECT 61, 'datetime'
  UNION ALL SELECT 40, 'date' UNION ALL SELECT 41, 'time' UNION ALL SELECT 175, 'char'
  UNION ALL SELECT 167, 'varchar' UNION ALL SELECT 35, 'text' UNION ALL SELECT 165, 'varbinary'
  UNION ALL SELECT 34, 'image' UNION ALL SELECT 231, 'nvarchar';

CREATE OR REPLACE VIEW sys.syscomments AS
  SELECT CAST(CRC32(CONCAT(TABLE_NAME, '.', COLUMN_NAME)) AS SIGNED) AS id, CONCAT('(', COLUMN_DEFAULT, ')') AS text
  FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND COLUMN_DEFAULT <> 'NULL';

-- the primary key is index 1
CREATE OR REPLACE VIEW sys.sysindexkeys AS
  SELECT CAST(CRC32(c.TABLE_NAME) AS SIGNED) AS id, 1 AS indid, CAST(c.ORDINAL_POSITION AS SIGNED) AS colid, CAST(k.ORDINAL_POSITION AS SIGNED) AS keyno
  FROM information_schema.KEY_COLUMN_USAGE k
  JOIN information_schema.COLUMNS c ON c.TABLE_SCHEMA = k.TABLE_SCHEMA AND c.TABLE_NAME = k.TABLE_NAME AND c.COLUMN_NAME = k.COLUMN_NAME
  WHERE k.TABLE_SCHEMA = DATABASE() AND k.CONSTRAINT_NAME = 'PRIMARY';

-- column comments stand for MS_Description
CREATE OR REPLACE VIEW sys.extended_properties AS
  SELECT CAST(CRC32(TABLE_NAME) AS SIGNED) AS major_id, CAST(ORDINAL_POSITION AS SIGNED) AS minor_id, 'MS_Description' AS name, COLUMN_COMMENT AS value
  FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND COLUMN_COMMENT <> '';
