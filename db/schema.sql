-- The tables and views that the project's queries name, in their plainest form (a view is a plain table here).
-- Unqualified names, in the schema dbo (the queries write dbo.name or name). Sorted by table name.
SET search_path TO dbo, public;

CREATE TABLE Activity_ProductPromotionDetail (
    ProductPromotionDetailId varchar(50) PRIMARY KEY,
    ProductPromotionMainId varchar(50),
    ProductId varchar(50)
);

CREATE TABLE Client_CustomerMain (
    CustomerId varchar(50) PRIMARY KEY,
    EnCode varchar(50),
    StoreMark int,
    ShopGoldPriceV2SetId varchar(50),
    ShopGoldPriceV2SetMark int
);

CREATE TABLE Client_CustomerRealUser (
    CustomerId varchar(50) PRIMARY KEY,
    UserRealName varchar(50),
    UserCode varchar(50),
    UserCodeAPictures varchar(500),
    UserCategoryId int,
    LicenseCheckMark int,
    CompanyLicensePictures varchar(500),
    CompanyNo varchar(50),
    CompanyName varchar(200),
    ExpandA varchar(200),
    ExpandTags varchar(200),
    CreateDate timestamp
);

CREATE TABLE Client_CustomerShippingAddress (
    CustomerShippingAddressId varchar(50) PRIMARY KEY,
    CustomerId varchar(50),
    Tags varchar(100),
    AcceptName varchar(50),
    AcceptProvince varchar(50),
    AcceptCity varchar(50),
    AcceptCounty varchar(50),
    AcceptStreet varchar(100),
    AcceptAddress varchar(200),
    AcceptMobile varchar(50),
    DefaultMark int,
    SortCode int,
    CategoryId int,
    AcceptCodeNo varchar(50),
    AcceptRealName varchar(50),
    RealNameMark int,
    CreateDate timestamp
);

CREATE TABLE Product_BuyCategorys (
    BuyCategoryId varchar(50) PRIMARY KEY,
    BuyCategoryName varchar(50)
);

CREATE TABLE Product_Category (
    CategoryId varchar(50) PRIMARY KEY,
    CategoryName varchar(50),
    ParentId varchar(50),
    SortCode int
);

CREATE TABLE Product_ProductMain (
    ProductId varchar(50) PRIMARY KEY,
    ProductIntId int,
    GoodsNo varchar(50),
    Title varchar(200),
    ZhaiYao varchar(500),
    Content text,
    ImgUrl varchar(500),
    VideoUrl varchar(500),
    CategoryId varchar(50),
    CategoryName varchar(50),
    CategoryItemId varchar(50),
    CategoryItemName varchar(50),
    GoldTypeId varchar(50),
    GoldTypeName varchar(50),
    ClassificationId varchar(50),
    ClassificationName varchar(50),
    PriceMechanismId varchar(50),
    PriceMechanismName varchar(50),
    ProductPriceCategory int,
    ScmEnCode varchar(50),
    StockNums int,
    LockStockNums int,
    MinWeight numeric(18,3),
    MaxWeight numeric(18,3),
    CostPrice numeric(18,2),
    MarketPrice numeric(18,2),
    SalePrice numeric(18,2),
    SpecialPrice numeric(18,2),
    SaleFeePrice numeric(18,2),
    SaleOtherFeePrice numeric(18,2),
    AccessoryFeePrice numeric(18,2),
    OtherFeePrice numeric(18,2),
    SaleFeePriceUnit int,
    SaleOtherFeePriceUnit int,
    StockShowModel int,
    MainStoneMark int,
    SpecialMark int,
    TopMark int,
    NewMark int,
    FineMark int,
    AccessoriesMark int,
    BuyCategoryId varchar(50),
    SellPriceType int,
    ProductFixedPriceMark int,
    GoodsParameters text,
    Tags varchar(500),
    UnitName varchar(20),
    OrderCount int,
    SortCode int,
    DeleteMark int,
    EnabledMark int,
    CreateDate timestamp,
    Four9ToThree9Mark int,
    BuyCategoryName varchar(100),
    StockQuantity int,
    MinGoldWeight numeric(18,3),
    MaxGoldWeight numeric(18,3)
);

