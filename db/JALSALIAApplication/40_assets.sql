-- 资产管理权限 (Purview)
DROP TABLE IF EXISTS app_assets_purview;
CREATE TABLE app_assets_purview (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  userid VARCHAR(50) NULL,
  managedept VARCHAR(2000) NULL,
  purview TEXT NULL
);
