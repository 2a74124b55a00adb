/*
 * Checks DataCenter's queries against a live database reached through the "WSDataLink" repository,
 * by inserting rows whose keys start with "V1-" and asserting what each DataCenter call returns
 * for them. xUnit builds a fresh instance for each test, so the constructor first runs Dispose to
 * clear leftovers and then seeds the shop-search settings and ignored suppliers that most tests
 * share; xUnit runs Dispose again after the test. Products and Gold9999 add the product catalogue
 * when a test needs it. Forget must follow every insert whose rows DataCenter caches, or the call
 * would return an answer cached before those rows existed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.WisdomStoreWcfService;
using Xunit;

// DataCenter (version 1), through new DataCenter() against rows that the tests insert (ids V1-...).
public class DataCenterTests : IDisposable
{
    /// <summary>
    /// The single repository behind every helper here. The seeded rows and DataCenter's reads are
    /// expected to reach the same database through it.
    /// </summary>
    readonly IRepository db = new RepositoryFactory().BaseRepository("WSDataLink");

    /// <summary>
    /// Each entry is a table or view name and its key column, separated by one space. Dispose turns
    /// that space into " WHERE ", so "Product_Tag TagId" becomes "DELETE FROM Product_Tag WHERE
    /// TagId LIKE 'V1-%'". A table that gets seeded rows must be listed here, or its rows survive
    /// into the next test, and no name may hold a second space.
    /// </summary>
    static readonly string[] Tables = { "Activity_ProductPromotionDetail ProductId", "Client_CustomerMain CustomerId",
        "Client_CustomerRealUser CustomerId", "Client_CustomerShippingAddress CustomerShippingAddressId", "Product_Category CategoryId", "Product_ProductMain ProductId",
        "Product_ProductStockSize ProductStockSizeId", "Product_ProductTop ProductTopId", "Product_ProductTopDetail ProductTopDetailId", "Product_Stock StockId", "Product_Tag TagId", "Product_TagAlbums TagAlbumsId",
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
        // Clearing first means a run that stopped before its Dispose leaves no rows whose keys
        // would clash with these inserts. Of the two ignored suppliers seeded below, only V1SCM
        // has 1 in its last column, and the ignored-supplier assertions rely on V1OFF being left
        // out.
        Dispose();
        // shop settings: two of customer V1-C1 (one by a maximum weight, one by a weight list), a disabled one, a common one
        Sql(@"INSERT INTO Store_ClientShopSearch (CustomerShopSearchId, CustomerId, CategoryId, PriceMechanismId, GoldTypeId, ClassificationId, PriceAddId, PriceAddMark, GoldWeightMark, MaxGoldWeight, GoldWeightJson, SortCode, EnabledMark) VALUES
            ('V1-S1', 'V1-C1', 3, 'V1-PM1', 'V1-GT1', NULL, 'V1-PA1', 1, 1, '8.5', NULL, 1, 1),
            ('V1-S2', 'V1-C1', 3, 'V1-PM2', NULL, 'V1-CL2', 'V1-PA2', 1, 1, NULL, '[{""StartGold"":1,""EndGold"":2},{""StartGold"":5,""EndGold"":9}]', 2, 1),
            ('V1-S3', 'V1-C1', 3, 'V1-PM3', NULL, NULL, 'V1-PA3', 1, 0, NULL, NULL, 3, 0),
            ('V1-S4', NULL, 3, 'V1-PM4', NULL, NULL, NULL, 1, 0, NULL, NULL, 1, 1), ('V1-S6', NULL, 1, 'V1-PM2', NULL, NULL, 'V1-PA6', 1, 0, NULL, NULL, 2, 1);
            INSERT INTO Store_CustomIgnoreScmConfig VALUES ('V1-I1', 'V1-C1', 'V1SCM', 1), ('V1-I2', 'V1-C1', 'V1OFF', 0)");
    }

    /// <summary>
    /// Products: V1-C1 sees P1 and P3 through its settings; P2 (weight inside 0-8.5g), P4 (ignored supplier), P5 (no free
    /// stock), P6 (disabled setting) and P7 (a main stone) are left out. P8 (配套) and P9 (V1-PM4) are seen through the common setting.
    /// The views get the rows in stock, as the real views do.
    /// </summary>
    void Products()
    {
        // The view inserts copy from Product_ProductMain, so the base rows must go in first. The
        // view takes StockNums - LockStockNums as StockQuantity and SaleFeePrice +
        // SaleOtherFeePrice as SaleFeeSort; for V1-P1 that is 5 - 1 = 4 pieces and 10 + 5 = 15.
        // The filter LockStockNums < StockNums drops V1-P5 (1 and 1), and
        // view_Store_Search_ProductMain, filled from the view, inherits that. Rows keyed by GUIDs
        // escape the V1- match, and Dispose deletes two of them by name.
        Sql($@"INSERT INTO Product_ProductMain (ProductId, GoodsNo, Title, ImgUrl, PriceMechanismId, GoldTypeId, GoldTypeName, CategoryId, CategoryName, CategoryItemId, CategoryItemName,
                ClassificationId, ClassificationName, ScmEnCode, MinWeight, MaxWeight, StockNums, LockStockNums, FineMark, TopMark, NewMark, MainStoneMark, SpecialMark,
                SalePrice, SaleFeePrice, SaleOtherFeePrice, SortCode, OrderCount, DeleteMark, EnabledMark, AccessoriesMark, CreateDate) VALUES
            ('V1-P1', 'V1G1', '戒指', 'p1.jpg', 'V1-PM1', 'V1-GT1', '足金', 'V1-K1', '戒指', 'V1-KI1', '素圈', 'V1-CL1', '古法', 'ZYC', 9, 10, 5, 1, 1, 0, 1, 0, 0, 100, 10, 5, 1, 8, 0, 1, 0, now()),
            ('V1-P2', 'V1G2', '戒指', 'p2.jpg', 'V1-PM1', 'V1-GT1', '足金', 'V1-K1', '戒指', 'V1-KI1', '素圈', 'V1-CL1', '古法', 'ZYC', 3, 4, 2, 0, 0, 0, 0, 0, 0, 60, 10, 5, 2, 0, 0, 1, 0, now()),
            ('V1-P3', 'V1G3', '项链', 'p3.jpg', 'V1-PM2', 'V1-GT2', 'AU750', 'V1-K2', '项链', 'V1-KI2', '锁骨链', 'V1-CL2', '时尚', 'V1S2', 3, 4, 3, 1, 0, 1, 0, 0, 1, 50, 20, 7, 3, 9, 0, 1, 0, '2020-01-01'),
            ('V1-P4', 'V1G4', '项链', 'p4.jpg', 'V1-PM2', 'V1-GT2', 'AU750', 'V1-K2', '项链', 'V1-KI2', '锁骨链', 'V1-CL2', '时尚', 'V1SCM', 3, 4, 1, 0, 0, 0, 0, 0, 0, 40, 30, 0, 4, 0, 0, 1, 0, now()),
            ('V1-P5', 'V1G5', '戒指', 'p5.jpg', 'V1-PM1', 'V1-GT1', '足金', 'V1-K1', '戒指', 'V1-KI1', '素圈', 'V1-CL1', '古法', 'ZYC', 9, 10, 1, 1, 0, 0, 0, 0, 0, 90, 10, 5, 5, 0, 0, 1, 0, now()),
            ('V1-P6', 'V1G6', '手镯', 'p6.jpg', 'V1-PM3', 'V1-GT1', '足金', 'V1-K1', '戒指', 'V1-KI1', '素圈', 'V1-CL1', '古法', 'ZYC', 9, 10, 1, 0, 0, 0, 0, 0, 0, 90, 10, 5, 6, 0, 0, 1, 0, now()),
            ('V1-P7', 'V1G7', '钻戒', 'p7.jpg', 'V1-PM1', 'V1-GT1', '足金', 'V1-K3', '钻戒', 'V1-KI3', '单钻', 'V1-CL1', '古法', 'ZYC', 9, 10, 2, 0, 0, 0, 0, 1, 0, 900, 10, 5, 7, 0, 0, 1, 0, now()),
            ('V1-P8', 'V1G8', '金条', 'p8.jpg', 'V1-PM4', '75a338f5-0cce-4815-bc13-137efe216164', '足金', 'ba76a294-aac6-4355-89cb-59975b480dde', '配套', '3468aee7-05a6-4891-9981-3b368860edc7', '首创', NULL, NULL, 'V1S4', 1, 2, 3, 0, 0, 0, 0, 0, 0, 10, 1, 1, 8, 0, 0, 1, 0, now()),
            ('V1-P9', 'V1G9', '金条', 'p9.jpg', 'V1-PM4', '75a338f5-0cce-4815-bc13-137efe216164', '足金', 'V1-K1', '戒指', '3468aee7-05a6-4891-9981-3b368860edc7', '首创', NULL, NULL, 'V1S4', 1, 2, 1, 0, 0, 0, 0, 0, 0, 10, 1, 1, 9, 0, 0, 1, 0, now());
            INSERT INTO view_Store_ProductMain (ProductId, GoodsNo, Title, CoverPicture, PriceMechanismId, GoldTypeId, GoldTypeName, CategoryId, CategoryName, CategoryItemId, CategoryItemName,
                ClassificationId, ClassificationName, ScmEnCode, MinGoldWeight, MaxGoldWeight, StockQuantity, FineMark, TopMark, NewMark, MainStoneMark, SpecialMark,
                SellPrice, SaleFeePrice, SaleOtherFeePrice, SaleFeeSort, SortCode, OrderCount, CreateDate)
            SELECT ProductId, GoodsNo, Title, ImgUrl, PriceMechanismId, GoldTypeId, GoldTypeName, CategoryId, CategoryName, CategoryItemId, CategoryItemName,
                ClassificationId, ClassificationName, ScmEnCode, MinWeight, MaxWeight, StockNums - LockStockNums, FineMark, TopMark, NewMark, MainStoneMark, SpecialMark,
                SalePrice, SaleFeePrice, SaleOtherFeePrice, SaleFeePrice + SaleOtherFeePrice, SortCode, OrderCount, CreateDate
            FROM Product_ProductMain WHERE ProductId LIKE 'V1-%' AND LockStockNums < StockNums;
            INSERT INTO view_Store_Search_ProductMain SELECT ProductId, ProductIntId, GoodsNo, Title, ZhaiYao, Content, CoverPicture, VideoUrl, CategoryId, CategoryName,
                CategoryItemId, CategoryItemName, GoldTypeId, GoldTypeName, ClassificationId, ClassificationName, PriceMechanismId, PriceMechanismName, ProductPriceCategory,
                ScmEnCode, StockQuantity, MinGoldWeight, MaxGoldWeight FROM view_Store_ProductMain WHERE ProductId LIKE 'V1-%';
            INSERT INTO Product_Category VALUES ('V1-K1', '戒指', NULL, 2), ('V1-K2', '项链', NULL, 1), ('V1-K3', '钻戒', NULL, 3);
            INSERT INTO view_Store_Product_Category VALUES ('V1-K1', '戒指', NULL, 2), ('V1-K2', '项链', NULL, 1), ('V1-KI1', '素圈', 'V1-K1', 1), ('V1-KI2', '锁骨链', 'V1-K2', 2);
            INSERT INTO view_Store_Product_GoldType VALUES ('V1-GT1', '足金', 2), ('V1-GT2', 'AU750', 1);
            INSERT INTO view_Store_Product_Tag VALUES ('V1-TG1', '风格'), ('V1-TG2', '场合');
            INSERT INTO view_Store_Product_TagItem VALUES ('V1-TI1', 'V1-TG1', '简约'), ('V1-TI2', 'V1-TG1', '复古'), ('V1-TI3', 'V1-TG2', '婚庆'),
                ('fca8e846-ca65-4d90-86e8-14eea23b3a5a', 'V1-TG2', '福袋');
            INSERT INTO view_Store_Product_TagAlbums VALUES ('V1-P1', 'V1-TI1'), ('V1-P3', 'V1-TI2'), ('V1-P4', 'V1-TI3'), ('V1-P1', 'fca8e846-ca65-4d90-86e8-14eea23b3a5a'),
                ('V1-P4', 'fca8e846-ca65-4d90-86e8-14eea23b3a5a');
            INSERT INTO Product_Tag VALUES ('V1-TG1', '风格', 0);
            INSERT INTO Product_TagItem VALUES ('V1-TI1', 'V1-TG1', '简约', 0);
            INSERT INTO Product_TagAlbums VALUES ('V1-TA1', 'V1-P7', 'V1-TI1');
            INSERT INTO Product_ProductStockSize VALUES ('V1-Z1', 'V1-P7', 21, 12, '12', '12号'), ('V1-Z2', 'V1-P7', 21, 14, '14', '14号'), ('V1-Z3', 'V1-P7', 22, 0.3, NULL, '30分'),
                ('V1-Z4', 'V1-P7', 23, NULL, 'VS1', 'VS1'), ('V1-Z5', 'V1-P7', 23, NULL, 'SI1', 'SI1'), ('V1-Z6', 'V1-P7', 24, NULL, 'D', 'D色')");
        // DataCenter caches the common settings, global tags and price additions under these keys,
        // and V1-C1's and V1-C4's settings under keys of their own. Dropping them makes the next
        // call read the rows just inserted rather than an answer cached by an earlier test.
        Forget("ToolWcfService_ZJDataInfo_GetCommShopSearchSetting_", "ToolWcfService_ZJDataInfo_GetShopSearchSetting_:V1-C1",
            "ToolWcfService_ZJDataInfo_GetShopSearchSetting_:V1-C4", "ToolWcfService_ZJDataInfo_GetGlobalTags_", "ToolWcfService_ZJDataInfo_GetGlobalTagItems_",
            "ToolWcfService_ZJDataInfo_GetPriceAddRelationList_");
    }

    /// <summary>
    /// Two products of 9999 gold (the id as EnumGoldType has it; the queries name it in upper and in lower case, as SQL Server
    /// compares text without regard to case): P10 of the own warehouse ZYC, P11 of another supplier, shown to V1-C1 by a
    /// setting of the mechanism 3DB23018.
    /// </summary>
    void Gold9999()
    {
        // The $@ string puts EnumGoldType.GoldTypeId9999 into the SQL, and the derived table v(id,
        // scm) yields one insert for each pair, so V1-P10 and V1-P11 differ only in their supplier
        // code. V1-S7 is enabled for V1-C1 with GoldWeightMark 0, so no weight range limits these
        // products.
        Sql($@"INSERT INTO Store_ClientShopSearch (CustomerShopSearchId, CustomerId, CategoryId, PriceMechanismId, PriceAddMark, GoldWeightMark, SortCode, EnabledMark)
                VALUES ('V1-S7', 'V1-C1', 3, '3DB23018-1FC3-4D43-AF94-5B8B6068B0E6', 1, 0, 4, 1);
            INSERT INTO Product_ProductMain (ProductId, Title, PriceMechanismId, GoldTypeId, GoldTypeName, CategoryId, ScmEnCode, MinWeight, MaxWeight, StockNums,
                LockStockNums, FineMark, TopMark, NewMark, MainStoneMark, SpecialMark, SalePrice, SaleFeePrice, SaleOtherFeePrice, DeleteMark, EnabledMark, AccessoriesMark, CreateDate)
            SELECT id, '金条', '3DB23018-1FC3-4D43-AF94-5B8B6068B0E6', '{EnumGoldType.GoldTypeId9999}', '足金', 'V1-K1', scm, 1, 2, 1, 0, 0, 0, 0, 0, 0, 10, 1, 1, 0, 1, 0, '2020-01-01'
            FROM (VALUES ('V1-P10', 'ZYC'), ('V1-P11', 'V1S9')) v(id, scm)");
        // V1-S7 changes V1-C1's settings, and the list cached before it would hide both products.
        Forget("ToolWcfService_ZJDataInfo_GetShopSearchSetting_:V1-C1");
    }

    /// <summary>
    /// Runs from the constructor and again when xUnit disposes the instance after each test, so it
    /// must also work when the tables hold no V1- rows.
    /// </summary>
    public void Dispose()
    {
        // Only keys that start with "V1-" match, so rows of other data in these shared tables
        // stay.
        foreach (var t in Tables)
            db.ExecuteBySql("DELETE FROM " + t.Replace(" ", " WHERE ") + " LIKE 'V1-%'");
        // The GUID-keyed rows seeded by Products and by the catalogue test are missed by the
        // prefix match and are deleted by their ids here.
        db.ExecuteBySql("DELETE FROM view_Store_Product_Category WHERE CategoryId='ba76a294-aac6-4355-89cb-59975b480dde'");
        db.ExecuteBySql("DELETE FROM view_Store_Product_TagItem WHERE TagItemId='fca8e846-ca65-4d90-86e8-14eea23b3a5a'");
        // Every test seeds V1-C1's settings again, and a test that changes them must not see the
        // list cached by this one.
        Forget("ToolWcfService_ZJDataInfo_GetShopSearchSetting_:V1-C1");
    }

    /// <summary>
    /// Collapses every pair of double-quote characters in the text to a single one before the
    /// statement runs.
    /// </summary>
    void Sql(string sql) => db.ExecuteBySql(sql.Replace("\"\"", "\""));

    /// <summary>Drops the cached values of these keys (a cached null reads as a miss), so that a test reads the rows.</summary>
    static void Forget(params string[] keys)
    {
        foreach (var key in keys)
        {
            // The stack cache and the web cache are both overwritten, so neither layer can still
            // answer with the old value; the null entry itself lapses after one minute.
            CacheFactory.StackCaChe().WriteCache<object>(null, key, DateTime.Now.AddMinutes(1));
            CacheFactory.WebCache().WriteCache<object>(null, key, DateTime.Now.AddMinutes(1));
        }
    }

    // shop settings
    [Fact]
    public void GetShopSearchSetting_GivesTheCustomersEnabledSettingsWithTheirWeightLists_ElseTheCommonOnes()
    {
        // The common settings are read further down for V1-C2; dropping their cache makes that
        // read see V1-S4 and V1-S6 as the constructor seeded them.
        Forget("ToolWcfService_ZJDataInfo_GetCommShopSearchSetting_");
        var center = new DataCenter();
        var own = center.GetShopSearchSetting("{\"CustomerId\":\"V1-C1\"}");
        // V1-S3 is missing because its EnabledMark is 0, and the order follows SortCode, 1 then 2.
        Assert.Equal(new[] { "V1-PM1", "V1-PM2" }, own.Select(s => s.PriceMechanismId));
        // a maximum weight gives the list 0 to that weight; a JSON list is read as it stands
        Assert.Equal(new[] { (0m, 8.5m) }, own[0].GoldWeightList.Select(w => (w.StartGold, w.EndGold)));
        Assert.Equal(new[] { (1m, 2m), (5m, 9m) }, own[1].GoldWeightList.Select(w => (w.StartGold, w.EndGold)));
        // a customer without settings gets the common ones, and that answer is not cached for the customer
        Assert.Contains("V1-PM4", center.GetShopSearchSetting("{\"CustomerId\":\"V1-C2\"}").Select(s => s.PriceMechanismId));
        // Right after V1-C2 got the common settings, its own new setting shows in the next call;
        // had the common answer been cached under V1-C2's key, V1-PM4 would still come back.
        Sql("INSERT INTO Store_ClientShopSearch (CustomerShopSearchId, CustomerId, CategoryId, PriceMechanismId, EnabledMark) VALUES ('V1-S5', 'V1-C2', 3, 'V1-PM5', 1)");
        Assert.Equal(new[] { "V1-PM5" }, center.GetShopSearchSetting("{\"CustomerId\":\"V1-C2\"}").Select(s => s.PriceMechanismId));
        // An empty query string gives an empty list, not an error and not the common settings.
        Assert.Empty(center.GetShopSearchSetting(""));
    }

    [Fact]
    public void ShopPayCategories_RecommendedCategories_PriceAddRelations_AndIgnoredSuppliers()
    {
        // V1-PAY2 belongs to V1-C9, so V1-C1's list holds only V1-PAY1, and V1-PAY2 is read
        // afterwards by its own id. V1-T3 is inserted with EnabledMark 0.
        Sql(@"INSERT INTO view_Store_CustomerShopPayCategoryId (CustomerShopPayCategoryId, CustomerId, Category, PayTitle, PayImgUrl, SortCode, EnabledMark) VALUES
            ('V1-PAY1', 'V1-C1', 1, '微信', 'https://assets.oss.example/pay.png', 1, 1), ('V1-PAY2', 'V1-C9', 2, '银行', NULL, 1, 1);
            INSERT INTO Product_ProductTop (ProductTopId, ChannelId, FullName, SortCode, EnabledMark) VALUES
            ('V1-T1', 'V1-CH', '戒指', 2, 1), ('V1-T2', 'V1-CH', '手镯', 1, 1), ('V1-T3', 'V1-CH', '停用', 0, 0);
");
        var center = new DataCenter();
        var pay = center.GetCustomerShopPayCategoryList("V1-C1").Single();
        // The stored image URL and the one returned differ in their host, so the column is not
        // passed through as it stands.
        Assert.Equal(("V1-PAY1", "微信", "https://img.shop.example/pay.png"), (pay.CustomerShopPayCategoryId, pay.PayTitle, pay.PayImgUrl));
        Assert.Equal("银行", center.GetCustomerShopPayCategory("V1-PAY2").PayTitle);
        // V1-T2 (SortCode 1) comes before V1-T1 (SortCode 2), and the disabled V1-T3 is missing.
        Assert.Equal(new[] { "手镯", "戒指" }, center.IndexRecommendCategory("V1-CH").Select(c => c.FullName));
        // the customer's price additions: the enabled settings that carry one
        Assert.Equal(new[] { ("V1-PA1", "V1-PM1", "V1-GT1", (string)null), ("V1-PA2", "V1-PM2", null, "V1-CL2") },
            center.GetPriceAddRelationList("V1-C1").OrderBy(r => r.PriceAddId).Select(r => (r.PriceAddId, r.PriceMechanismId, r.GoldTypeId, r.ClassificationId)));
        // V1OFF has 0 in its last column and is left out.
        Assert.Equal(new[] { "V1SCM" }, center.GetIgnoreScmConfig("V1-C1").Select(c => c.ScmEncode));
        // An empty customer id yields null rather than an empty list, so callers must check for
        // null.
        Assert.Null(center.GetIgnoreScmConfig(""));
    }

    [Fact]
    public void GetGroupConfigUser_IsTrueOnlyThroughAnEnabledGroupWhoseSettingCarriesThePriceAddition()
    {
        // V1-C1 reaches setting V1-S1, which carries V1-PA1, through the enabled group V1-G1.
        // V1-C2 reaches the same setting only through V1-G2, whose last column is 0.
        Sql(@"INSERT INTO Store_CustomerGroup VALUES ('V1-G1', '特殊库存', 1), ('V1-G2', '停用', 0);
            INSERT INTO Store_CustomerGroupLink VALUES ('V1-L1', 'V1-G1', 'V1-C1', 1), ('V1-L2', 'V1-G2', 'V1-C2', 1);
            INSERT INTO Store_GroupConfig VALUES ('V1-GC1', 'V1-G1', 'V1-S1', 1), ('V1-GC2', 'V1-G2', 'V1-S1', 1)");
        var center = new DataCenter();
        Assert.True(center.GetGroupConfigUser("V1-C1", "V1-PA1"));
        // V1-PA2 sits on V1-S2, and no group config links that setting.
        Assert.False(center.GetGroupConfigUser("V1-C1", "V1-PA2"));
        // V1-C2's link row and group config row are both enabled, so the disabled group alone
        // makes this false.
        Assert.False(center.GetGroupConfigUser("V1-C2", "V1-PA1"));
    }

    [Fact]
    public void GetCommonConfigDetail_GivesTheEnabledParametersOfACode_AndNullForNoCode()
    {
        // V1-CF3 is disabled and V1-CF4 has another code. The two rows that remain are inserted
        // out of order, so the sort by their sort value (a 1, b 2) shows in the result.
        Sql(@"INSERT INTO Store_CommonConfigDetail VALUES ('V1-CF1', 'V1Code', '二', 'b', 2, 1), ('V1-CF2', 'V1Code', '一', 'a', 1, 1),
            ('V1-CF3', 'V1Code', '停用', 'c', 3, 0), ('V1-CF4', 'V1Other', '别的', 'd', 1, 1)");
        var center = new DataCenter();
        Assert.Equal(new[] { ("a", "一"), ("b", "二") }, center.GetCommonConfigDetail("V1Code").Select(c => (c.ParameterValue, c.ParameterName)));
        // A missing code yields null, not an empty list.
        Assert.Null(center.GetCommonConfigDetail(""));
    }
    // catalogue dictionaries (the cached ones read anew)
    [Fact]
    public void CatalogueDictionaries_ReadTheViews_SortedAndWithTheV2SortCodes()
    {
        // The GUID category row lacks the V1- prefix, so Dispose deletes it by its id.
        Sql(@"INSERT INTO view_Store_Product_Category VALUES ('V1-K1', '戒指', NULL, 2), ('V1-K2', '项链', NULL, 1), ('ba76a294-aac6-4355-89cb-59975b480dde', '配套', NULL, 3);
            INSERT INTO view_Store_Product_GoldType VALUES ('V1-GT1', '足金', 2), ('V1-GT2', 'AU750', 1);
            INSERT INTO view_Store_Product_Classification VALUES ('V1-CL1', '古法', 1);
            INSERT INTO view_Store_Product_Tag VALUES ('V1-TG1', '风格');
            INSERT INTO view_Store_Product_TagItem VALUES ('V1-TI1', 'V1-TG1', '简约'), ('V1-TI2', 'V1-TG1', '复古');
            INSERT INTO view_Search_BaseTags VALUES ('V1-TI1', 'V1-TG1', '简约', '风格');
            INSERT INTO view_Search_ProductAlbums VALUES ('V1-P1', 'V1-TG1', 'V1-TI1')");
        // These catalogue lists are cached without a customer in their keys. Each must be dropped,
        // or the asserts would see a list filled before these rows existed.
        Forget("ToolWcfService_ZJDataInfo_GetCategoryModelList", "ToolWcfService_ZJDataInfo_GetV2CategoryModelList", "ToolWcfService_ZJDataInfo_SearchBaseTags",
            "ToolWcfService_ZJDataInfo_SearchBaseGoldType", "ToolWcfService_ZJDataInfo_SearchBaseClassification", "ToolWcfService_ZJDataInfo_SearchProductAlbums",
            "ToolWcfService_ZJDataInfo_GetGlobalTags_", "ToolWcfService_ZJDataInfo_GetGlobalTagItems_");
        var center = new DataCenter();
        // The shared views may hold other categories, so the asserts keep only the V1- ids; V1-K2
        // (sort 1) precedes V1-K1 (sort 2).
        Assert.Equal(new[] { "V1-K2", "V1-K1" }, center.GetCategoryModels().Select(c => c.CategoryId).Where(id => id.StartsWith("V1-")));
        Assert.Equal(new[] { "V1-K2", "V1-K1" }, center.GetCategoryModelList().Select(c => c.CategoryId).Where(id => id.StartsWith("V1-")));
        // the V2 list gives some categories a sort code of their own
        Assert.Equal(131, center.GetV2CategoryModelList().Single(c => c.CategoryId == "ba76a294-aac6-4355-89cb-59975b480dde").SortCode);
        // AU750 has sort value 1 and 足金 has 2.
        Assert.Equal(new[] { "AU750", "足金" }, center.GetGoldTypes().Where(g => g.GoldTypeId.StartsWith("V1-")).Select(g => g.GoldTypeName));
        Assert.Contains("古法", center.GetClassificationModels().Select(c => c.ClassificationName));
        Assert.Contains("古法", center.GetClassificationModelList().Select(c => c.ClassificationName));
        Assert.Contains("简约", center.GetSearchBaseTags().Select(t => t.TagItemName));
        Assert.Contains(("V1-P1", "V1-TI1"), center.GetSearchProductAlbums().Select(a => (a.ProductId, a.TagItemId)));
        // A null search still yields the global tags.
        Assert.Contains("风格", center.GetGlobalTagList(null).Select(t => t.TagName));
        // Only the tag items whose ids are asked for come back, so V1-TI1 of the same tag is
        // excluded.
        Assert.Equal(new[] { "复古" }, center.GetGlobalTagItemList(new ProductSearch { TagItemId = new List<string> { "V1-TI2" } }).Select(t => t.TagItemName));
        Assert.Equal(new[] { "简约" }, center.GetTagItemList(new List<string> { "V1-TI1" }).Select(t => t.TagItemName));
    }

    // images and certificates
    [Fact]
    public void ProductImages_AndCertificates()
    {
        // V1-IM2 has sort 1 and V1-IM1 sort 2 for V1-P1, while V1-IM3 belongs to V1-P2. V1-CC2 and
        // its price are inserted disabled, and V1-CA3 ties V1-P1 to them.
        Sql(@"INSERT INTO view_Store_Product_ImageAlbums VALUES ('V1-IM1', 'V1-P1', 't2', 'o2', 2), ('V1-IM2', 'V1-P1', 't1', 'o1', 1), ('V1-IM3', 'V1-P2', 't3', 'o3', 1);
            INSERT INTO view_Store_Product_CertificateCategory VALUES ('V1-CC1', '国检', 1, 1, 0, 1), ('V1-CC2', '停用', 0, 0, 0, 2);
            INSERT INTO view_Store_Product_Certificate VALUES ('V1-CE1', 'V1-CC1', '国检证书', 'c.png');
            INSERT INTO view_Store_Product_CertificatePrice VALUES ('V1-CP1', 'V1-CC1', 15, '小证'), ('V1-CP2', 'V1-CC2', 9, '停用证');
            INSERT INTO view_Store_Product_CertificateAlbums VALUES ('V1-CA1', 'V1-CC1', 'V1-CP1', 'V1-P1'), ('V1-CA2', 'V1-CC1', 'V1-CP1', 'V1-P2'),
                ('V1-CA3', 'V1-CC2', 'V1-CP2', 'V1-P1')");
        // Certificate categories are cached, so the entry is dropped to make V1-CC1 readable.
        Forget("ToolWcfService_ZJDataInfo_GetCertificateCategoryList_");
        var center = new DataCenter();
        // Only V1-P1's images come back, in sort order: t1 (1), then t2 (2).
        Assert.Equal(new[] { "t1", "t2" }, center.GetProductImgList("V1-P1").Select(i => i.ThumbPath));
        Assert.Equal("国检", center.GetCertificateCategoryList("V1-CC1").Single().CategoryName);
        Assert.Equal("国检证书", center.GetCertificateEntity("V1-CE1").CertificateName);
        // the albums of an enabled category, for the products asked, with the price and the category's gold mark
        var albums = center.GetCertificateAlbumsOrderList(new List<string> { "V1-P1" }, "V1-CC1").ToList();
        // V1-CA3 also names V1-P1 but belongs to the disabled V1-CC2. The price 15 and the name 小证
        // come from V1-CP1.
        Assert.Equal(new[] { ("V1-CA1", 15m, "小证", 1) }, albums.Select(a => (a.CertificateAlbumsId, a.CertificatePrice.Value, a.CertificateSonName, a.GoldMark.Value)));
        // An empty product list means no product filter, so both V1-CA1 and V1-CA2 of V1-CC1
        // count.
        Assert.Equal(2, center.GetCertificateAlbumsOrderList(new List<string>(), "V1-CC1").Count());
        // A disabled category yields nothing, even without a product filter.
        Assert.Empty(center.GetCertificateAlbumsOrderList(new List<string>(), "V1-CC2"));
    }

    // stock
    [Fact]
    public void Stock_ListsTheFreeStockOfAGoodsNo_ByWeight_AndItsWeightsSizesAndInlays()
    {
        // Of the V1G1 rows, V1-ST3 has StatusMark 0, V1-ST4 ReserveMark 1, V1-ST1 ReserveMark
        // NULL, and V1-ST5 an empty SubtotalsA. Each assert below turns on one of these.
        Sql(@"INSERT INTO view_Store_Product_Stock (StockId, GoodsNo, StatusMark, ReserveMark, Barcode, SubtotalsA, SizeStr, GoldWeight) VALUES
            ('V1-ST1', 'V1G1', 1, NULL, 'V1B2', '3.2', '12', 3.2), ('V1-ST2', 'V1G1', 1, 0, 'V1B1', '2.1', '12', 2.1),
            ('V1-ST3', 'V1G1', 0, 0, 'V1B3', '9.9', '13', 9.9), ('V1-ST4', 'V1G1', 1, 1, 'V1B4', '2.5', '12', 2.5),
            ('V1-ST5', 'V1G1', 1, 0, 'V1B5', '', '14', 2.6);
            INSERT INTO view_store_Product_StockExpansion VALUES ('V1-SE1', 'V1-ST1', '主石', 0.3, 1, 800), ('V1-SE2', 'V1-ST1', '副石', 0.1, 6, 200)");
        // Stock weights are cached under this key, so it is dropped before the reads.
        Forget("ToolWcfService_ZJDataInfo_ProductStockGoldWeight");
        var center = new DataCenter();
        // sold (StatusMark 0) and reserved stock is left out; the size is matched without its unit
        Assert.Equal(new[] { "V1-ST2", "V1-ST1" }, center.GetProductStockList(new ReqProductStockList { GoodsNo = "V1G1", SizeStr = "12#" }).Select(s => s.StockId));
        // V1-ST3 is asked for by barcode but is sold, so only V1-ST5 remains.
        Assert.Equal(new[] { "V1-ST5" }, center.GetProductStockList(new ReqProductStockList { GoodsNo = "V1G1", Barcodes = new List<string> { "V1B5", "V1B3" } }).Select(s => s.StockId));
        // The search by barcode keeps sold stock, so V1-ST3 with StatusMark 0 is found.
        Assert.Equal("V1-ST3", center.SearchProductStockList(new ReqProductStockList { Barcodes = new List<string> { "V1B3" } }).Single().StockId);
        // These strings come from SubtotalsA. Reserved V1-ST4 (2.5) stays, while sold V1-ST3 and
        // V1-ST5, whose SubtotalsA is empty, drop out.
        Assert.Equal(new[] { "2.1", "2.5", "3.2" }, center.PlusProductStockGoldWeightStrs(new ReqProductStockCondition { GoodsNo = "V1G1" }).OrderBy(w => w));
        // Each size of the stock on sale comes once, although size 12 has three rows.
        Assert.Equal(new[] { "12", "14" }, center.PlusProductStockSizeStrs(new ReqProductStockCondition { GoodsNo = "V1G1" }).OrderBy(s => s));
        // weights rounded up: size 12 has 3 weights in 3g and 4g, size 14 one
        var weights = center.GetProductStockGoldWeights(new ReqProductStockCondition { GoodsNo = "V1G1" }).OrderBy(w => w.SizeStr).ThenBy(w => w.CeilingWeight);
        // Reserved stock counts here. Size 12 holds 2.1 and 2.5, both rounding up to 3, and 3.2,
        // which rounds up to 4; size 14 holds 2.6, which rounds up to 3. Sold V1-ST3 (9.9) is
        // absent.
        Assert.Equal(new[] { ("12", 3m, 2), ("12", 4m, 1), ("14", 3m, 1) }, weights.Select(w => (w.SizeStr, w.CeilingWeight.Value, w.WeightQty.Value)));
        // With null, every goods number is grouped by its rounded-up weight alone: 2.1, 2.5 and
        // 2.6 give 3 pieces at 3g, and 3.2 gives 1 at 4g.
        Assert.Equal(new[] { (3m, 3), (4m, 1) }, center.GetProductStockGoldWeightList(null).Where(w => w.GoodsNo == "V1G1").OrderBy(w => w.CeilingWeight)
            .Select(w => (w.CeilingWeight.Value, w.WeightQty.Value)));
        // Both expansions of V1-ST1 come back, in id order.
        Assert.Equal(new[] { "V1-SE1", "V1-SE2" }, center.GetStockExpansionList(new List<string> { "V1-ST1" }).Select(e => e.StockExpansionId));
        // A null stock list yields null, not an empty list.
        Assert.Null(center.GetStockExpansionList(null));
    }

    // customer data
    [Fact]
    public void CustomerData_Account_Collections_Plus_AndShippingAddresses()
    {
        // V1-A4 is the only address of category 2, and V1-A1 is the only default one.
        Sql(@"INSERT INTO Client_CustomerMain (CustomerId, EnCode, StoreMark) VALUES ('V1-C1', 'V1E1', 1), ('V1-C2', 'V1E2', 1);
            INSERT INTO Store_CustomerCollection VALUES ('V1-CO1', 'V1-C1', 'V1-P1'), ('V1-CO2', 'V1-C2', 'V1-P2');
            INSERT INTO view_Store_Client_CustomerPlus VALUES ('V1-C1', 1, 300, NULL), ('V1-C2', 0, 0, NULL);
            INSERT INTO Client_CustomerShippingAddress (CustomerShippingAddressId, CustomerId, AcceptName, AcceptMobile, DefaultMark, CategoryId, CreateDate) VALUES
            ('V1-A1', 'V1-C1', '张三', '13900000001', 1, 1, '2024-01-01'), ('V1-A2', 'V1-C1', '李四', '13800000002', 0, 1, '2024-02-01'),
            ('V1-A3', 'V1-C1', '王五', '13700000003', 0, 1, '2024-03-01'), ('V1-A4', 'V1-C1', '退货', '13600000004', 0, 2, '2024-04-01')");
        var center = new DataCenter();
        Assert.Equal("V1E1", center.GetAccountInfo("V1-C1").EnCode);
        // With a null id, the account is found by its EnCode V1E2.
        Assert.Equal("V1-C2", center.GetAccountInfo(null, "V1E2").CustomerId);
        Assert.Equal(new[] { "V1-P1" }, center.GetCustomerCollections("V1-C1").Select(c => c.ProductId));
        // 300 is the third value of V1-C1's PLUS row.
        Assert.Equal(300m, center.GetAccountPLUSInfoForUserId("V1-C1").PlusValue);
        // V1-C9 has no PLUS row and is simply missing from the result.
        Assert.Equal(new[] { "V1-C1", "V1-C2" }, center.GetAccountPLUSInfoForUserIds(new List<string> { "V1-C1", "V1-C2", "V1-C9" }).Select(p => p.CustomerId).OrderBy(c => c));
        // the default address first, then the newest; category 1 unless asked; a search on names, mobiles and places
        Assert.Equal(new[] { "V1-A1", "V1-A3", "V1-A2" }, center.GetCusShippingAddressList("V1-C1", 0).Select(a => a.CustomerShippingAddressId));
        // A second argument of 1 returns only the default address.
        Assert.Equal(new[] { "V1-A1" }, center.GetCusShippingAddressList("V1-C1", 1).Select(a => a.CustomerShippingAddressId));
        // Asking for category 2 gives V1-A4, which the default category 1 hides.
        Assert.Equal(new[] { "V1-A4" }, center.GetCusShippingAddressList("V1-C1", 0, 2).Select(a => a.CustomerShippingAddressId));
        // The search text "138" matches only V1-A2's mobile.
        Assert.Equal(new[] { "V1-A2" }, center.GetCusShippingAddressList("V1-C1", 0, 1, "138").Select(a => a.CustomerShippingAddressId));
    }

    [Fact]
    public void RealUsers_StoreMarkListsTheUnmatchedNames_AndSaveRalUserModelUpdatesTheRow()
    {
        // V1-C1's ExpandA equals its UserRealName, V1-C2's differs, and V1-C3 has StoreMark 0.
        // V1-C2 carries an ExpandTags value and V1-C1 has none.
        Sql(@"INSERT INTO Client_CustomerMain (CustomerId, StoreMark) VALUES ('V1-C1', 1), ('V1-C2', 1), ('V1-C3', 0);
            INSERT INTO Client_CustomerRealUser (CustomerId, UserRealName, ExpandA, UserCategoryId, LicenseCheckMark, CompanyLicensePictures, CompanyNo, CompanyName, ExpandTags, CreateDate) VALUES
            ('V1-C1', '张三', '张三', 1, 2, 'l.png', NULL, '金店', NULL, '2024-01-01'), ('V1-C2', '李四', '李', 1, 2, 'l.png', NULL, '银店', '自动识别0606', '2024-01-02'),
            ('V1-C3', '王五', '王', 0, 0, NULL, NULL, NULL, NULL, '2024-01-03')");
        var center = new DataCenter();
        // Naming the customer ids keeps other real users in the shared table out of the results.
        const string mine = "\"CustomerIds\":\"V1-C1,V1-C2,V1-C3\"";
        // a store's real name that differs from the recognised one (V1-C3 is not a store)
        Assert.Equal(new[] { "V1-C2" }, center.GetRalUserList("{\"StoreMark\":\"1\"," + mine + "}").Select(u => u.CustomerId));
        // companies with a licence picture but no company number, not those recognised automatically
        Assert.Equal(new[] { "V1-C1" }, center.GetRalUserList("{\"CompanyCardFlag\":\"1\"," + mine + "}").Select(u => u.CustomerId));
        // The model sets only CustomerId and ExpandA. The reads below show that the row's
        // UserRealName and CompanyName stay as they were.
        center.SaveRalUserModel(new CustomerRealUserModel { CustomerId = "V1-C1", ExpandA = "张三丰" });
        // V1-C1's ExpandA now differs from its real name, so it joins V1-C2.
        Assert.Equal(new[] { "V1-C1", "V1-C2" }, center.GetRalUserList("{\"StoreMark\":\"1\"," + mine + "}").Select(u => u.CustomerId));
        Assert.Equal(("张三", "张三丰", "金店"), center.GetRalUserList("{" + mine + "}").Where(u => u.CustomerId == "V1-C1").Select(u => (u.UserRealName, u.ExpandA, u.CompanyName)).Single());
    }

    // promotions
    [Fact]
    public void Promotions_MainsActivitiesAndDetails()
    {
        // V1-PR3 exists only in the activity view, so it is read through
        // GetProductPromotionMainActivity.
        Sql(@"INSERT INTO view_Store_ProductPromotionMain (ProductPromotionMainId, Title) VALUES ('V1-PR1', '周年庆'), ('V1-PR2', '双十一');
            INSERT INTO view_Store_ProductPromotionMain_Activity (ProductPromotionMainId, Title) VALUES ('V1-PR3', '开业');
            INSERT INTO view_Store_ProductPromotionDetail VALUES ('V1-PD1', 'V1-PR1', 'V1-P1'), ('V1-PD2', 'V1-PR2', 'V1-P2')");
        var center = new DataCenter();
        // The search string is matched against the title, so V1-PR1 (周年庆) is left out.
        Assert.Equal(new[] { "V1-PR2" }, center.GetProductPromotionMain(new ReqProductPromotionModel { SearchString = "双十一" }).Select(p => p.ProductPromotionMainId));
        Assert.Equal("周年庆", center.GetProductPromotionMain(new ReqProductPromotionModel { ProductPromotionMainId = "V1-PR1" }).Single().Title);
        Assert.Equal("开业", center.GetProductPromotionMainActivity(new ReqProductPromotionModel { ProductPromotionMainId = "V1-PR3" }).Single().Title);
        // Only V1-PR1's details come back; V1-PD2 belongs to V1-PR2.
        Assert.Equal(new[] { "V1-P1" }, center.GetProductPromotionDetail(new ReqProductPromotionModel { ProductPromotionMainId = "V1-PR1" }).Select(d => d.ProductId));
    }
    /// <summary>
    /// The search names only the customer, so the customer's shop settings alone choose the
    /// products.
    /// </summary>
    static ProductSearch Search(string customerId) => new ProductSearch { CustomerId = customerId };

    // product lists
    [Fact]
    public void GetProductList_GivesTheProductsTheShopSettingsShow_WithTitlesTagsAndPrices_PageByPage()
    {
        Products();
        var center = new DataCenter();
        // A null pagination returns the whole list, and the sort by ProductId keeps the assert
        // independent of the query's order.
        var list = center.GetProductList(null, Search("V1-C1")).OrderBy(p => p.ProductId).ToList();
        Assert.Equal(new[] { "V1-P1", "V1-P3" }, list.Select(p => p.ProductId));
        var p1 = list[0];
        // The title is the gold type name, a space and the title. 4 is 5 in stock less 1 locked,
        // and 15 is 10 + 5, as in the view. Four9ToThree9Mark is 2 for this gold type.
        Assert.Equal(("足金 戒指", 4, 100m, 15m, 1, 2), (p1.Title, p1.StockQuantity.Value, p1.SellPrice.Value, p1.SaleFeeSort.Value, p1.NewMark.Value, p1.Four9ToThree9Mark.Value));
        // new (under 30 days), fine, and the own cloud warehouse ZYC
        Assert.Equal("新品,精品,自有云仓", p1.TagsStr);
        // V1-P3's tags end in a comma with no warehouse tag, since its supplier V1S2 is not ZYC.
        Assert.Equal(("热销,惠,", 0, 1), (list[1].TagsStr, list[1].NewMark.Value, list[1].SpecialMark.Value));
        // With one row on a page, page 2 holds the second product by ProductId ascending.
        var pagination = new Pagination { rows = 1, page = 2, sidx = "ProductId", sord = "ASC" };
        Assert.Equal(new[] { "V1-P3" }, center.GetProductList(pagination, Search("V1-C1")).Select(p => p.ProductId));
        // records is filled with the total across pages, not the size of the page.
        Assert.Equal(2, pagination.records);
        // a customer without settings sees what the common setting shows (V1-PM4), the matching products (配套) apart
        Assert.Equal(new[] { "V1-P9" }, center.GetProductList(null, Search("V1-C4")).Select(p => p.ProductId));
        // a size range: the products with stock on sale in those sizes
        Sql("INSERT INTO Product_Stock VALUES ('V1-PS1', 'V1G1', 1, 13, '13'), ('V1-PS2', 'V1G3', 1, 16, '16'), ('V1-PS3', 'V1G3', 0, 12, '12')");
        // V1-PS1 (size 13, on sale) brings in V1-P1. V1-PS2's size 16 is outside 12 to 14 and
        // V1-PS3 is not on sale, so V1-P3 drops.
        Assert.Equal(new[] { "V1-P1" }, center.GetProductList(null, new ProductSearch { CustomerId = "V1-C1", SizeStrStart = "12", SizeStrEnd = "14" }).Select(p => p.ProductId));
        // 9999 gold: the 999.9 tag, and Four9ToThree9Mark 1 in the own warehouse, 0 of another supplier
        Gold9999();
        // Gold9999 adds two products to V1-C1's list. The length filter keeps V1-P10 and V1-P11
        // (six characters) and drops V1-P1 and V1-P3.
        Assert.Equal(new[] { ("V1-P10", "999.9,自有云仓", 1), ("V1-P11", "999.9,", 0) }, center.GetProductList(null, Search("V1-C1"))
            .Where(p => p.ProductId.Length == 6).OrderBy(p => p.ProductId).Select(p => (p.ProductId, p.TagsStr, p.Four9ToThree9Mark.Value)));
        // keyword tags: the products whose tags hold one of the words
        Sql("UPDATE Product_ProductMain SET Tags='古风,素圈' WHERE ProductId='V1-P1'");
        // Only V1-P1 has Tags set, so only it matches 古风.
        Assert.Equal(new[] { "V1-P1" }, center.GetProductList(null, new ProductSearch { CustomerId = "V1-C1", TagStrs = new List<string> { "古风" } }).Select(p => p.ProductId));
    }

    [Fact]
    public void TopList_History_AndInlayList()
    {
        Products();
        // Both top-detail rows name V1-P1, and V1-C1 has two log rows for V1-P1, one much older
        // than the other.
        Sql(@"INSERT INTO Store_ProductTopDetails VALUES ('V1-TD1', 'V1-TOP', 'V1-P1', 'V1-C1', '2024-05-01'), ('V1-TD2', 'V1-TOP', 'V1-P1', 'V1-C2', '2024-05-02');
            INSERT INTO Store_CustomerApiLog (CustomerApiLogId, CustomerId, Category, KeyData, CreateDate) VALUES ('V1-LG0', 'V1-C1', 1, 'V1-P1', '2020-01-01'), ('V1-LG1', 'V1-C1', 1, 'V1-P1', now()), ('V1-LG2', 'V1-C2', 1, 'V1-P3', now())");
        var center = new DataCenter();
        // one row a product, whatever its top details
        Assert.Equal(new[] { "V1-P1", "V1-P3" }, center.GetProductTopList(null, Search("V1-C1"), new ReqProductTopsModel()).Select(p => p.ProductId).OrderBy(id => id));
        // a list's code: that list's products only
        Sql("INSERT INTO Store_ProductTops VALUES ('V1-TOP', 'V1HOT', 1)");
        // V1HOT names V1-TOP, whose details hold only V1-P1.
        Assert.Equal(new[] { "V1-P1" }, center.GetProductTopList(null, Search("V1-C1"), new ReqProductTopsModel { EnCode = "V1HOT" }).Select(p => p.ProductId));
        // the browsing history: what the customer looked at, with the date of the last visit
        var history = center.GetProductHistory(null, Search("V1-C1"), new ReqBrowseProduct { Category = 1 }).ToList();
        // V1-C2's log of V1-P3 is not V1-C1's, so V1-P3 is absent, and V1-P1 appears once for its
        // two logs.
        Assert.Equal(new[] { "V1-P1" }, history.Select(p => p.ProductId));
        // The date is that of the newer of V1-P1's two logs.
        Assert.True(history[0].CreateDate > new DateTime(2020, 1, 1));
        // the inlay list: the main-stone products, with their free stock
        var inlay = center.GetInlayProductList(new Pagination { rows = 10, page = 1, sidx = "ProductId", sord = "ASC" },
            new InlayProductSearch { CustomerId = "V1-C1", MainStoneMark = 1 }).Single();
        // V1-P7 is the only product with MainStoneMark 1. Its 2 pieces come from StockNums 2 with
        // none locked, and 10 is its SaleFeePrice.
        Assert.Equal(("V1-P7", 2, "足金 钻戒", 10m), (inlay.ProductId, inlay.StockNums.Value, inlay.Title, inlay.MinSaleFeePrice.Value));
        // the inlays of a top list, by its code
        Sql(@"INSERT INTO Product_ProductTop (ProductTopId, EnCode, EnabledMark) VALUES ('V1-T8', 'V1TOP8', 1), ('V1-T9', 'V1TOP9', 1);
            INSERT INTO Product_ProductTopDetail VALUES ('V1-TD8', 'V1-T8', 'V1-P1'), ('V1-TD9', 'V1-T9', 'V1-P7')");
        // Returns V1-C1's inlays, limited to the top list with the given code.
        IEnumerable<string> Top(string code) => center.GetInlayProductList(null, new InlayProductSearch { CustomerId = "V1-C1", MainStoneMark = 1, TopEncode = new List<string> { code } }).Select(p => p.ProductId);
        Assert.Equal(new[] { "V1-P7" }, Top("V1TOP9"));
        // V1TOP8 lists V1-P1, which has no main stone, so the inlay list is empty.
        Assert.Empty(Top("V1TOP8"));
        // keyword tags of the inlays
        Sql("UPDATE Product_ProductMain SET Tags='婚戒' WHERE ProductId='V1-P7'");
        IEnumerable<string> Tagged(string word) => center.GetInlayProductList(null, new InlayProductSearch { CustomerId = "V1-C1", MainStoneMark = 1, TagStrs = new List<string> { word } }).Select(p => p.ProductId);
        Assert.Equal(new[] { "V1-P7" }, Tagged("婚戒"));
        // No inlay has the word 古风 in its tags.
        Assert.Empty(Tagged("古风"));
    }

    [Fact]
    public void TheConstructor_ReadsTheOwnSupplierCodesFromTheCommonConfig_AndTheProductTagsFollowThem()
    {
        Products();
        // These rows carry the sort and enabled values that GetCommonConfigDetail filters by:
        // SelfScmCodes gets V1S2 named 自营, and OwnScmCodes gets ZYC with its own tag name.
        Sql("INSERT INTO Store_CommonConfigDetail VALUES ('V1-CF5', 'SelfScmCodes', '自营', 'V1S2', 1, 1), ('V1-CF6', 'OwnScmCodes', '深圳仓', 'ZYC', 1, 1)");
        string[] keys = { "ToolWcfService_ZJDataInfo_GetCommonConfigDetail_SelfScmCodes", "ToolWcfService_ZJDataInfo_GetCommonConfigDetail_OwnScmCodes" };
        Forget(keys);
        // The codes are static and shared by every DataCenter instance. Clearing them makes the
        // constructor below load them from the config rows.
        DataCenter.SelfScmCodes = DataCenter.OwnScmCodes = null;
        try
        {
            // Constructing DataCenter fills SelfScmCodes, so the assert after this line depends on
            // it.
            var list = new DataCenter().GetProductList(null, Search("V1-C1")).OrderBy(p => p.ProductId).ToList();
            Assert.Equal(("V1S2", "自营"), (DataCenter.SelfScmCodes.Single().TagId, DataCenter.SelfScmCodes.Single().TagName));
            // V1S2 is now the own cloud warehouse (not ZYC any more), and ZYC gets the tag of its own code
            Assert.Equal(new[] { "新品,精品,深圳仓", "热销,惠,自有云仓" }, list.Select(p => p.TagsStr));
        }
        finally
        {
            // Resetting the statics and their caches leaves the other tests with the codes they
            // expect.
            DataCenter.SelfScmCodes = DataCenter.OwnScmCodes = null;
            Forget(keys);
        }
    }

    // product detail
    [Fact]
    public void GetProductEntity_AndGetMaxFeeProduct()
    {
        Products();
        var center = new DataCenter();
        var search = new ProductSearch { CustomerId = "V1-C1", ProductId = new List<string> { "V1-P3" } };
        var p3 = center.GetProductEntity(search);
        // The title joins the gold type and the name, 2 is 3 in stock less 1 locked, and the fee
        // prices are V1-P3's own 20 and 7.
        Assert.Equal(("AU750 项链", 2, 20m, 7m, 1), (p3.Title, p3.StockQuantity.Value, p3.MinSaleFeePrice.Value, p3.MinSaleOtherFeePrice.Value, p3.SpecialMark.Value));
        // a product that the customer's settings don't show is not found
        Assert.Null(center.GetProductEntity(new ProductSearch { CustomerId = "V1-C1", ProductId = new List<string> { "V1-P2" } }));
        Gold9999();
        // Gold9999 also dropped V1-C1's cached settings, so V1-S7 takes effect for this same
        // DataCenter at once.
        var p10 = center.GetProductEntity(new ProductSearch { CustomerId = "V1-C1", ProductId = new List<string> { "V1-P10" } });
        Assert.Equal(("999.9,自有云仓", 1), (p10.TagsStr, p10.Four9ToThree9Mark.Value));
        // the highest fee among the products of a price addition (the common V1-PA6: mechanism V1-PM2, P3 and P4)
        Assert.Equal(30m, center.GetMaxFeeProduct(new ReqPriceAddModel { PriceAddId = "V1-PA6" }).OtherFeePrice);
        // no price addition asked: the highest fee of all products, P4's
        Assert.Equal(30m, center.GetMaxFeeProduct().OtherFeePrice);
    }

    // the dictionaries of what the customer sees
    [Fact]
    public void SearchDictionaries_ListWhatTheCustomersProductsHave()
    {
        Products();
        var center = new DataCenter();
        // The order follows the views' sort values: AU750 (1) before 足金 (2).
        Assert.Equal(new[] { "AU750", "足金" }, center.GetGoldTypeList(Search("V1-C1")).Select(g => g.GoldTypeName));
        // V1-K2 (sort 1) comes before V1-K1 (sort 2).
        Assert.Equal(new[] { "V1-K2", "V1-K1" }, center.GetCategoryList(Search("V1-C1")).Select(c => c.CategoryId));
        // 素圈 (sort 1) comes before 锁骨链 (sort 2).
        Assert.Equal(new[] { "素圈", "锁骨链" }, center.GetCategoryItemList(Search("V1-C1")).Select(c => c.CategoryName));
        Assert.Equal(new[] { "古法", "时尚" }, center.GetResClassificationList(Search("V1-C1")).Select(c => c.ClassificationName).OrderBy(n => n));
        // a promotion's products only (GoodsMark names the promotion)
        Sql("INSERT INTO view_Store_ProductPromotionDetail VALUES ('V1-PD9', 'V1-PR9', 'V1-P3')");
        var promotion = new ProductSearch { CustomerId = "V1-C1", GoodsMark = "V1-PR9" };
        // Only V1-P3's category item and classification are left.
        Assert.Equal(("锁骨链", "时尚"), (center.GetCategoryItemList(promotion).Single().CategoryName, center.GetResClassificationList(promotion).Single().ClassificationName));
        // tag items of the products that the settings show (the ignored suppliers are not left out here: P4's 婚庆)
        Assert.Equal(new[] { "V1-TI1", "V1-TI2", "V1-TI3", "fca8e846-ca65-4d90-86e8-14eea23b3a5a" }, center.GetTagItems(Search("V1-C1")).OrderBy(t => t, StringComparer.Ordinal));
        Assert.Equal(new[] { "复古", "婚庆", "福袋", "简约" }, center.GetTagItemList(Search("V1-C1")).Select(t => t.TagItemName).OrderBy(n => n, StringComparer.Ordinal));
        // a tag item chosen: every tag item of the products that have it (P1 is also a lucky bag)
        var chosen = new ProductSearch { CustomerId = "V1-C1", TagItemId = new List<string> { "V1-TI1" } };
        // V1-P1 alone has V1-TI1, and its items are V1-TI1 and the GUID item.
        Assert.Equal(new[] { "福袋", "简约" }, center.GetTagItemList(chosen).Select(t => t.TagItemName).OrderBy(n => n, StringComparer.Ordinal));
        Assert.Equal(new[] { "V1-TG1", "V1-TG2" }, center.GetTagsList(Search("V1-C1")).Where(t => t.TagId.StartsWith("V1-")).Select(t => t.TagId).OrderBy(t => t));
        // the search copy of every product in stock, with its computed tags
        Forget("ToolWcfService_ZJDataInfo_GetSearchProductMain");
        var searchMain = center.GetSearchProductMain().Where(p => p.ProductId.StartsWith("V1-")).ToDictionary(p => p.ProductId, p => p.TagsStr);
        // The search copy holds only the warehouse tag: V1-P1 of ZYC gets 自有云仓 and V1-P3 gets an
        // empty string, without the 新品 and 精品 that GetProductList adds.
        Assert.Equal(("自有云仓", ""), (searchMain["V1-P1"], searchMain["V1-P3"]));
    }

    // the stock sizes of inlay products
    [Fact]
    public void GetProductStockSizes_KeepsTheValuesAskedInEachKind_AndAllOfTheKindsNotAsked()
    {
        Products();
        var center = new DataCenter();
        // The empty StoneWeights and Colors lists keep every row of those kinds, V1-Z3 and V1-Z6,
        // while size 12 keeps V1-Z1 and clarity VS1 keeps V1-Z4.
        var sizes = center.GetProductStockSizes("{\"StockSizes\":[\"12\"],\"StoneWeights\":[],\"Claritys\":[\"VS1\"],\"Colors\":[],\"ProductId\":\"V1-P7\"}");
        Assert.Equal(new[] { "V1-Z1", "V1-Z3", "V1-Z4", "V1-Z6" }, sizes.Select(z => z.ProductStockSizeId).OrderBy(id => id));
        // a query that names no kind keeps all of them
        Assert.Equal(6, center.GetProductStockSizes("{\"ProductId\":\"V1-P7\"}").Count());
        // Only sizes are asked for, so V1-Z1 (size 12) drops and every stone, clarity and colour
        // row stays.
        var inlay = center.GetProductStockSizes(new InlayProductSearch { CustomerId = "V1-C1", MainStoneMark = 1, StockSizes = new List<string> { "14" } });
        Assert.Equal(new[] { "V1-Z2", "V1-Z3", "V1-Z4", "V1-Z5", "V1-Z6" }, inlay.Select(z => z.ProductStockSizeId).OrderBy(id => id));
        // a clarity and a colour asked keep those values of their kinds (both are ValueStr)
        Sql("INSERT INTO Product_ProductStockSize VALUES ('V1-Z7', 'V1-P7', 24, NULL, 'E', 'E色')");
        // V1-Z7 has colour E, so asking for D removes it, and clarity VS1 removes V1-Z5's SI1.
        // Sizes are not asked for, so V1-Z1 and V1-Z2 stay.
        inlay = center.GetProductStockSizes(new InlayProductSearch { CustomerId = "V1-C1", MainStoneMark = 1, Claritys = new List<string> { "VS1" }, Colors = new List<string> { "D" } });
        Assert.Equal(new[] { "V1-Z1", "V1-Z2", "V1-Z3", "V1-Z4", "V1-Z6" }, inlay.Select(z => z.ProductStockSizeId).OrderBy(id => id));
    }

    // counts
    [Fact]
    public void Counts_OfTheProductsShown_ByCategoryAndStock()
    {
        Products();
        var center = new DataCenter();
        // V1-P1 and V1-P3 are the two products V1-C1 sees.
        Assert.Equal(2, center.ProductListConditionNums(new ReqProductListCondition { CustomerId = "V1-C1", ProductSearch = Search("V1-C1") }));
        // V1-P7 is the only inlay.
        Assert.Equal(1, center.InlayProductListConditionNums(new ReqInlayProductListCondition { CustomerId = "V1-C1",
            ProductSearch = new InlayProductSearch { CustomerId = "V1-C1", MainStoneMark = 1 } }));
        // stock pieces count three times for products without a main stone; the category list keeps the ignored supplier's P4,
        // the item list leaves it out
        Assert.Equal(new[] { ("V1-K1", 12, 1), ("V1-K2", 9, 2) }, center.GetProductCategoryList(new StoreBaseEntity { CustomerId = "V1-C1" })
            .OrderBy(c => c.CategoryId).Select(c => (c.CategoryId, c.Nums, c.StyleNums)));
        // In the category list above, V1-K1 is V1-P1's 4 free pieces × 3 = 12 in 1 style, and
        // V1-K2 is V1-P3's 2 × 3 plus V1-P4's 1 × 3 = 9 in 2 styles. The item list drops V1-P4,
        // leaving 6 for V1-KI2.
        Assert.Equal(new[] { ("V1-KI1", 12), ("V1-KI2", 6) }, center.GetProductCategoryItemList(new StoreBaseEntity { CustomerId = "V1-C1" })
            .OrderBy(c => c.CategoryItemId).Select(c => (c.CategoryItemId, c.Nums)));
        // The same counts by gold type and category item: V1-P1 gives 12 and V1-P3 gives 6, and
        // V1-P4 is not counted.
        Assert.Equal(new[] { ("V1-GT1", "V1-KI1", 12), ("V1-GT2", "V1-KI2", 6) }, center.GetProductStockNums(Search("V1-C1"))
            .OrderBy(n => n.GoldTypeId).Select(n => (n.GoldTypeId, n.CategoryItemId, n.Nums)));
        // Limiting to V1-K2 leaves only V1-P3's gold type.
        Assert.Equal(new[] { "V1-GT2" }, center.GetProductStockNums(new ProductSearch { CustomerId = "V1-C1", CategoryId = new List<string> { "V1-K2" } }).Select(n => n.GoldTypeId));
        // lucky bags (the tag fca8e846): P1's 4 pieces; P4 is an ignored supplier's
        Assert.Equal(12, center.GetProductTagsStockNums(new StoreBaseEntity { CustomerId = "V1-C1" }));
        // the matching products (配套): P8's 3 pieces three times
        Assert.Equal(9, center.GetPeiTaoProductStockNums(new StoreBaseEntity { CustomerId = "V1-C4" }));
        // 首创 gold of 75a338f5 in two category items: P9's 1 piece (P8 is of that category too)
        Assert.Equal(3, center.GetShouChuangProductStockNums(new StoreBaseEntity { CustomerId = "V1-C4" }));
    }

    [Fact]
    public void InlayProductWhere_GivesTheFiltersOfTheInlayProducts_AndGetProductGroupModelsTheirGroups()
    {
        Products();
        var center = new DataCenter();
        var search = new InlayProductSearch { CustomerId = "V1-C1", MainStoneMark = 1 };
        // V1-P7's tag comes from the base tables: Product_TagAlbums links it to V1-TI1 of V1-TG1,
        // which the view rows give only to V1-P1.
        var group = center.GetProductGroupModels(search).Single();
        Assert.Equal(("V1-K3", "V1-KI3", "V1-GT1", "风格", "简约"), (group.CategoryId, group.CategoryItemId, group.GoldTypeId, group.TagName, group.TagItemName));
        // no search: the groups of what the common setting shows (V1-PM4: P8 and P9)
        Assert.Equal(new[] { "3468aee7-05a6-4891-9981-3b368860edc7" }, center.GetProductGroupModels().Select(g => g.CategoryItemId).Distinct());
        var filters = center.InlayProductWhere(search);
        // The filter titles come in this fixed order.
        Assert.Equal(new[] { "品类", "金特色", "分类", "金成色", "风格", "主石", "颜色", "净度", "尺寸", "金重" }, filters.Select(f => f.Title));
        // The sizes are V1-P7's size rows 12 and 14; the clarities come in the order of V1-Z4 and
        // V1-Z5.
        Assert.Equal(new[] { "12", "14" }, filters.Single(f => f.Title == "尺寸").SelectdItems.Select(i => i.Name));
        Assert.Equal(new[] { "VS1", "SI1" }, filters.Single(f => f.Title == "净度").SelectdItems.Select(i => i.Name));
        // The last filter is a range input whose two bounds are named by these keys.
        Assert.Equal(("GoldWeightStart", "GoldWeightEnd"), (filters.Last().InputItems.StartValue, filters.Last().InputItems.EndVallue));
        // the filters asked to be hidden are left out
        search.HideKeys = new List<string> { "Colors", "StockSizes" };
        Assert.DoesNotContain("颜色", center.InlayProductWhere(search).Select(f => f.Title));
    }
}