CREATE TABLE Product_ProductStockSize (
    ProductStockSizeId varchar(50) PRIMARY KEY,
    ProductId varchar(50),
    CategoryId int,
    ValueDec numeric(18,3),
    ValueStr varchar(50),
    StockName varchar(50)
);

CREATE TABLE Product_ProductTop (
    ProductTopId varchar(50) PRIMARY KEY,
    ChannelId varchar(50),
    EnCode varchar(50),
    FullName varchar(100),
    ImgUrl varchar(500),
    LinkUrl varchar(500),
    SortCode int,
    EnabledMark int
);

CREATE TABLE Product_ProductTopDetail (
    ProductTopDetailId varchar(50) PRIMARY KEY,
    ProductTopId varchar(50),
    ProductId varchar(50)
);

CREATE TABLE Product_Stock (
    StockId varchar(50) PRIMARY KEY,
    GoodsNo varchar(50),
    StatusMark int,
    SizeInt int,
    SizeStr varchar(50)
);

CREATE TABLE Product_Tag (
    TagId varchar(50) PRIMARY KEY,
    TagName varchar(50),
    DeleteMark int
);

CREATE TABLE Product_TagAlbums (
    TagAlbumsId varchar(50) PRIMARY KEY,
    ProductId varchar(50),
    TagItemId varchar(50)
);

CREATE TABLE Product_TagItem (
    TagItemId varchar(50) PRIMARY KEY,
    TagId varchar(50),
    TagItemName varchar(50),
    DeleteMark int
);

CREATE TABLE Store_ClientNotice (
    ClientNoticeId varchar(50) PRIMARY KEY,
    CustomerId varchar(50),
    Title varchar(200),
    Content text,
    EnabledMark int,
    CreateDate timestamp
);

