using System;
using System.Collections.Generic;
using System.Linq;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.WisdomStoreWcfService;
using Xunit;

// DataCenter (version 1), jobs 2 to 10, through new DataCenter() against rows that the tests insert (ids V1-...).
public class DataCenterTests : IDisposable
{
    readonly IRepository db = new RepositoryFactory().BaseRepository("WSDataLink");

    static readonly string[] Tables = { "Activity_ProductPromotionDetail ProductId", "Client_CustomerMain CustomerId",
        "Client_CustomerRealUser CustomerId", "Client_CustomerShippingAddress CustomerShippingAddressId", "Product_ProductMain ProductId",
        "Product_ProductStockSize ProductStockSizeId", "Product_ProductTop ProductTopId", "Product_Tag TagId", "Product_TagAlbums TagAlbumsId",
        "Product_TagItem TagItemId", "Store_ClientShopSearch CustomerShopSearchId", "Store_CommonConfigDetail ConfigDetailId",
        "Store_CustomerApiLog CustomerApiLogId", "Store_CustomerCollection CustomerCollectionId", "Store_CustomerGroup GroupId",
        "Store_CustomerGroupLink GroupLinkId", "Store_CustomIgnoreScmConfig CustomIgnoreScmConfigId", "Store_GroupConfig GroupConfigId",
        "Store_ProductTopDetails ProductTopDetailsId", "Store_ProductTops ProductTopId", "view_Search_BaseTags TagItemId",
        "view_Search_ProductAlbums ProductId", "view_Store_Client_CustomerPlus CustomerId", "view_Store_CustomerShopPayCategoryId CustomerShopPayCategoryId",
        "view_Store_Product_Category CategoryId", "view_Store_Product_Certificate CertificateId", "view_Store_Product_CertificateAlbums CertificateAlbumsId",
        "view_Store_Product_CertificateCategory CertificateCategoryId", "view_Store_Product_CertificatePrice CertificatePriceId",
        "view_Store_Product_Classification ClassificationId", "view_Store_Product_GoldType GoldTypeId", "view_Store_Product_ImageAlbums ImageAlbumsId",
        "view_Store_Product_Stock StockId", "view_store_Product_StockExpansion StockExpansionId", "view_Store_Product_Tag TagId",
        "view_Store_Product_TagAlbums ProductId", "view_Store_Product_TagItem TagItemId", "view_Store_ProductMain ProductId",
        "view_Store_ProductPromotionDetail ProductPromotionDetailId", "view_Store_ProductPromotionMain ProductPromotionMainId",
        "view_Store_ProductPromotionMain_Activity ProductPromotionMainId", "view_Store_Search_ProductMain ProductId" };

