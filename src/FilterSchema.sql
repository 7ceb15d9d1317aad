-- 过滤器用到的表：方案在数据库 filter_data，过滤器定义在数据库 filter_meta
CREATE DATABASE IF NOT EXISTS filter_data CHARACTER SET utf8mb4;
CREATE DATABASE IF NOT EXISTS filter_meta CHARACTER SET utf8mb4;

USE filter_data;

CREATE TABLE flt_Solution (
    Id VARCHAR(64) NOT NULL PRIMARY KEY,
    filterid VARCHAR(100) NOT NULL,
    SolutionName VARCHAR(200),
    isdefault BOOLEAN NOT NULL DEFAULT 0,
    ispublic BOOLEAN NOT NULL DEFAULT 0,
    isadvance BOOLEAN NOT NULL DEFAULT 0,
    XMLExpression LONGTEXT
);

USE filter_meta;

CREATE TABLE flt_definemeta_base (
    filterid VARCHAR(100) NOT NULL PRIMARY KEY,
    XMLExpression LONGTEXT
);

CREATE TABLE flt_DefineMeta_Cust (
    filterid VARCHAR(100) NOT NULL PRIMARY KEY,
    XMLExpression LONGTEXT
);

CREATE TABLE flt_definemeta_lang (
    filterid VARCHAR(100) NOT NULL,
    LocaleID VARCHAR(20) NOT NULL,
    ProjectNO VARCHAR(50) NOT NULL,
    XMLExpression LONGTEXT,
    PRIMARY KEY (filterid, LocaleID, ProjectNO)
);
