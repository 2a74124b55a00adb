-- The tables and views that the project's queries name, in their plainest form (a view is a plain table here).
-- Unqualified names, in the schema dbo (the queries write dbo.name or name). Sorted by table name.
-- Text columns are citext (stubs/tsql_functions.sql): they compare without regard to case, as under SQL Server's collation.
SET search_path TO dbo, public;

CREATE TABLE Activity_ProductPromotionDetail (
    ProductPromotionDetailId citext PRIMARY KEY,
    ProductPromotionMainId citext,
    ProductId citext
);

CREATE TABLE Client_CustomerMain (
    CustomerId citext PRIMARY KEY,
    EnCode citext,
    StoreMark int,
    ShopGoldPriceV2SetId citext,
    ShopGoldPriceV2SetMark int
);

CREATE TABLE Client_CustomerRealUser (
    CustomerId citext PRIMARY KEY,
    UserRealName citext,
    UserCode citext,
    UserCodeAPictures citext,
    UserCategoryId int,
    LicenseCheckMark int,
    CompanyLicensePictures citext,
    CompanyNo citext,
    CompanyName citext,
    ExpandA citext,
    ExpandTags citext,
    CreateDate timestamp
);

CREATE TABLE Client_CustomerShippingAddress (
    CustomerShippingAddressId citext PRIMARY KEY,
    CustomerId citext,
    Tags citext,
    AcceptName citext,
    AcceptProvince citext,
    AcceptCity citext,
    AcceptCounty citext,
    AcceptStreet citext,
    AcceptAddress citext,
    AcceptMobile citext,
    DefaultMark int,
    SortCode int,
    CategoryId int,
    AcceptCodeNo citext,
    AcceptRealName citext,
    RealNameMark int,
    CreateDate timestamp
);

CREATE TABLE Product_BuyCategorys (
    BuyCategoryId citext PRIMARY KEY,
    BuyCategoryName citext
);

CREATE TABLE Product_Category (
    CategoryId citext PRIMARY KEY,
    CategoryName citext,
    ParentId citext,
    SortCode int
);

CREATE TABLE Product_ProductMain (
    ProductId citext PRIMARY KEY,
    ProductIntId int,
    GoodsNo citext,
    Title citext,
    ZhaiYao citext,
    Content citext,
    ImgUrl citext,
    VideoUrl citext,
    CategoryId citext,
    CategoryName citext,
    CategoryItemId citext,
    CategoryItemName citext,
    GoldTypeId citext,
    GoldTypeName citext,
    ClassificationId citext,
    ClassificationName citext,
    PriceMechanismId citext,
    PriceMechanismName citext,
    ProductPriceCategory int,
    ScmEnCode citext,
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
    BuyCategoryId citext,
    SellPriceType int,
    ProductFixedPriceMark int,
    GoodsParameters citext,
    Tags citext,
    UnitName citext,
    OrderCount int,
    SortCode int,
    DeleteMark int,
    EnabledMark int,
    CreateDate timestamp,
    Four9ToThree9Mark int,
    BuyCategoryName citext,
    StockQuantity int,
    MinGoldWeight numeric(18,3),
    MaxGoldWeight numeric(18,3)
);

CREATE TABLE Product_ProductStockSize (
    ProductStockSizeId citext PRIMARY KEY,
    ProductId citext,
    CategoryId int,
    ValueDec numeric(18,3),
    ValueStr citext,
    StockName citext
);

CREATE TABLE Product_ProductTop (
    ProductTopId citext PRIMARY KEY,
    ChannelId citext,
    EnCode citext,
    FullName citext,
    ImgUrl citext,
    LinkUrl citext,
    SortCode int,
    EnabledMark int
);

CREATE TABLE Product_ProductTopDetail (
    ProductTopDetailId citext PRIMARY KEY,
    ProductTopId citext,
    ProductId citext
);

CREATE TABLE Product_Stock (
    StockId citext PRIMARY KEY,
    GoodsNo citext,
    StatusMark int,
    SizeInt int,
    SizeStr citext
);

