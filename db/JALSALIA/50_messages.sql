-- 消息中心 (Basic_Messages.Messages): 接收人的消息, 在 ValidTime 生效, 在 InvalidTime 失效 (NULL: 不失效)
DROP TABLE IF EXISTS messages;
CREATE TABLE messages (
  ID CHAR(36) NOT NULL PRIMARY KEY,
  MemberID CHAR(36) NOT NULL,
  Title VARCHAR(100) NOT NULL,
  Caption VARCHAR(500) NOT NULL,
  URL VARCHAR(500) NULL,
  ValidTime DATETIME(3) NOT NULL,
  InvalidTime DATETIME(3) NULL,
  KEY ix_messages_member (MemberID, Title)
);
