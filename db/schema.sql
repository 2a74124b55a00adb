-- The tables and views that the project's queries name, in their plainest form (a view is a plain table here).
-- Unqualified names, in the schema dbo (the queries write dbo.name or name). Sorted by table name.
SET search_path TO dbo, public;

CREATE TABLE Client_CustomerMain (
    CustomerId varchar(50) PRIMARY KEY,
    EnCode varchar(50),
    StoreMark int,
    ShopGoldPriceV2SetId varchar(50),
    ShopGoldPriceV2SetMark int
);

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

CREATE TABLE TalberenZJ_ClientAddPriceFees (
    ClientAddPriceFeeId varchar(50) PRIMARY KEY,
    ClientAddPriceGoldId varchar(50),
    FeeCategoryId int,
    FeeCategoryMode int,
    Nickname varchar(100),
    StartValue numeric(18,3),
    EndValue numeric(18,3),
    AddValue numeric(18,3),
    Note varchar(500),
    SortCode int,
    CreateDate timestamp
);

CREATE TABLE TalberenZJ_ClientV2AddPriceGolds (
    ClientAddPriceGoldId varchar(50) PRIMARY KEY,
    ClientAddPriceId varchar(50),
    GoldTypeId varchar(50),
    PriceAddMode int,
    GoldPriceCategory int,
    GoldPriceUnitA numeric(18,2),
    GoldPriceUnitB numeric(18,2),
    FeeCategoryMode int,
    AccessoryCategoryMode int,
    UserDefinedMark int,
    FeeOpenMark int,
    GoldPriceShopMark int,
    GoldWeightMark int,
    GoldWeightShopMark int,
    GroupGoldWeight numeric(18,3),
    GoldWeightJson text,
    PriceNameMark int,
    CreateDate timestamp,
    ModifyDate timestamp
);

CREATE TABLE TalberenZJ_ClientV2AddPriceMain (
    ClientAddPriceId varchar(50) PRIMARY KEY,
    CustomerId varchar(50),
    AddPriceSaveId varchar(50),
    PriceAddId varchar(50),
    PriceAddName varchar(100),
    CreateDate timestamp
);

CREATE TABLE TalberenZJ_ClientV2AddPriceSave (
    AddPriceSaveId varchar(50) PRIMARY KEY,
    CustomerId varchar(50),
    SaveName varchar(100),
    ReferenceId varchar(50),
    SystemMark int,
    EnabledMark int,
    CreateDate timestamp
);

CREATE TABLE TalberenZJ_CommonV2GoldTypePriceAdd (
    GoldTypePriceAddId varchar(50) PRIMARY KEY,
    PriceAddId varchar(50),
    GoldTypeId varchar(50),
    GoldTypeName varchar(100),
    GoldTypePriceAddName varchar(100),
    GoldTypePriceBase numeric(18,4),
    SortCode int
);

CREATE TABLE TalberenZJ_CommonV2PriceAdd (
    PriceAddId varchar(50) PRIMARY KEY,
    CategoryId int,
    PriceAddName varchar(100),
    CoverImage varchar(500),
    GoldTypeIdMark int,
    GoldTypeIds varchar(500),
    Note varchar(500),
    SortCode int
);

CREATE TABLE TalberenZJ_ProductBuyCategorys (
    BuyCategoryId varchar(50) PRIMARY KEY,
    BuyCategoryName varchar(100),
    CategoryId int,
    CoverImage varchar(500),
    SortCode int
);

CREATE TABLE view_Store_ProductMain (
    ProductId varchar(50) PRIMARY KEY,
    BuyCategoryId varchar(50),
    CategoryId varchar(50),
    GoldTypeId varchar(50),
    SaleOtherFeePrice numeric(18,2),
    SaleFeePrice numeric(18,2)
);
