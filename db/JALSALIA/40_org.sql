-- 组织机构: 单位、岗位、人员 (Applications.Hr.function, JALSALIA.Members)
-- 单位及其上下级: f1 = 单位标识, f2 = 名称, f3 = 上级单位标识 (根单位为 NULL)
DROP TABLE IF EXISTS t4;
CREATE TABLE t4 (
  f1 CHAR(36) NOT NULL PRIMARY KEY,
  f2 VARCHAR(200) NOT NULL,
  f3 CHAR(36) NULL
);
-- 人员: f1 = 人员标识, f2 = 姓名, f3 = 手机号码
DROP TABLE IF EXISTS t5;
CREATE TABLE t5 (
  f1 CHAR(36) NOT NULL PRIMARY KEY,
  f2 VARCHAR(100) NOT NULL,
  f3 VARCHAR(50) NULL
);
-- 岗位: f1 = 所在单位的路径 (从根单位到所在单位的单位标识, 以 / 分隔; 末尾36个字符为所在单位标识), f2 = 岗位标识, f3 = 名称
DROP TABLE IF EXISTS t6;
CREATE TABLE t6 (
  f1 VARCHAR(1000) NOT NULL,
  f2 CHAR(36) NOT NULL PRIMARY KEY,
  f3 VARCHAR(200) NOT NULL
);
-- 人员任职岗位: f1 = 岗位标识, f2 = 人员标识
DROP TABLE IF EXISTS t7;
CREATE TABLE t7 (
  f1 CHAR(36) NOT NULL,
  f2 CHAR(36) NOT NULL,
  PRIMARY KEY (f1, f2),
  KEY ix_t7_f2 (f2)
);
