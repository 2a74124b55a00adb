/*
 * Integration tests for DataCenterV2 that run against the WSDataLink database. The constructor
 * seeds rows under V2- ids: a customer pricing scheme, products, tags and supplier settings. It
 * also sets the static supplier code lists and blanks the cached lookups. Dispose deletes the
 * seeded rows. xUnit builds a fresh instance for each test, so every test starts from the same
 * data. Tests add their own rows through Sql, and Gold9999 widens the scheme partway through a
 * test and blanks the one cache key that change makes stale.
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

// DataCenter version 2: the methods whose path differs from version 1, above all the customer's pricing scheme that
// decides which products show (rows of ids V2-...). Customer V2-C1's scheme shows buy category V2-PA1 in gold V2-GT1
// outside 10g to 20g; V2-PA2 is set but not shown; customer V2-C2's scheme sets nothing.
public class DataCenterV2Tests : IDisposable
{
    /// <summary>
    /// One repository for the whole instance; setup, teardown and every seeding statement run
    /// through it.
    /// </summary>
    readonly IRepository db = new RepositoryFactory().BaseRepository("WSDataLink");

    /// <summary>
    /// Each entry is a table name and its key column separated by one space; Dispose turns
    /// "Product_Tag TagId" into "DELETE FROM Product_Tag WHERE TagId LIKE 'V2-%'", so only rows
    /// with V2- keys are removed.
    /// </summary>
    static readonly string[] Tables = { "Activity_ProductPromotionDetail ProductId", "Client_CustomerMain CustomerId", "Product_BuyCategorys BuyCategoryId",
        "Product_Category CategoryId", "Product_ProductMain ProductId", "Product_ProductStockSize ProductStockSizeId", "Product_TagAlbums TagAlbumsId",
        "Product_TagItem TagItemId", "Product_Tag TagId", "Store_CustomerApiLog CustomerApiLogId", "Store_CustomIgnoreScmConfig CustomIgnoreScmConfigId",
        "TalberenZJ_ClientAddPriceFees ClientAddPriceFeeId", "TalberenZJ_ClientV2AddPriceGolds ClientAddPriceGoldId", "TalberenZJ_ClientV2AddPriceMain ClientAddPriceId",
        "TalberenZJ_ClientV2AddPriceSave AddPriceSaveId", "TalberenZJ_CommonV2GoldTypePriceAdd GoldTypePriceAddId", "TalberenZJ_CommonV2PriceAdd PriceAddId",
        "view_Store_Product_TagAlbums ProductId", "view_Store_Product_TagItem TagItemId", "view_Store_ProductMain ProductId", "view_Store_Search_ProductMain ProductId" };

    /// <summary>
    /// A buy category id that is not in the V2- range, so Dispose deletes it separately; in the
    /// search-product test, a row whose PriceAddId is this id gets the tag 爆款.
    /// </summary>
    const string Hot = "6ee8d471-0f21-4f6d-b040-4a16bfca85bf";

    /// <summary>
    /// Runs before every test, because xUnit creates a new instance for each Fact.
    /// </summary>
    public DataCenterV2Tests()
    {
        // Clears rows left by an earlier run that stopped before Dispose; without this, the
        // inserts below would hit duplicate keys.
        Dispose();
        // Of V2-P1 to V2-P6, the tests expect only P1 and P6 to show for V2-C1: P2's 12–15g falls
        // in G1's 10–20g left-out band, P3 is in V2-PA2, P4 has 2 in stock with 2 locked, and P5
        // uses the ignored supplier V2IG.
        Sql(@"INSERT INTO Client_CustomerMain (CustomerId, ShopGoldPriceV2SetId, ShopGoldPriceV2SetMark) VALUES ('V2-C1', 'V2-S1', 1), ('V2-C2', 'V2-S9', 1);
            INSERT INTO TalberenZJ_ClientV2AddPriceSave (AddPriceSaveId, CustomerId) VALUES ('V2-S1', 'V2-C1'), ('V2-S9', 'V2-C2');
            INSERT INTO TalberenZJ_ClientV2AddPriceMain (ClientAddPriceId, CustomerId, AddPriceSaveId, PriceAddId) VALUES ('V2-M1', 'V2-C1', 'V2-S1', 'V2-PA1'), ('V2-M2', 'V2-C1', 'V2-S1', 'V2-PA2');
            INSERT INTO TalberenZJ_ClientV2AddPriceGolds (ClientAddPriceGoldId, ClientAddPriceId, GoldTypeId, PriceNameMark, GoldWeightMark, GoldWeightJson) VALUES
            ('V2-G1', 'V2-M1', 'V2-GT1', 1, 1, '[{""StartGold"":10,""EndGold"":20}]'), ('V2-G2', 'V2-M2', 'V2-GT2', 0, 0, NULL);
            INSERT INTO TalberenZJ_ClientAddPriceFees (ClientAddPriceFeeId, ClientAddPriceGoldId, FeeCategoryId, Nickname) VALUES ('V2-F1', 'V2-G1', 1, '工费'), ('V2-F2', 'V2-G1', 3, '费率');
            INSERT INTO TalberenZJ_CommonV2PriceAdd (PriceAddId, GoldTypeIdMark) VALUES ('V2-PA1', 1), ('V2-PA2', 0);
            INSERT INTO TalberenZJ_CommonV2GoldTypePriceAdd (GoldTypePriceAddId, PriceAddId, GoldTypeId, GoldTypePriceBase) VALUES
            ('V2-GP1', 'V2-PA1', 'V2-GT1', 500), ('V2-GP2', 'V2-PA1', 'V2-GT9', 400), ('V2-GP3', 'V2-PA2', 'V2-GT8', 300);
            INSERT INTO Store_CustomIgnoreScmConfig VALUES ('V2-I1', 'V2-C1', 'V2IG', 1);
            INSERT INTO Product_BuyCategorys VALUES ('V2-PA1', '足金'), ('V2-PA2', '古法'), ('" + Hot + @"', '热卖');
            INSERT INTO Product_Category VALUES ('V2-K1', '戒指');
            INSERT INTO Product_ProductMain (ProductId, CategoryId, CategoryName, BuyCategoryId, GoldTypeId, GoldTypeName, Title, MinWeight, MaxWeight, StockNums, LockStockNums,
                ScmEnCode, FineMark, TopMark, SpecialMark, MainStoneMark, SaleFeePrice, SaleOtherFeePrice, DeleteMark, EnabledMark, AccessoriesMark, CreateDate) VALUES
            ('V2-P1', 'V2-K1', '戒指', 'V2-PA1', 'V2-GT1', 'AU750', '戒指', 2, 3, 9, 1, 'V2ZY', 1, 0, 0, 0, 10, 5, 0, 1, 0, now()),
            ('V2-P2', 'V2-K1', '戒指', 'V2-PA1', 'V2-GT1', 'AU750', '重戒', 12, 15, 3, 0, 'V2X', 0, 0, 0, 0, 10, 5, 0, 1, 0, now()),
            ('V2-P3', 'V2-K1', '戒指', 'V2-PA2', 'V2-GT2', '足金', '手镯', 2, 3, 3, 0, 'V2X', 0, 0, 0, 0, 10, 5, 0, 1, 0, now()),
            ('V2-P4', 'V2-K1', '戒指', 'V2-PA1', 'V2-GT1', 'AU750', '售罄', 2, 3, 2, 2, 'V2X', 0, 0, 0, 0, 10, 5, 0, 1, 0, now()),
            ('V2-P5', 'V2-K1', '戒指', 'V2-PA1', 'V2-GT1', 'AU750', '忽略', 2, 3, 2, 0, 'V2IG', 0, 0, 0, 0, 10, 5, 0, 1, 0, now()),
            ('V2-P6', 'V2-K1', '戒指', 'V2-PA1', 'V2-GT1', 'AU750', '钻戒', 4, 5, 3, 0, 'V2KG', 0, 1, 0, 1, 10, 5, 0, 1, 0, now());
            INSERT INTO Product_Tag VALUES ('V2-TG1', '风格', 0);
            INSERT INTO Product_TagItem VALUES ('V2-TI1', 'V2-TG1', '简约', 0);
            INSERT INTO Product_TagAlbums VALUES ('V2-TA1', 'V2-P6', 'V2-TI1');
            INSERT INTO view_Store_Product_TagItem VALUES ('V2-TI1', 'V2-TG1', '简约');
            INSERT INTO view_Store_Product_TagAlbums VALUES ('V2-P6', 'V2-TI1')");
        // the supplier codes shown as own cloud stock and as the customer's offline stock
        DataCenterV2.SelfScmCodes = new List<PlusTag> { new PlusTag { TagId = "V2ZY" } };
        // These lists are static, so they stay set for every DataCenterV2 created afterwards,
        // including in other tests.
        DataCenterV2.OwnScmCodes = new List<PlusTag> { new PlusTag { TagId = "V2KG", TagName = "客供" } };
        // Blanks the cached scheme details, ignore config, mechanism list, gold type additions and
        // search products, so DataCenterV2 does not serve entries cached from an earlier run or
        // test in place of the rows just inserted.
        Forget("ToolService_DataCenterV2_GetAllPriceMechanismDetails:V2-C1", "ToolService_DataCenterV2_GetAllPriceMechanismDetails:V2-C2",
            "ToolWcfService_ZJDataInfo_GetIgnoreScmConfig_V2-C1", "ToolWcfService_PriceMechanismUtil_GetAllPriceMechanismList_:V2-C1",
            "ToolService_DataCenterV2_GetCommonV2GoldTypePriceAdd", "ToolWcfService_ZJDataInfo_GetSearchProductMain");
    }

    /// <summary>
    /// 9999 gold (the id as EnumGoldType has it; the queries name it in upper and in lower case, as SQL Server compares text
    /// without regard to case) in V2-C1's scheme, and two products of it: P10 of the own cloud stock V2ZY, P11 of another supplier.
    /// </summary>
    void Gold9999()
    {
        // Adds gold G3 to main V2-M1 with GoldWeightMark 0 and no weight JSON, so no weight band
        // leaves anything out; P10 and P11 (1–2g, 1 in stock, none locked) differ only in
        // supplier.
        Sql($@"INSERT INTO TalberenZJ_ClientV2AddPriceGolds (ClientAddPriceGoldId, ClientAddPriceId, GoldTypeId, PriceNameMark, GoldWeightMark) VALUES
            ('V2-G3', 'V2-M1', '{EnumGoldType.GoldTypeId9999}', 1, 0);
            INSERT INTO Product_ProductMain (ProductId, CategoryId, BuyCategoryId, GoldTypeId, Title, MinWeight, MaxWeight, StockNums, LockStockNums, ScmEnCode,
                FineMark, TopMark, SpecialMark, MainStoneMark, SaleFeePrice, SaleOtherFeePrice, DeleteMark, EnabledMark, AccessoriesMark, CreateDate)
            SELECT id, 'V2-K1', 'V2-PA1', '{EnumGoldType.GoldTypeId9999}', '金条', 1, 2, 1, 0, scm, 0, 0, 0, 0, 10, 5, 0, 1, 0, now()
            FROM (VALUES ('V2-P10', 'V2ZY'), ('V2-P11', 'V2X')) v(id, scm)");
        // The scheme details for V2-C1 were cached by the constructor's data or by an earlier
        // call; blanking them makes the new gold G3 visible.
        Forget("ToolService_DataCenterV2_GetAllPriceMechanismDetails:V2-C1");
    }

    /// <summary>
    /// Also called from the constructor, so it has to work when the rows are absent; deleting
    /// nothing is harmless.
    /// </summary>
    public void Dispose()
    {
        // Tables that key on ProductId or TagItemId (the views, the promotion details) are cleared
        // by those V2- ids too.
        foreach (var t in Tables)
            db.ExecuteBySql("DELETE FROM " + t.Replace(" ", " WHERE ") + " LIKE 'V2-%'");
        // The Hot buy category and the lucky-bag tag item fca8e846 carry no V2- prefix, so the
        // LIKE loop above would miss them.
        db.ExecuteBySql("DELETE FROM Product_BuyCategorys WHERE BuyCategoryId='" + Hot + "'");
        db.ExecuteBySql("DELETE FROM view_Store_Product_TagItem WHERE TagItemId='fca8e846-ca65-4d90-86e8-14eea23b3a5a'");
    }

    /// <summary>
    /// Turns every doubled double quote into a single one before execution.
    /// </summary>
    void Sql(string sql) => db.ExecuteBySql(sql.Replace("\"\"", "\""));

    /// <summary>
    /// Writes null with a one-minute expiry under each key in both the stack cache and the web
    /// cache, replacing whatever DataCenterV2 stored there.
    /// </summary>
    static void Forget(params string[] keys)
    {
        foreach (var key in keys)
        {
            CacheFactory.StackCaChe().WriteCache<object>(null, key, DateTime.Now.AddMinutes(1));
            CacheFactory.WebCache().WriteCache<object>(null, key, DateTime.Now.AddMinutes(1));
        }
    }

    /// <summary>
    /// Shorthand for the List&lt;string&gt; filters that ProductSearch and InlayProductSearch take.
    /// </summary>
    static List<string> L(params string[] items) => items.ToList();

    // product lists
    [Fact]
    public void ProductLists_ShowWhatTheSchemeShows_WithTheirTags()
    {
        // The list tests share one search, so every call below applies V2-C1's scheme.
        var center = new DataCenterV2();
        var search = new ProductSearch { CustomerId = "V2-C1" };
        // P2 is in the scheme's left-out weights, P3's buy category is not shown, P4 has no free stock, P5's supplier is ignored
        var list = center.GetProductList(null, search).OrderBy(p => p.ProductId).ToList();
        // Sorted by ProductId because the order the list comes back in is not asserted.
        Assert.Equal(new[] { "V2-P1", "V2-P6" }, list.Select(p => p.ProductId));
        // Title joins GoldTypeName and Title; stock 8 is 9 minus 1 locked; the tags are the buy
        // category name, 新品 (created now), 精品 (FineMark 1) and 自有云仓 (supplier V2ZY is in
        // SelfScmCodes).
        Assert.Equal(("AU750 戒指", 8, "足金,新品,精品,自有云仓", 2, "V2-PA1"), (list[0].Title, list[0].StockQuantity.Value, list[0].TagsStr, list[0].Four9ToThree9Mark.Value, list[0].PriceAddId));
        // P6 gets 热销 from TopMark 1 and 客供, the TagName of its supplier V2KG in OwnScmCodes.
        Assert.Equal("足金,新品,热销,客供", list[1].TagsStr);
        // One row per page, page 2, in ascending ProductId order gives the second of the two shown
        // products; records receives the total count.
        var page = new Pagination { rows = 1, page = 2, sidx = "ProductId", sord = "ASC" };
        Assert.Equal(new[] { "V2-P6" }, center.GetProductList(page, search).Select(p => p.ProductId));
        Assert.Equal(2, page.records);
        // Only P6 has an album entry for tag item V2-TI1.
        Assert.Equal(new[] { "V2-P6" }, center.GetProductList(null, new ProductSearch { CustomerId = "V2-C1", TagItemId = L("V2-TI1") }).Select(p => p.ProductId));
        // V2-C2's scheme V2-S9 has no mains, so nothing is shown.
        Assert.Empty(center.GetProductList(null, new ProductSearch { CustomerId = "V2-C2" }));
        // inlays: the main-stone products among them
        Assert.Equal(new[] { ("V2-P6", 3) }, center.GetInlayProductList(null, new InlayProductSearch { CustomerId = "V2-C1" }).Select(p => (p.ProductId, p.StockNums.Value)));
        // 9999 gold: Four9ToThree9Mark 1 in the own cloud stock, 0 of another supplier
        Gold9999();
        // Length 6 keeps V2-P10 and V2-P11 and drops five-character ids such as V2-P1.
        Assert.Equal(new[] { ("V2-P10", 1), ("V2-P11", 0) }, center.GetProductList(null, search).Where(p => p.ProductId.Length == 6)
            .OrderBy(p => p.ProductId).Select(p => (p.ProductId, p.Four9ToThree9Mark.Value)));
    }

    /// <summary>
    /// Seeds view_Store_ProductMain directly, because the history reads from that view and not from
    /// Product_ProductMain.
    /// </summary>
    [Fact]
    public void GetProductHistory_GivesTheProductsTheVisitorBrowsed_AtTheTimeOfTheLatestLog()
    {
        // L2 belongs to visitor V2-SC2 and L3 to customer V2-C9, so only L1 and L4 match; both
        // point at P1.
        Sql(@"INSERT INTO view_Store_ProductMain (ProductId, BuyCategoryId, GoldTypeId, MinGoldWeight, MaxGoldWeight, MainStoneMark, StockQuantity, CategoryId) VALUES
            ('V2-P1', 'V2-PA1', 'V2-GT1', 2, 3, 0, 8, 'V2-K1'), ('V2-P7', 'V2-PA1', 'V2-GT1', 2, 3, 0, 1, 'V2-K1'), ('V2-P8', 'V2-PA1', 'V2-GT1', 2, 3, 0, 1, 'V2-K1');
            INSERT INTO Store_CustomerApiLog VALUES ('V2-L1', 'V2-C1', 'V2-SC1', NULL, 1, 'V2-P1', '2024-05-01'),
            ('V2-L2', 'V2-C1', 'V2-SC2', NULL, 1, 'V2-P7', '2024-05-02'), ('V2-L3', 'V2-C9', 'V2-SC1', NULL, 1, 'V2-P8', '2024-05-03'),
            ('V2-L4', 'V2-C1', 'V2-SC1', NULL, 1, 'V2-P1', '2024-05-04')");
        // The visitor comes from the ReqBrowseProduct; the customer and its scheme come from the
        // search.
        var history = new DataCenterV2().GetProductHistory(null, new ProductSearch { CustomerId = "V2-C1" }, new ReqBrowseProduct { VisitorId = "V2-SC1" }).ToList();
        // P1 shows up once, dated by L4 (4 May) rather than L1 (1 May).
        Assert.Equal(new[] { ("V2-P1", new DateTime(2024, 5, 4)) }, history.Select(p => (p.ProductId, p.CreateDate.Value)));
    }

    // product detail
    [Fact]
    public void GetProductEntity_OnlyInTheScheme_AndGetMaxFeeProduct_TheHighestFeesOfABuyCategory()
    {
        // P8 belongs to V2-PA2, so it falls outside the PA1 comparison despite its higher fees.
        Sql(@"INSERT INTO view_Store_ProductMain (ProductId, BuyCategoryId, CategoryId, SaleFeePrice, SaleOtherFeePrice) VALUES
            ('V2-P1', 'V2-PA1', 'V2-K1', 10, 5), ('V2-P7', 'V2-PA1', 'V2-K1', 20, 8), ('V2-P8', 'V2-PA2', 'V2-K1', 90, 9)");
        // The fee columns are seeded in the view; the min fees asserted below match P1's 10 and 5
        // there.
        var center = new DataCenterV2();
        var product = center.GetProductEntity(new ProductSearch { CustomerId = "V2-C1", ProductId = L("V2-P1") });
        Assert.Equal(("AU750 戒指", 10m, 5m, "V2-PA1"), (product.Title, product.MinSaleFeePrice.Value, product.MinSaleOtherFeePrice.Value, product.PriceAddId));
        // P3 exists, but its buy category V2-PA2 is not shown by the scheme, so null comes back
        // instead of an entity.
        Assert.Null(center.GetProductEntity(new ProductSearch { CustomerId = "V2-C1", ProductId = L("V2-P3") }));
        Gold9999();
        // P10 is 9999 gold from the own cloud stock V2ZY, so its mark is 1.
        Assert.Equal(1, center.GetProductEntity(new ProductSearch { CustomerId = "V2-C1", ProductId = L("V2-P10") }).Four9ToThree9Mark);
        // 28 matches P7's 20 plus 8, the larger of PA1's two rows (P1 gives 10 plus 5 = 15).
        Assert.Equal(28m, center.GetMaxFeeProduct(new ReqPriceAddModel { PriceAddId = "V2-PA1" }).OtherFeePrice);
    }

    // the searchable products with their tags
    [Fact]
    public void GetSearchProductMain_TagsTheBuyCategoryTheBangleClaspAndTheStock()
    {
        // P1 and P6 share the category item id but have different PriceMechanismId values; the
        // expected clasp tags are 999 for P1 and 900 for P6.
        Sql(@"INSERT INTO view_Store_Search_ProductMain (ProductId, PriceAddId, PriceMechanismId, CategoryItemId, ScmEnCode) VALUES
            ('V2-P1', '" + Hot + @"', 'F7CAD3EB-5ED5-4EF9-8EE0-E35C0252B48C', '4BE3ACA4-2895-459F-9362-3B3F3508174A', 'V2ZY'),
            ('V2-P6', 'V2-PA1', 'V2-PM', '4BE3ACA4-2895-459F-9362-3B3F3508174A', 'V2KG'), ('V2-P7', NULL, 'V2-PM', 'V2-CI', 'V2X')");
        // Filtered to V2- ids because the view holds other products as well.
        var tags = new DataCenterV2().GetSearchProductMain().Where(p => p.ProductId.StartsWith("V2-")).OrderBy(p => p.ProductId).Select(p => p.TagsStr);
        // P7 has no buy category, no known mechanism and a supplier in neither list, and its tag
        // string comes out as a lone comma.
        Assert.Equal(new[] { "爆款,镯扣含金量999,自有云仓", "足金,镯扣含金量900,客供", "," }, tags);
    }

    // counts and search conditions (with the stock sizes)
    [Fact]
    public void Counts_AndInlaySearchConditions_OfTheSchemesProducts()
    {
        // Size type 22 rows carry the stone weights (30分, 50分) and type 23 rows the clarities
        // (SI1, VS1), all on P6.
        Sql(@"INSERT INTO Product_ProductStockSize VALUES ('V2-SS1', 'V2-P6', 22, 0.3, NULL, '30分'), ('V2-SS2', 'V2-P6', 22, 0.5, NULL, '50分'),
            ('V2-SS3', 'V2-P6', 23, NULL, 'SI1', 'SI1'), ('V2-SS4', 'V2-P6', 23, NULL, 'VS1', 'VS1')");
        // The category list, stock counts, lucky bags and matching products below all apply
        // V2-C1's scheme.
        var center = new DataCenterV2();
        // by category and main stone, the stock of the other products counted 2.9 times; the ignored supplier is counted here
        Assert.Equal(new[] { ("V2-K1", 3, 1), ("V2-K1", 29, 2) }, center.GetProductCategoryList(new StoreBaseEntity { CustomerId = "V2-C1" })
            .Select(c => (c.CategoryId, c.Nums, c.StyleNums)).OrderBy(c => c.StyleNums));
        // stock by buy category and main stone, one category asked: P1's 8 pieces 2.9 times, P6's main-stone 3 once
        Assert.Equal(new[] { ("V2-PA1", 0, 23), ("V2-PA1", 1, 3) }, center.GetProductStockNums(new ProductSearch { CustomerId = "V2-C1", CategoryId = L("V2-K1") })
            .Select(n => (n.PriceAddId, n.MainStoneMark.Value, n.Nums)).OrderBy(n => n.Item2));
        // lucky bags (the tag fca8e846) among the searchable products that the scheme shows: P1's 8 pieces 3 times, not P3's
        Sql(@"INSERT INTO view_Store_Search_ProductMain (ProductId, BuyCategoryId, GoldTypeId, CategoryId, ScmEnCode, MinGoldWeight, MaxGoldWeight, StockQuantity) VALUES
            ('V2-P1', 'V2-PA1', 'V2-GT1', 'V2-K1', 'V2X', 2, 3, 8), ('V2-P3', 'V2-PA2', 'V2-GT2', 'V2-K1', 'V2X', 2, 3, 3);
            INSERT INTO view_Store_Product_TagItem VALUES ('fca8e846-ca65-4d90-86e8-14eea23b3a5a', 'V2-TG1', '福袋');
            INSERT INTO view_Store_Product_TagAlbums VALUES ('V2-P1', 'fca8e846-ca65-4d90-86e8-14eea23b3a5a'), ('V2-P3', 'fca8e846-ca65-4d90-86e8-14eea23b3a5a')");
        // 8 × 3 = 24; P3 also carries the lucky-bag tag but is in V2-PA2, which the scheme does
        // not show.
        Assert.Equal(24, center.GetProductTagsStockNums(new StoreBaseEntity { CustomerId = "V2-C1" }));
        // the matching products (配套) that the scheme shows: 4 pieces three times
        Sql("INSERT INTO view_Store_ProductMain (ProductId, BuyCategoryId, GoldTypeId, MinGoldWeight, MaxGoldWeight, StockQuantity, CategoryId) VALUES ('V2-P9', 'V2-PA1', 'V2-GT1', 2, 3, 4, 'ba76a294-aac6-4355-89cb-59975b480dde')");
        // P9's 4 pieces times 3 gives 12; P9 is placed in category ba76a294, which the preceding
        // comment reads as the matching (配套) products.
        Assert.Equal(12, center.GetPeiTaoProductStockNums(new StoreBaseEntity { CustomerId = "V2-C1" }));
        var inlay = new InlayProductSearch { CustomerId = "V2-C1" };
        // P6 is the only shown product with a main stone, so the count is 1.
        Assert.Equal(1, center.InlayProductListConditionNums(new ReqInlayProductListCondition { CustomerId = "V2-C1", ProductSearch = inlay }));
        // the search conditions of the inlays: their categories, golds and tags, then the stones and clarities of their stock
        var where = center.InlayProductWhere(inlay);
        // The stone and clarity entries (3 and 4) come from the stock sizes seeded above; the gold
        // weight entry comes last.
        Assert.Equal(new[] { "品类", "金成色", "风格", "主石", "净度", "金重" }, where.Select(w => w.Title));
        Assert.Equal(new[] { "30分", "50分" }, where[3].SelectdItems.Select(i => i.Name));
        // The expected order, VS1 before SI1, is not the order the rows were inserted in.
        Assert.Equal(new[] { "VS1", "SI1" }, where[4].SelectdItems.Select(i => i.Name));
        // the stock sizes of a clarity and a colour asked (both are ValueStr), the stones all
        Sql("INSERT INTO Product_ProductStockSize VALUES ('V2-SS5', 'V2-P6', 24, NULL, 'D', 'D色'), ('V2-SS6', 'V2-P6', 24, NULL, 'E', 'E色')");
        // The result is SS1 and SS2 (every stone), SS4 (VS1) and SS5 (colour D); SS3 (SI1) and SS6
        // (E) are left out.
        Assert.Equal(new[] { "V2-SS1", "V2-SS2", "V2-SS4", "V2-SS5" }, center.GetProductStockSizes(new InlayProductSearch { CustomerId = "V2-C1", Claritys = L("VS1"), Colors = L("D") })
            .Select(z => z.ProductStockSizeId).OrderBy(id => id));
    }

    // product groups of a promotion
    [Fact]
    public void GetProductGroupModels_GivesThePromotionsInlaysWithTheirTags()
    {
        // Promotion V2-PR1 holds P6; V2-PR2 holds P1.
        Sql(@"INSERT INTO Activity_ProductPromotionDetail VALUES ('V2-PD1', 'V2-PR1', 'V2-P6'), ('V2-PD2', 'V2-PR2', 'V2-P1')");
        var center = new DataCenterV2();
        // Each group carries P6's category, gold type, its album tag 风格/简约 and the scheme's price
        // addition.
        var group = center.GetProductGroupModels(new InlayProductSearch { CustomerId = "V2-C1", PromotionMainId = "V2-PR1" }).Single();
        Assert.Equal(("V2-K1", "V2-GT1", "风格", "简约", "V2-PA1"), (group.CategoryId, group.GoldTypeId, group.TagName, group.TagItemName, group.PriceAddId));
        // V2-PR2's one product, P1, yields no group.
        Assert.Empty(center.GetProductGroupModels(new InlayProductSearch { CustomerId = "V2-C1", PromotionMainId = "V2-PR2" }));
        // with no search (its default): the groups of every product, of no customer's scheme
        Assert.Contains(center.GetProductGroupModels(), g => g.CategoryId == "V2-K1" && g.TagItemName == "简约");
    }

    // price mechanism reads
    [Fact]
    public void PriceMechanismReads_GiveTheSchemesGoldsWithFeesAndWeights_AndTheGoldTypePriceAdditions()
    {
        // Reads come from the scheme rows the constructor seeded; the cache keys for V2-C1 were
        // blanked there.
        var center = new DataCenterV2();
        var details = center.GetAllPriceMechanismDetails("V2-C1").OrderBy(d => d.ClientAddPriceGoldId).ToList();
        // G2 is returned although its main's buy category V2-PA2 is not shown in product lists.
        Assert.Equal(new[] { "V2-G1", "V2-G2" }, details.Select(d => d.ClientAddPriceGoldId));
        // F1 (fee category 1) lands in the labour list and F2 (category 3) in the rate list; G1
        // has no accessory fee.
        Assert.Equal(("工费", 0, "费率"), (details[0].CostLaborList.Single().Nickname, details[0].CostAccessoriesList.Count, details[0].CostRateList.Single().Nickname));
        // G1's GoldWeightJson is parsed into a single band from 10 to 20.
        Assert.Equal(new[] { (10m, 20m) }, details[0].CostGramWeightList.Select(w => (w.StartGold, w.EndGold)));
        // 500 comes from GP1, the row for price addition V2-PA1 and gold type V2-GT1.
        Assert.Equal(500m, details[0].GoldTypePriceBase);
        // G2's GoldWeightJson is NULL, so its list stays null, not empty.
        Assert.Null(details[1].CostGramWeightList);
        var list = center.GetAllPriceMechanismList("V2-C1").OrderBy(d => d.ClientAddPriceGoldId).ToList();
        // Only G1 is checked: the list fills in CustomerId and PriceAddId and keeps G1's one
        // weight band.
        Assert.Equal(new[] { ("V2-G1", "V2-C1", "V2-PA1", 1) }, list.Take(1).Select(d => (d.ClientAddPriceGoldId, d.CustomerId, d.PriceAddId, d.CostGramWeightList.Count)));
        // the gold type additions in use: every one of a price addition without the gold type mark, else the one of the gold type
        Assert.Equal(new[] { "V2-GP1", "V2-GP3" }, center.GetCommonGoldTypePriceAddList("V2-C1").Select(g => g.GoldTypePriceAddId).OrderBy(g => g));
        // Unfiltered by customer, so all three seeded rows appear; the V2- filter drops rows from
        // other data.
        Assert.Equal(new[] { "V2-GP1", "V2-GP2", "V2-GP3" }, center.GetCommonV2GoldTypePriceAdd().Select(g => g.GoldTypePriceAddId).Where(g => g.StartsWith("V2-")).OrderBy(g => g));
    }
}