CREATE TABLE Product_Tag (
    TagId citext PRIMARY KEY,
    TagName citext,
    DeleteMark int
);

CREATE TABLE Product_TagAlbums (
    TagAlbumsId citext PRIMARY KEY,
    ProductId citext,
    TagItemId citext
);

CREATE TABLE Product_TagItem (
    TagItemId citext PRIMARY KEY,
    TagId citext,
    TagItemName citext,
    DeleteMark int
);

CREATE TABLE Store_ClientNotice (
    ClientNoticeId citext PRIMARY KEY,
    CustomerId citext,
    Title citext,
    Content citext,
    EnabledMark int,
    CreateDate timestamp
);

CREATE TABLE Store_ClientShopSearch (
    CustomerShopSearchId citext PRIMARY KEY,
    CustomerId citext,
    CategoryId int,
    PriceMechanismId citext,
    GoldTypeId citext,
    ClassificationId citext,
    PriceAddId citext,
    PriceAddMark int,
    GoldWeightMark int,
    MaxGoldWeight numeric(18,3),
    GoldWeightJson citext,
    SortCode int,
    EnabledMark int
);

CREATE TABLE Store_CommonAPPSkin (
    APPSkinId citext PRIMARY KEY,
    CustomerId citext,
    FullName citext,
    ImgUrl citext,
    SysMark int,
    EnabledMark int,
    SortCode int
);

CREATE TABLE Store_CommonAPPSkinDetail (
    APPSkinDetailId citext PRIMARY KEY,
    APPSkinId citext,
    EnCode citext,
    ImgUrl citext,
    EnabledMark int,
    SortCode int
);

CREATE TABLE Store_CommonAPPVersion (
    APPVersionId citext PRIMARY KEY,
    VersionNo citext,
    DownloadUrl citext,
    Content citext,
    EnabledMark int,
    CreateDate timestamp
);

CREATE TABLE Store_CommonConfigDetail (
    ConfigDetailId citext PRIMARY KEY,
    ConfigCode citext,
    ParameterName citext,
    ParameterValue citext,
    SortCode int,
    EnabledMark int
);

CREATE TABLE Store_CustomerApiLog (
    CustomerApiLogId citext PRIMARY KEY,
    CustomerId citext,
    StoreCustomerId citext,
    WechatId citext,
    Category int,
    KeyData citext,
    CreateDate timestamp
);

CREATE TABLE Store_CustomerCollection (
    CustomerCollectionId citext PRIMARY KEY,
    UserId citext,
    ProductId citext
);

CREATE TABLE Store_CustomerGroup (
    GroupId citext PRIMARY KEY,
    GroupName citext,
    EnabledMark int
);

CREATE TABLE Store_CustomerGroupLink (
    GroupLinkId citext PRIMARY KEY,
    GroupId citext,
    CustomerId citext,
    EnabledMark int
);

CREATE TABLE Store_CustomerMachineLink (
    CustomerMachineLinkId citext PRIMARY KEY,
    StoreCustomerId citext,
    MachineId citext,
    EnabledMark int,
    CreateDate timestamp
);

CREATE TABLE Store_CustomerMain (
    StoreCustomerId citext PRIMARY KEY,
    CustomerId citext,
    LoginName citext,
    LoginPassword citext,
    PassKey citext,
    UserName citext,
    Nickname citext,
    Avatar citext
);

CREATE TABLE Store_CustomIgnoreScmConfig (
    CustomIgnoreScmConfigId citext PRIMARY KEY,
    CustomerId citext,
    ScmEncode citext,
    EnabledMark int
);

CREATE TABLE Store_GroupConfig (
    GroupConfigId citext PRIMARY KEY,
    GroupId citext,
    ParamValue citext,
    EnabledMark int
);

CREATE TABLE Store_MachineMain (
    MachineId citext PRIMARY KEY,
    EnCode citext,
    FullName citext,
    DeviceNo citext,
    OnlineMark int,
    EnabledMark int,
    AutoCheckLastDate timestamp,
    ModifyDate timestamp
);