    public DataCenterTests()
    {
        Dispose();
        // shop settings: two of customer V1-C1 (one by a maximum weight, one by a weight list), a disabled one, a common one
        Sql(@"INSERT INTO Store_ClientShopSearch (CustomerShopSearchId, CustomerId, CategoryId, PriceMechanismId, GoldTypeId, ClassificationId, PriceAddId, PriceAddMark, GoldWeightMark, MaxGoldWeight, GoldWeightJson, SortCode, EnabledMark) VALUES
            ('V1-S1', 'V1-C1', 3, 'V1-PM1', 'V1-GT1', NULL, 'V1-PA1', 1, 1, '8.5', NULL, 1, 1),
            ('V1-S2', 'V1-C1', 3, 'V1-PM2', NULL, 'V1-CL2', 'V1-PA2', 1, 1, NULL, '[{""StartGold"":1,""EndGold"":2},{""StartGold"":5,""EndGold"":9}]', 2, 1),
            ('V1-S3', 'V1-C1', 3, 'V1-PM3', NULL, NULL, 'V1-PA3', 1, 0, NULL, NULL, 3, 0),
            ('V1-S4', NULL, 3, 'V1-PM4', NULL, NULL, NULL, 1, 0, NULL, NULL, 1, 1)");
    }

    public void Dispose()
    {
        foreach (var t in Tables)
            db.ExecuteBySql("DELETE FROM " + t.Replace(" ", " WHERE ") + " LIKE 'V1-%'");
        db.ExecuteBySql("DELETE FROM view_Store_Product_Category WHERE CategoryId='ba76a294-aac6-4355-89cb-59975b480dde'");
    }

    void Sql(string sql) => db.ExecuteBySql(sql.Replace("\"\"", "\""));

    /// <summary>Drops the cached values of these keys (a cached null reads as a miss), so that a test reads the rows.</summary>
    static void Forget(params string[] keys)
    {
        foreach (var key in keys)
        {
            CacheFactory.StackCaChe().WriteCache<object>(null, key, DateTime.Now.AddMinutes(1));
            CacheFactory.WebCache().WriteCache<object>(null, key, DateTime.Now.AddMinutes(1));
        }
    }

    // job 8: shop settings
    [Fact]
    public void GetShopSearchSetting_GivesTheCustomersEnabledSettingsWithTheirWeightLists_ElseTheCommonOnes()
    {
        Forget("ToolWcfService_ZJDataInfo_GetCommShopSearchSetting_");
        var center = new DataCenter();
        var own = center.GetShopSearchSetting("{\"CustomerId\":\"V1-C1\"}");
        Assert.Equal(new[] { "V1-PM1", "V1-PM2" }, own.Select(s => s.PriceMechanismId));
        // a maximum weight gives the list 0 to that weight; a JSON list is read as it stands
        Assert.Equal(new[] { (0m, 8.5m) }, own[0].GoldWeightList.Select(w => (w.StartGold, w.EndGold)));
        Assert.Equal(new[] { (1m, 2m), (5m, 9m) }, own[1].GoldWeightList.Select(w => (w.StartGold, w.EndGold)));
        // a customer without settings gets the common ones, and that answer is not cached for the customer
        Assert.Contains("V1-PM4", center.GetShopSearchSetting("{\"CustomerId\":\"V1-C2\"}").Select(s => s.PriceMechanismId));
        Sql("INSERT INTO Store_ClientShopSearch (CustomerShopSearchId, CustomerId, CategoryId, PriceMechanismId, EnabledMark) VALUES ('V1-S5', 'V1-C2', 3, 'V1-PM5', 1)");
        Assert.Equal(new[] { "V1-PM5" }, center.GetShopSearchSetting("{\"CustomerId\":\"V1-C2\"}").Select(s => s.PriceMechanismId));
        Assert.Empty(center.GetShopSearchSetting(""));
    }

    [Fact]
    public void ShopPayCategories_RecommendedCategories_PriceAddRelations_AndIgnoredSuppliers()
    {
        Sql(@"INSERT INTO view_Store_CustomerShopPayCategoryId (CustomerShopPayCategoryId, CustomerId, Category, PayTitle, PayImgUrl, SortCode, EnabledMark) VALUES
            ('V1-PAY1', 'V1-C1', 1, '微信', 'https://assets.oss.example/pay.png', 1, 1), ('V1-PAY2', 'V1-C9', 2, '银行', NULL, 1, 1);
            INSERT INTO Product_ProductTop (ProductTopId, ChannelId, FullName, SortCode, EnabledMark) VALUES
            ('V1-T1', 'V1-CH', '戒指', 2, 1), ('V1-T2', 'V1-CH', '手镯', 1, 1), ('V1-T3', 'V1-CH', '停用', 0, 0);
            INSERT INTO Store_CustomIgnoreScmConfig VALUES ('V1-I1', 'V1-C1', 'V1SCM', 1), ('V1-I2', 'V1-C1', 'V1OFF', 0)");
        var center = new DataCenter();
        var pay = center.GetCustomerShopPayCategoryList("V1-C1").Single();
        Assert.Equal(("V1-PAY1", "微信", "https://img.shop.example/pay.png"), (pay.CustomerShopPayCategoryId, pay.PayTitle, pay.PayImgUrl));
        Assert.Equal("银行", center.GetCustomerShopPayCategory("V1-PAY2").PayTitle);
        Assert.Equal(new[] { "手镯", "戒指" }, center.IndexRecommendCategory("V1-CH").Select(c => c.FullName));
        // the customer's price additions: the enabled settings that carry one
        Assert.Equal(new[] { ("V1-PA1", "V1-PM1", "V1-GT1", (string)null), ("V1-PA2", "V1-PM2", null, "V1-CL2") },
            center.GetPriceAddRelationList("V1-C1").OrderBy(r => r.PriceAddId).Select(r => (r.PriceAddId, r.PriceMechanismId, r.GoldTypeId, r.ClassificationId)));
        Assert.Equal(new[] { "V1SCM" }, center.GetIgnoreScmConfig("V1-C1").Select(c => c.ScmEncode));
        Assert.Null(center.GetIgnoreScmConfig(""));
    }

    [Fact]
    public void GetGroupConfigUser_IsTrueOnlyThroughAnEnabledGroupWhoseSettingCarriesThePriceAddition()
    {
        Sql(@"INSERT INTO Store_CustomerGroup VALUES ('V1-G1', '特殊库存', 1), ('V1-G2', '停用', 0);
            INSERT INTO Store_CustomerGroupLink VALUES ('V1-L1', 'V1-G1', 'V1-C1', 1), ('V1-L2', 'V1-G2', 'V1-C2', 1);
            INSERT INTO Store_GroupConfig VALUES ('V1-GC1', 'V1-G1', 'V1-S1', 1), ('V1-GC2', 'V1-G2', 'V1-S1', 1)");
        var center = new DataCenter();
        Assert.True(center.GetGroupConfigUser("V1-C1", "V1-PA1"));
        Assert.False(center.GetGroupConfigUser("V1-C1", "V1-PA2"));
        Assert.False(center.GetGroupConfigUser("V1-C2", "V1-PA1"));
    }

    [Fact]
    public void GetCommonConfigDetail_GivesTheEnabledParametersOfACode_AndNullForNoCode()
    {
        Sql(@"INSERT INTO Store_CommonConfigDetail VALUES ('V1-CF1', 'V1Code', '二', 'b', 2, 1), ('V1-CF2', 'V1Code', '一', 'a', 1, 1),
            ('V1-CF3', 'V1Code', '停用', 'c', 3, 0), ('V1-CF4', 'V1Other', '别的', 'd', 1, 1)");
        var center = new DataCenter();
        Assert.Equal(new[] { ("a", "一"), ("b", "二") }, center.GetCommonConfigDetail("V1Code").Select(c => (c.ParameterValue, c.ParameterName)));
        Assert.Null(center.GetCommonConfigDetail(""));
    }
    // job 4: catalogue dictionaries (the cached ones read anew)
    [Fact]
    public void CatalogueDictionaries_ReadTheViews_SortedAndWithTheV2SortCodes()
    {
        Sql(@"INSERT INTO view_Store_Product_Category VALUES ('V1-K1', '戒指', NULL, 2), ('V1-K2', '项链', NULL, 1), ('ba76a294-aac6-4355-89cb-59975b480dde', '配套', NULL, 3);
            INSERT INTO view_Store_Product_GoldType VALUES ('V1-GT1', '足金', 2), ('V1-GT2', 'AU750', 1);
            INSERT INTO view_Store_Product_Classification VALUES ('V1-CL1', '古法', 1);
            INSERT INTO view_Store_Product_Tag VALUES ('V1-TG1', '风格');
            INSERT INTO view_Store_Product_TagItem VALUES ('V1-TI1', 'V1-TG1', '简约'), ('V1-TI2', 'V1-TG1', '复古');
            INSERT INTO view_Search_BaseTags VALUES ('V1-TI1', 'V1-TG1', '简约', '风格');
            INSERT INTO view_Search_ProductAlbums VALUES ('V1-P1', 'V1-TG1', 'V1-TI1')");
        Forget("ToolWcfService_ZJDataInfo_GetCategoryModelList", "ToolWcfService_ZJDataInfo_GetV2CategoryModelList", "ToolWcfService_ZJDataInfo_SearchBaseTags",
            "ToolWcfService_ZJDataInfo_SearchBaseGoldType", "ToolWcfService_ZJDataInfo_SearchBaseClassification", "ToolWcfService_ZJDataInfo_SearchProductAlbums",
            "ToolWcfService_ZJDataInfo_GetGlobalTags_", "ToolWcfService_ZJDataInfo_GetGlobalTagItems_");
        var center = new DataCenter();
        Assert.Equal(new[] { "V1-K2", "V1-K1" }, center.GetCategoryModels().Select(c => c.CategoryId).Where(id => id.StartsWith("V1-")));
        Assert.Equal(new[] { "V1-K2", "V1-K1" }, center.GetCategoryModelList().Select(c => c.CategoryId).Where(id => id.StartsWith("V1-")));
        // the V2 list gives some categories a sort code of their own
        Assert.Equal(131, center.GetV2CategoryModelList().Single(c => c.CategoryId == "ba76a294-aac6-4355-89cb-59975b480dde").SortCode);
        Assert.Equal(new[] { "AU750", "足金" }, center.GetGoldTypes().Where(g => g.GoldTypeId.StartsWith("V1-")).Select(g => g.GoldTypeName));
        Assert.Contains("古法", center.GetClassificationModels().Select(c => c.ClassificationName));
        Assert.Contains("古法", center.GetClassificationModelList().Select(c => c.ClassificationName));
        Assert.Contains("简约", center.GetSearchBaseTags().Select(t => t.TagItemName));
        Assert.Contains(("V1-P1", "V1-TI1"), center.GetSearchProductAlbums().Select(a => (a.ProductId, a.TagItemId)));
        Assert.Contains("风格", center.GetGlobalTagList(null).Select(t => t.TagName));
        Assert.Equal(new[] { "复古" }, center.GetGlobalTagItemList(new ProductSearch { TagItemId = new List<string> { "V1-TI2" } }).Select(t => t.TagItemName));
        Assert.Equal(new[] { "简约" }, center.GetTagItemList(new List<string> { "V1-TI1" }).Select(t => t.TagItemName));
    }

    // job 3 (images) and job 9: certificates
    [Fact]
    public void ProductImages_AndCertificates()
    {
        Sql(@"INSERT INTO view_Store_Product_ImageAlbums VALUES ('V1-IM1', 'V1-P1', 't2', 'o2', 2), ('V1-IM2', 'V1-P1', 't1', 'o1', 1), ('V1-IM3', 'V1-P2', 't3', 'o3', 1);
            INSERT INTO view_Store_Product_CertificateCategory VALUES ('V1-CC1', '国检', 1, 1, 0, 1), ('V1-CC2', '停用', 0, 0, 0, 2);
            INSERT INTO view_Store_Product_Certificate VALUES ('V1-CE1', 'V1-CC1', '国检证书', 'c.png');
            INSERT INTO view_Store_Product_CertificatePrice VALUES ('V1-CP1', 'V1-CC1', 15, '小证'), ('V1-CP2', 'V1-CC2', 9, '停用证');
            INSERT INTO view_Store_Product_CertificateAlbums VALUES ('V1-CA1', 'V1-CC1', 'V1-CP1', 'V1-P1'), ('V1-CA2', 'V1-CC1', 'V1-CP1', 'V1-P2'),
                ('V1-CA3', 'V1-CC2', 'V1-CP2', 'V1-P1')");
        Forget("ToolWcfService_ZJDataInfo_GetCertificateCategoryList_");
        var center = new DataCenter();
        Assert.Equal(new[] { "t1", "t2" }, center.GetProductImgList("V1-P1").Select(i => i.ThumbPath));
        Assert.Equal("国检", center.GetCertificateCategoryList("V1-CC1").Single().CategoryName);
        Assert.Equal("国检证书", center.GetCertificateEntity("V1-CE1").CertificateName);
        // the albums of an enabled category, for the products asked, with the price and the category's gold mark
        var albums = center.GetCertificateAlbumsOrderList(new List<string> { "V1-P1" }, "V1-CC1").ToList();
        Assert.Equal(new[] { ("V1-CA1", 15m, "小证", 1) }, albums.Select(a => (a.CertificateAlbumsId, a.CertificatePrice.Value, a.CertificateSonName, a.GoldMark.Value)));
        Assert.Equal(2, center.GetCertificateAlbumsOrderList(new List<string>(), "V1-CC1").Count());
        Assert.Empty(center.GetCertificateAlbumsOrderList(new List<string>(), "V1-CC2"));
    }

    // job 5: stock
    [Fact]
    public void Stock_ListsTheFreeStockOfAGoodsNo_ByWeight_AndItsWeightsSizesAndInlays()
    {
        Sql(@"INSERT INTO view_Store_Product_Stock (StockId, GoodsNo, StatusMark, ReserveMark, Barcode, SubtotalsA, SizeStr, GoldWeight) VALUES
            ('V1-ST1', 'V1G1', 1, NULL, 'V1B2', '3.2', '12', 3.2), ('V1-ST2', 'V1G1', 1, 0, 'V1B1', '2.1', '12', 2.1),
            ('V1-ST3', 'V1G1', 0, 0, 'V1B3', '9.9', '13', 9.9), ('V1-ST4', 'V1G1', 1, 1, 'V1B4', '2.5', '12', 2.5),
            ('V1-ST5', 'V1G1', 1, 0, 'V1B5', '', '14', 2.6);
            INSERT INTO view_store_Product_StockExpansion VALUES ('V1-SE1', 'V1-ST1', '主石', 0.3, 1, 800), ('V1-SE2', 'V1-ST1', '副石', 0.1, 6, 200)");
        Forget("ToolWcfService_ZJDataInfo_ProductStockGoldWeight");
        var center = new DataCenter();
        // sold (StatusMark 0) and reserved stock is left out; the size is matched without its unit
        Assert.Equal(new[] { "V1-ST2", "V1-ST1" }, center.GetProductStockList(new ReqProductStockList { GoodsNo = "V1G1", SizeStr = "12#" }).Select(s => s.StockId));
        Assert.Equal(new[] { "V1-ST5" }, center.GetProductStockList(new ReqProductStockList { GoodsNo = "V1G1", Barcodes = new List<string> { "V1B5", "V1B3" } }).Select(s => s.StockId));
        Assert.Equal("V1-ST3", center.SearchProductStockList(new ReqProductStockList { Barcodes = new List<string> { "V1B3" } }).Single().StockId);
        Assert.Equal(new[] { "2.1", "2.5", "3.2" }, center.PlusProductStockGoldWeightStrs(new ReqProductStockCondition { GoodsNo = "V1G1" }).OrderBy(w => w));
        Assert.Equal(new[] { "12", "14" }, center.PlusProductStockSizeStrs(new ReqProductStockCondition { GoodsNo = "V1G1" }).OrderBy(s => s));
        // weights rounded up: size 12 has 3 weights in 3g and 4g, size 14 one
        var weights = center.GetProductStockGoldWeights(new ReqProductStockCondition { GoodsNo = "V1G1" }).OrderBy(w => w.SizeStr).ThenBy(w => w.CeilingWeight);
        Assert.Equal(new[] { ("12", 3m, 2), ("12", 4m, 1), ("14", 3m, 1) }, weights.Select(w => (w.SizeStr, w.CeilingWeight.Value, w.WeightQty.Value)));
        Assert.Equal(new[] { (3m, 3), (4m, 1) }, center.GetProductStockGoldWeightList(null).Where(w => w.GoodsNo == "V1G1").OrderBy(w => w.CeilingWeight)
            .Select(w => (w.CeilingWeight.Value, w.WeightQty.Value)));
        Assert.Equal(new[] { "V1-SE1", "V1-SE2" }, center.GetStockExpansionList(new List<string> { "V1-ST1" }).Select(e => e.StockExpansionId));
        Assert.Null(center.GetStockExpansionList(null));
    }

    // job 7: customer data
    [Fact]
    public void CustomerData_Account_Collections_Plus_AndShippingAddresses()
    {
        Sql(@"INSERT INTO Client_CustomerMain (CustomerId, EnCode, StoreMark) VALUES ('V1-C1', 'V1E1', 1), ('V1-C2', 'V1E2', 1);
            INSERT INTO Store_CustomerCollection VALUES ('V1-CO1', 'V1-C1', 'V1-P1'), ('V1-CO2', 'V1-C2', 'V1-P2');
            INSERT INTO view_Store_Client_CustomerPlus VALUES ('V1-C1', 1, 300, NULL), ('V1-C2', 0, 0, NULL);
            INSERT INTO Client_CustomerShippingAddress (CustomerShippingAddressId, CustomerId, AcceptName, AcceptMobile, DefaultMark, CategoryId, CreateDate) VALUES
            ('V1-A1', 'V1-C1', '张三', '13900000001', 1, 1, '2024-01-01'), ('V1-A2', 'V1-C1', '李四', '13800000002', 0, 1, '2024-02-01'),
            ('V1-A3', 'V1-C1', '王五', '13700000003', 0, 1, '2024-03-01'), ('V1-A4', 'V1-C1', '退货', '13600000004', 0, 2, '2024-04-01')");
        var center = new DataCenter();
        Assert.Equal("V1E1", center.GetAccountInfo("V1-C1").EnCode);
        Assert.Equal("V1-C2", center.GetAccountInfo(null, "V1E2").CustomerId);
        Assert.Equal(new[] { "V1-P1" }, center.GetCustomerCollections("V1-C1").Select(c => c.ProductId));
        Assert.Equal(300m, center.GetAccountPLUSInfoForUserId("V1-C1").PlusValue);
        Assert.Equal(new[] { "V1-C1", "V1-C2" }, center.GetAccountPLUSInfoForUserIds(new List<string> { "V1-C1", "V1-C2", "V1-C9" }).Select(p => p.CustomerId).OrderBy(c => c));
        // the default address first, then the newest; category 1 unless asked; a search on names, mobiles and places
        Assert.Equal(new[] { "V1-A1", "V1-A3", "V1-A2" }, center.GetCusShippingAddressList("V1-C1", 0).Select(a => a.CustomerShippingAddressId));
        Assert.Equal(new[] { "V1-A1" }, center.GetCusShippingAddressList("V1-C1", 1).Select(a => a.CustomerShippingAddressId));
        Assert.Equal(new[] { "V1-A4" }, center.GetCusShippingAddressList("V1-C1", 0, 2).Select(a => a.CustomerShippingAddressId));
        Assert.Equal(new[] { "V1-A2" }, center.GetCusShippingAddressList("V1-C1", 0, 1, "138").Select(a => a.CustomerShippingAddressId));
    }

    [Fact]
    public void RealUsers_StoreMarkListsTheUnmatchedNames_AndSaveRalUserModelUpdatesTheRow()
    {
        Sql(@"INSERT INTO Client_CustomerMain (CustomerId, StoreMark) VALUES ('V1-C1', 1), ('V1-C2', 1), ('V1-C3', 0);
            INSERT INTO Client_CustomerRealUser (CustomerId, UserRealName, ExpandA, UserCategoryId, LicenseCheckMark, CompanyLicensePictures, CompanyNo, CompanyName, ExpandTags, CreateDate) VALUES
            ('V1-C1', '张三', '张三', 1, 2, 'l.png', NULL, '金店', NULL, '2024-01-01'), ('V1-C2', '李四', '李', 1, 2, 'l.png', NULL, '银店', '自动识别0606', '2024-01-02'),
            ('V1-C3', '王五', '王', 0, 0, NULL, NULL, NULL, NULL, '2024-01-03')");
        var center = new DataCenter();
        const string mine = "\"CustomerIds\":\"V1-C1,V1-C2,V1-C3\"";
        // a store's real name that differs from the recognised one (V1-C3 is not a store)
        Assert.Equal(new[] { "V1-C2" }, center.GetRalUserList("{\"StoreMark\":\"1\"," + mine + "}").Select(u => u.CustomerId));
        // companies with a licence picture but no company number, not those recognised automatically
        Assert.Equal(new[] { "V1-C1" }, center.GetRalUserList("{\"CompanyCardFlag\":\"1\"," + mine + "}").Select(u => u.CustomerId));
        center.SaveRalUserModel(new CustomerRealUserModel { CustomerId = "V1-C1", ExpandA = "张三丰" });
        Assert.Equal(new[] { "V1-C1", "V1-C2" }, center.GetRalUserList("{\"StoreMark\":\"1\"," + mine + "}").Select(u => u.CustomerId));
        Assert.Equal(("张三", "张三丰", "金店"), center.GetRalUserList("{" + mine + "}").Where(u => u.CustomerId == "V1-C1").Select(u => (u.UserRealName, u.ExpandA, u.CompanyName)).Single());
    }

    // job 10: promotions
    [Fact]
    public void Promotions_MainsActivitiesAndDetails()
    {
        Sql(@"INSERT INTO view_Store_ProductPromotionMain (ProductPromotionMainId, Title) VALUES ('V1-PR1', '周年庆'), ('V1-PR2', '双十一');
            INSERT INTO view_Store_ProductPromotionMain_Activity (ProductPromotionMainId, Title) VALUES ('V1-PR3', '开业');
            INSERT INTO view_Store_ProductPromotionDetail VALUES ('V1-PD1', 'V1-PR1', 'V1-P1'), ('V1-PD2', 'V1-PR2', 'V1-P2')");
        var center = new DataCenter();
        Assert.Equal(new[] { "V1-PR2" }, center.GetProductPromotionMain(new ReqProductPromotionModel { SearchString = "双十一" }).Select(p => p.ProductPromotionMainId));
        Assert.Equal("周年庆", center.GetProductPromotionMain(new ReqProductPromotionModel { ProductPromotionMainId = "V1-PR1" }).Single().Title);
        Assert.Equal("开业", center.GetProductPromotionMainActivity(new ReqProductPromotionModel { ProductPromotionMainId = "V1-PR3" }).Single().Title);
        Assert.Equal(new[] { "V1-P1" }, center.GetProductPromotionDetail(new ReqProductPromotionModel { ProductPromotionMainId = "V1-PR1" }).Select(d => d.ProductId));
    }
}
