/*
 * Seeds the WSDataLink database with rows keyed "V3-…" and then calls DataCenterV3's read methods,
 * comparing the converted rows with worked values. The rows are customer V3-C1, its price save
 * V3-S1 with two price mains, three golds, three fees, one ignored supplier and six products. The
 * constructor clears leftovers, inserts the shared rows, sets DataCenterV3's static supplier-code
 * lists and overwrites six cache keys for V3-C1 and V3Code with null. Tests add their own rows
 * through Sql, and Dispose removes them by the same "V3-" prefix, since xUnit builds a new
 * instance around each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.WisdomStoreWcfService;
using Xunit;

// DataCenter version 3: the rows are read from Product_ProductMain and each is converted in C# (title, new, special,
// 999.9 marks and tags). Customer V3-C1's scheme shows the hot buy category in 999.9 gold, and V3-PA2 in golds V3-GT2
// and V3-GT3; supplier V3ZY is own cloud stock, V3KG the customer's offline stock, V3IG ignored by the customer.
public class DataCenterV3Tests : IDisposable
{
    /// <summary>
    /// Each test instance opens its own repository on the WSDataLink connection, and every insert,
    /// update and delete here goes through ExecuteBySql on it.
    /// </summary>
    readonly IRepository db = new RepositoryFactory().BaseRepository("WSDataLink");

    /// <summary>
    /// Each entry is a table and its key column separated by exactly one space; Dispose turns
    /// "Product_ProductMain ProductId" into "DELETE FROM Product_ProductMain WHERE ProductId LIKE
    /// 'V3-%'", so an entry with a second space would not form a valid statement.
    /// </summary>
    static readonly string[] Tables = { "Client_CustomerMain CustomerId", "Product_ProductMain ProductId", "Product_ProductStockSize ProductStockSizeId",
        "Store_ClientShopSearch CustomerShopSearchId", "Store_CommonConfigDetail ConfigDetailId", "Store_CustomIgnoreScmConfig CustomIgnoreScmConfigId",
        "TalberenZJ_ClientAddPriceFees ClientAddPriceFeeId", "TalberenZJ_ClientV2AddPriceGolds ClientAddPriceGoldId", "TalberenZJ_ClientV2AddPriceMain ClientAddPriceId",
        "TalberenZJ_ClientV2AddPriceSave AddPriceSaveId", "view_Store_Product_GoldType GoldTypeId", "view_Store_Product_ImageAlbums ImageAlbumsId",
        "view_Store_ProductMain ProductId", "view_Store_ProductPromotionDetail ProductId" };

    /// <summary>
    /// Hot is the buy category id shared by products P1 and P3 and by price main V3-M1, and the
    /// assertions expect it to be tagged 爆款; G9999 is the 999.9 gold type id taken from
    /// EnumGoldType for the same rows.
    /// </summary>
    const string Hot = "6ee8d471-0f21-4f6d-b040-4a16bfca85bf", G9999 = EnumGoldType.GoldTypeId9999;

    public DataCenterV3Tests()
    {
        // Clears rows left by an earlier run that stopped before Dispose, so the fixed ids below
        // do not collide on insert.
        Dispose();
        // V3-C1 points at save V3-S1 with mark 1. V3-M1 prices Hot in G9999, and V3-M2 prices
        // V3-PA2 in V3-GT2 and V3-GT3; the V3-GT2 gold has a 10–20 weight range and fees of
        // categories 1, 2 and 3. P1 is own cloud stock with 5 in stock and 1 locked, P2 is dated
        // 2020 with TopMark and a main stone, and P3 has SpecialMark. P4's supplier V3IG is
        // ignored, P5 has EnabledMark 0, and P6 is a main-stone product with 4 in stock.
        Sql(@"INSERT INTO Client_CustomerMain (CustomerId, EnCode, ShopGoldPriceV2SetId, ShopGoldPriceV2SetMark) VALUES ('V3-C1', 'V3E1', 'V3-S1', 1);
            INSERT INTO TalberenZJ_ClientV2AddPriceSave (AddPriceSaveId, CustomerId) VALUES ('V3-S1', 'V3-C1');
            INSERT INTO TalberenZJ_ClientV2AddPriceMain (ClientAddPriceId, CustomerId, AddPriceSaveId, PriceAddId) VALUES ('V3-M1', 'V3-C1', 'V3-S1', '" + Hot + @"'),
            ('V3-M2', 'V3-C1', 'V3-S1', 'V3-PA2');
            INSERT INTO TalberenZJ_ClientV2AddPriceGolds (ClientAddPriceGoldId, ClientAddPriceId, GoldTypeId, PriceNameMark, GoldWeightMark, GoldWeightJson) VALUES
            ('V3-G1', 'V3-M1', '" + G9999 + @"', 1, 0, NULL), ('V3-G2', 'V3-M2', 'V3-GT2', 1, 0, '[{""StartGold"":10,""EndGold"":20}]'), ('V3-G3', 'V3-M2', 'V3-GT3', 1, 0, NULL);
            INSERT INTO TalberenZJ_ClientAddPriceFees (ClientAddPriceFeeId, ClientAddPriceGoldId, FeeCategoryId, Nickname) VALUES
            ('V3-F1', 'V3-G2', 1, '工费'), ('V3-F2', 'V3-G2', 2, '配件'), ('V3-F3', 'V3-G2', 3, '费率');
            INSERT INTO Store_CustomIgnoreScmConfig VALUES ('V3-I1', 'V3-C1', 'V3IG', 1);
            INSERT INTO Product_ProductMain (ProductId, GoodsNo, CategoryId, BuyCategoryId, BuyCategoryName, GoldTypeId, GoldTypeName, Title, StockNums, LockStockNums,
                ScmEnCode, FineMark, TopMark, SpecialMark, MainStoneMark, SaleFeePrice, SaleOtherFeePrice, DeleteMark, EnabledMark, AccessoriesMark, CreateDate) VALUES
            ('V3-P1', 'V3-N1', 'V3-K1', '" + Hot + @"', '热卖', '" + G9999 + @"', '足金', '手镯', 5, 1, 'V3ZY', 1, 0, 0, 0, 10, 5, 0, 1, 0, now()),
            ('V3-P2', 'V3-N2', 'V3-K1', 'V3-PA2', '古法', 'V3-GT2', 'AU750', '钻戒', 3, 0, 'V3KG', 0, 1, 0, 1, 20, 8, 0, 1, 0, '2020-01-01'),
            ('V3-P3', 'V3-N3', 'V3-K1', '" + Hot + @"', '热卖', '" + G9999 + @"', '足金', '吊坠', 2, 0, 'V3X', 0, 0, 1, 0, 30, 9, 0, 1, 0, now()),
            ('V3-P4', 'V3-N4', 'V3-K1', 'V3-PA2', '古法', 'V3-GT2', 'AU750', '忽略', 2, 0, 'V3IG', 0, 0, 0, 0, 10, 5, 0, 1, 0, now()),
            ('V3-P5', 'V3-N5', 'V3-K1', 'V3-PA2', '古法', 'V3-GT2', 'AU750', '停用', 2, 0, 'V3X', 0, 0, 0, 0, 10, 5, 0, 0, 0, now()),
            ('V3-P6', 'V3-N6', 'V3-K1', 'V3-PA2', '古法', 'V3-GT2', 'AU750', '钻坠', 4, 0, 'V3X', 0, 0, 0, 1, 10, 5, 0, 1, 0, now())");
        // the supplier codes shown as own cloud stock and as the customer's offline stock
        DataCenterV3.SelfScmCodeStrs = new List<string> { "V3ZY" };
        // OwnScmCodes supplies the tag name 客供 that P2's tag list ends with, and OwnScmCodeStrs
        // holds the same code as a plain string; both are static, so they hold for every
        // DataCenterV3 built afterwards.
        DataCenterV3.OwnScmCodes = new List<PlusTag> { new PlusTag { TagId = "V3KG", TagName = "客供" } };
        DataCenterV3.OwnScmCodeStrs = new List<string> { "V3KG" };
        // Writes null with a one-minute expiry under each key named after the account,
        // ignore-config, shop-search, config-detail and price reads, replacing any answer an
        // earlier test left under it.
        foreach (var key in new[] { "ToolService_DataCenterV3_GetAllPriceMechanismDetails:V3-C1", "ToolWcfService_ZJDataInfo_GetIgnoreScmConfig_V3-C1",
            "ToolWcfService_PriceMechanismUtil_GetAllPriceMechanismList_:V3-C1", "ToolWcfService_ZJDataInfo_GetAccountInfo_:V3-C1",
            "ToolWcfService_ZJDataInfo_GetShopSearchSetting_:V3-C1", "ToolWcfService_ZJDataInfo_GetCommonConfigDetail_V3Code" })
            CacheFactory.StackCaChe().WriteCache<object>(null, key, DateTime.Now.AddMinutes(1));
    }

    /// <summary>
    /// Runs after each test, and from the constructor before the seed inserts.
    /// </summary>
    public void Dispose()
    {
        // Deletes the V3- rows of each listed table, including the rows tests insert into the
        // view_ names.
        foreach (var t in Tables)
            db.ExecuteBySql("DELETE FROM " + t.Replace(" ", " WHERE ") + " LIKE 'V3-%'");
        // G9999 does not begin with V3-, so the prefix pass above cannot reach a gold type row
        // with that id; the row is removed by exact value instead.
        db.ExecuteBySql("DELETE FROM view_Store_Product_GoldType WHERE GoldTypeId='" + G9999 + "'");
    }

    void Sql(string sql) => db.ExecuteBySql(sql.Replace("\"\"", "\""));

    /// <summary>
    /// Builds the List&lt;string&gt; that the search models take for ids, colours, clarities and
    /// categories.
    /// </summary>
    static List<string> L(params string[] items) => items.ToList();

    // with the inlay conditions: the stock sizes of the main-stone products that have the colour and clarity asked
    [Fact]
    public void GetProductStockSizes_KeepsTheColourAndClarityAsked()
    {
        // Colour values D, F and E and clarity values VS1 and SI1 are spread over P6 and P2.
        Sql(@"INSERT INTO Product_ProductStockSize VALUES ('V3-SS1', 'V3-P6', 24, NULL, 'D', 'D色'), ('V3-SS2', 'V3-P2', 24, NULL, 'F', 'F色'),
            ('V3-SS3', 'V3-P6', 24, NULL, 'E', 'E色'), ('V3-SS4', 'V3-P6', 23, NULL, 'VS1', 'VS1'), ('V3-SS5', 'V3-P6', 23, NULL, 'SI1', 'SI1')");
        var sizes = new DataCenterV3().GetProductStockSizes(new InlayProductSearch { CustomerId = "V3-C1", Colors = L("D"), Claritys = L("VS1") });
        // SS1 matches colour D and SS4 matches clarity VS1, so a row matching either list is kept,
        // while the F, E and SI1 rows are dropped; the ids are sorted because the method's order
        // is not part of the check.
        Assert.Equal(new[] { "V3-SS1", "V3-SS4" }, sizes.Select(z => z.ProductStockSizeId).OrderBy(id => id));
    }

    // product lists, each row converted
    [Fact]
    public void ProductLists_ShowTheSchemesProducts_ConvertedWithTitleMarksAndTags()
    {
        var center = new DataCenterV3();
        // P4's supplier is ignored, P5 is disabled
        var list = center.GetProductList(null, new ProductSearch { CustomerId = "V3-C1" }).OrderBy(p => p.ProductId).ToList();
        // The next assertion traces each conversion. The title is GoldTypeName, a space and Title,
        // and NewMark is 1 for the rows created now but 0 for P2, dated 2020. P2's TopMark gives
        // 热销 and P1's FineMark gives 精品, while own stock gives 自有云仓 and the offline code gives 客供.
        // StockQuantity is StockNums less LockStockNums, so P1 shows 5 − 1 = 4.
        Assert.Equal(new[] { "V3-P1", "V3-P2", "V3-P3", "V3-P6" }, list.Select(p => p.ProductId));
        // 999.9 gold of own cloud stock 1, of another supplier 0, other golds 2; a main stone or SpecialMark 1 is special (惠);
        // the buy category, or 爆款 for the hot one, leads the tags
        Assert.Equal(new[] { ("足金 手镯", 1, 0, 1, "爆款,新品,精品,自有云仓", 4), ("AU750 钻戒", 0, 1, 2, "古法,热销,惠,客供", 3), ("足金 吊坠", 1, 1, 0, "爆款,新品,惠", 2) },
            list.Take(3).Select(p => (p.Title, p.NewMark.Value, p.SpecialMark.Value, p.Four9ToThree9Mark.Value, p.TagsStr, p.StockQuantity.Value)));
        // the inlays are the main-stone products; the page's count comes from the count query
        var page = new Learun.Util.Pagination { rows = 1, page = 2, sidx = "ProductId", sord = "ASC" };
        // Of the visible products only P2 and P6 have a main stone, so with one row per page
        // sorted by ProductId ascending, page 2 holds P6 alone.
        var inlays = center.GetInlayProductList(page, new InlayProductSearch { CustomerId = "V3-C1" });
        Assert.Equal(new[] { ("V3-P6", "AU750 钻坠", 4) }, inlays.Select(p => (p.ProductId, p.Title, p.StockNums.Value)));
        // records is written back onto the pagination object and counts both main-stone products,
        // not the single row returned; the call after it shows that asking by id returns P3
        // although it has no main stone.
        Assert.Equal(2, page.records);
        // an inlay asked by its id keeps its special mark
        Assert.Equal(("V3-P3", 1, "爆款,新品,惠"), center.GetInlayProductList(null, new InlayProductSearch { CustomerId = "V3-C1", ProductId = L("V3-P3") })
            .Select(p => (p.ProductId, p.SpecialMark.Value, p.TagsStr)).Single());
    }

    // product detail
    [Fact]
    public void GetProductEntity_ConvertsTheProduct_AndGetProductImgList_GivesItsImagesBySortCode()
    {
        // Two images of P3 have sort codes 2 and 1, and one image of P1 must not appear in P3's
        // list.
        Sql(@"INSERT INTO view_Store_Product_ImageAlbums (ImageAlbumsId, ProductId, ThumbPath, SortCode) VALUES
            ('V3-IM1', 'V3-P3', 'b.jpg', 2), ('V3-IM2', 'V3-P3', 'a.jpg', 1), ('V3-IM3', 'V3-P1', 'c.jpg', 0)");
        var center = new DataCenterV3();
        var product = center.GetProductEntity(new ProductSearch { CustomerId = "V3-C1", ProductId = L("V3-P3") });
        // P3 comes from a supplier other than own cloud stock, which gives the 0; 30 and 9 are its
        // seeded SaleFeePrice and SaleOtherFeePrice, as it is the single product behind the
        // minimums.
        Assert.Equal(("足金 吊坠", 0, 1, "爆款,新品,惠", 30m, 9m), (product.Title, product.Four9ToThree9Mark.Value, product.SpecialMark.Value, product.TagsStr, product.MinSaleFeePrice.Value, product.MinSaleOtherFeePrice.Value));
        // P4's supplier V3IG is in V3-C1's ignore config, so the detail read gives null rather
        // than the row.
        Assert.Null(center.GetProductEntity(new ProductSearch { CustomerId = "V3-C1", ProductId = L("V3-P4") }));
        // Only P3's images come back, in ascending SortCode: a.jpg (1) before b.jpg (2).
        Assert.Equal(new[] { "a.jpg", "b.jpg" }, center.GetProductImgList("V3-P3").Select(i => i.ThumbPath));
    }

    // the highest fee of a buy category; without a search no category is asked, so there is no fee
    [Fact]
    public void GetMaxFeeProduct_GivesTheBuyCategorysHighestFee_AndNoneWithoutASearch()
    {
        // V3-PA2 covers both rows, P2 with 20 + 8 = 28 and P6 with 10 + 5 = 15, so 28 comes from
        // the larger pair.
        Sql(@"INSERT INTO view_Store_ProductMain (ProductId, BuyCategoryId, CategoryId, SaleFeePrice, SaleOtherFeePrice) VALUES
            ('V3-P2', 'V3-PA2', 'V3-K1', 20, 8), ('V3-P6', 'V3-PA2', 'V3-K1', 10, 5)");
        var center = new DataCenterV3();
        Assert.Equal(28m, center.GetMaxFeeProduct(new ReqPriceAddModel { PriceAddId = "V3-PA2" }).OtherFeePrice);
        Assert.Null(center.GetMaxFeeProduct().OtherFeePrice);
    }

    // catalogue dictionaries of the products the scheme shows
    [Fact]
    public void GetGoldTypeList_AndGetResClassificationList_OfTheSchemesProducts_OrOfAPromotion()
    {
        // P8 sits in buy category V3-PA9, outside V3-C1's scheme, and P9 comes from the ignored
        // supplier V3IG, so neither PT900 nor 铂金 nor 翡翠 may appear; the gold type rows carry 2, 1
        // and 0 in their last column.
        Sql(@"INSERT INTO view_Store_ProductMain (ProductId, BuyCategoryId, GoldTypeId, ClassificationId, ClassificationName, CategoryId, ScmEnCode) VALUES
            ('V3-P2', 'V3-PA2', 'V3-GT2', 'V3-CL1', '钻石', 'V3-K1', 'V3X'), ('V3-P7', 'V3-PA2', 'V3-GT3', 'V3-CL2', '素金', 'V3-K1', 'V3X'),
            ('V3-P8', 'V3-PA9', 'V3-GT9', 'V3-CL3', '铂金', 'V3-K1', 'V3X'), ('V3-P9', 'V3-PA2', 'V3-GT2', 'V3-CL4', '翡翠', 'V3-K1', 'V3IG');
            INSERT INTO view_Store_Product_GoldType VALUES ('V3-GT2', 'AU750', 2), ('V3-GT3', 'PT950', 1), ('V3-GT9', 'PT900', 0);
            INSERT INTO view_Store_ProductPromotionDetail VALUES ('V3-PD1', 'V3-PR1', 'V3-P7'), ('V3-PD2', 'V3-PR1', 'V3-P8')");
        var center = new DataCenterV3();
        var search = new ProductSearch { CustomerId = "V3-C1" };
        // Only V3-GT3 and V3-GT2 remain, and they come back as PT950 then AU750, in the order of
        // their last-column values 1 and 2.
        Assert.Equal(new[] { "PT950", "AU750" }, center.GetGoldTypeList(search).Select(g => g.GoldTypeName));
        // Sorting by id puts 钻石 (V3-CL1) before 素金 (V3-CL2); promotion V3-PR1 then names P7 and
        // P8, but only P7 lies in the scheme, leaving 素金 alone.
        Assert.Equal(new[] { "钻石", "素金" }, center.GetResClassificationList(search).OrderBy(c => c.ClassificationId).Select(c => c.ClassificationName));
        // a promotion's products only (GoodsMark names the promotion)
        Assert.Equal(new[] { "素金" }, center.GetResClassificationList(new ProductSearch { CustomerId = "V3-C1", GoodsMark = "V3-PR1" }).Select(c => c.ClassificationName));
    }

    // counts
    [Fact]
    public void Counts_OfTheSchemesStock_AndOfAllTheStockForApps22And23()
    {
        // The view rows are P1 (Hot, own cloud stock), P2 (V3-PA2) and P9 from the ignored
        // supplier.
        Sql(@"INSERT INTO view_Store_ProductMain (ProductId, BuyCategoryId, GoldTypeId, CategoryId, ScmEnCode) VALUES
            ('V3-P1', '" + Hot + @"', '" + G9999 + @"', 'V3-K1', 'V3ZY'), ('V3-P2', 'V3-PA2', 'V3-GT2', 'V3-K1', 'V3X'), ('V3-P9', 'V3-PA2', 'V3-GT2', 'V3-K1', 'V3IG')");
        // P2 and P6 get the same classification and category item on the main table, so the
        // main-stone grouping below yields a single row.
        Sql("UPDATE Product_ProductMain SET ClassificationId='V3-CL1', CategoryItemId='v3-ci1' WHERE ProductId IN ('V3-P2', 'V3-P6')");
        var center = new DataCenterV3();
        // The condition count is 2, for P1 and P2 of the view rows, with P9 left out for its
        // ignored supplier.
        Assert.Equal(2, center.ProductListConditionNums(new ReqProductListCondition { CustomerId = "V3-C1", ProductSearch = new ProductSearch { CustomerId = "V3-C1" } }));
        // main-stone stock counted once, other stock 2.9 times; by classification (not category item), one category asked
        Assert.Equal(new[] { ("V3-PA2", "V3-GT2", "V3-CL1", 7) }, center.GetProductStockNums(new ProductSearch { CustomerId = "V3-C1", MainStoneMark = 1, CategoryId = L("V3-K1") })
            .Select(n => (n.PriceAddId, n.GoldTypeId, n.ClassificationId, n.Nums)));
        // Without MainStoneMark every row counts 2.9 times its available stock. V3-PA2 holds P2's
        // 3 and P6's 4, (3 + 4) × 2.9 = 20.3, shown as 20. Hot holds P1's 5 − 1 and P3's 2, 6 ×
        // 2.9 = 17.4, shown as 17. P4 and P5 add nothing.
        Assert.Equal(new[] { ("V3-PA2", 20), (Hot, 17) }, center.GetProductStockNums(new ProductSearch { CustomerId = "V3-C1" })
            .Select(n => (n.PriceAddId, n.Nums)).OrderByDescending(n => n.Nums));
        // apps 22 and 23 count every product outside the ignored suppliers, the disabled P5 too, by main stone: (5-1+2+2)*2.9 and (3+4)*2.9
        Assert.Equal(new[] { (20, 2), (23, 3) }, center.GetProductCategoryList(new StoreBaseEntity { CustomerId = "V3-C1", AppId = "22" })
            .Where(c => c.CategoryId == "V3-K1").Select(c => (c.Nums, c.StyleNums)).OrderBy(c => c.Nums));
    }

    // apps 22 and 23 count the stock of accessories too, which other apps leave out
    [Fact]
    public void GetProductStockNums_ForApps22And23_CountsAccessories()
    {
        // P6 moves to a category of its own, V3-K2, and becomes an accessory, so it is the only
        // product the next searches can find.
        Sql(@"UPDATE Product_ProductMain SET CategoryId='V3-K2', AccessoriesMark=1 WHERE ProductId='V3-P6'");
        var search = new ProductSearch { CustomerId = "V3-C1", MainStoneMark = 1, CategoryId = L("V3-K2") };
        var center = new DataCenterV3();
        // Without an app id the accessory is left out, which leaves nothing in V3-K2.
        Assert.Empty(center.GetProductStockNums(search));
        // App 22 keeps the accessory, and because MainStoneMark 1 is asked, its 4 in stock count
        // once.
        Assert.Equal(new[] { 4 }, center.GetProductStockNums(search, new StoreBaseEntity { AppId = "22" }).Select(n => n.Nums));
    }

    // customer data
    [Fact]
    public void GetAccountInfo_ByIdOrCode_KeepsItsAnswerForHalfAnHour()
    {
        var center = new DataCenterV3();
        // The first read stores the customer under the V3-C1 key cleared in the constructor.
        Assert.Equal("V3E1", center.GetAccountInfo("V3-C1").EnCode);
        Sql("UPDATE Client_CustomerMain SET EnCode='V3E9' WHERE CustomerId='V3-C1'");
        // The code has changed in the table, yet the read by id still returns V3E1 from the cache.
        Assert.Equal("V3E1", center.GetAccountInfo("V3-C1").EnCode);
        // Asked by code instead, the read finds the row with its new code V3E9.
        Assert.Equal("V3-C1", center.GetAccountInfo(null, "V3E9").CustomerId);
    }

    // shop settings
    [Fact]
    public void GetCommonConfigDetail_GivesACodesEnabledDetails_AndGetShopSearchSetting_KeepsItsAnswer()
    {
        // CD3 carries 0 in its last column and is left out, while a and b come back ordered by
        // their 1 and 2; the shop search row holds a gold weight range as JSON text.
        Sql(@"INSERT INTO Store_CommonConfigDetail VALUES ('V3-CD1', 'V3Code', 'B', 'b', 2, 1), ('V3-CD2', 'V3Code', 'A', 'a', 1, 1), ('V3-CD3', 'V3Code', 'X', 'x', 0, 0);
            INSERT INTO Store_ClientShopSearch (CustomerShopSearchId, CustomerId, CategoryId, PriceMechanismId, GoldWeightJson, EnabledMark) VALUES
            ('V3-SS1', 'V3-C1', 3, 'V3-PM1', '[{""StartGold"":1,""EndGold"":2}]', 1)");
        var center = new DataCenterV3();
        Assert.Equal(new[] { "a", "b" }, center.GetCommonConfigDetail("V3Code").Select(d => d.ParameterValue));
        // The customer is passed inside a JSON string, and the GoldWeightJson text comes back
        // parsed into GoldWeightList with the range 1 to 2.
        var settings = center.GetShopSearchSetting("{\"CustomerId\":\"V3-C1\"}");
        Assert.Equal(new[] { ("V3-PM1", 1m, 2m) }, settings.Select(s => (s.PriceMechanismId, s.GoldWeightList[0].StartGold, s.GoldWeightList[0].EndGold)));
        // a customer's own settings are cached for half an hour
        Sql("INSERT INTO Store_ClientShopSearch (CustomerShopSearchId, CustomerId, CategoryId, PriceMechanismId, EnabledMark) VALUES ('V3-SS2', 'V3-C1', 3, 'V3-PM2', 1)");
        // V3-SS2 is now in the table, but the second call returns only V3-PM1, the answer stored
        // by the first call.
        Assert.Equal(new[] { "V3-PM1" }, center.GetShopSearchSetting("{\"CustomerId\":\"V3-C1\"}").Select(s => s.PriceMechanismId));
    }

    // price mechanism reads
    [Fact]
    public void PriceMechanismReads_GiveTheSchemesGoldsWithTheirFeesByCategory()
    {
        var center = new DataCenterV3();
        // Each gold row of V3-C1's save V3-S1 comes back once: G1, G2 and G3.
        var details = center.GetAllPriceMechanismDetails("V3-C1").OrderBy(d => d.ClientAddPriceGoldId).ToList();
        Assert.Equal(new[] { "V3-G1", "V3-G2", "V3-G3" }, details.Select(d => d.ClientAddPriceGoldId));
        // G2's fees are split by FeeCategoryId: 1 into CostLaborList, 2 into CostAccessoriesList
        // and 3 into CostRateList.
        Assert.Equal(("工费", "配件", "费率"), (details[1].CostLaborList.Single().Nickname, details[1].CostAccessoriesList.Single().Nickname, details[1].CostRateList.Single().Nickname));
        // G2's GoldWeightJson is parsed into CostGramWeightList, giving the 10–20 range.
        Assert.Equal(new[] { (10m, 20m) }, details[1].CostGramWeightList.Select(w => (w.StartGold, w.EndGold)));
        // The list form gives each gold its main's PriceAddId and the customer: Hot for G1, and
        // V3-PA2 for G2 and G3.
        var list = center.GetAllPriceMechanismList("V3-C1").OrderBy(d => d.ClientAddPriceGoldId).ToList();
        Assert.Equal(new[] { (Hot, "V3-C1"), ("V3-PA2", "V3-C1"), ("V3-PA2", "V3-C1") }, list.Select(d => (d.PriceAddId, d.CustomerId)));
    }
}