CREATE TABLE Store_ProductTopDetails (
    ProductTopDetailsId citext PRIMARY KEY,
    ProductTopId citext,
    ProductId citext,
    CustomerId citext,
    CreateDate timestamp
);

CREATE TABLE Store_ProductTops (
    ProductTopId citext PRIMARY KEY,
    EnCode citext,
    EnabledMark int
);

CREATE TABLE TalberenZJ_ClientAddPriceFees (
    ClientAddPriceFeeId citext PRIMARY KEY,
    ClientAddPriceGoldId citext,
    FeeCategoryId int,
    FeeCategoryMode int,
    Nickname citext,
    StartValue numeric(18,3),
    EndValue numeric(18,3),
    AddValue numeric(18,3),
    Note citext,
    SortCode int,
    CreateDate timestamp
);

CREATE TABLE TalberenZJ_ClientV2AddPriceGolds (
    ClientAddPriceGoldId citext PRIMARY KEY,
    ClientAddPriceId citext,
    GoldTypeId citext,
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
    GoldWeightJson citext,
    PriceNameMark int,
    CreateDate timestamp,
    ModifyDate timestamp
);

CREATE TABLE TalberenZJ_ClientV2AddPriceMain (
    ClientAddPriceId citext PRIMARY KEY,
    CustomerId citext,
    AddPriceSaveId citext,
    PriceAddId citext,
    PriceAddName citext,
    CreateDate timestamp
);

CREATE TABLE TalberenZJ_ClientV2AddPriceSave (
    AddPriceSaveId citext PRIMARY KEY,
    CustomerId citext,
    SaveName citext,
    ReferenceId citext,
    SystemMark int,
    EnabledMark int,
    CreateDate timestamp
);

CREATE TABLE TalberenZJ_CommonV2GoldTypePriceAdd (
    GoldTypePriceAddId citext PRIMARY KEY,
    PriceAddId citext,
    GoldTypeId citext,
    GoldTypeName citext,
    GoldTypePriceAddName citext,
    GoldTypePriceBase numeric(18,4),
    SortCode int
);

CREATE TABLE TalberenZJ_CommonV2PriceAdd (
    PriceAddId citext PRIMARY KEY,
    CategoryId int,
    PriceAddName citext,
    CoverImage citext,
    GoldTypeIdMark int,
    GoldTypeIds citext,
    Note citext,
    SortCode int
);

CREATE TABLE TalberenZJ_ProductBuyCategorys (
    BuyCategoryId citext PRIMARY KEY,
    BuyCategoryName citext,
    CategoryId int,
    CoverImage citext,
    SortCode int
);

CREATE TABLE view_Search_BaseTags (
    TagItemId citext,
    TagId citext,
    TagItemName citext,
    TagName citext
);

CREATE TABLE view_Search_ProductAlbums (
    ProductId citext,
    TagId citext,
    TagItemId citext
);

CREATE TABLE view_Store_Client_CustomerPlus (
    CustomerId citext,
    PlusMark int,
    PlusValue numeric(18,2),
    PlusEndDate timestamp
);

CREATE TABLE view_Store_CustomerShopPayCategoryId (
    CustomerShopPayCategoryId citext,
    CustomerId citext,
    Category int,
    PayTitle citext,
    PayImgUrl citext,
    AppId citext,
    MchId citext,
    AppKey citext,
    AppSecret citext,
    BankCategory int,
    BankName citext,
    BankNo citext,
    SortCode int,
    EnabledMark int
);

CREATE TABLE view_Store_Product_Category (
    CategoryId citext,
    CategoryName citext,
    ParentId citext,
    SortCode int
);

CREATE TABLE view_Store_Product_Certificate (
    CertificateId citext,
    CertificateCategoryId citext,
    CertificateName citext,
    ImgUrl citext
);

CREATE TABLE view_Store_Product_CertificateAlbums (
    CertificateAlbumsId citext,
    CertificateCategoryId citext,
    CertificatePriceId citext,
    ProductId citext
);

CREATE TABLE view_Store_Product_CertificateCategory (
    CertificateCategoryId citext,
    CategoryName citext,
    GoldMark int,
    EnableMark int,
    DeleteMark int,
    SortCode int
);

