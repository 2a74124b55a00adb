-- The tables and views that the project's queries name, in their plainest form (a view is a plain table here).
-- Unqualified names, in the schema dbo (the queries write dbo.name or name). Sorted by table name.
SET search_path TO dbo, public;

CREATE TABLE Store_ClientNotice (
    ClientNoticeId varchar(50) PRIMARY KEY,
    CustomerId varchar(50),
    Title varchar(200),
    Content text,
    EnabledMark int,
    CreateDate timestamp
);

CREATE TABLE Store_CommonAPPSkin (
    APPSkinId varchar(50) PRIMARY KEY,
    CustomerId varchar(50),
    FullName varchar(100),
    ImgUrl varchar(500),
    SysMark int,
    EnabledMark int,
    SortCode int
);

CREATE TABLE Store_CommonAPPSkinDetail (
    APPSkinDetailId varchar(50) PRIMARY KEY,
    APPSkinId varchar(50),
    EnCode varchar(50),
    ImgUrl varchar(500),
    EnabledMark int,
    SortCode int
);

CREATE TABLE Store_CommonAPPVersion (
    APPVersionId varchar(50) PRIMARY KEY,
    VersionNo varchar(50),
    DownloadUrl varchar(500),
    Content text,
    EnabledMark int,
    CreateDate timestamp
);

CREATE TABLE Store_CustomerMachineLink (
    CustomerMachineLinkId varchar(50) PRIMARY KEY,
    StoreCustomerId varchar(50),
    MachineId varchar(50),
    EnabledMark int,
    CreateDate timestamp
);

CREATE TABLE Store_CustomerMain (
    StoreCustomerId varchar(50) PRIMARY KEY,
    CustomerId varchar(50),
    LoginName varchar(50),
    LoginPassword varchar(50),
    PassKey varchar(50),
    UserName varchar(50),
    Nickname varchar(50),
    Avatar varchar(500)
);

CREATE TABLE Store_MachineMain (
    MachineId varchar(50) PRIMARY KEY,
    EnCode varchar(50),
    FullName varchar(100),
    DeviceNo varchar(100),
    OnlineMark int,
    EnabledMark int,
    AutoCheckLastDate timestamp,
    ModifyDate timestamp
);
