-- 本地数据库 JalbeFen.db 的结构（数据库版本 2.0.0.0）。
-- 改动后重新生成：rm -f JalbeFen.db && sqlite3 JalbeFen.db < JalbeFen.sql
CREATE TABLE Article (
    Id INTEGER PRIMARY KEY,
    Title TEXT,
    RiskCheck TEXT,
    OriginalAnalysis TEXT,
    TitleAnalysis TEXT,
    LabelExtract TEXT,
    RiskStatus TEXT,
    EntryDate DATETIME,
    FilePath TEXT,
    UserId INTEGER
);

CREATE TABLE ArticleCheck (
    Id INTEGER PRIMARY KEY,
    Title TEXT,
    RiskCheck TEXT,
    OriginalAnalysis TEXT,
    TitleAnalysis TEXT,
    LabelExtract TEXT,
    RiskStatus TEXT,
    EntryDate DATETIME,
    FilePath TEXT,
    Content TEXT,
    IsCharged TEXT,
    UserId INTEGER
);

-- 记住登录时同一用户会再插入一行，Id 不设主键
CREATE TABLE Users (
    Id INTEGER,
    UserName TEXT,
    IsActive TEXT,
    IdentityCode TEXT,
    MobileNo TEXT,
    IsRegistered TEXT,
    Password TEXT,
    EntryTime DATETIME,
    RememberPassword TEXT,
    RememberExpire DATETIME
);

PRAGMA user_version = 2;