CREATE TABLE view_Store_Product_CertificatePrice (
    CertificatePriceId citext,
    CertificateCategoryId citext,
    CertificatePrice numeric(18,2),
    CertificateSonName citext
);

CREATE TABLE view_Store_Product_Classification (
    ClassificationId citext,
    ClassificationName citext,
    SortCode int
);

CREATE TABLE view_Store_Product_GoldType (
    GoldTypeId citext,
    GoldTypeName citext,
    SortCode int
);

CREATE TABLE view_Store_Product_ImageAlbums (
    ImageAlbumsId citext,
    ProductId citext,
    ThumbPath citext,
    OriginalPath citext,
    SortCode int
);

CREATE TABLE view_Store_Product_Stock (
    StockId citext,
    RKReceiptId citext,
    ProductId citext,
    GoodsNo citext,
    StatusMark int,
    ReserveMark int,
    GoldTypeId citext,
    GoldTypeName citext,
    CategoryName citext,
    ScmId citext,
    Barcode citext,
    InnerNumber citext,
    SubtotalsA citext,
    SubtotalsB citext,
    SizeStr citext,
    MainStoneName citext,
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
    StockExpansionId citext,
    StockId citext,
    StockName citext,
    Weight numeric(18,3),
    Quantity int,
    SalePrice numeric(18,2)
);

CREATE TABLE view_Store_Product_Tag (
    TagId citext,
    TagName citext
);

CREATE TABLE view_Store_Product_TagAlbums (
    ProductId citext,
    TagItemId citext
);

CREATE TABLE view_Store_Product_TagItem (
    TagItemId citext,
    TagId citext,
    TagItemName citext
);

CREATE TABLE view_Store_ProductMain (
    ProductId citext,
    ProductIntId int,
    GoodsNo citext,
    Title citext,
    ZhaiYao citext,
    Content citext,
    CoverPicture citext,
    VideoUrl citext,
    BuyCategoryId citext,
    CategoryId citext,
    CategoryName citext,
    CategoryItemId citext,
    CategoryItemName citext,
    GoldTypeId citext,
    GoldTypeName citext,
    ClassificationId citext,
    ClassificationName citext,
    PriceMechanismId citext,
    PriceMechanismName citext,
    ProductPriceCategory int,
    ScmEnCode citext,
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
    GoodsParameters citext,
    Tags citext,
    TagAlbumsStr citext,
    TagsStr citext,
    Four9ToThree9Mark int,
    UnitName citext,
    OrderCount int,
    SortCode int,
    CreateDate timestamp
);

CREATE TABLE view_Store_ProductPromotionDetail (
    ProductPromotionDetailId citext,
    ProductPromotionMainId citext,
    ProductId citext
);

CREATE TABLE view_Store_ProductPromotionMain (
    ProductPromotionMainId citext,
    Title citext,
    ImgUrl citext,
    StartDate timestamp,
    EndDate timestamp,
    SortCode int
);

CREATE TABLE view_Store_ProductPromotionMain_Activity (
    ProductPromotionMainId citext,
    Title citext,
    ImgUrl citext,
    StartDate timestamp,
    EndDate timestamp
);

CREATE TABLE view_Store_Search_ProductMain (
    ProductId citext,
    ProductIntId int,
    GoodsNo citext,
    Title citext,
    ZhaiYao citext,
    Content citext,
    CoverPicture citext,
    VideoUrl citext,
    CategoryId citext,
    CategoryName citext,
    CategoryItemId citext,
    CategoryItemName citext,
    GoldTypeId citext,
    GoldTypeName citext,
    ClassificationId citext,
    ClassificationName citext,
    PriceMechanismId citext,
    PriceMechanismName citext,
    ProductPriceCategory int,
    ScmEnCode citext,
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
    GoodsParameters citext,
    Tags citext,
    UnitName citext,
    OrderCount int,
    SortCode int,
    CreateDate timestamp,
    PriceAddId citext,
    BuyCategoryId citext
);
