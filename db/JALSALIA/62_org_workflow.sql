-- 工作流处理人所需的组织关系 (JALSALIA.Members.Organization)
-- 单位领导岗位: 任职于这些岗位(t6.f2)的人员是岗位所在单位的领导
DROP TABLE IF EXISTS Basic_ManagerStation;
CREATE TABLE Basic_ManagerStation (
  StationID CHAR(36) NOT NULL PRIMARY KEY
);
-- 角色的担任人员: RoleID = 角色标识, PersonnelID = 人员标识(t5.f1)
DROP TABLE IF EXISTS Basic_RolePersonnel;
CREATE TABLE Basic_RolePersonnel (
  RoleID CHAR(36) NOT NULL,
  PersonnelID CHAR(36) NOT NULL,
  PRIMARY KEY (RoleID, PersonnelID)
);
