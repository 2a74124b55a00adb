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

CREATE TABLE Product_ProductMain (
    ProductId varchar(50) PRIMARY KEY,
    GoodsNo varchar(50),
    Title varchar(200),
    ImgUrl varchar(500),
    VideoUrl varchar(500),
    Content text,
    MainStoneMark int,
    TopMark int,
    FineMark int,
    SpecialMark int,
    Four9ToThree9Mark int,
    BuyCategoryId varchar(50),
    BuyCategoryName varchar(100),
    CategoryId varchar(50),
    CategoryName varchar(100),
    CategoryItemId varchar(50),
    GoldTypeId varchar(50),
    GoldTypeName varchar(100),
    ClassificationId varchar(50),
    ClassificationName varchar(100),
    PriceMechanismId varchar(50),
    PriceMechanismName varchar(100),
    ProductPriceCategory int,
    ProductIntId int,
    SortCode int,
    OrderCount int,
    CreateDate timestamp,
    ScmEnCode varchar(50),
    StockNums int,
    LockStockNums int,
    StockQuantity int,
    GoodsParameters text,
    ZhaiYao varchar(500),
    MinWeight numeric(18,3),
    MaxWeight numeric(18,3),
    MinGoldWeight numeric(18,3),
    MaxGoldWeight numeric(18,3),
    CostPrice numeric(18,2),
    SpecialPrice numeric(18,2),
    MarketPrice numeric(18,2),
    StockShowModel int,
    SellPriceType int,
    ProductFixedPriceMark int,
    SaleOtherFeePrice numeric(18,2),
    SaleFeePrice numeric(18,2),
    SalePrice numeric(18,2),
    AccessoryFeePrice numeric(18,2),
    OtherFeePrice numeric(18,2),
    SaleFeePriceUnit int,
    SaleOtherFeePriceUnit int,
    UnitName varchar(20),
    Tags varchar(500),
    EnabledMark int,
    DeleteMark int,
    AccessoriesMark int
);

CREATE TABLE Product_ProductStockSize (
    ProductStockSizeId varchar(50) PRIMARY KEY,
    ProductId varchar(50),
    CategoryId int,
    ValueDec numeric(18,3),
    ValueStr varchar(50)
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

CREATE TABLE view_Store_Product_Category (
    CategoryId varchar(50) PRIMARY KEY,
    CategoryName varchar(100),
    ParentId varchar(50),
    SortCode int
);

CREATE TABLE view_Store_Product_Classification (
    ClassificationId varchar(50) PRIMARY KEY,
    ClassificationName varchar(100),
    SortCode int
);

CREATE TABLE view_Store_Product_GoldType (
    GoldTypeId varchar(50) PRIMARY KEY,
    GoldTypeName varchar(100),
    SortCode int
);

CREATE TABLE view_Store_Product_ImageAlbums (
    ImageAlbumsId varchar(50) PRIMARY KEY,
    ThumbPath varchar(500),
    OriginalPath varchar(500),
    SortCode int,
    ProductId varchar(50)
);

CREATE TABLE view_Store_Product_Tag (
    TagId varchar(50) PRIMARY KEY,
    TagName varchar(100)
);

CREATE TABLE view_Store_Product_TagAlbums (
    TagItemId varchar(50),
    ProductId varchar(50)
);

CREATE TABLE view_Store_Product_TagItem (
    TagItemId varchar(50) PRIMARY KEY,
    TagId varchar(50),
    TagItemName varchar(100)
);

CREATE TABLE view_Store_ProductMain (
    ProductId varchar(50) PRIMARY KEY,
    GoodsNo varchar(50),
    Title varchar(200),
    ZhaiYao varchar(500),
    Tags varchar(500),
    BuyCategoryId varchar(50),
    CategoryId varchar(50),
    CategoryItemId varchar(50),
    GoldTypeId varchar(50),
    GoldTypeName varchar(100),
    ClassificationId varchar(50),
    ClassificationName varchar(100),
    PriceMechanismId varchar(50),
    MainStoneMark int,
    SpecialMark int,
    Four9ToThree9Mark int,
    ProductIntId int,
    OrderCount int,
    CreateDate timestamp,
    ScmEnCode varchar(50),
    StockQuantity int,
    MinGoldWeight numeric(18,3),
    MaxGoldWeight numeric(18,3),
    SaleOtherFeePrice numeric(18,2),
    SaleFeePrice numeric(18,2)
);

CREATE TABLE view_Store_ProductPromotionDetail (
    ProductPromotionMainId varchar(50),
    ProductId varchar(50)
);
