-- 人力资源顶部按钮 (Applications.Hr.function.GetHeadButton)
-- 按钮类型: f1 = 类型标识, f5 = 名称
DROP TABLE IF EXISTS t10;
CREATE TABLE t10 (
  f1 CHAR(36) NOT NULL PRIMARY KEY,
  f5 VARCHAR(100) NOT NULL
);
INSERT INTO t10 (f1, f5) VALUES
  ('6a1e3c52-0f2b-4d51-9a53-3d6c8e0b7a01', '部门应用'),
  ('6a1e3c52-0f2b-4d51-9a53-3d6c8e0b7a02', '岗位应用'),
  ('6a1e3c52-0f2b-4d51-9a53-3d6c8e0b7a03', '人员应用');
-- 按钮: parentid = 上级按钮 (根按钮为 0, 顶部按钮挂在根按钮下), buttontype = 所属按钮类型标识, memberid = 可用的单位/岗位/人员标识 (逗号分隔), taxis = 排序
DROP TABLE IF EXISTS hr_button;
CREATE TABLE hr_button (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  parentid INT NOT NULL,
  title VARCHAR(100) NOT NULL,
  url VARCHAR(500) NULL,
  ico VARCHAR(500) NULL,
  buttontype VARCHAR(1000) NULL,
  memberid TEXT NULL,
  taxis INT NOT NULL DEFAULT 0
);
INSERT INTO hr_button (parentid, title) VALUES (0, '人力资源');
