-- 考核任务及其实例 (Applications.Examine.task_body, task_instance_body; 经 OLE DB 访问, 此处不运行)
DROP TABLE IF EXISTS app_examine_task;
CREATE TABLE app_examine_task (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(200) NULL,
  type INT NULL,
  model_id INT NULL,
  is_execute BIT NULL,
  members TEXT NULL,
  is_expand BIT NULL,
  task_content TEXT NULL
);
DROP TABLE IF EXISTS app_examine_task_instance;
CREATE TABLE app_examine_task_instance (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  task_id INT NOT NULL,
  instance_number VARCHAR(50) NULL,
  value TEXT NULL,
  KEY ix_app_examine_task_instance_task (task_id)
);