CREATE TABLE Store_ClientShopSearch (
    CustomerShopSearchId varchar(50) PRIMARY KEY,
    CustomerId varchar(50),
    CategoryId int,
    PriceMechanismId varchar(50),
    GoldTypeId varchar(50),
    ClassificationId varchar(50),
    PriceAddId varchar(50),
    PriceAddMark int,
    GoldWeightMark int,
    MaxGoldWeight numeric(18,3),
    GoldWeightJson varchar(2000),
    SortCode int,
    EnabledMark int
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

CREATE TABLE Store_CommonConfigDetail (
    ConfigDetailId varchar(50) PRIMARY KEY,
    ConfigCode varchar(50),
    ParameterName varchar(100),
    ParameterValue varchar(500),
    SortCode int,
    EnabledMark int
);

CREATE TABLE Store_CustomerApiLog (
    CustomerApiLogId varchar(50) PRIMARY KEY,
    CustomerId varchar(50),
    StoreCustomerId varchar(50),
    WechatId varchar(50),
    Category int,
    KeyData varchar(50),
    CreateDate timestamp
);

CREATE TABLE Store_CustomerCollection (
    CustomerCollectionId varchar(50) PRIMARY KEY,
    UserId varchar(50),
    ProductId varchar(50)
);

CREATE TABLE Store_CustomerGroup (
    GroupId varchar(50) PRIMARY KEY,
    GroupName varchar(100),
    EnabledMark int
);

CREATE TABLE Store_CustomerGroupLink (
    GroupLinkId varchar(50) PRIMARY KEY,
    GroupId varchar(50),
    CustomerId varchar(50),
    EnabledMark int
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

CREATE TABLE Store_CustomIgnoreScmConfig (
    CustomIgnoreScmConfigId varchar(50) PRIMARY KEY,
    CustomerId varchar(50),
    ScmEncode varchar(50),
    EnabledMark int
);

CREATE TABLE Store_GroupConfig (
    GroupConfigId varchar(50) PRIMARY KEY,
    GroupId varchar(50),
    ParamValue varchar(50),
    EnabledMark int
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

CREATE TABLE Store_ProductTopDetails (
    ProductTopDetailsId varchar(50) PRIMARY KEY,
    ProductTopId varchar(50),
    ProductId varchar(50),
    CustomerId varchar(50),
    CreateDate timestamp
);

CREATE TABLE Store_ProductTops (
    ProductTopId varchar(50) PRIMARY KEY,
    EnCode varchar(50),
    EnabledMark int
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

CREATE TABLE view_Search_BaseTags (
    TagItemId varchar(50),
    TagId varchar(50),
    TagItemName varchar(50),
    TagName varchar(50)
);

CREATE TABLE view_Search_ProductAlbums (
    ProductId varchar(50),
    TagId varchar(50),
    TagItemId varchar(50)
);

CREATE TABLE view_Store_Client_CustomerPlus (
    CustomerId varchar(50),
    PlusMark int,
    PlusValue numeric(18,2),
    PlusEndDate timestamp
);

CREATE TABLE view_Store_CustomerShopPayCategoryId (
    CustomerShopPayCategoryId varchar(50),
    CustomerId varchar(50),
    Category int,
    PayTitle varchar(100),
    PayImgUrl varchar(500),
    AppId varchar(100),
    MchId varchar(100),
    AppKey varchar(200),
    AppSecret varchar(200),
    BankCategory int,
    BankName varchar(100),
    BankNo varchar(100),
    SortCode int,
    EnabledMark int
);

CREATE TABLE view_Store_Product_Category (
    CategoryId varchar(50),
    CategoryName varchar(50),
    ParentId varchar(50),
    SortCode int
);

CREATE TABLE view_Store_Product_Certificate (
    CertificateId varchar(50),
    CertificateCategoryId varchar(50),
    CertificateName varchar(100),
    ImgUrl varchar(500)
);

CREATE TABLE view_Store_Product_CertificateAlbums (
    CertificateAlbumsId varchar(50),
    CertificateCategoryId varchar(50),
    CertificatePriceId varchar(50),
    ProductId varchar(50)
);

CREATE TABLE view_Store_Product_CertificateCategory (
    CertificateCategoryId varchar(50),
    CategoryName varchar(100),
    GoldMark int,
    EnableMark int,
    DeleteMark int,
    SortCode int
);

CREATE TABLE view_Store_Product_CertificatePrice (
    CertificatePriceId varchar(50),
    CertificateCategoryId varchar(50),
    CertificatePrice numeric(18,2),
    CertificateSonName varchar(100)
);

CREATE TABLE view_Store_Product_Classification (
    ClassificationId varchar(50),
    ClassificationName varchar(50),
    SortCode int
);

CREATE TABLE view_Store_Product_GoldType (
    GoldTypeId varchar(50),
    GoldTypeName varchar(50),
    SortCode int
);

CREATE TABLE view_Store_Product_ImageAlbums (
    ImageAlbumsId varchar(50),
    ProductId varchar(50),
    ThumbPath varchar(500),
    OriginalPath varchar(500),
    SortCode int
);

CREATE TABLE view_Store_Product_Stock (
    StockId varchar(50),
    RKReceiptId varchar(50),
    ProductId varchar(50),
    GoodsNo varchar(50),
    StatusMark int,
    ReserveMark int,
    GoldTypeId varchar(50),
    GoldTypeName varchar(50),
    CategoryName varchar(50),
    ScmId varchar(50),
    Barcode varchar(50),
    InnerNumber varchar(50),
    SubtotalsA varchar(50),
    SubtotalsB varchar(50),
    SizeStr varchar(50),
    MainStoneName varchar(50),
    ExpansionMark int,
    GoldLoss numeric(18,3),
    GoldWeight numeric(18,3),
    TotalGoldWeight numeric(18,3),
    SpecialPrice numeric(18,2),
    SaleFeeType int,
    SaleOtherFeeType int,
    SaleFeePrice numeric(18,2),
    SaleOtherFeePrice numeric(18,2),
    AccessoriesPrice numeric(18,2),
    OtherPrice numeric(18,2),
    Price numeric(18,2),
    SortCode int,
    CreateDate timestamp,
    ModifyDate timestamp
);

CREATE TABLE view_store_Product_StockExpansion (
    StockExpansionId varchar(50),
    StockId varchar(50),
    StockName varchar(50),
    Weight numeric(18,3),
    Quantity int,
    SalePrice numeric(18,2)
);

CREATE TABLE view_Store_Product_Tag (
    TagId varchar(50),
    TagName varchar(50)
);

CREATE TABLE view_Store_Product_TagAlbums (
    ProductId varchar(50),
    TagItemId varchar(50)
);

CREATE TABLE view_Store_Product_TagItem (
    TagItemId varchar(50),
    TagId varchar(50),
    TagItemName varchar(50)
);

CREATE TABLE view_Store_ProductMain (
    ProductId varchar(50),
    ProductIntId int,
    GoodsNo varchar(50),
    Title varchar(200),
    ZhaiYao varchar(500),
    Content text,
    CoverPicture varchar(500),
    VideoUrl varchar(500),
    BuyCategoryId varchar(50),
    CategoryId varchar(50),
    CategoryName varchar(50),
    CategoryItemId varchar(50),
    CategoryItemName varchar(50),
    GoldTypeId varchar(50),
    GoldTypeName varchar(50),
    ClassificationId varchar(50),
    ClassificationName varchar(50),
    PriceMechanismId varchar(50),
    PriceMechanismName varchar(50),
    ProductPriceCategory int,
    ScmEnCode varchar(50),
    StockQuantity int,
    MinGoldWeight numeric(18,3),
    MaxGoldWeight numeric(18,3),
    CostPrice numeric(18,2),
    MarketPrice numeric(18,2),
    SellPrice numeric(18,2),
    SpecialPrice numeric(18,2),
    SaleFeePrice numeric(18,2),
    SaleOtherFeePrice numeric(18,2),
    SaleFeeSort numeric(18,2),
    AccessoryFeePrice numeric(18,2),
    OtherFeePrice numeric(18,2),
    SaleFeePriceUnit int,
    SaleOtherFeePriceUnit int,
    StockShowModel int,
    MainStoneMark int,
    SpecialMark int,
    TopMark int,
    NewMark int,
    FineMark int,
    GoodsParameters text,
    Tags varchar(500),
    TagAlbumsStr varchar(500),
    TagsStr varchar(500),
    Four9ToThree9Mark int,
    UnitName varchar(20),
    OrderCount int,
    SortCode int,
    CreateDate timestamp
);

CREATE TABLE view_Store_ProductPromotionDetail (
    ProductPromotionDetailId varchar(50),
    ProductPromotionMainId varchar(50),
    ProductId varchar(50)
);

CREATE TABLE view_Store_ProductPromotionMain (
    ProductPromotionMainId varchar(50),
    Title varchar(200),
    ImgUrl varchar(500),
    StartDate timestamp,
    EndDate timestamp,
    SortCode int
);

CREATE TABLE view_Store_ProductPromotionMain_Activity (
    ProductPromotionMainId varchar(50),
    Title varchar(200),
    ImgUrl varchar(500),
    StartDate timestamp,
    EndDate timestamp
);

CREATE TABLE view_Store_Search_ProductMain (
    ProductId varchar(50),
    ProductIntId int,
    GoodsNo varchar(50),
    Title varchar(200),
    ZhaiYao varchar(500),
    Content text,
    CoverPicture varchar(500),
    VideoUrl varchar(500),
    CategoryId varchar(50),
    CategoryName varchar(50),
    CategoryItemId varchar(50),
    CategoryItemName varchar(50),
    GoldTypeId varchar(50),
    GoldTypeName varchar(50),
    ClassificationId varchar(50),
    ClassificationName varchar(50),
    PriceMechanismId varchar(50),
    PriceMechanismName varchar(50),
    ProductPriceCategory int,
    ScmEnCode varchar(50),
    StockQuantity int,
    MinGoldWeight numeric(18,3),
    MaxGoldWeight numeric(18,3),
    CostPrice numeric(18,2),
    MarketPrice numeric(18,2),
    SellPrice numeric(18,2),
    SpecialPrice numeric(18,2),
    SaleFeePrice numeric(18,2),
    SaleOtherFeePrice numeric(18,2),
    SaleFeeSort numeric(18,2),
    AccessoryFeePrice numeric(18,2),
    OtherFeePrice numeric(18,2),
    SaleFeePriceUnit int,
    SaleOtherFeePriceUnit int,
    StockShowModel int,
    MainStoneMark int,
    SpecialMark int,
    TopMark int,
    NewMark int,
    FineMark int,
    GoodsParameters text,
    Tags varchar(500),
    UnitName varchar(20),
    OrderCount int,
    SortCode int,
    CreateDate timestamp,
    PriceAddId varchar(50)
);
