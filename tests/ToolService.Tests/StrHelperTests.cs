/*
 * Checks the SQL fragments that StrHelper appends to a StringBuilder, and the Dapper parameters it
 * adds, for product search JSON, shop search settings, price-add relations, browse-history
 * filters, tag CASE text, app searches and classification filters. Each test serializes a
 * ProductSearch to JSON or passes an empty string or "{}" as the search input. It calls a builder
 * and flattens the whitespace before matching substrings, so only the clause text and its order
 * matter. Some calls reuse one StringBuilder after Clear(), and some reuse the parameter bag, so
 * each step starts from empty text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dapper;
using Learun.Util;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Xunit;

public class StrHelperTests
{
    /// <summary>
    /// Two items share TagId T1 and one has T2, so the expected SQL shows one IN clause per TagId,
    /// with the T1 items grouped as ('i1','i2').
    /// </summary>
    static readonly List<PlusTagItems> Tags = new List<PlusTagItems>
    {
        new PlusTagItems { TagId = "T1", TagItemId = "i1" },
        new PlusTagItems { TagId = "T1", TagItemId = "i2" },
        new PlusTagItems { TagId = "T2", TagItemId = "i3" },
    };

    /// <summary>
    /// Collapses every whitespace run to one space, so assertions ignore the builders' line breaks
    /// and indentation.
    /// </summary>
    static string Flat(StringBuilder sb) => System.Text.RegularExpressions.Regex.Replace(sb.ToString(), @"\s+", " ");

    [Fact]
    public void SearchJsonGivesConditionsAndParameters()
    {
        var json = new ProductSearch
        {
            CustomerId = "C1",
            GoldTypeItemId = new List<string> { EnumGoldType.GoldTypeId999 },
            GoldWeightStart = 5m,
            GoldWeightEnd = 12.5m,
        }.ToJson();

        var sb = new StringBuilder();
        var p = new DynamicParameters();
        // The browse argument adds the visitor clause and @VisitorId; the null settings argument
        // adds no shop-setting block.
        StrHelper.GetSqlStr(json, sb, p, Tags, null, new ReqBrowseProduct { VisitorId = "V1" });
        var sql = Flat(sb);
        Assert.Contains("b.CustomerId=@CustomerId and b.Category=1 and b.StoreCustomerId=@VisitorId )", sql);
        // A 999 gold type adds a @GoldTypeId parameter, an AU999 classification term and a
        // restriction to the AU or JTJJ price mechanisms.
        Assert.Contains("AND a.GoldTypeId =@GoldTypeId AND ( a.ClassificationId = 'AU999') AND ( a.PriceMechanismId = '" + EnumPriceMechanism.AUPriceMechanism + "' or a.PriceMechanismId = '" + EnumPriceMechanism.PriceMechanismJTJJ + "' )", sql);
        Assert.Contains("AND A.MinGoldWeight>=@MinWeight AND A.MaxGoldWeight<=@MaxWeight", sql);
        Assert.Contains("where pta.TagItemId in ('i1','i2') AND pta.ProductId=a.ProductId", sql);
        Assert.Contains("where pta.TagItemId in ('i3') AND pta.ProductId=a.ProductId", sql);
        Assert.Contains("AND ISNULL(a.MainStoneMark,0)=0 ", sql);
        // The expected text ends with the main-stone exclusion followed by the fixed category
        // exclusion.
        Assert.EndsWith("AND A.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde' ", sql);
        Assert.Equal("C1", p.Get<string>("@CustomerId"));
        Assert.Equal("V1", p.Get<string>("@VisitorId"));
        Assert.Equal(EnumGoldType.GoldTypeId999, p.Get<string>("@GoldTypeId"));
        Assert.Equal(5m, p.Get<decimal?>("@MinWeight"));
        Assert.Equal(12.5m, p.Get<decimal?>("@MaxWeight"));

        sb.Clear();
        p = new DynamicParameters();
        // The V2 builder is given the same JSON without browse data, so no @CustomerId or
        // @VisitorId is added.
        StrHelper.GetV2SqlStr(json, sb, p, Tags);
        sql = Flat(sb);
        Assert.Contains("AND a.GoldTypeId =@GoldTypeId AND A.MinGoldWeight>=@MinWeight AND A.MaxGoldWeight<=@MaxWeight", sql);
        Assert.Contains("where pta.TagItemId in ('i1','i2')", sql);
        Assert.DoesNotContain("MainStoneMark", sql);
        // ParameterNames is compared in order, which pins both the number of parameters and the
        // order they are added in.
        Assert.Equal(new[] { "GoldTypeId", "MinWeight", "MaxWeight" }, p.ParameterNames.ToArray());
    }

    [Fact]
    public void ShopSearchSettingsFollowThePriceMechanism()
    {
        // Each setting becomes one OR term, where PriceAddMark 1 or 0 gives 1=1 or 1=0. A JTJJ row
        // matches CategoryItemId TZJT when its GoldTypeId is TZJT and excludes it otherwise, and
        // the "X" value never appears. A GF row without a GoldTypeId excludes the upper-case 99999
        // type. In the PM row only the 0-to-3 range appears as a not(...) condition, and the
        // 9-to-9 range leaves no trace in the expected text.
        var settings = new List<ShopSearchSetting>
        {
            new ShopSearchSetting { PriceMechanismId = EnumPriceMechanism.PriceMechanismJTJJ, GoldTypeId = EnumCategoryItemId.CategoryItemIdTZJT, PriceAddMark = 1 },
            new ShopSearchSetting { PriceMechanismId = EnumPriceMechanism.PriceMechanismJTJJ, GoldTypeId = "X", PriceAddMark = 0 },
            new ShopSearchSetting { PriceMechanismId = EnumPriceMechanism.PriceMechanismGF, PriceAddMark = 1 },
            new ShopSearchSetting { PriceMechanismId = "PM", GoldTypeId = EnumGoldType.GoldTypeId99999.ToUpper(), PriceAddMark = 0,
                GoldWeightMark = 1, GoldWeightList = new List<GoldWeightItem> { new GoldWeightItem { StartGold = 0, EndGold = 3 }, new GoldWeightItem { StartGold = 9, EndGold = 9 } } },
        };
        var sb = new StringBuilder();
        StrHelper.GetSqlStr("", sb, new DynamicParameters(), null, settings);
        var sql = Flat(sb);
        Assert.StartsWith(" AND ( (a.PriceMechanismId='" + EnumPriceMechanism.PriceMechanismJTJJ + "' and a.CategoryItemId ='" + EnumCategoryItemId.CategoryItemIdTZJT + "' and 1=1 ) OR"
            + " (a.PriceMechanismId='" + EnumPriceMechanism.PriceMechanismJTJJ + "' and a.CategoryItemId !='" + EnumCategoryItemId.CategoryItemIdTZJT + "' and 1=0 ) OR"
            + " (a.PriceMechanismId='" + EnumPriceMechanism.PriceMechanismGF + "' AND ( a.GoldTypeId !='" + EnumGoldType.GoldTypeId99999.ToUpper() + "' ) and 1=1 ) OR"
            + " (a.PriceMechanismId='PM' and a.GoldTypeId ='" + EnumGoldType.GoldTypeId99999.ToUpper() + "' and ( not ( a.MinGoldWeight>=0 and a.MaxGoldWeight<3 ) ) and 1=0 ) ) ", sql);
        // 没有搜索 JSON：只排除主石商品和隐藏分类
        Assert.EndsWith(") AND ISNULL(a.MainStoneMark,0)=0 AND A.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde' ", sql);

        sb.Clear();
        // Called directly as an extension, the GF row gets no gold-type exclusion, only its
        // price-add mark.
        sb.GetSqlSearchSetting(settings);
        sql = Flat(sb);
        // GetSqlSearchSetting 不区分古法：按金种过滤
        Assert.Contains("OR (a.PriceMechanismId='" + EnumPriceMechanism.PriceMechanismGF + "' and 1=1 ) OR", sql);
        Assert.EndsWith("and 1=0 ) ) ", sql);
        sb.Clear();
        // An empty settings list appends nothing, not even the outer AND ( ... ).
        sb.GetSqlSearchSetting(new List<ShopSearchSetting>());
        Assert.Equal("", sb.ToString());
    }

    [Fact]
    public void PriceAddRelationWithoutGoldTypeOrWithoutPriceMechanism()
    {
        var sb = new StringBuilder();
        // A relation with only a JTJJ price mechanism becomes a parameter comparison and also
        // excludes the TZJT category item.
        StrHelper.GetSqlStr("", sb, new DynamicParameters(), priceAddRelation: new PriceAddRelationModel { PriceMechanismId = EnumPriceMechanism.PriceMechanismJTJJ });
        Assert.StartsWith(" and A.PriceMechanismId=@RelPriceMechanismId and a.CategoryItemId !='" + EnumCategoryItemId.CategoryItemIdTZJT + "' ", Flat(sb));

        sb.Clear();
        var p = new DynamicParameters();
        // A relation with only a gold type yields @RelGoldTypeId and no price-mechanism term.
        StrHelper.GetSqlStr("", sb, p, priceAddRelation: new PriceAddRelationModel { GoldTypeId = "G1" });
        Assert.StartsWith(" and A.GoldTypeId=@RelGoldTypeId ", Flat(sb));
        Assert.Equal("G1", p.Get<string>("@RelGoldTypeId"));
    }

    [Fact]
    public void V2PriceMechanismsMerge999And9999WhenFour9ToThree9()
    {
        // PA holds both 999 and 9999 rows, and PB holds a 9999 row with a 1-to-2 weight exclusion.
        // PriceNameMark plays the part of PriceAddMark here.
        var settings = new List<AllPriceMechanismModel>
        {
            new AllPriceMechanismModel { PriceAddId = "PA", GoldTypeId = EnumGoldType.GoldTypeId999, PriceNameMark = 1 },
            new AllPriceMechanismModel { PriceAddId = "PA", GoldTypeId = EnumGoldType.GoldTypeId9999, PriceNameMark = 1 },
            new AllPriceMechanismModel { PriceAddId = "PB", GoldTypeId = EnumGoldType.GoldTypeId9999, PriceNameMark = 0,
                GoldWeightMark = 1, CostGramWeightList = new List<GoldWeightModel> { new GoldWeightModel { StartGold = 1, EndGold = 2 } } },
        };
        var sb = new StringBuilder();
        // With Four9ToThree9Mark set, the two PA rows merge into one term that ORs both gold
        // types. The PB row drops out, and a Four9ToThree9Mark 1-or-2 clause follows.
        StrHelper.GetV2SqlStr(new ProductSearch { Four9ToThree9Mark = 1 }.ToJson(), sb, new DynamicParameters(), null, settings);
        Assert.StartsWith(" AND ( ( 1=1 and a.BuyCategoryId='PA' and ( a.GoldTypeId ='" + EnumGoldType.GoldTypeId999 + "' or a.GoldTypeId ='" + EnumGoldType.GoldTypeId9999 + "' ) ) ) "
            + "AND ( A.Four9ToThree9Mark = 1 or A.Four9ToThree9Mark = 2 )", Flat(sb));

        sb.Clear();
        // Without the flag, the PB row is kept with its weight exclusion and 1=0.
        StrHelper.GetV2SqlStr("", sb, new DynamicParameters(), null, settings);
        Assert.Contains("OR ( 1=0 and a.BuyCategoryId='PB' and a.GoldTypeId ='" + EnumGoldType.GoldTypeId9999 + "' and ( not ( a.MinGoldWeight>=1 and a.MaxGoldWeight<2 ) ) ) ) ", Flat(sb));
    }

    [Fact]
    public void BrowseHistoryDates()
    {
        var browse = new ReqBrowseProduct { Category = 7, StartDate = "2024-03-01 08:00", EndDate = "2024-03-10" };
        var sb = new StringBuilder();
        // Category 7 is written as b.Category=1 and stored back into the request. The start time
        // loses its time-of-day part. Both date bounds are strict.
        StrHelper.GetSqlStr("{}", sb, new DynamicParameters(), browseProduct: browse);
        Assert.Contains(" AND ( 1=1 and b.Category=1 and b.CreateDate<'2024-03-10' and b.CreateDate>'2024-03-01' ) ", Flat(sb));
        Assert.Equal(1, browse.Category);

        sb.Clear();
        // DateType 3 starts at midnight of the day after one month ago and ends at GETDATE().
        // Category 2 matches on a non-empty WechatId equal to @VisitorId.
        var start = DateTime.Now.AddMonths(-1).AddDays(1).ToString("yyyy-MM-dd 00:00:00");
        StrHelper.GetV2SqlStr("{}", sb, new DynamicParameters(), null, null, new ReqBrowseProduct { Category = 2, VisitorId = "W", DateType = 3 });
        Assert.Contains("and b.Category=2 and isnull(b.WechatId,'')!='' and b.WechatId =@VisitorId and b.CreateDate<=GETDATE() and b.CreateDate>'" + start + "' ) ", Flat(sb));

        sb.Clear();
        // DateType 1 starts at today's midnight.
        StrHelper.GetSqlStr("{}", sb, new DynamicParameters(), browseProduct: new ReqBrowseProduct { Category = 1, DateType = 1 });
        Assert.Contains("b.CreateDate>'" + DateTime.Now.ToString("yyyy-MM-dd 00:00:00") + "' ) ", Flat(sb));
    }

    [Fact]
    public void ToWhenSqlMakesOneWhenPerTag()
    {
        var tags = new List<PlusTag> { new PlusTag { TagId = "ZYC", TagName = "自有云仓" }, new PlusTag { TagId = "OWN", TagName = "自营" } };
        // Each tag becomes a WHEN on A.ScmEnCode with the name as its THEN value. An empty list
        // gives an empty string, and so does null through the static call.
        Assert.Equal(" WHEN  A.ScmEnCode ='ZYC' THEN '自有云仓'  WHEN  A.ScmEnCode ='OWN' THEN '自营' ", tags.ToWhenSql());
        Assert.Equal("", new List<PlusTag>().ToWhenSql());
        Assert.Equal("", StrHelper.ToWhenSql(null));
    }

    [Fact]
    public void AppSqlStrByApp()
    {
        // GetAppSqlStr reads this process-wide variable, and the expected SQL shows CUST. The
        // value stays set for later code in the same process.
        Environment.SetEnvironmentVariable("CustomizeScmEncode", "CUST");
        var sb = new StringBuilder();
        var p = new DynamicParameters();
        // An AU999 classification widens to the 999 and 9999 gold types and excludes the CUST and
        // ZYCBK scm codes. The search text "5g" becomes the LIKE parameter "%5%", which is
        // compared with the floor of MinGoldWeight.
        StrHelper.GetAppSqlStr(new ProductSearch { GoldTypeItemId = new List<string> { EnumClassification.AU999 }, SearchString = "5g", TagItemId = new List<string> { "jinkanyouhuo" } }.ToJson(), sb, p, null, 7);
        var sql = Flat(sb);
        Assert.Contains("or ( convert(varchar(50), FLOOR(A.MinGoldWeight)) like @searchString", sql);
        Assert.Contains(" AND A.GoldTypeId in ('" + EnumGoldType.GoldTypeId999 + "','" + EnumGoldType.GoldTypeId9999 + "') and A.scmencode != 'CUST' and A.scmEncode!='ZYCBK' ", sql);
        Assert.Equal("%5%", p.Get<string>("@searchString"));

        sb.Clear();
        // GoodsMark CustomizeScmMark keeps only CUST goods. With the given id string the fragment
        // starts with a stock-or-JTJJ condition and ends with a minimum weight of 5.
        StrHelper.GetAppSqlStr(new ProductSearch { GoodsMark = "CustomizeScmMark", GoldTypeItemId = new List<string> { EnumGoldType.GoldTypeId9999 } }.ToJson(), sb, new DynamicParameters(), "85f4d85e-a9a4-4d5d-9cc4-31d95349821d");
        sql = Flat(sb);
        Assert.StartsWith(" and ( LockStockNums < A.StockNums or (A.PriceMechanismId in ( '" + EnumPriceMechanism.PriceMechanismJTJJ + "' ) ))", sql);
        Assert.Contains("and A.scmencode = 'CUST' and ( A.GoldTypeId in ( '" + EnumGoldType.GoldTypeId9999 + "'", sql);
        Assert.EndsWith(" and A.MinGoldWeight>=5 ", sql);

        sb.Clear();
        // The trailing argument 4 limits price mechanisms to GF and AU.
        StrHelper.GetAppSqlStr("{}", sb, new DynamicParameters(), null, 4);
        Assert.Contains("and A.PriceMechanismId in ( '" + EnumPriceMechanism.PriceMechanismGF + "','" + EnumPriceMechanism.AUPriceMechanism + "' ) ) ", Flat(sb));

        // keyword tags: one of the words
        sb.Clear();
        // Each keyword becomes a numbered LIKE parameter ORed after 1=0, so an empty list would
        // match nothing.
        StrHelper.GetAppSqlStr(new ProductSearch { TagStrs = new List<string> { "古风" } }.ToJson(), sb, new DynamicParameters());
        Assert.Contains(" AND ( 1=0 or A.Tags like @tg0 ) ", Flat(sb));
    }

    [Fact]
    public void AddClassificationStrByClassification()
    {
        // Builds only the classification clause for the given ids. A lone 9999 or PT950 becomes a
        // gold-type equality, several ids or AU3D become a ClassificationId IN list, and no ids
        // give an empty string.
        string Cls(params string[] ids) { var sb = new StringBuilder(); sb.AddClassificationStr(new ProductSearch { ClassificationId = ids.ToList() }.ToJson()); return sb.ToString(); }
        Assert.Equal(" AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId9999 + "' ) ", Cls(EnumGoldType.GoldTypeId9999));
        Assert.Equal(" AND a.ClassificationId in ('" + EnumClassification.AU3D + "')", Cls(EnumClassification.AU3D));
        Assert.Equal(" AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeIdPT950 + "') ", Cls(EnumClassification.PT950));
        Assert.Equal(" AND a.ClassificationId in ('" + EnumGoldType.GoldTypeId999 + "','K')", Cls(EnumGoldType.GoldTypeId999, "K"));
        Assert.Equal("", Cls());
    }
}
