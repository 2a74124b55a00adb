/*
 * Builds SQL WHERE fragments for product listing queries by appending AND conditions to a
 * caller-owned StringBuilder and registering some values as Dapper parameters. Each builder parses
 * a ProductSearch from JSON and then adds its sections in a fixed order: shop price settings,
 * browse history, the filters of either the parsed search or an InlayProductSearch, tag groups,
 * and a final category exclusion. The fragments refer to the caller's aliases a (also written A),
 * b and c, so the surrounding query must define them. GetSqlStr filters on price mechanism ids,
 * GetV2SqlStr filters on BuyCategoryId/PriceAddId, and GetSqlStrV3 simply forwards to V2. Several
 * branches change the request objects as they go (extra gold types, a forced MainStoneMark, a
 * stripped keyword), and later sections read those changed values.
 */
using Dapper;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Util;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace TALBEREN.Application.ToolService.Common
{
    /// <summary>
    /// A stateless set of static and extension helpers. Each method either writes into the
    /// StringBuilder passed in or returns a string, so the caller owns the SELECT, the FROM and the
    /// opening WHERE. Every appended fragment starts with AND, or is wrapped in one AND group, so
    /// it has to follow an existing condition such as WHERE 1=1.
    /// </summary>
    public static class StrHelper
    {
        /// <summary>
        /// 获取搜索条件
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static void GetSqlStr(
            string json, StringBuilder sbSql,
            DynamicParameters parameter, List<PlusTagItems> Tags = null,
            List<ShopSearchSetting> searchSettings = null,
            ReqBrowseProduct browseProduct = null,
            PriceAddRelationModel priceAddRelation = null,
            ReqProductTopsModel reqProductTops = null,
            InlayProductSearch inlayProductSearch = null)
        {
            // GetSqlStr appends the full filter for the price-mechanism model in this order: shop
            // settings, browse history, price-add relation, top code, then the ProductSearch
            // filters (or the InlayProductSearch filters when the JSON gives no search), then tag
            // groups and the category exclusion. An optional argument left null skips its section.
            // parameter must be non-null whenever a section that calls Add runs.
            JavaScriptSerializer TheSerializer = new JavaScriptSerializer();
            // JavaScriptSerializer maps the JSON onto ProductSearch. Besides driving the main
            // branch, the parsed object supplies CustomerId to the browse-history section and
            // Platform to the final exclusion.
            var search = TheSerializer.Deserialize<ProductSearch>(json);


            //获取价格追加设置

            StringBuilder strShopSettingSql = new StringBuilder();
            // Each shop setting becomes one parenthesised group. The groups are joined with OR
            // inside a single AND ( ... ), so a product passes if it fits any one setting. For
            // example, two settings give AND ( (setting1) OR (setting2) ).
            if (searchSettings.IsNotEmptyList())
            {
                strShopSettingSql.Append(" \n AND ( \n");
                // Stays false until the first group is written, so OR is placed only between
                // groups and never before the first one.
                bool hasSettingCondition = false;
                foreach (var item in searchSettings)
                {
                    if (hasSettingCondition) {
                        strShopSettingSql.Append( "\n\t OR ");
                    }
                    if (!hasSettingCondition)hasSettingCondition = true;

                    // Settings with the PriceMechanismJTJJ mechanism split on category item. A
                    // setting whose GoldTypeId equals CategoryItemIdTZJT matches that category
                    // item; any other JTJJ setting matches every JTJJ product outside it. Here
                    // GoldTypeId is compared with a category item id, not with a gold type column.
                    if (item.PriceMechanismId == EnumPriceMechanism.PriceMechanismJTJJ )
                    {
                        if (item.GoldTypeId == EnumCategoryItemId.CategoryItemIdTZJT)
                        {
                            // The trailing and 1={PriceAddMark} works as an on/off switch.
                            // PriceAddMark 1 gives 1=1 and keeps the group; any other value, such
                            // as 0 giving 1=0, makes the whole group false. The
                            // GetGoldWeightSearchStr text is added only when GoldWeightMark is 1,
                            // and it removes the configured weight bands.
                            strShopSettingSql.Append(" (a.PriceMechanismId='" + item.PriceMechanismId + "' " + (item.GoldTypeId.IsEmpty() ? "" : " and a.CategoryItemId ='" + item.GoldTypeId + "' ") + " " + (item.GoldWeightMark == 1 ? GetGoldWeightSearchStr(item) : "") + string.Format(" and 1={0} ", item.PriceAddMark) + ") ");
                        }
                        else
                        {
                            // Non-TZJT JTJJ settings ignore their own GoldTypeId and exclude the
                            // TZJT category item instead. This keeps them disjoint from a TZJT
                            // setting in the same list.
                            strShopSettingSql.Append(
                                " (a.PriceMechanismId='" + item.PriceMechanismId + "' and a.CategoryItemId !='" + EnumCategoryItemId.CategoryItemIdTZJT + "' "
                                + " " + (item.GoldWeightMark == 1 ? GetGoldWeightSearchStr(item) : "") + string.Format(" and 1={0} ", item.PriceAddMark) + ") ");
                        }
                    }
                    else if (item.PriceMechanismId == EnumPriceMechanism.PriceMechanismGF)
                    {
                        // For a PriceMechanismGF setting, the exclusion list comes from the whole
                        // settings list, not just this item. It holds every setting whose
                        // GoldTypeId equals the upper-cased GoldTypeId99999 and whose PriceAddMark
                        // is not 1. Those gold types are then excluded from the GF group, so a
                        // switched-off 99999 setting also hides GF products of that gold type.
                        List<ShopSearchSetting> shopSearchSettings = searchSettings.Where(t => t.GoldTypeId == EnumGoldType.GoldTypeId99999.ToUpper() && t.PriceAddMark != 1).ToList();
                        StringBuilder strNotIn = new StringBuilder();
                        if (shopSearchSettings.IsNotEmptyList())
                        {
                            strNotIn.Append("  AND (  ");
                            bool hasGoldTypeExclusion = false;
                            foreach (var goldType in shopSearchSettings)
                            {
                                // The exclusions are joined with and, so the product's GoldTypeId
                                // must differ from every listed id. The whole list is wrapped in
                                // one AND ( ... ).
                                if (hasGoldTypeExclusion)
                                {
                                    strNotIn.Append(" \t and ");
                                }
                                if (!hasGoldTypeExclusion)
                                    hasGoldTypeExclusion = true;

                                strNotIn.Append("  a.GoldTypeId !='" + goldType.GoldTypeId + "' ");
                            }
                            strNotIn.Append(" ) ");
                        }
                        // When no setting qualifies, strNotIn stays empty and the GF group filters
                        // only on mechanism, weight bands and the PriceAddMark switch.
                        strShopSettingSql.Append(
                              " (a.PriceMechanismId='" + item.PriceMechanismId + "' "
                            + strNotIn.ToString() + " "
                            + (item.GoldWeightMark == 1 ? GetGoldWeightSearchStr(item) : "") + string.Format(" and 1={0} ", item.PriceAddMark) + ") ");
                    }
                    else
                    {
                        // Every other mechanism filters on the setting's GoldTypeId against
                        // a.GoldTypeId, or on the mechanism alone when GoldTypeId is empty.
                        strShopSettingSql.Append(" (a.PriceMechanismId='" + item.PriceMechanismId + "' " + (item.GoldTypeId.IsEmpty() ? "" : " and a.GoldTypeId ='" + item.GoldTypeId + "' ") + " " + (item.GoldWeightMark == 1 ? GetGoldWeightSearchStr(item) : "") + string.Format(" and 1={0} ", item.PriceAddMark) + ") ");
                    }
                }
                // Closes the OR group. strShopSettingSql is kept after this point because the
                // ProductTopId subqueries further down reuse the same text.
                strShopSettingSql.Append("\n) ");

                sbSql.Append(strShopSettingSql.ToString());
                sbSql.Append(" ");
            }



            //获取浏览记录搜索条件
            if (browseProduct.IsNotEmpty())
            {
                // The browse-history conditions sit in one AND ( 1=1 ... ) group; the 1=1 seed
                // lets every following condition start with and. They refer to alias b, which the
                // caller's query must define.
                sbSql.Append( " AND ( 1=1 \n");

                LinqExtensions.True<CustomerApiLogEntity>();

                // CustomerId is read from the parsed JSON search, not from browseProduct.
                if (search.CustomerId.IsNotEmpty())
                {
                    sbSql.Append( " and  b.CustomerId=@CustomerId ");
                    parameter.Add("@CustomerId", search.CustomerId);
                }
                // Any Category other than 1 or 2 is rewritten to 1 on the caller's own
                // browseProduct object, so the caller sees the changed value afterwards. For
                // example, Category 0 or 3 is treated as 1.
                if (!(browseProduct.Category == 1 || browseProduct.Category == 2))
                {
                    browseProduct.Category = 1;
                }
                if (browseProduct.Category == 1)
                {
                    // Category 1 matches the visitor on b.StoreCustomerId. Category 2 (below) also
                    // requires a non-blank b.WechatId and matches the visitor on that column. In
                    // both cases the visitor id is bound as @VisitorId.
                    sbSql.Append( string.Format("\n and  b.Category={0} ", browseProduct.Category) );
                    if (!browseProduct.VisitorId.IsEmpty())
                    {
                        sbSql.Append("\n and  b.StoreCustomerId=@VisitorId ");
                        parameter.Add("@VisitorId", browseProduct.VisitorId);
                    }
                }
                else if (browseProduct.Category == 2)
                {
                    sbSql.Append(string.Format("\n and  b.Category={0} and isnull(b.WechatId,'')!='' ", browseProduct.Category ));
                    if (!browseProduct.VisitorId.IsEmpty())
                    {
                        sbSql.Append("\n and b.WechatId =@VisitorId ");
                        parameter.Add("@VisitorId", browseProduct.VisitorId);
                    }
                }
                // An explicit StartDate and EndDate pair takes priority over DateType. If only one
                // of the two dates is given, DateType decides instead.
                if (browseProduct.StartDate.IsNotEmpty() && browseProduct.EndDate.IsNotEmpty())
                {

                    // Each date is written as yyyy-MM-dd, which compares as midnight of that day,
                    // and both comparisons are strict. With start day S and end day E, a row must
                    // fall after S 00:00 and before E 00:00, so rows stamped on day E are not
                    // included.
                    sbSql.Append(string.Format("\n and  b.CreateDate<'{0:yyyy-MM-dd}' and b.CreateDate>'{1:yyyy-MM-dd}' ", browseProduct.EndDate.ToDate(), browseProduct.StartDate.ToDate()));
                }
                else if (!browseProduct.DateType.IsEmpty())
                {
                    // The start is first set to today minus six days, truncated to midnight
                    // through the string round trip. This value is kept when DateType is none of
                    // the cases 1 to 5.
                    DateTime dt = DateTime.Now;
                    dt = dt.AddDays(-6);
                    DateTime startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                    // Each case recomputes the start from now. Case 1 is today at midnight and
                    // case 2 is six days back. Cases 3, 4 and 5 go back 1, 6 and 12 months and
                    // then forward one day. For example, in case 3 on day 15 of a month, the start
                    // becomes day 16 of the previous month at 00:00.
                    switch (browseProduct.DateType)
                    {
                        case 1:
                            dt = DateTime.Now;
                            startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                            break;
                        case 2:
                            dt = DateTime.Now;
                            dt = dt.AddDays(-6);
                            startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                            break;
                        case 3:
                            dt = DateTime.Now;
                            dt = dt.AddMonths(-1);
                            dt = dt.AddDays(1);
                            startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                            break;
                        case 4:
                            dt = DateTime.Now;
                            dt = dt.AddMonths(-6);
                            dt = dt.AddDays(1);
                            startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                            break;
                        case 5:
                            dt = DateTime.Now;
                            dt = dt.AddMonths(-12);
                            dt = dt.AddDays(1);
                            startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                            break;
                    }
                    // The upper bound is the database clock (GETDATE()), while the lower bound
                    // comes from the application clock. The lower bound is strict, so in case 1 a
                    // row stamped exactly at today's midnight is left out.
                    sbSql.Append("\n and  b.CreateDate<=GETDATE() and b.CreateDate>'" + startTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }
                sbSql.Append(") ");
            }

            //获取价格追加关系的配置
            if (priceAddRelation.IsNotEmpty())
            {
                // The relation filters are independent AND conditions on alias A. Their parameters
                // use @Rel-prefixed names, so they do not collide with the @PriceMechanismId and
                // @GoldTypeId that the search branch may add later.
                if (priceAddRelation.PriceMechanismId.IsNotEmpty())
                {
                    sbSql.Append(" and  A.PriceMechanismId=@RelPriceMechanismId ");
                    parameter.Add("@RelPriceMechanismId", priceAddRelation.PriceMechanismId);
                    // The incoming mechanism id is upper-cased before the comparison, so it
                    // matches only if EnumPriceMechanism.PriceMechanismJTJJ is held in upper case.
                    // A JTJJ relation then filters by category item instead of gold type,
                    // mirroring the shop-setting split above.
                    if (priceAddRelation.PriceMechanismId.ToUpper() == EnumPriceMechanism.PriceMechanismJTJJ)
                    {
                        if (priceAddRelation.GoldTypeId?.ToUpper() == EnumCategoryItemId.CategoryItemIdTZJT)
                        {
                            sbSql.Append(" and a.CategoryItemId =@RelGoldTypeId ");
                            parameter.Add("@RelGoldTypeId", priceAddRelation.GoldTypeId);
                        }
                        else
                        {
                            sbSql.Append(" and a.CategoryItemId !='" + EnumCategoryItemId.CategoryItemIdTZJT + "' ");
                        }
                    }
                }

                // GoldTypeId is used as a gold type only when the mechanism is not JTJJ; for JTJJ
                // it was already used as a category item above. This guard keeps @RelGoldTypeId
                // from being added twice. A null mechanism id makes the ?. comparison true, so it
                // counts as not JTJJ.
                if (priceAddRelation.GoldTypeId.IsNotEmpty() && priceAddRelation.PriceMechanismId?.ToUpper() != EnumPriceMechanism.PriceMechanismJTJJ)
                {
                    sbSql.Append(" and  A.GoldTypeId=@RelGoldTypeId ");
                    parameter.Add("@RelGoldTypeId", priceAddRelation.GoldTypeId);
                }

                if (priceAddRelation.ClassificationId.IsNotEmpty())
                {
                    sbSql.Append(" and  A.ClassificationId=@RelClassificationId ");
                    parameter.Add("@RelClassificationId", priceAddRelation.ClassificationId);
                }

            }
            // The top-code filter uses alias c, which the caller's query must define. A null
            // request or a blank EnCode adds nothing.
            if (reqProductTops != null && reqProductTops.EnCode.IsNotEmpty())
            {
                sbSql.Append("\n AND c.EnCode=@TopsEnCode ");
                parameter.Add("@TopsEnCode", reqProductTops.EnCode);
            }

            // One of three paths runs from here: the ProductSearch filters when the JSON produced
            // a search, otherwise the InlayProductSearch filters, or, when neither exists, only
            // the MainStoneMark 0 default.
            if (search is not null)
            {

                // A list of one id is bound as a named parameter; a longer list is inlined through
                // Str.GetWhereIds. The same one-versus-many pattern repeats below for categories,
                // category items, gold types, products and goods numbers.
                if (search.PriceMechanismIds.IsNotEmptyList())
                {
                    if (search.PriceMechanismIds.Count == 1)
                    {
                        sbSql.Append("\n AND a.PriceMechanismId =@PriceMechanismId ");
                        parameter.Add("@PriceMechanismId", search.PriceMechanismIds[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.PriceMechanismId IN (" + Str.GetWhereIds(search.PriceMechanismIds) + ") ");
                    }
                }
                if (search.ProductTopId.IsNotEmptyList())
                {
                    // Only the first ProductTopId is examined, and only the two fixed ids below
                    // change the query; any other id adds nothing. Each one builds a TOP 100
                    // subquery over view_Store_ProductMain aliased a1, the first ordered by
                    // CreateDate descending and the second by OrderCount descending.
                    string tid = search.ProductTopId[0].ToString();
                    if (tid == "512AD2A7-4AFA-4EB2-8C04-77116B7999C7")
                    {
                        // The shop-setting text is reused with every "a." turned into "a1.", so
                        // the top 100 are chosen only from products that pass the same price
                        // settings. When no settings were given the text is empty, and only the
                        // fixed category exclusion limits the subquery.
                        sbSql.Append("\n AND A.productId in ( SELECT TOP 100 a1.ProductId FROM [dbo].[view_Store_ProductMain] a1 WHERE 1=1 " + strShopSettingSql.ToString().Replace("a.", "a1.") + "  AND A1.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde' ORDER BY a1.CreateDate desc) ");
                    }
                    if (tid == "EF56DD05-C8A6-4F16-A8D0-92AEA135B4CC")
                    {
                        sbSql.Append("\n AND A.productId in ( SELECT TOP 100 a1.ProductId FROM [dbo].[view_Store_ProductMain] a1 WHERE 1=1 " + strShopSettingSql.ToString().Replace("a.", "a1.") + "  AND A1.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde'  ORDER BY a1.OrderCount desc) ");
                    }
                }

                // The keyword is matched with one LIKE pattern against goods number, title,
                // ZhaiYao, gold type name and tags, all inside one OR group that is closed after
                // the optional weight match.
                if (!string.IsNullOrWhiteSpace(search.SearchString))
                {
                    sbSql.Append("\n AND ( A.GoodsNo like @SearchString or A.Title like @searchString or A.ZhaiYao like @searchString  or A.GoldTypeName like @searchString or A.Tags like @SearchString  ");
                    // LastIndexOf(x) + 1 == Length is true exactly when the keyword ends with 'g'
                    // or '克'. When the character is missing, LastIndexOf returns -1 and the sum is
                    // 0, which never equals the length of a non-blank keyword. Example: "5g" gives
                    // 1 + 1 = 2 = Length, so the floored min and max gold weights are also
                    // searched.
                    if (search.SearchString.LastIndexOf("g") + 1 == search.SearchString.Length || search.SearchString.LastIndexOf("克") + 1 == search.SearchString.Length)
                    {
                        sbSql.Append(" or (  convert(varchar(50), FLOOR(A.MinGoldWeight)) like @searchString or convert(varchar(50), FLOOR(A.MaxGoldWeight)) like @searchString )  ");
                        // Replace removes every 'g' and '克' in the keyword, not only the trailing
                        // one, and writes the result back to the parsed search object.
                        search.SearchString = search.SearchString.Replace("g", "").Replace("克", "");
                    }
                    sbSql.Append(" ) ");

                    // The strip happens before this line, so the stripped keyword is used for
                    // every column in the group. For example, "18g" becomes %18% and also searches
                    // titles and goods numbers for 18. The % wrappers make this a contains match.
                    parameter.Add("@searchString", "%" + search.SearchString + "%");

                }

                // Four9ToThree9Mark limits results to products whose own mark is 1 or 2. Further
                // down, it also widens a GoldTypeId999 gold type request to include
                // GoldTypeId9999.
                if (search.Four9ToThree9Mark.ToBool())
                {
                    sbSql.Append("\n AND ( A.Four9ToThree9Mark = 1 or A.Four9ToThree9Mark = 2 ) ");
                }

                // A null or empty CategoryId list adds no category filter. One id is bound as
                // @CategoryId and several are inlined.
                if (search.CategoryId != null && search.CategoryId.Count > 0)
                {
                    if (search.CategoryId.Count == 1)
                    {
                        sbSql.Append("\n AND a.CategoryId =@CategoryId ");
                        parameter.Add("@CategoryId", search.CategoryId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND A.CategoryId in (" + Str.GetWhereIds(search.CategoryId) + ")");
                    }

                }
                if (search.CategoryItemId != null && search.CategoryItemId.Count > 0)
                {
                    if (search.CategoryItemId.Count == 1)
                    {
                        sbSql.Append("\n AND a.CategoryItemId =@CategoryItemId ");
                        parameter.Add("@CategoryItemId", search.CategoryItemId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND A.CategoryItemId in (" + Str.GetWhereIds(search.CategoryItemId) + ")");
                    }

                }
                // When a classification list or a GoodsMark is given, gold types are filtered more
                // plainly. Only the else branch below adds the extra classification and mechanism
                // limits for the 999-family gold types.
                if ((search.ClassificationId != null && search.ClassificationId.Count > 0) || !search.GoodsMark.IsEmpty())
                {
                    if (search.GoldTypeItemId != null && search.GoldTypeItemId.Count > 0)
                    {
                        // With Four9ToThree9Mark set and GoldTypeId999 requested, GoldTypeId9999
                        // is appended to the caller's list and the combined list is inlined. If
                        // 9999 was already present it appears twice, which IN tolerates.
                        if (search.Four9ToThree9Mark.ToBool() && search.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId999))
                        {
                            search.GoldTypeItemId.Add(EnumGoldType.GoldTypeId9999);
                            sbSql.Append("\n AND A.GoldTypeId in (" + Str.GetWhereIds(search.GoldTypeItemId) + ")");
                        }
                        else
                        {
                            if (search.GoldTypeItemId.Count == 1)
                            {
                                // A single GoldTypeIdSPSC entry becomes a filter on the
                                // PriceMechanismCPSC mechanism instead of a gold type filter.
                                if (search.GoldTypeItemId[0] == EnumGoldType.GoldTypeIdSPSC)
                                {
                                    sbSql.Append("\n AND A.PriceMechanismId='" + EnumPriceMechanism.PriceMechanismCPSC + "' ");
                                }
                                else
                                {
                                    sbSql.Append("\n AND a.GoldTypeId =@GoldTypeId ");
                                    parameter.Add("@GoldTypeId", search.GoldTypeItemId[0]);
                                }
                            }
                            else
                            {
                                sbSql.Append("\n AND A.GoldTypeId in (" + Str.GetWhereIds(search.GoldTypeItemId) + ")");
                            }
                        }
                    }
                }
                else
                {
                    if (search.GoldTypeItemId != null && search.GoldTypeItemId.Count > 0)
                    {
                        if (search.GoldTypeItemId.Count == 1 && search.GoldTypeItemId[0] == EnumGoldType.GoldTypeIdSPSC)
                        {
                            string scmPriceMechanismId = EnumPriceMechanism.PriceMechanismCPSC;
                            if (scmPriceMechanismId.IsNotEmpty())
                            {
                                sbSql.Append("\n AND A.PriceMechanismId='" + scmPriceMechanismId + "' ");
                            }
                        }
                        else
                        {
                            if (search.Four9ToThree9Mark.ToBool() && search.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId999))
                            {
                                search.GoldTypeItemId.Add(EnumGoldType.GoldTypeId9999);
                                sbSql.Append("\n AND A.GoldTypeId in (" + Str.GetWhereIds(search.GoldTypeItemId) + ")");
                            }
                            else
                            {
                                if (search.GoldTypeItemId.Count == 1)
                                {
                                    sbSql.Append("\n AND a.GoldTypeId =@GoldTypeId ");
                                    parameter.Add("@GoldTypeId", search.GoldTypeItemId[0]);
                                }
                                else
                                {
                                    sbSql.Append("\n AND A.GoldTypeId in (" + Str.GetWhereIds(search.GoldTypeItemId) + ")");
                                }
                            }

                            // If any 999-family gold type was requested and the search names no
                            // price mechanisms, results are further limited to the AU999
                            // classification and to the AUPriceMechanism or JTJJ mechanisms. An
                            // explicit PriceMechanismIds list skips these extra limits.
                            if (search.GoldTypeItemId.IsNotEmptyList())
                            {
                                if (search.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId999) ||
                                    search.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId9999) ||
                                    search.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId99999))
                                {
                                    if (!search.PriceMechanismIds.IsNotEmptyList())
                                    {
                                        sbSql.Append("\n AND ( a.ClassificationId = '" + EnumClassification.AU999 + "') ");
                                        sbSql.Append("\n AND ( a.PriceMechanismId = '" + EnumPriceMechanism.AUPriceMechanism + "' or  a.PriceMechanismId = '" + EnumPriceMechanism.PriceMechanismJTJJ + "' ) ");
                                    }
                                }
                            }
                        }
                    }
                }
                // Only the first matching case applies. A single-entry list is mapped case by
                // case: a 999-family id becomes a gold type filter, TZJT a category item filter,
                // several mechanism ids a mechanism filter, AU3D both the 3D and 5D mechanisms,
                // and PT950 its gold type. Most special cases require that no PriceMechanismIds
                // were sent; otherwise the list falls through to the generic ClassificationId IN
                // at the end.
                if (search.ClassificationId != null && search.ClassificationId.Count > 0)
                {
                    if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumGoldType.GoldTypeId999))
                    {
                        sbSql.Append("\n AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId999 + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumGoldType.GoldTypeId9999))
                    {
                        sbSql.Append("\n AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId9999 + "'  ) ");
                    }
                    else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumGoldType.GoldTypeId99999))
                    {
                        sbSql.Append("\n AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId99999 + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumCategoryItemId.CategoryItemIdTZJT) && !search.PriceMechanismIds.IsNotEmptyList())
                    {
                        sbSql.Append("\n AND ( a.CategoryItemId = '" + EnumCategoryItemId.CategoryItemIdTZJT + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumPriceMechanism.PriceMechanismUnit) && !search.PriceMechanismIds.IsNotEmptyList())
                    {
                        sbSql.Append("\n AND ( a.PriceMechanismId = '" + EnumPriceMechanism.PriceMechanismUnit + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumPriceMechanism.PriceMechanismHJXQ) && !search.PriceMechanismIds.IsNotEmptyList())
                    {
                        sbSql.Append("\n AND ( a.PriceMechanismId = '" + EnumPriceMechanism.PriceMechanismHJXQ + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumPriceMechanism.PriceMechanismZSXQ) && !search.PriceMechanismIds.IsNotEmptyList())
                    {
                        // The ZSXQ case sets search.MainStoneMark to 1. The MainStoneMark block at
                        // the end reads that value, so this case also limits results to products
                        // with MainStoneMark 1.
                        search.MainStoneMark = 1;
                        sbSql.Append("\n AND ( a.PriceMechanismId = '" + EnumPriceMechanism.PriceMechanismZSXQ + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumPriceMechanism.PriceMechanismTJDZ) && !search.PriceMechanismIds.IsNotEmptyList())
                    {
                        // Applies the same MainStoneMark override as the ZSXQ case, for the TJDZ
                        // mechanism.
                        search.MainStoneMark = 1;
                        sbSql.Append("\n AND ( a.PriceMechanismId = '" + EnumPriceMechanism.PriceMechanismTJDZ + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && (search.ClassificationId.Contains(EnumClassification.AU3D)) && !search.PriceMechanismIds.IsNotEmptyList())
                    {
                        sbSql.Append("\n AND ( a.PriceMechanismId in( '" + EnumPriceMechanism.PriceMechanism3D + "','" + EnumPriceMechanism.PriceMechanism5D + "') ) ");
                    }
                    else if (search.ClassificationId.Count == 1 && (search.ClassificationId.Contains(EnumClassification.AUGF)) && !search.PriceMechanismIds.IsNotEmptyList())
                    {
                        sbSql.Append("\n AND ( a.PriceMechanismId = '" + EnumPriceMechanism.PriceMechanismGF + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && (search.ClassificationId.Contains(EnumClassification.AU5G)) && !search.PriceMechanismIds.IsNotEmptyList())
                    {
                        sbSql.Append("\n AND ( a.PriceMechanismId = '" + EnumPriceMechanism.PriceMechanism5G + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && (search.ClassificationId.Contains(EnumClassification.AUJXY)) && !search.PriceMechanismIds.IsNotEmptyList())
                    {
                        sbSql.Append("\n AND ( a.PriceMechanismId = '" + EnumPriceMechanism.PriceMechanismJXY + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && (search.ClassificationId.Contains(EnumClassification.PT950)) && !search.PriceMechanismIds.IsNotEmptyList())
                    {
                        sbSql.Append("\n AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeIdPT950 + "') ");
                    }
                    else if (search.ClassificationId.Count == 1 && (search.ClassificationId.Contains(EnumClassification.AU750Fense)))
                    {
                        // AU750Fense is expanded into the four fixed classification ids listed
                        // here, which are inlined into an IN list.
                        List<string> classificationIds = new List<string>() { "47077632-fe72-46fe-9803-8efe79d04f5d", "54a34e74-c85c-4989-9530-0fcd833f88ea", "6d1d6ced-1d76-45a3-9080-5b5ce333bf86", "73874631-12b2-4625-8363-7d69bc35f341" };
                        sbSql.Append("\n AND a.ClassificationId in (" + Str.GetWhereIds(classificationIds) + ")");
                    }
                    else
                    {
                        sbSql.Append("\n AND a.ClassificationId in (" + Str.GetWhereIds(search.ClassificationId) + ")");
                    }
                    // Unless AUZZ was among the requested classifications, one fixed
                    // classification id is excluded on top of whichever case above applied.
                    if (!search.ClassificationId.Contains(EnumClassification.AUZZ))
                    {
                        sbSql.Append(" AND ( a.ClassificationId != '6af9811e-6b11-4f1e-b654-b5a72d548f03') ");
                    }
                }
                // A weight bound of zero or less means no bound. Each side is independent, so a
                // request may give only a minimum or only a maximum.
                if (search.GoldWeightStart > 0)
                {
                    sbSql.Append("\n AND A.MinGoldWeight>=@MinWeight ");
                    parameter.Add("@MinWeight", search.GoldWeightStart);
                }
                if (search.GoldWeightEnd > 0)
                {
                    sbSql.Append("\n AND A.MaxGoldWeight<=@MaxWeight ");
                    parameter.Add("@MaxWeight", search.GoldWeightEnd);
                }
                // The ring size filter checks stock rows with StatusMark 1. When both bounds are
                // above zero, the SizeInt column is compared and rows with a null or 0 SizeInt are
                // skipped. When only one bound is above zero, the SizeStr column is compared
                // instead. Both bounds at zero add nothing.
                if (search.SizeStrStart.ToDouble() > 0 && search.SizeStrEnd.ToDouble() > 0)
                {
                    sbSql.Append(" \n AND EXISTS ( select 1 from dbo.Product_Stock  b(NoLock)  WHERE StatusMark=1 AND ISNULL(b.SizeInt,0)!=0 AND a.GoodsNo=b.GoodsNo AND b.SizeInt >= @SizeStrStart AND b.SizeInt <= @SizeStrEnd ) ");
                    parameter.Add("@SizeStrStart", search.SizeStrStart);
                    parameter.Add("@SizeStrEnd", search.SizeStrEnd);
                }
                else if (search.SizeStrStart.ToDouble() > 0 && search.SizeStrEnd.ToDouble() == 0)
                {
                    sbSql.Append("\n AND EXISTS ( select 1 from dbo.Product_Stock  b(NoLock)  WHERE StatusMark=1 AND a.GoodsNo=b.GoodsNo AND ISNULL(b.SizeStr,'')!='' AND b.SizeStr >= @SizeStrStart )");
                    parameter.Add("@SizeStrStart", search.SizeStrStart);
                }
                else if (search.SizeStrStart.ToDouble() == 0 && search.SizeStrEnd.ToDouble() > 0)
                {
                    sbSql.Append("\n AND EXISTS ( select 1 from dbo.Product_Stock  b with(NoLock)  WHERE StatusMark=1 AND a.GoodsNo=b.GoodsNo AND ISNULL(b.SizeStr,'')!='' AND b.SizeStr <= @SizeStrEnd  )");
                    parameter.Add("@SizeStrEnd", search.SizeStrEnd);
                }
                // StoneWeights is sorted ascending in place. The first value then becomes the
                // lower bound and the second the upper bound; any further values are ignored.
                // Example: [0.5, 0.3, 1.0] sorts to [0.3, 0.5, 1.0] and gives ValueDec between 0.3
                // and 0.5. A single value sets only the lower bound.
                if (search.StoneWeights.IsNotEmptyList())
                {
                    search.StoneWeights.Sort((x, y) => x.CompareTo(y));
                    if (search.StoneWeights.Count > 0)
                    {
                        StringBuilder strBuilder = new StringBuilder();
                        strBuilder.Append($" AND EXISTS( SELECT DISTINCT ProductId FROM Product_ProductStockSize b with(nolock) WHERE b.CategoryId = 22 AND b.ValueDec>={search.StoneWeights[0]} ");
                        if (search.StoneWeights.Count > 1) {
                            strBuilder.Append($" AND b.ValueDec<={search.StoneWeights[1]} ");
                        }
                        strBuilder.Append(" AND b.ProductId=a.ProductId )");
                        sbSql.Append("\n " + strBuilder.ToString() + " ");
                    }
                }

                // GoodsMark "SpecialMark" keeps products that have SpecialMark 1 or carry one
                // fixed price mechanism id.
                if (search.GoodsMark == "SpecialMark")
                {
                    sbSql.Append("\n AND (A.SpecialMark=1 or A.PriceMechanismId='7EAAE0CE-D9E4-46CD-9892-4259538BF252') ");
                }

                // Blank ids are dropped and the cleaned list replaces search.ProductId; a list of
                // only blanks adds no filter. The MainStoneMark default below reads the cleaned
                // list again.
                if (search.ProductId != null && search.ProductId.Count > 0)
                {
                    search.ProductId = search.ProductId.Where(t => t.IsNotEmpty()).ToList();
                    if (search.ProductId.IsNotEmptyList())
                    {
                        if (search.ProductId.Count == 1)
                        {
                            sbSql.Append("\n AND a.ProductId =@ProductId ");
                            parameter.Add("@ProductId", search.ProductId[0]);
                        }
                        else
                        {
                            sbSql.Append("\n and A.ProductId in (" + Str.GetWhereIds(search.ProductId) + ") ");
                        }
                    }
                }
                // Excluded ids get the same cleanup as ProductId, but negated: one id uses != and
                // several use NOT IN.
                if (search.NotProductId != null && search.NotProductId.Count > 0)
                {
                    search.NotProductId = search.NotProductId.Where(t => t.IsNotEmpty()).ToList();
                    if (search.NotProductId.IsNotEmptyList())
                    {
                        if (search.NotProductId.Count == 1)
                        {
                            sbSql.Append("\n AND a.ProductId !=@NotProductId ");
                            parameter.Add("@NotProductId", search.NotProductId[0]);
                        }
                        else
                        {
                            sbSql.Append("\n and A.ProductId not in (" + Str.GetWhereIds(search.NotProductId) + ") ");
                        }
                    }
                }
                // A value of zero or less adds no stock-quantity limit; a positive value is
                // written directly into the SQL text.
                if (search.MinStockQuantity > 0)
                {
                    sbSql.Append("\n and A.StockQuantity >= " + search.MinStockQuantity + " ");
                }

                if (search.GoodsNos.IsNotEmptyList())
                {
                    if (search.GoodsNos.Count == 1)
                    {
                        sbSql.Append("\n and A.GoodsNo =@GoodsNo ");
                        parameter.Add("@GoodsNo", search.GoodsNos[0]);
                    }
                    else
                    {
                        sbSql.Append("\n and A.GoodsNo in (" + Str.GetWhereIds(search.GoodsNos) + ") ");
                    }
                }
                if (search.ProductIntId.IsNotEmpty())
                {
                    sbSql.Append("\n AND A.ProductIntId=@ProductIntId ");
                    parameter.Add("@ProductIntId", search.ProductIntId);
                }

                #region 关键词标签搜索
                // The tag keywords form one OR group seeded with 1=0, so each non-blank keyword
                // adds "or A.Tags like @tgN". k counts only non-blank entries, which keeps the
                // names consecutive: ["a", "", "b"] gives @tg0 = %a% and @tg1 = %b%.
                if (search.TagStrs != null && search.TagStrs.Count > 0)
                {
                    sbSql.Append("\n AND ( 1=0 ");
                    int k = 0;
                    foreach (var item in search.TagStrs)
                    {
                        if (!item.IsEmpty())
                        {
                            sbSql.Append("  or A.Tags like @tg" + k.ToString() + " ");
                            parameter.Add("@tg" + k.ToString(), "%" + item + "%");
                            k++;
                        }
                    }
                    sbSql.Append(" ) ");
                }
                #endregion

                // With no MainStoneMark given, results are limited to MainStoneMark 0 (null counts
                // as 0), unless the search names explicit products by ProductId, ProductIntId or
                // GoodsNos. A given value of 2 means no limit, and any other value must match
                // exactly. For example, 1 (which the ZSXQ and TJDZ cases also set) keeps only
                // products with MainStoneMark 1.
                if (search.MainStoneMark.IsEmpty() )
                {
                    if (!search.ProductId.IsNotEmptyList() && search.ProductIntId.IsEmpty() && !search.GoodsNos.IsNotEmptyList())
                    {
                        sbSql.Append("\n AND ISNULL(a.MainStoneMark,0)=0 ");
                    }
                }
                else
                {
                    if (search.MainStoneMark != 2)
                    {
                        sbSql.Append($"\n AND ISNULL(a.MainStoneMark,0)={search.MainStoneMark} ");
                    }
                }
            }
            else if (inlayProductSearch.IsNotEmpty())
            {
                #region 镶嵌搜索商品

                // The inlay branch runs only when the JSON produced no search. It mirrors the
                // search branch for mechanisms, tops, keyword, categories and weights, but differs
                // in classification mapping, size columns, stone weight matching and the
                // MainStoneMark default. The fields it rewrites (SearchString, GoldTypeItemId,
                // ProductId and the StoneWeights order) belong to the caller's inlayProductSearch
                // object.
                if (inlayProductSearch.PriceMechanismIds.IsNotEmptyList())
                {
                    if (inlayProductSearch.PriceMechanismIds.Count == 1)
                    {
                        sbSql.Append("\n AND a.PriceMechanismId =@PriceMechanismId ");
                        parameter.Add("@PriceMechanismId", inlayProductSearch.PriceMechanismIds[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.PriceMechanismId IN (" + Str.GetWhereIds(inlayProductSearch.PriceMechanismIds) + ") ");
                    }
                }
                if (inlayProductSearch.ProductTopId.IsNotEmptyList())
                {


                    // Uses the same two fixed top ids and a1 subqueries as the search branch,
                    // again built from the shop-setting text.
                    string tid = inlayProductSearch.ProductTopId[0].ToString();
                    if (tid == "512AD2A7-4AFA-4EB2-8C04-77116B7999C7")
                    {
                        sbSql.Append("\n AND A.productId in ( SELECT TOP 100 a1.ProductId FROM [dbo].[view_Store_ProductMain] a1 WHERE 1=1 " + strShopSettingSql.ToString().Replace("a.", "a1.") + "  AND A1.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde' ORDER BY a1.CreateDate desc) ");
                    }
                    if (tid == "EF56DD05-C8A6-4F16-A8D0-92AEA135B4CC")
                    {
                        sbSql.Append("\n AND A.productId in ( SELECT TOP 100 a1.ProductId FROM [dbo].[view_Store_ProductMain] a1 WHERE 1=1 " + strShopSettingSql.ToString().Replace("a.", "a1.") + "  AND A1.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde'  ORDER BY a1.OrderCount desc) ");
                    }
                }

                // Uses the same keyword rules as the search branch; the stripped keyword is
                // written back to inlayProductSearch.
                if (!string.IsNullOrWhiteSpace(inlayProductSearch.SearchString))
                {
                    sbSql.Append("\n AND ( A.GoodsNo like @SearchString or A.Title like @searchString or A.ZhaiYao like @searchString  or A.GoldTypeName like @searchString or A.Tags like @SearchString  ");
                    if (inlayProductSearch.SearchString.LastIndexOf("g") + 1 == inlayProductSearch.SearchString.Length || inlayProductSearch.SearchString.LastIndexOf("克") + 1 == inlayProductSearch.SearchString.Length)
                    {
                        sbSql.Append(" or (  convert(varchar(50), FLOOR(A.MinGoldWeight)) like @searchString or convert(varchar(50), FLOOR(A.MaxGoldWeight)) like @searchString )  ");
                        inlayProductSearch.SearchString = inlayProductSearch.SearchString.Replace("g", "").Replace("克", "");
                    }
                    sbSql.Append(" ) ");

                    parameter.Add("@searchString", "%" + inlayProductSearch.SearchString + "%");

                }

                if (inlayProductSearch.Four9ToThree9Mark.ToBool())
                {
                    sbSql.Append("\n AND ( A.Four9ToThree9Mark = 1 or A.Four9ToThree9Mark = 2 ) ");
                }

                if (inlayProductSearch.CategoryId != null && inlayProductSearch.CategoryId.Count > 0)
                {
                    if (inlayProductSearch.CategoryId.Count == 1)
                    {
                        sbSql.Append("\n AND a.CategoryId =@CategoryId ");
                        parameter.Add("@CategoryId", inlayProductSearch.CategoryId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND A.CategoryId in (" + Str.GetWhereIds(inlayProductSearch.CategoryId) + ")");
                    }

                }
                if (inlayProductSearch.CategoryItemId != null && inlayProductSearch.CategoryItemId.Count > 0)
                {
                    if (inlayProductSearch.CategoryItemId.Count == 1)
                    {
                        sbSql.Append("\n AND a.CategoryItemId =@CategoryItemId ");
                        parameter.Add("@CategoryItemId", inlayProductSearch.CategoryItemId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND A.CategoryItemId in (" + Str.GetWhereIds(inlayProductSearch.CategoryItemId) + ")");
                    }

                }
                // Unlike the search branch, this classification/GoodsMark path has no
                // Four9ToThree9Mark widening and no SPSC mapping: gold types are filtered exactly
                // as given.
                if ((inlayProductSearch.ClassificationId != null && inlayProductSearch.ClassificationId.Count > 0) || !inlayProductSearch.GoodsMark.IsEmpty())
                {
                    if (inlayProductSearch.GoldTypeItemId != null && inlayProductSearch.GoldTypeItemId.Count > 0)
                    {
                        if (inlayProductSearch.GoldTypeItemId.Count == 1)
                        {
                            sbSql.Append("\n AND a.GoldTypeId =@GoldTypeId ");
                            parameter.Add("@GoldTypeId", inlayProductSearch.GoldTypeItemId[0]);
                        }
                        else
                        {
                            sbSql.Append("\n AND A.GoldTypeId in (" + Str.GetWhereIds(inlayProductSearch.GoldTypeItemId) + ")");
                        }
                    }
                }
                else
                {
                    if (inlayProductSearch.GoldTypeItemId != null && inlayProductSearch.GoldTypeItemId.Count > 0)
                    {
                        if (inlayProductSearch.GoldTypeItemId.Count == 1 && inlayProductSearch.GoldTypeItemId[0] == EnumGoldType.GoldTypeIdSPSC)
                        {
                            string scmPriceMechanismId = EnumPriceMechanism.PriceMechanismCPSC;
                            if (scmPriceMechanismId.IsNotEmpty())
                            {
                                sbSql.Append("\n AND A.PriceMechanismId='" + scmPriceMechanismId + "' ");
                            }
                        }
                        else
                        {
                            if (inlayProductSearch.Four9ToThree9Mark.ToBool() && inlayProductSearch.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId999))
                            {
                                inlayProductSearch.GoldTypeItemId.Add(EnumGoldType.GoldTypeId9999);
                                sbSql.Append("\n AND A.GoldTypeId in (" + Str.GetWhereIds(inlayProductSearch.GoldTypeItemId) + ")");
                            }
                            else
                            {
                                if (inlayProductSearch.GoldTypeItemId.Count == 1)
                                {
                                    sbSql.Append("\n AND a.GoldTypeId =@GoldTypeId ");
                                    parameter.Add("@GoldTypeId", inlayProductSearch.GoldTypeItemId[0]);
                                }
                                else
                                {
                                    sbSql.Append("\n AND A.GoldTypeId in (" + Str.GetWhereIds(inlayProductSearch.GoldTypeItemId) + ")");
                                }
                            }

                            // Here the 999-family extra limits apply whatever PriceMechanismIds
                            // holds, and they allow only AUPriceMechanism, without the JTJJ
                            // alternative that the search branch accepts.
                            if (inlayProductSearch.GoldTypeItemId.IsNotEmptyList())
                            {
                                if (inlayProductSearch.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId999) ||
                                    inlayProductSearch.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId9999) ||
                                    inlayProductSearch.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId99999))
                                {
                                    sbSql.Append("\n AND ( a.ClassificationId = '" + EnumClassification.AU999 + "') ");
                                    sbSql.Append("\n AND ( a.PriceMechanismId = '" + EnumPriceMechanism.AUPriceMechanism + "') ");
                                }
                            }
                        }
                    }
                }
                // The inlay classification mapping works as follows. The 999-family ids map to
                // gold types. Three ids read from configuration apply: Classification18K and
                // Classification750ZS as gold types, and ClassificationLZ as a category. PT950
                // maps to its gold type, AU3D to itself, and AU750Fense to the four fixed ids. A
                // single unmatched id is bound as @ClassificationId, and several are inlined.
                if (inlayProductSearch.ClassificationId != null && inlayProductSearch.ClassificationId.Count > 0)
                {
                    if (inlayProductSearch.ClassificationId.Count == 1 && inlayProductSearch.ClassificationId.Contains(EnumGoldType.GoldTypeId999))
                    {
                        sbSql.Append("\n AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId999 + "') ");
                    }
                    else if (inlayProductSearch.ClassificationId.Count == 1 && inlayProductSearch.ClassificationId.Contains(EnumGoldType.GoldTypeId9999))
                    {
                        sbSql.Append("\n AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId9999 + "'  ) ");
                    }
                    else if (inlayProductSearch.ClassificationId.Count == 1 && inlayProductSearch.ClassificationId.Contains(EnumGoldType.GoldTypeId99999))
                    {
                        sbSql.Append("\n AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId99999 + "') ");
                    }
                    else if (inlayProductSearch.ClassificationId.Count == 1 && inlayProductSearch.ClassificationId.Contains(Config.GetValue("Classification18K")))
                    {
                        sbSql.Append("\n AND ( a.GoldTypeId = '" + Config.GetValue("Classification18K") + "') ");
                    }
                    else if (inlayProductSearch.ClassificationId.Count == 1 && inlayProductSearch.ClassificationId.Contains(Config.GetValue("Classification750ZS")))
                    {
                        sbSql.Append("\n AND (  a.GoldTypeId = '" + Config.GetValue("Classification750ZS") + "') ");
                    }
                    else if (inlayProductSearch.ClassificationId.Count == 1 && inlayProductSearch.ClassificationId.Contains(Config.GetValue("ClassificationLZ")))
                    {
                        sbSql.Append("\n AND (  a.CategoryId = '" + Config.GetValue("ClassificationLZ") + "') ");
                    }
                    else if (inlayProductSearch.ClassificationId.Count == 1 && inlayProductSearch.ClassificationId.Contains(EnumClassification.PT950))
                    {
                        sbSql.Append("\n AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeIdPT950 + "') ");
                    }
                    else if (inlayProductSearch.ClassificationId.Count == 1 && inlayProductSearch.ClassificationId.Contains(EnumClassification.AU3D))
                    {
                        sbSql.Append("\n AND a.ClassificationId ='" + EnumClassification.AU3D + "' ");
                    }
                    else if (inlayProductSearch.ClassificationId.Count == 1 && (inlayProductSearch.ClassificationId.Contains(EnumClassification.AU750Fense)))
                    {
                        List<string> classificationIds = new List<string>() { "47077632-fe72-46fe-9803-8efe79d04f5d", "54a34e74-c85c-4989-9530-0fcd833f88ea", "6d1d6ced-1d76-45a3-9080-5b5ce333bf86", "73874631-12b2-4625-8363-7d69bc35f341" };
                        sbSql.Append("\n AND a.ClassificationId in (" + Str.GetWhereIds(classificationIds) + ")");
                    }
                    else if (inlayProductSearch.ClassificationId.Count == 1)
                    {
                        sbSql.Append("\n AND a.ClassificationId =@ClassificationId ");
                        parameter.Add("@ClassificationId", inlayProductSearch.ClassificationId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.ClassificationId in (" + Str.GetWhereIds(inlayProductSearch.ClassificationId) + ")");
                    }
                }
                if (inlayProductSearch.GoldWeightStart > 0)
                {
                    sbSql.Append("\n AND A.MinGoldWeight>=@MinWeight ");
                    parameter.Add("@MinWeight", inlayProductSearch.GoldWeightStart);
                }
                if (inlayProductSearch.GoldWeightEnd > 0)
                {
                    sbSql.Append("\n AND A.MaxGoldWeight<=@MaxWeight ");
                    parameter.Add("@MaxWeight", inlayProductSearch.GoldWeightEnd);
                }
                // All three size cases here compare SizeInt and skip rows where it is null or 0.
                // The search branch, by contrast, switches to SizeStr when only one bound is
                // given.
                if (inlayProductSearch.SizeStrStart.ToDouble() > 0 && inlayProductSearch.SizeStrEnd.ToDouble() > 0)
                {
                    sbSql.Append(" \n AND EXISTS ( select GoodsNo from dbo.Product_Stock  b with(NoLock)  WHERE StatusMark=1 AND ISNULL(b.SizeInt,0)!=0 AND a.GoodsNo=b.GoodsNo AND b.SizeInt >= @SizeStrStart AND b.SizeInt <= @SizeStrEnd ) ");
                    parameter.Add("@SizeStrStart", inlayProductSearch.SizeStrStart);
                    parameter.Add("@SizeStrEnd", inlayProductSearch.SizeStrEnd);
                }
                else if (inlayProductSearch.SizeStrStart.ToDouble() > 0 && inlayProductSearch.SizeStrEnd.ToDouble() == 0)
                {
                    sbSql.Append("\n AND EXISTS ( select GoodsNo from dbo.Product_Stock  b with(NoLock)  WHERE StatusMark=1 AND ISNULL(b.SizeInt,0)!=0 AND a.GoodsNo=b.GoodsNo AND b.SizeInt >= @SizeStrStart )");
                    parameter.Add("@SizeStrStart", inlayProductSearch.SizeStrStart);
                }
                else if (inlayProductSearch.SizeStrStart.ToDouble() == 0 && inlayProductSearch.SizeStrEnd.ToDouble() > 0)
                {
                    sbSql.Append("\n AND EXISTS ( select GoodsNo from dbo.Product_Stock  b with(NoLock)  WHERE StatusMark=1 AND ISNULL(b.SizeInt,0)!=0 AND a.GoodsNo=b.GoodsNo AND b.SizeInt <= @SizeStrEnd  )");
                    parameter.Add("@SizeStrEnd", inlayProductSearch.SizeStrEnd);
                }

                if (inlayProductSearch.StoneWeights.IsNotEmptyList())
                {
                    inlayProductSearch.StoneWeights.Sort((x, y) => x.CompareTo(y));
                    // IsStoneWeightRange chooses between a range built from the first two sorted
                    // values, as in the search branch, and an exact match on every listed value.
                    // Example: [0.3, 0.5] as a range matches anything from 0.3 to 0.5; as a list
                    // it matches only 0.3 or 0.5.
                    if (inlayProductSearch.IsStoneWeightRange)
                    {
                        if (inlayProductSearch.StoneWeights.Count > 0)
                        {
                            StringBuilder strBuilder = new StringBuilder();
                            strBuilder.Append(
                                $@" {"\n"}  AND EXISTS( SELECT DISTINCT ProductId  FROM dbo.Product_ProductStockSize b with(nolock) WHERE b.CategoryId = 22 
                                AND b.ValueDec>={inlayProductSearch.StoneWeights[0]} ");
                            if (inlayProductSearch.StoneWeights.Count > 1)
                            {
                                strBuilder.Append($@" AND b.ValueDec<={inlayProductSearch.StoneWeights[1]} ");
                            }
                            strBuilder.Append(" AND b.ProductId=a.ProductId )");
                            sbSql.Append("\n " + strBuilder.ToString() + " ");
                        }
                    }
                    else
                    {
                        // In list mode the values are joined into single-quoted literals; for
                        // example, [0.3, 0.5] gives ValueDec IN ( '0.3','0.5' ).
                        sbSql.Append($@" AND EXISTS( SELECT DISTINCT ProductId FROM dbo.Product_ProductStockSize b with(nolock) WHERE   CategoryId = 22 AND ValueDec IN ( '{string.Join("','",inlayProductSearch.StoneWeights)}' ) AND ProductId=a.ProductId ) ");
                    }
                }

                // StockSizes, Claritys and Colors are each bound as numbered parameters through
                // AddListParameters, with their own prefixes @ss, @cl and @co. The three lists
                // therefore never reuse each other's names or the @tg keyword names. Each list
                // must be matched by a stock-size row of its fixed CategoryId.
                if (inlayProductSearch.StockSizes.IsNotEmptyList())
                {
                    sbSql.Append($@" {"\n"} AND EXISTS( SELECT DISTINCT ProductId
                    FROM dbo.Product_ProductStockSize b with(nolock) WHERE CategoryId = 21
                    AND ValueDec IN ( {AddListParameters(parameter, "@ss", inlayProductSearch.StockSizes)} ) AND b.ProductId=a.ProductId )");
                }
                if (inlayProductSearch.Claritys.IsNotEmptyList())
                {
                    sbSql.Append($@" {"\n"} AND EXISTS( SELECT DISTINCT ProductId
                    FROM dbo.Product_ProductStockSize b with(nolock) WHERE   CategoryId = 23
                    AND ValueStr IN ( {AddListParameters(parameter, "@cl", inlayProductSearch.Claritys)} ) AND b.ProductId=a.ProductId )");
                }
                if (inlayProductSearch.Colors.IsNotEmptyList())
                {
                    sbSql.Append($@" {"\n"} AND EXISTS( SELECT DISTINCT ProductId 
                    FROM dbo.Product_ProductStockSize b with(nolock) WHERE CategoryId = 24
                    AND ValueStr IN ( {AddListParameters(parameter, "@co", inlayProductSearch.Colors)} ) AND b.ProductId=a.ProductId )");
                }

                if (inlayProductSearch.GoodsMark == "SpecialMark")
                {
                    sbSql.Append("\n AND (A.SpecialMark=1 or A.PriceMechanismId='7EAAE0CE-D9E4-46CD-9892-4259538BF252') ");
                }

                // TopEncode filters only when exactly one code is sent; two or more codes add no
                // top filter at all.
                if (inlayProductSearch.TopEncode.IsNotEmptyList() && inlayProductSearch.TopEncode.Count==1)
                {
                    sbSql.Append("\n AND EXISTS(SELECT 1 FROM dbo.Product_ProductTop b WITH(NOLOCK) INNER JOIN dbo.Product_ProductTopDetail c WITH(NOLOCK) ON c.ProductTopId = b.ProductTopId WHERE b.encode=@TopEncode and a.ProductId=c.ProductId) ");
                    parameter.Add("@TopEncode", inlayProductSearch.TopEncode[0]);
                }

                // Blank product ids are removed and the cleaned list is stored back; the
                // MainStoneMark default below then tests that cleaned list.
                if (inlayProductSearch.ProductId != null && inlayProductSearch.ProductId.Count > 0)
                {
                    inlayProductSearch.ProductId = inlayProductSearch.ProductId.Where(t => t.IsNotEmpty()).ToList();
                    if (inlayProductSearch.ProductId.IsNotEmptyList())
                    {
                        if (inlayProductSearch.ProductId.Count == 1)
                        {
                            sbSql.Append("\n AND a.ProductId =@ProductId ");
                            parameter.Add("@ProductId", inlayProductSearch.ProductId[0]);
                        }
                        else
                        {
                            sbSql.Append("\n and A.ProductId in (" + Str.GetWhereIds(inlayProductSearch.ProductId) + ") ");
                        }
                    }
                }

                if (inlayProductSearch.GoodsNos.IsNotEmptyList())
                {
                    if (inlayProductSearch.GoodsNos.Count == 1)
                    {
                        sbSql.Append("\n AND a.GoodsNo =@GoodsNo ");
                        parameter.Add("@GoodsNo", inlayProductSearch.GoodsNos[0]);
                    }
                    else
                    {
                        sbSql.Append("\n and A.GoodsNo in (" + Str.GetWhereIds(inlayProductSearch.GoodsNos) + ") ");
                    }
                }
                if (inlayProductSearch.ProductIntId.IsNotEmpty())
                {
                    sbSql.Append("\n AND A.ProductIntId=@ProductIntId ");
                    parameter.Add("@ProductIntId", inlayProductSearch.ProductIntId);
                }

                #region 关键词标签搜索
                if (inlayProductSearch.TagStrs != null && inlayProductSearch.TagStrs.Count > 0)
                {
                    sbSql.Append("\n AND ( 1=0 ");
                    int k = 0;
                    foreach (var item in inlayProductSearch.TagStrs)
                    {
                        if (!item.IsEmpty())
                        {
                            sbSql.Append("  or A.Tags like @tg" + k.ToString() + " ");
                            parameter.Add("@tg" + k.ToString(), "%" + item + "%");
                            k++;
                        }
                    }
                    sbSql.Append(" ) ");
                }
                #endregion

                // The inlay default is the opposite of the search branch. With no MainStoneMark
                // given, only products with MainStoneMark 1 are shown, unless explicit ProductIds
                // were sent. A given value, including 2, is matched exactly.
                if (inlayProductSearch.MainStoneMark.IsEmpty())
                {
                    if (!inlayProductSearch.ProductId.IsNotEmptyList() )
                    {
                        sbSql.Append("\n AND ISNULL(a.MainStoneMark,0)=1 ");
                    }
                }
                else
                {
                    sbSql.Append($"\n AND ISNULL(a.MainStoneMark,0)={inlayProductSearch.MainStoneMark} ");
                }
                #endregion
            }
            else
            {
                // When neither search data nor inlay data exist, results are limited to
                // MainStoneMark 0, with null counting as 0.
                sbSql.Append("\n AND ISNULL(a.MainStoneMark,0)=0 ");
            }

            // Tags are grouped by TagId. Each distinct TagId adds its own EXISTS, and any listed
            // item within that group matches. Example: (T1,i1), (T1,i2), (T2,i3) require a product
            // to carry i1 or i2, and also i3.
            if (Tags != null && Tags.Count > 0)
            {
                foreach (var tagId in Tags.Select(p => p.TagId).Distinct().ToList())
                {
                    List<string> queryTagItemIds = Tags.Where(p => p.TagId == tagId).Select(p => p.TagItemId).ToList();
                    sbSql.Append("\n AND EXISTS(  ");
                    sbSql.Append(" select distinct pta.ProductId from [dbo].[view_Store_Product_TagAlbums] pta(NOLOCK) ");
                    sbSql.Append(" where pta.TagItemId in (" + Str.GetWhereIds(queryTagItemIds) + ") AND pta.ProductId=a.ProductId  ");
                    sbSql.Append(" ) ");
                }
            }

            // The fixed category exclusion is skipped only when a search was parsed and its
            // Platform is 2. Every other case, including the inlay path, excludes that category.
            if (search.IsEmpty() || search.Platform != 2)
            {
                sbSql.Append("\n AND A.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde' ");
            }
        }


        public static void GetAppSqlStr(string json, StringBuilder sbSql, DynamicParameters parameter, string UserId = null, int AppId = 0, List<ProductTagItemEntity> Tags = null)
        {
            // GetAppSqlStr is a simpler builder driven by an app id and an optional user id. It
            // inlines most lists through Str.GetWhereIds, binds the keyword, weights and sizes as
            // parameters, and ends with fixed per-user and per-app limits. Unlike GetSqlStr, it
            // has no MainStoneMark handling and no final category exclusion.
            JavaScriptSerializer TheSerializer = new JavaScriptSerializer();
            var search = TheSerializer.Deserialize<ProductSearch>(json);
            if (!string.IsNullOrWhiteSpace(search.SearchString))
            {
                // The app keyword search also matches A.Content, which the other builders do not
                // search.
                sbSql.Append(" AND ( A.GoodsNo like @SearchString or A.Title like @searchString or A.ZhaiYao like @searchString or A.Content like @searchString  or A.GoldTypeName like @searchString    or A.Tags like @SearchString  ");
                if (search.SearchString.LastIndexOf("g") + 1 == search.SearchString.Length || search.SearchString.LastIndexOf("克") + 1 == search.SearchString.Length)
                {
                    sbSql.Append(" or (  convert(varchar(50), FLOOR(A.MinGoldWeight)) like @searchString or convert(varchar(50), FLOOR(A.MaxGoldWeight)) like @searchString )  ");
                    search.SearchString = search.SearchString.Replace("g", "").Replace("克", "");
                }
                sbSql.Append(" ) ");

                parameter.Add("@searchString", "%" + search.SearchString + "%");

            }
            else
            {
                // Without a keyword, the result keeps only products with LockStockNums below
                // A.StockNums, plus any JTJJ-mechanism product whatever its stock. A keyword
                // search skips this stock limit.
                sbSql.Append("  and ( LockStockNums < A.StockNums or (A.PriceMechanismId in ( '" + EnumPriceMechanism.PriceMechanismJTJJ + "' ) ))");
            }
            if (search.CategoryId != null && search.CategoryId.Count > 0)
            {
                sbSql.Append(" AND A.CategoryId in (" + Str.GetWhereIds(search.CategoryId) + ")");

            }
            if (search.CategoryItemId != null && search.CategoryItemId.Count > 0)
            {
                sbSql.Append(" AND A.CategoryItemId in (" + Str.GetWhereIds(search.CategoryItemId) + ")");

            }
            if ((search.ClassificationId != null && search.ClassificationId.Count > 0) || !search.GoodsMark.IsEmpty())
            {
                if (search.GoldTypeItemId != null && search.GoldTypeItemId.Count > 0)
                {
                    sbSql.Append(" AND A.GoldTypeId in (" + Str.GetWhereIds(search.GoldTypeItemId) + ")");
                }
            }
            else
            {
                if (search.GoldTypeItemId != null && search.GoldTypeItemId.Count > 0)
                {
                    // AppId 7 ignores the listed gold types unless the list contains
                    // EnumClassification.AU999. In that case results are limited to GoldTypeId999
                    // and GoldTypeId9999; for this app no other gold type value adds anything.
                    if (AppId == 7)
                    {
                        if (search.GoldTypeItemId.Contains(EnumClassification.AU999))
                        {
                            sbSql.Append(" AND A.GoldTypeId in ('" + EnumGoldType.GoldTypeId999 + "','" + EnumGoldType.GoldTypeId9999 + "')");
                        }
                    }
                    else
                    {
                        sbSql.Append(" AND A.GoldTypeId in (" + Str.GetWhereIds(search.GoldTypeItemId) + ")");
                        // The extra AU999 classification and AUPriceMechanism limits apply only
                        // when exactly one gold type was sent and it belongs to the 999 family; a
                        // list of several skips them.
                        if (search.GoldTypeItemId.Count == 1)
                        {
                            if (search.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId999) ||
                                search.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId9999) ||
                                search.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId99999))
                            {
                                sbSql.Append(" AND ( a.ClassificationId = '" + EnumClassification.AU999 + "') ");
                                sbSql.Append(" AND ( a.PriceMechanismId = '" + EnumPriceMechanism.AUPriceMechanism + "') ");
                            }
                        }
                    }

                }
            }
            // Uses the same first-match classification mapping as AddClassificationStr below,
            // including the three configuration-driven ids; lists of several ids go to the IN
            // list.
            if (search.ClassificationId != null && search.ClassificationId.Count > 0)
            {

                if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumGoldType.GoldTypeId999))
                {
                    sbSql.Append(" AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId999 + "') ");
                }
                else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumGoldType.GoldTypeId9999))
                {
                    sbSql.Append(" AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId9999 + "'  ) ");
                }
                else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumGoldType.GoldTypeId99999))
                {
                    sbSql.Append(" AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId99999 + "') ");
                }
                else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(Config.GetValue("Classification18K")))
                {
                    sbSql.Append(" AND ( a.GoldTypeId = '" + Config.GetValue("Classification18K") + "') ");
                }
                else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(Config.GetValue("Classification750ZS")))
                {
                    sbSql.Append(" AND (  a.GoldTypeId = '" + Config.GetValue("Classification750ZS") + "') ");
                }
                else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(Config.GetValue("ClassificationLZ")))
                {
                    sbSql.Append(" AND (  a.CategoryId = '" + Config.GetValue("ClassificationLZ") + "') ");
                }
                else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumClassification.AU3D))
                {
                    sbSql.Append(" AND a.ClassificationId in ('" + EnumClassification.AU3D + "')");
                }
                else if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumClassification.PT950))
                {
                    sbSql.Append(" AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeIdPT950 + "') ");
                }
                else
                {
                    sbSql.Append(" AND a.ClassificationId in (" + Str.GetWhereIds(search.ClassificationId) + ")");
                }
            }
            // Weight bounds follow the same rule as in GetSqlStr: zero or less means no bound on
            // that side.
            if (search.GoldWeightStart > 0)
            {
                sbSql.Append(" AND A.MinGoldWeight>=@MinWeight ");
                parameter.Add("@MinWeight", search.GoldWeightStart);
            }
            if (search.GoldWeightEnd > 0)
            {
                sbSql.Append(" AND A.MaxGoldWeight<=@MaxWeight ");
                parameter.Add("@MaxWeight", search.GoldWeightEnd);
            }
            // Sizes are matched through an IN list of goods numbers grouped from stock rows with
            // StatusMark 1. SizeStr is always compared, and null, blank and '0' values are
            // skipped.
            if (search.SizeStrStart.ToDouble() > 0 && search.SizeStrEnd.ToDouble() > 0)
            {
                //根据库存查询表商品编号，然后关联到商品表中
                sbSql.Append(" AND  A.GOODSNO IN ( select GoodsNo from [dbo].[Product_Stock]  With(NoLock)  WHERE StatusMark=1  AND SizeStr is not null  AND SizeStr!='' AND SizeStr!='0' and sizeStr >= @SizeStrStart and SizeStr <= @SizeStrEnd group by GoodsNo )");
                parameter.Add("@SizeStrStart", search.SizeStrStart);
                parameter.Add("@SizeStrEnd", search.SizeStrEnd);
            }
            else if (search.SizeStrStart.ToDouble() > 0 && search.SizeStrEnd.ToDouble() == 0)
            {
                sbSql.Append(" AND  A.GOODSNO IN ( select GoodsNo from [dbo].[Product_Stock]  With(NoLock)  WHERE StatusMark=1  AND SizeStr is not null  AND SizeStr!='' AND SizeStr!='0' and sizeStr >= @SizeStrStart  group by GoodsNo )");
                parameter.Add("@SizeStrStart", search.SizeStrStart);
            }
            else if (search.SizeStrStart.ToDouble() == 0 && search.SizeStrEnd.ToDouble() > 0)
            {
                sbSql.Append(" AND  A.GOODSNO IN ( select GoodsNo from [dbo].[Product_Stock]  With(NoLock)  WHERE StatusMark=1  AND SizeStr is not null  AND SizeStr!='' AND SizeStr!='0'  and SizeStr <= @SizeStrEnd group by GoodsNo )");
                parameter.Add("@SizeStrEnd", search.SizeStrEnd);
            }

            if (search.GoodsMark == "SpecialMark")
            {
                sbSql.Append("\n AND (A.SpecialMark=1 or A.PriceMechanismId='7EAAE0CE-D9E4-46CD-9892-4259538BF252') ");
            }

            // Here explicit product ids are inlined as given, without the blank-id cleanup or
            // single-id parameter used in the other builders.
            if (search.ProductId != null && search.ProductId.Count > 0)
            {
                sbSql.Append(" and A.ProductId in (" + Str.GetWhereIds(search.ProductId) + ") ");
            }

            if (search.TagItemId != null && search.TagItemId.Contains("jinkanyouhuo") && search.TagItemId.Contains("kedinghuo"))
            {
                search.TagItemId.Remove("jinkanyouhuo");
                search.TagItemId.Remove("kedinghuo");
            }
            else if (search.TagItemId != null && search.TagItemId.Contains("jinkanyouhuo"))
            {
                search.TagItemId.Remove("jinkanyouhuo");
            }
            else if (search.TagItemId != null && search.TagItemId.Contains("kedinghuo"))
            {
                search.TagItemId.Remove("kedinghuo");
            }

            // Keywords use the same 1=0-seeded OR group and consecutive @tgN numbering as in
            // GetSqlStr.
            if (search.TagStrs != null && search.TagStrs.Count > 0)
            {
                sbSql.Append(" AND ( 1=0 ");
                int k = 0;
                foreach (var item in search.TagStrs)
                {
                    if (!item.IsEmpty())
                    {
                        sbSql.Append("  or A.Tags like @tg" + k.ToString() + " ");
                        parameter.Add("@tg" + k.ToString(), "%" + item + "%");
                        k++;
                    }
                }
                sbSql.Append(" ) ");

            }

            // Tag groups here use A.ProductId IN (subquery) instead of a correlated EXISTS, with
            // the same AND between TagIds and OR between items.
            if (Tags != null && Tags.Count > 0)
            {
                foreach (var tagId in Tags.Select(p => p.TagId).Distinct().ToList())
                {
                    List<string> queryTagItemIds = Tags.Where(p => p.TagId == tagId).Select(p => p.TagItemId).ToList();
                    sbSql.Append(" AND A.ProductId in ( ");
                    sbSql.Append(" select distinct pta.ProductId from [dbo].[view_Store_Product_TagAlbums] pta ");
                    sbSql.Append(" where pta.TagItemId in (" + Str.GetWhereIds(queryTagItemIds) + ") ");
                    sbSql.Append(" ) ");
                }
            }

            // GoodsMark "CustomizeScmMark" switches to products whose scmencode equals the
            // CustomizeScmEncode configuration value; every other request excludes those products.
            if (search.GoodsMark == "CustomizeScmMark")
            {
                sbSql.Append(" and A.scmencode = '" + Config.GetValue("CustomizeScmEncode") + "' ");
            }
            else
            {
                sbSql.Append(" and A.scmencode != '" + Config.GetValue("CustomizeScmEncode") + "' ");
            }

            if (UserId is not null)
            {
                // Two fixed user ids are limited to GoldTypeId9999/99999 or the three listed
                // mechanisms, and also to a MinGoldWeight of at least 5.
                if (UserId == "dd3bdd5b-3e4b-4ab0-935c-6a084b898c98" || UserId == "85f4d85e-a9a4-4d5d-9cc4-31d95349821d")
                {
                    sbSql.Append(" and ( A.GoldTypeId  in ( '" + EnumGoldType.GoldTypeId9999 + "','" + EnumGoldType.GoldTypeId99999 + "')  " +
                        "or A.PriceMechanismId in ( '" + EnumPriceMechanism.PriceMechanism3D + "','" + EnumPriceMechanism.PriceMechanism5G + "' ,'" + EnumPriceMechanism.PriceMechanismGF + "'  ) ) ");
                    sbSql.Append(" and A.MinGoldWeight>=5 ");
                }
            }
            // AppId 4 requires both a 999 or 9999 gold type and either the GF or the AU mechanism.
            if (AppId == 4)
            {
                sbSql.Append(" and ( A.GoldTypeId  in ( '" + EnumGoldType.GoldTypeId999 + "','" + EnumGoldType.GoldTypeId9999 + "')  " +
                    "and A.PriceMechanismId in ( '" + EnumPriceMechanism.PriceMechanismGF + "','" + EnumPriceMechanism.AUPriceMechanism + "'  ) ) ");
            }
            if (AppId == 5)
            {
                // AppId 5 keeps GoldTypeId9999 products that meet one of the listed category or
                // category-item minimum weights. Example: a product in the first listed category
                // item qualifies only with a MinGoldWeight of 30 or more, and one in the first
                // listed category needs 50.
                sbSql.Append(" and ( A.GoldTypeId  in ( '" + EnumGoldType.GoldTypeId9999 + "') " +
                    "and ((A.Categoryitemid='28547e8c-853c-4330-9ece-6c49c190d00e' and A.MinGoldWeight>=30 ) " +
                    "or ( A.Categoryid='8b618d3b-2d00-4401-ae58-47d6ffef3ae8' and  A.MinGoldWeight>=50 ) " +
                    "or ( A.Categoryid='d3e7b671-6f0a-43fb-8db7-e95541a5c770' and  A.MinGoldWeight>=50 ) " +
                    "or  ( A.Categoryitemid='770c39bd-6229-4cb4-8b96-bcaf923a0143' and  A.MinGoldWeight>=10 )  " +
                    "or  ( A.Categoryitemid='81d99a29-6375-4c5b-88aa-34bba028718e' and  A.MinGoldWeight>=1 )  " +
                    "or  ( A.Categoryitemid='3fdf8298-1c9a-442f-8af7-74b466133862' and  A.MinGoldWeight>=10 )  " +
                    "or  ( A.Categoryitemid='2f0043c4-4fa6-4521-94d9-39bea6e1722d' and  A.MinGoldWeight>=10 )  ) ) ");
            }
            // Any positive AppId also excludes scmEncode 'ZYCBK'. AppId 0, the default, skips this
            // and every per-app limit above.
            if (AppId > 0)
            {
                sbSql.Append(" and A.scmEncode!='ZYCBK'  ");
            }
        }

        /// <summary>
        /// 添加产品分类条件
        /// </summary>
        /// <param name="sbSql"></param>
        /// <param name="json"></param>
        public static void AddClassificationStr(this StringBuilder sbSql, string json)
        {
            // This is the extension form of the classification mapping. It reads ClassificationId
            // from the JSON and appends at most one condition. Each single-id special case appends
            // and returns at once, so only the first match applies. Anything else, including a
            // list of several ids, falls to the final ClassificationId IN, and a null or empty
            // list appends nothing.
            JavaScriptSerializer TheSerializer = new JavaScriptSerializer();
            var search = TheSerializer.Deserialize<ProductSearch>(json);
            if (search.ClassificationId != null && search.ClassificationId.Count > 0)
            {

                if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumGoldType.GoldTypeId999))
                {
                    sbSql.Append(" AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId999 + "') ");
                    return;
                }
                if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumGoldType.GoldTypeId9999))
                {
                    sbSql.Append(" AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId9999 + "' ) ");
                    return;
                }
                if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumGoldType.GoldTypeId99999))
                {
                    sbSql.Append(" AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeId99999 + "') ");
                    return;
                }
                // Classification18K and Classification750ZS are configuration values. They are
                // compared with the requested id and written as gold type filters, while
                // ClassificationLZ below becomes a category filter.
                if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(Config.GetValue("Classification18K")))
                {
                    sbSql.Append(" AND ( a.GoldTypeId = '" + Config.GetValue("Classification18K") + "') ");
                    return;
                }
                if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(Config.GetValue("Classification750ZS")))
                {
                    sbSql.Append(" AND (  a.GoldTypeId = '" + Config.GetValue("Classification750ZS") + "') ");
                    return;
                }
                if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(Config.GetValue("ClassificationLZ")))
                {
                    sbSql.Append(" AND (  a.CategoryId = '" + Config.GetValue("ClassificationLZ") + "') ");
                    return;
                }
                if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumClassification.AU3D))
                {
                    sbSql.Append(" AND a.ClassificationId in ('" + EnumClassification.AU3D + "')");
                    return;
                }
                if (search.ClassificationId.Count == 1 && search.ClassificationId.Contains(EnumClassification.PT950))
                {
                    sbSql.Append(" AND ( a.GoldTypeId = '" + EnumGoldType.GoldTypeIdPT950 + "') ");
                    return;
                }
                sbSql.Append(" AND a.ClassificationId in (" + Str.GetWhereIds(search.ClassificationId) + ")");
            }
        }

        /// <summary>
        /// 获取搜索条件
        /// </summary>
        /// <param name="searchSetting"></param>
        /// <returns></returns>
        private static string GetGoldWeightSearchStr(this ShopSearchSetting searchSetting)
        {
            // Turns a setting's gold-weight bands into exclusions. Each valid band (both ends
            // non-negative and start below end) adds not ( MinGoldWeight >= start and
            // MaxGoldWeight < end ), and the bands are joined with and inside one group. Example:
            // bands (0,5) and (10,20) drop any product lying wholly inside either band. Bands such
            // as (5,5) or (-1,3) are skipped, and with none left the result is empty.
            StringBuilder stringBuilder = new StringBuilder();

            if (searchSetting.GoldWeightMark == 1 && searchSetting.GoldWeightList.IsNotEmptyList())
            {
                int j = 0;
                foreach (var item in searchSetting.GoldWeightList)
                {
                    if (item.StartGold >= 0 && item.EndGold >= 0 && item.StartGold < item.EndGold)
                    {
                        // j counts only accepted bands. So " and (" opens before the first
                        // accepted band even if earlier bands were skipped, and the closing
                        // parenthesis is added only when j > 0.
                        if (j == 0)
                        {
                            stringBuilder.Append(" and (");
                        }
                        if (j > 0)
                        {
                            stringBuilder.Append($" and ");
                        }

                        stringBuilder.Append($" not ( a.MinGoldWeight>={item.StartGold} and a.MaxGoldWeight<{item.EndGold}   )");
                        j++;
                    }
                }
                if (j > 0)
                {
                    stringBuilder.Append(" ) ");
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// 获取搜索条件
        /// </summary>
        /// <param name="searchSettings"></param>
        public static void GetSqlSearchSetting(
            this StringBuilder sbSql,
            List<ShopSearchSetting> searchSettings = null)
        {
            //获取价格追加设置
            StringBuilder strShopSettingSql = new StringBuilder();
            // A stand-alone version of the shop-setting group from GetSqlStr, with the same
            // OR-joined groups and PriceAddMark switch. It lacks the special GF gold type
            // exclusion, so GF settings take the generic gold type path. Nothing is appended when
            // the list is null or empty.
            if (searchSettings.IsNotEmptyList())
            {
                strShopSettingSql.Append(" \n AND ( \n");
                bool hasSettingCondition = false;
                foreach (var item in searchSettings)
                {
                    if (hasSettingCondition)
                    {
                        strShopSettingSql.Append("\n\t OR ");
                    }
                    if (!hasSettingCondition) hasSettingCondition = true;

                    if (item.PriceMechanismId == EnumPriceMechanism.PriceMechanismJTJJ)
                    {
                        if (item.GoldTypeId == EnumCategoryItemId.CategoryItemIdTZJT)
                        {
                            strShopSettingSql.Append(" (a.PriceMechanismId='" + item.PriceMechanismId + "' " + (item.GoldTypeId.IsEmpty() ? "" : " and a.CategoryItemId ='" + item.GoldTypeId + "' ") + " " + (item.GoldWeightMark == 1 ? GetGoldWeightSearchStr(item) : "") + string.Format(" and 1={0} ", item.PriceAddMark) + ") ");
                        }
                        else
                        {
                            strShopSettingSql.Append(
                                " (a.PriceMechanismId='" + item.PriceMechanismId + "' and a.CategoryItemId !='" + EnumCategoryItemId.CategoryItemIdTZJT + "' "
                                + " " + (item.GoldWeightMark == 1 ? GetGoldWeightSearchStr(item) : "") + string.Format(" and 1={0} ", item.PriceAddMark) + ") ");
                        }
                    }
                    else
                    {
                        strShopSettingSql.Append(" (a.PriceMechanismId='" + item.PriceMechanismId + "' " + (item.GoldTypeId.IsEmpty() ? "" : " and a.GoldTypeId ='" + item.GoldTypeId + "' ") + " " + (item.GoldWeightMark == 1 ? GetGoldWeightSearchStr(item) : "") + string.Format(" and 1={0} ", item.PriceAddMark) + ") ");
                    }
                }
                strShopSettingSql.Append("\n) ");

                sbSql.Append(strShopSettingSql.ToString());
            }
        }

        /// <summary>
        /// 获取金价优惠搜索条件
        /// </summary>
        /// <param name="plusTags"></param>
        /// <returns></returns>
        public static string ToWhenSql(this List<PlusTag> plusTags)
        {
            // Produces only WHEN ... THEN ... clauses that map A.ScmEnCode to a tag name, so the
            // caller must supply CASE, any ELSE, and END around them. Example: two tags give two
            // WHEN clauses in list order. A null or empty list returns an empty string.
            if (plusTags.IsNotEmptyList())
            {
                StringBuilder when = new StringBuilder();
                foreach (var item in plusTags)
                {
                    when.Append(" WHEN  A.ScmEnCode ='" + item.TagId + "' THEN '" + item.TagName + "' ");
                }
                return when.ToString();
            }
            return "";
        }

        /// <summary>
        /// 获取搜索条件
        /// </summary>
        /// <param name="searchSetting"></param>
        /// <returns></returns>
        private static string GetGoldWeightSearchStr(this AllPriceMechanismModel searchSetting)
        {
            // Uses the same band-exclusion logic as the ShopSearchSetting overload, but reads
            // CostGramWeightList; GetV2SqlStr uses this overload for its price-add settings.
            StringBuilder stringBuilder = new StringBuilder();

            if (searchSetting.GoldWeightMark == 1 && searchSetting.CostGramWeightList.IsNotEmptyList())
            {
                int j = 0;
                foreach (var item in searchSetting.CostGramWeightList)
                {
                    if (item.StartGold >= 0 && item.EndGold >= 0 && item.StartGold < item.EndGold)
                    {
                        if (j == 0)
                        {
                            stringBuilder.Append(" and (");
                        }
                        if (j > 0)
                        {
                            stringBuilder.Append($" and ");
                        }

                        stringBuilder.Append($" not ( a.MinGoldWeight>={item.StartGold} and a.MaxGoldWeight<{item.EndGold}   )");
                        j++;
                    }
                }
                if (j > 0)
                {
                    stringBuilder.Append(" ) ");
                }
            }

            return stringBuilder.ToString();
        }

        private static string AddListParameters(DynamicParameters parameter, string prefix, List<string> values)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < values.Count; i++)
            {
                parameter.Add(prefix + i.ToString(), values[i]);
                names.Add(prefix + i.ToString());
            }
            return string.Join(",", names);
        }

        public static void GetV2SqlStr(
                   string json, StringBuilder sbSql,
                   DynamicParameters parameter = null, List<PlusTagItems> Tags = null,
                   List<AllPriceMechanismModel> searchSettings = null,
                   ReqBrowseProduct browseProduct = null,
                   InlayProductSearch inlayProductSearch = null)
        {
            // GetV2SqlStr filters for the price-add model. Its shop settings are
            // AllPriceMechanismModel entries matched on a.BuyCategoryId, with PriceNameMark as the
            // on/off switch, and the search's PriceAddId selects buy categories. Sections run in
            // the same order as in GetSqlStr, but there is no price-add relation or top-code
            // section, classification handling is shorter, and MainStoneMark is filtered only on
            // request.
            JavaScriptSerializer TheSerializer = new JavaScriptSerializer();
            var search = TheSerializer.Deserialize<ProductSearch>(json);


            //获取价格追加设置

            StringBuilder strShopSettingSql = new StringBuilder();
            if (searchSettings.IsNotEmptyList())
            {
                strShopSettingSql.Append(" \n AND ( \n");
                bool hasSettingCondition = false;

                // For each PriceAddId, counts the settings that carry GoldTypeId999 or
                // GoldTypeId9999; that count decides below whether the two are merged. The query
                // is lazy, so each FirstOrDefault runs it again over the same list.
                var goldTypeCounts = searchSettings.GroupBy(a => a.PriceAddId).Select(g => new { PriceAddId = g.Key, CntGoldTypes = g.Count(x => x.GoldTypeId == EnumGoldType.GoldTypeId999 || x.GoldTypeId == EnumGoldType.GoldTypeId9999) });
                // The flag comes from the search when one was parsed, otherwise from the inlay
                // request, and is 0 when both are missing.
                int Four9ToThree9Mark = 0;
                if (search is not null)
                {
                    Four9ToThree9Mark = search?.Four9ToThree9Mark ?? 0;
                }
                else
                {
                    Four9ToThree9Mark = inlayProductSearch?.Four9ToThree9Mark ?? 0;
                }
                foreach (var item in searchSettings)
                {
                    // With the flag set, entries of every PriceAddId except the two fixed ones go
                    // through gold type merging. A count of 2 turns the 999 entry into "999 or
                    // 9999" and drops the separate 9999 entry. A count of 1 drops a lone 9999
                    // entry. Any other count adds no gold type condition. Example: P with entries
                    // 999 and 9999 writes one group matching either gold type.
                    if (Four9ToThree9Mark.ToBool() && item.PriceAddId != "3eeb217f-6024-4f9f-8fb7-1bdb46172c47" && item.PriceAddId != "d53bd4f9-04ca-441d-aaea-6e675f5eec3e")
                    {
                        StringBuilder strGoldTypeIdSql = new StringBuilder();
                        var cntGold = goldTypeCounts.FirstOrDefault(t => t.PriceAddId == item.PriceAddId);
                        if (cntGold is null) { continue; }

                        if (cntGold.CntGoldTypes==2)
                        {
                            if (item.GoldTypeId == EnumGoldType.GoldTypeId999)
                            {
                                strGoldTypeIdSql.Append(" and ( a.GoldTypeId ='" + item.GoldTypeId + "' or  a.GoldTypeId ='" + EnumGoldType.GoldTypeId9999 + "' ) ");
                            }
                            else
                            {
                                // continue skips the rest of the loop body, including the flag
                                // update at its end, so a dropped 9999 entry writes neither an OR
                                // nor a group.
                                if (item.GoldTypeId == EnumGoldType.GoldTypeId9999) { continue; }
                                strGoldTypeIdSql.Append(" and a.GoldTypeId ='" + item.GoldTypeId + "' ");
                            }
                        }
                        else if (cntGold.CntGoldTypes==1)
                        {
                            if (item.GoldTypeId == EnumGoldType.GoldTypeId9999) { continue; }
                            strGoldTypeIdSql.Append(" and a.GoldTypeId ='" + item.GoldTypeId + "' ");
                        }

                        if (hasSettingCondition)
                        {
                            strShopSettingSql.Append("\n\t OR");
                        }
                        // 1={PriceNameMark} plays the role that PriceAddMark plays in GetSqlStr. A
                        // null PriceNameMark becomes 0 through GetValueOrDefault and turns the
                        // group off.
                        strShopSettingSql.Append(" ( 1=" + item.PriceNameMark.GetValueOrDefault() + " " +
                              " and a.BuyCategoryId='" + item.PriceAddId + "'  " + strGoldTypeIdSql.ToString() + " " +
                              (item.GoldWeightMark == 1 ? GetGoldWeightSearchStr(item) : "") +
                              " ) ");
                    }
                    else
                    {
                        if (hasSettingCondition)
                        {
                            strShopSettingSql.Append("\n\t OR");
                        }

                        // Entries outside the merging path filter on their own GoldTypeId when it
                        // is present, or on the buy category alone when it is empty.
                        strShopSettingSql.Append(" ( 1=" + item.PriceNameMark.GetValueOrDefault() + " " +
                            " and a.BuyCategoryId='" + item.PriceAddId + "' " +
                            (item.GoldTypeId.IsEmpty() ? "" : " and a.GoldTypeId ='" + item.GoldTypeId + "' ") +
                            " " + (item.GoldWeightMark == 1 ? GetGoldWeightSearchStr(item) : "") +
                            " ) ");
                    }
                    // The flag is set only after a group has been written, so the first written
                    // group gets no OR prefix, even when earlier entries were skipped.
                    if (!hasSettingCondition) hasSettingCondition = true;
                }
                strShopSettingSql.Append("\n) ");

                sbSql.Append(strShopSettingSql.ToString());
            }

            //获取浏览记录搜索条件
            if (browseProduct.IsNotEmpty())
            {

                // Builds the same browse-history group as GetSqlStr, including the Category
                // rewrite on the caller's object and the strict date bounds.
                sbSql.Append(" AND ( 1=1 \n");

                LinqExtensions.True<CustomerApiLogEntity>();

                if (search.CustomerId.IsNotEmpty())
                {
                    sbSql.Append(" and  b.CustomerId=@CustomerId ");
                    parameter.Add("@CustomerId", search.CustomerId);
                }
                if (!(browseProduct.Category == 1 || browseProduct.Category == 2))
                {
                    browseProduct.Category = 1;
                }
                if (browseProduct.Category == 1)
                {
                    sbSql.Append(string.Format("\n and  b.Category={0} ", browseProduct.Category));
                    if (!browseProduct.VisitorId.IsEmpty())
                    {
                        sbSql.Append("\n and  b.StoreCustomerId=@VisitorId ");
                        parameter.Add("@VisitorId", browseProduct.VisitorId);
                    }
                }
                else if (browseProduct.Category == 2)
                {
                    sbSql.Append(string.Format("\n and  b.Category={0} and isnull(b.WechatId,'')!='' ", browseProduct.Category));
                    if (!browseProduct.VisitorId.IsEmpty())
                    {
                        sbSql.Append("\n and b.WechatId =@VisitorId ");
                        parameter.Add("@VisitorId", browseProduct.VisitorId);
                    }
                }
                if (browseProduct.StartDate.IsNotEmpty() && browseProduct.EndDate.IsNotEmpty())
                {

                    sbSql.Append(string.Format("\n and  b.CreateDate<'{0:yyyy-MM-dd}' and b.CreateDate>'{1:yyyy-MM-dd}' ", browseProduct.EndDate.ToDate(), browseProduct.StartDate.ToDate()));
                }
                else if (!browseProduct.DateType.IsEmpty())
                {
                    DateTime dt = DateTime.Now;
                    dt = dt.AddDays(-6);
                    DateTime startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                    switch (browseProduct.DateType)
                    {
                        case 1:
                            dt = DateTime.Now;
                            startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                            break;
                        case 2:
                            dt = DateTime.Now;
                            dt = dt.AddDays(-6);
                            startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                            break;
                        case 3:
                            dt = DateTime.Now;
                            dt = dt.AddMonths(-1);
                            dt = dt.AddDays(1);
                            startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                            break;
                        case 4:
                            dt = DateTime.Now;
                            dt = dt.AddMonths(-6);
                            dt = dt.AddDays(1);
                            startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                            break;
                        case 5:
                            dt = DateTime.Now;
                            dt = dt.AddMonths(-12);
                            dt = dt.AddDays(1);
                            startTime = (dt.ToString("yyyy-MM-dd")).ToDate();
                            break;
                    }
                    sbSql.Append("\n and  b.CreateDate<=GETDATE() and b.CreateDate>'" + startTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }
                sbSql.Append(" ) ");
            }

            if (search is not null)
            {
                // PriceAddId selects buy categories on a.BuyCategoryId; one id is bound as
                // @PriceAddId and several are inlined.
                if (search.PriceAddId.IsNotEmptyList())
                {
                    if (search.PriceAddId.Count == 1)
                    {
                        sbSql.Append("\n AND a.BuyCategoryId =@PriceAddId ");
                        parameter.Add("@PriceAddId", search.PriceAddId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.BuyCategoryId in (" + Str.GetWhereIds(search.PriceAddId) + ")");
                    }
                }

                // The top-id subqueries reuse the V2 shop-setting text, so the a1 rows must pass
                // the BuyCategoryId-based settings.
                if (search.ProductTopId.IsNotEmptyList())
                {
                    string tid = search.ProductTopId[0].ToString();
                    if (tid == "512AD2A7-4AFA-4EB2-8C04-77116B7999C7")
                    {
                        sbSql.Append("\n AND A.productId in ( SELECT TOP 100 a1.ProductId FROM [dbo].[view_Store_ProductMain] a1 WHERE 1=1 " + strShopSettingSql.ToString().Replace("a.", "a1.") + "  AND A1.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde' ORDER BY a1.CreateDate desc) ");
                    }
                    if (tid == "EF56DD05-C8A6-4F16-A8D0-92AEA135B4CC")
                    {
                        sbSql.Append("\n AND A.productId in ( SELECT TOP 100 a1.ProductId FROM [dbo].[view_Store_ProductMain] a1 WHERE 1=1 " + strShopSettingSql.ToString().Replace("a.", "a1.") + "  AND A1.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde'  ORDER BY a1.OrderCount desc) ");
                    }
                }

                // Apart from the emptiness test, the keyword handling matches GetSqlStr: trailing
                // 'g' or '克' detection, stripping, and one contains pattern.
                if (search.SearchString.IsNotEmpty())
                {
                    sbSql.Append("\n AND ( A.GoodsNo like @SearchString or A.Title like @searchString or A.ZhaiYao like @searchString  or A.GoldTypeName like @searchString or A.Tags like @SearchString  ");
                    if (search.SearchString.LastIndexOf("g") + 1 == search.SearchString.Length || search.SearchString.LastIndexOf("克") + 1 == search.SearchString.Length)
                    {
                        sbSql.Append(" or (  convert(varchar(50), FLOOR(A.MinGoldWeight)) like @searchString or convert(varchar(50), FLOOR(A.MaxGoldWeight)) like @searchString )  ");
                        search.SearchString = search.SearchString.Replace("g", "").Replace("克", "");
                    }
                    sbSql.Append(" ) ");

                    parameter.Add("@searchString", "%" + search.SearchString + "%");

                }

                if (search.Four9ToThree9Mark.ToBool())
                {
                    sbSql.Append("\n AND ( A.Four9ToThree9Mark = 1 or A.Four9ToThree9Mark = 2 ) ");
                }
                // Category filters keep the one-versus-many split, with one id bound as
                // @CategoryId and several inlined.
                if (search.CategoryId.IsNotEmptyList())
                {
                    if (search.CategoryId.Count == 1)
                    {
                        sbSql.Append("\n AND a.CategoryId =@CategoryId ");
                        parameter.Add("@CategoryId", search.CategoryId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.CategoryId in (" + Str.GetWhereIds(search.CategoryId) + ") ");
                    }
                }

                if (search.CategoryItemId != null && search.CategoryItemId.Count > 0)
                {
                    if (search.CategoryItemId.Count == 1)
                    {
                        sbSql.Append("\n AND a.CategoryItemId =@CategoryItemId ");
                        parameter.Add("@CategoryItemId", search.CategoryItemId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.CategoryItemId in (" + Str.GetWhereIds(search.CategoryItemId) + ") ");
                    }

                }
                // When AU750Fense is requested, the four fixed classification ids are appended to
                // the caller's list. The list then has at least five entries and always takes the
                // IN path, with the requested ids kept.
                if (search.ClassificationId.IsNotEmptyList())
                {
                    if (search.ClassificationId.Contains(EnumClassification.AU750Fense))
                    {
                        List<string> classificationIds = new List<string>() { "47077632-fe72-46fe-9803-8efe79d04f5d", "54a34e74-c85c-4989-9530-0fcd833f88ea", "6d1d6ced-1d76-45a3-9080-5b5ce333bf86", "73874631-12b2-4625-8363-7d69bc35f341" };
                        search.ClassificationId.AddRange(classificationIds);
                    }

                    // A single classification of HJXQ or TJDZ maps to a fixed buy category, and
                    // ZSXQ maps to its mechanism. ZSXQ and TJDZ also set MainStoneMark to 1, which
                    // the final block turns into MainStoneMark = 1. Any other single id is bound
                    // as @ClassificationId.
                    if (search.ClassificationId.Count == 1)
                    {
                        if (search.ClassificationId.Contains(EnumPriceMechanism.PriceMechanismHJXQ) && !search.PriceMechanismIds.IsNotEmptyList())
                        {
                            sbSql.Append("\n AND a.BuyCategoryId ='b3ccc700-fe90-4414-9d66-355efad07145' ");
                        }
                        else if (search.ClassificationId.Contains(EnumPriceMechanism.PriceMechanismZSXQ) && !search.PriceMechanismIds.IsNotEmptyList())
                        {
                            search.MainStoneMark = 1;
                            sbSql.Append("\n AND ( a.PriceMechanismId = '" + EnumPriceMechanism.PriceMechanismZSXQ + "') ");
                        }
                        else if (search.ClassificationId.Contains(EnumPriceMechanism.PriceMechanismTJDZ) && !search.PriceMechanismIds.IsNotEmptyList())
                        {
                            search.MainStoneMark = 1;
                            sbSql.Append("\n AND a.BuyCategoryId ='a72a9fa3-784a-4a15-b60f-7198bd514d96' ");
                        }
                        else
                        {
                            sbSql.Append("\n AND a.ClassificationId = @ClassificationId ");
                            parameter.Add("@ClassificationId", search.ClassificationId[0]);
                        }
                    }
                    else
                    {
                        sbSql.Append("\n AND a.ClassificationId in (" + Str.GetWhereIds(search.ClassificationId) + ") ");
                    }
                    // The fixed classification exclusion is dropped when AUZZ is requested, or
                    // when PriceAddId contains one fixed buy category id.
                    if (!search.ClassificationId.Contains(EnumClassification.AUZZ))
                    {
                        if (!search.PriceAddId.IsNotEmptyList() || !search.PriceAddId.Contains("50713463-af03-420b-a995-4a56a039c178"))
                        {
                            sbSql.Append("\n AND a.ClassificationId != '6af9811e-6b11-4f1e-b654-b5a72d548f03' ");
                        }
                    }
                }

                // Gold types are filtered after classification here, with the same
                // Four9ToThree9Mark widening to GoldTypeId9999. V2 has no SPSC mapping and no
                // AU999 extra limits.
                if (search.GoldTypeItemId.IsNotEmptyList())
                {
                    if (search.Four9ToThree9Mark.ToBool() && search.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId999))
                    {
                        search.GoldTypeItemId.Add(EnumGoldType.GoldTypeId9999);
                        sbSql.Append("\n AND a.GoldTypeId in (" + Str.GetWhereIds(search.GoldTypeItemId) + ") ");
                    }
                    else if (search.GoldTypeItemId.Count == 1)
                    {
                        sbSql.Append("\n AND a.GoldTypeId =@GoldTypeId ");
                        parameter.Add("@GoldTypeId", search.GoldTypeItemId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.GoldTypeId in (" + Str.GetWhereIds(search.GoldTypeItemId) + ") ");
                    }
                }

                if (search.GoldWeightStart > 0)
                {
                    sbSql.Append("\n AND A.MinGoldWeight>=@MinWeight ");
                    parameter.Add("@MinWeight", search.GoldWeightStart);
                }

                if (search.GoldWeightEnd > 0)
                {
                    sbSql.Append("\n AND A.MaxGoldWeight<=@MaxWeight ");
                    parameter.Add("@MaxWeight", search.GoldWeightEnd);
                }

                if (search.SizeStrStart.ToDouble() > 0 && search.SizeStrEnd.ToDouble() > 0)
                {
                    sbSql.Append(" \n AND EXISTS ( select 1 from dbo.Product_Stock  b(NoLock)  WHERE StatusMark=1 AND ISNULL(b.SizeInt,0)!=0 AND a.GoodsNo=b.GoodsNo AND b.SizeInt >= @SizeStrStart AND b.SizeInt <= @SizeStrEnd ) ");
                    parameter.Add("@SizeStrStart", search.SizeStrStart);
                    parameter.Add("@SizeStrEnd", search.SizeStrEnd);
                }
                else if (search.SizeStrStart.ToDouble() > 0 && search.SizeStrEnd.ToDouble() == 0)
                {
                    sbSql.Append("\n AND EXISTS ( select 1 from dbo.Product_Stock  b(NoLock)  WHERE StatusMark=1 AND a.GoodsNo=b.GoodsNo AND ISNULL(b.SizeStr,'')!='' AND b.SizeStr >= @SizeStrStart )");
                    parameter.Add("@SizeStrStart", search.SizeStrStart);
                }
                else if (search.SizeStrStart.ToDouble() == 0 && search.SizeStrEnd.ToDouble() > 0)
                {
                    sbSql.Append("\n AND EXISTS ( select 1 from dbo.Product_Stock  b with(NoLock)  WHERE StatusMark=1 AND a.GoodsNo=b.GoodsNo AND ISNULL(b.SizeStr,'')!='' AND b.SizeStr <= @SizeStrEnd  )");
                    parameter.Add("@SizeStrEnd", search.SizeStrEnd);
                }

                if (search.StoneWeights.IsNotEmptyList())
                {
                    search.StoneWeights.Sort((x, y) => x.CompareTo(y));
                    if (search.StoneWeights.Count > 0)
                    {
                        StringBuilder strBuilder = new StringBuilder();
                        strBuilder.Append($" AND EXISTS( SELECT DISTINCT ProductId FROM Product_ProductStockSize b with(nolock) WHERE b.CategoryId = 22 AND b.ValueDec>={search.StoneWeights[0]} ");
                        if (search.StoneWeights.Count > 1)
                        {
                            strBuilder.Append($" AND b.ValueDec<={search.StoneWeights[1]} ");
                        }
                        strBuilder.Append(" AND b.ProductId=a.ProductId )");
                        sbSql.Append("\n " + strBuilder.ToString() + " ");
                    }
                }

                // In V2, SpecialMark keeps products with SpecialMark 1 or MainStoneMark 1, instead
                // of the fixed mechanism id that GetSqlStr uses.
                if (search.GoodsMark == "SpecialMark")
                {
                    sbSql.Append("\n AND (A.SpecialMark=1 or A.MainStoneMark=1 ) ");
                }

                // Blank product ids are removed before the one-versus-many choice, and the cleaned
                // list replaces search.ProductId.
                if (search.ProductId.IsNotEmptyList())
                {
                    search.ProductId = search.ProductId.Where(t => t.IsNotEmpty()).ToList();

                    if (search.ProductId.IsNotEmptyList())
                    {
                        if (search.ProductId.Count == 1)
                        {
                            sbSql.Append("\n AND a.ProductId =@ProductId ");
                            parameter.Add("@ProductId", search.ProductId[0]);
                        }
                        else
                        {
                            sbSql.Append("\n AND a.ProductId in (" + Str.GetWhereIds(search.ProductId) + ") ");
                        }
                    }
                }

                // Excluded ids get the same cleanup and use != for one id and NOT IN for several.
                if (search.NotProductId.IsNotEmptyList())
                {
                    search.NotProductId = search.NotProductId.Where(t => t.IsNotEmpty()).ToList();

                    if (search.NotProductId.IsNotEmptyList())
                    {
                        if (search.NotProductId.Count == 1)
                        {
                            sbSql.Append("\n AND a.ProductId !=@NotProductId ");
                            parameter.Add("@NotProductId", search.NotProductId[0]);
                        }
                        else
                        {
                            sbSql.Append("\n AND a.ProductId not in (" + Str.GetWhereIds(search.NotProductId) + ") ");
                        }
                    }
                }
                if (search.MinStockQuantity > 0)
                {
                    sbSql.Append("\n and A.StockQuantity >= " + search.MinStockQuantity + " ");
                }

                if (search.GoodsNos.IsNotEmptyList())
                {
                    if (search.GoodsNos.Count == 1)
                    {
                        sbSql.Append("\n and A.GoodsNo =@GoodsNo ");
                        parameter.Add("@GoodsNo", search.GoodsNos[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND A.GoodsNo in (" + Str.GetWhereIds(search.GoodsNos) + ") ");
                    }
                }

                if (search.ProductIntId.IsNotEmpty())
                {
                    sbSql.Append("\n AND A.ProductIntId=@ProductIntId ");
                    parameter.Add("@ProductIntId", search.ProductIntId);
                }

                #region 关键词标签搜索
                // V2 builds the tag group without a 1=0 seed. hasTagCondition puts or only between
                // terms, and k numbers only the non-blank keywords.
                if (search.TagStrs.IsNotEmptyList())
                {
                    int k = 0;
                    sbSql.Append("\n AND ( ");
                    bool hasTagCondition = false;
                    foreach (var item in search.TagStrs)
                    {
                        if (!item.IsEmpty())
                        {
                            if (hasTagCondition)
                            {
                                sbSql.Append("\n\t or ");
                            }
                            if (!hasTagCondition) hasTagCondition = true;
                            sbSql.Append(" A.Tags like @tg" + k.ToString() + " ");
                            parameter.Add("@tg" + k.ToString(), "%" + item + "%");
                            k++;
                        }
                    }
                    sbSql.Append(" ) ");
                }
                #endregion
                // V2 filters MainStoneMark only when one is given. 2 means no filter, 1 keeps
                // MainStoneMark 1, and any other value keeps rows whose MainStoneMark is not 1
                // (null counts as 0). With no value, products of every MainStoneMark are returned,
                // unlike the default of 0 in GetSqlStr.
                if (search.MainStoneMark.IsNotEmpty())
                {
                    if (search.MainStoneMark != 2)
                    {
                        if (search.MainStoneMark == 1)
                        {
                            sbSql.Append($"\n AND ISNULL(a.MainStoneMark,0)={search.MainStoneMark} ");
                        }
                        else
                        {
                            sbSql.Append("\n AND ISNULL(a.MainStoneMark,0) != 1 ");
                        }
                    }
                }
            }
            else if (inlayProductSearch.IsNotEmpty())
            {
                #region 镶嵌搜索商品

                // The V2 inlay branch follows the structure of the GetSqlStr inlay branch, with
                // these differences: it filters buy categories by PriceAddId, expands AU750Fense
                // as the search branch does, and applies the Four9ToThree9Mark widening without
                // the 999-family extras. It also inlines StockSizes, Claritys and Colors through
                // Str.GetWhereIds instead of AddListParameters.
                if (inlayProductSearch.PriceAddId.IsNotEmptyList())
                {
                    if (inlayProductSearch.PriceAddId.Count == 1)
                    {
                        sbSql.Append("\n AND a.BuyCategoryId =@PriceAddId ");
                        parameter.Add("@PriceAddId", inlayProductSearch.PriceAddId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.BuyCategoryId in (" + Str.GetWhereIds(inlayProductSearch.PriceAddId) + ")");
                    }
                }

                if (inlayProductSearch.ProductTopId.IsNotEmptyList())
                {
                    string tid = inlayProductSearch.ProductTopId[0].ToString();
                    if (tid == "512AD2A7-4AFA-4EB2-8C04-77116B7999C7")
                    {
                        sbSql.Append("\n AND A.productId in ( SELECT TOP 100 a1.ProductId FROM [dbo].[view_Store_ProductMain] a1 WHERE 1=1 " + strShopSettingSql.ToString().Replace("a.", "a1.") + "  AND A1.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde' ORDER BY a1.CreateDate desc) ");
                    }
                    if (tid == "EF56DD05-C8A6-4F16-A8D0-92AEA135B4CC")
                    {
                        sbSql.Append("\n AND A.productId in ( SELECT TOP 100 a1.ProductId FROM [dbo].[view_Store_ProductMain] a1 WHERE 1=1 " + strShopSettingSql.ToString().Replace("a.", "a1.") + "  AND A1.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde'  ORDER BY a1.OrderCount desc) ");
                    }
                }

                if (inlayProductSearch.SearchString.IsNotEmpty())
                {
                    sbSql.Append("\n AND ( A.GoodsNo like @SearchString or A.Title like @searchString or A.ZhaiYao like @searchString  or A.GoldTypeName like @searchString or A.Tags like @SearchString  ");
                    if (inlayProductSearch.SearchString.LastIndexOf("g") + 1 == inlayProductSearch.SearchString.Length || inlayProductSearch.SearchString.LastIndexOf("克") + 1 == inlayProductSearch.SearchString.Length)
                    {
                        sbSql.Append(" or (  convert(varchar(50), FLOOR(A.MinGoldWeight)) like @searchString or convert(varchar(50), FLOOR(A.MaxGoldWeight)) like @searchString )  ");
                        inlayProductSearch.SearchString = inlayProductSearch.SearchString.Replace("g", "").Replace("克", "");
                    }
                    sbSql.Append(" ) ");

                    parameter.Add("@searchString", "%" + inlayProductSearch.SearchString + "%");

                }

                if (inlayProductSearch.Four9ToThree9Mark.ToBool())
                {
                    sbSql.Append("\n AND ( A.Four9ToThree9Mark = 1 or A.Four9ToThree9Mark = 2 ) ");
                }

                if (inlayProductSearch.CategoryId != null && inlayProductSearch.CategoryId.Count > 0)
                {
                    if (inlayProductSearch.CategoryId.Count == 1)
                    {
                        sbSql.Append("\n AND a.CategoryId =@CategoryId ");
                        parameter.Add("@CategoryId", inlayProductSearch.CategoryId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.CategoryId in (" + Str.GetWhereIds(inlayProductSearch.CategoryId) + ") ");
                    }

                }
                if (inlayProductSearch.CategoryItemId != null && inlayProductSearch.CategoryItemId.Count > 0)
                {
                    if (inlayProductSearch.CategoryItemId.Count == 1)
                    {
                        sbSql.Append("\n AND a.CategoryItemId =@CategoryItemId ");
                        parameter.Add("@CategoryItemId", inlayProductSearch.CategoryItemId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.CategoryItemId in (" + Str.GetWhereIds(inlayProductSearch.CategoryItemId) + ") ");
                    }

                }
                // Classifications are not mapped to gold types or categories here; after the
                // optional AU750Fense expansion, one id is bound as a parameter and several are
                // inlined.
                if (inlayProductSearch.ClassificationId.IsNotEmptyList())
                {

                    if (inlayProductSearch.ClassificationId.Contains(EnumClassification.AU750Fense))
                    {
                        List<string> classificationIds = new List<string>() { "47077632-fe72-46fe-9803-8efe79d04f5d", "54a34e74-c85c-4989-9530-0fcd833f88ea", "6d1d6ced-1d76-45a3-9080-5b5ce333bf86", "73874631-12b2-4625-8363-7d69bc35f341" };
                        inlayProductSearch.ClassificationId.AddRange(classificationIds);
                    }

                    if (inlayProductSearch.ClassificationId.Count == 1)
                    {
                        sbSql.Append("\n AND a.ClassificationId = @ClassificationId ");
                        parameter.Add("@ClassificationId", inlayProductSearch.ClassificationId[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.ClassificationId in (" + Str.GetWhereIds(inlayProductSearch.ClassificationId) + ") ");
                    }

                }
                if (inlayProductSearch.GoldTypeItemId.IsNotEmptyList())
                {
                    if (inlayProductSearch.Four9ToThree9Mark.ToBool() && inlayProductSearch.GoldTypeItemId.Contains(EnumGoldType.GoldTypeId999))
                    {
                        inlayProductSearch.GoldTypeItemId.Add(EnumGoldType.GoldTypeId9999);
                        sbSql.Append("\n AND A.GoldTypeId in (" + Str.GetWhereIds(inlayProductSearch.GoldTypeItemId) + ")");
                    }
                    else if (inlayProductSearch.GoldTypeItemId.Count == 1)
                    {
                        sbSql.Append("\n AND a.GoldTypeId =@GoldTypeId ");
                        parameter.Add("@GoldTypeId", inlayProductSearch.GoldTypeItemId[0]);
                    }
                    else
                    {

                        sbSql.Append("\n AND a.GoldTypeId in (" + Str.GetWhereIds(inlayProductSearch.GoldTypeItemId) + ") ");
                    }
                }

                if (inlayProductSearch.GoldWeightStart > 0)
                {
                    sbSql.Append("\n AND A.MinGoldWeight>=@MinWeight ");
                    parameter.Add("@MinWeight", inlayProductSearch.GoldWeightStart);
                }
                if (inlayProductSearch.GoldWeightEnd > 0)
                {
                    sbSql.Append("\n AND A.MaxGoldWeight<=@MaxWeight ");
                    parameter.Add("@MaxWeight", inlayProductSearch.GoldWeightEnd);
                }
                // Size matching always uses SizeInt and skips rows where it is null or 0, as in
                // the GetSqlStr inlay branch.
                if (inlayProductSearch.SizeStrStart.ToDouble() > 0 && inlayProductSearch.SizeStrEnd.ToDouble() > 0)
                {
                    sbSql.Append(" \n AND EXISTS ( select GoodsNo from dbo.Product_Stock  b with(NoLock)  WHERE StatusMark=1 AND ISNULL(b.SizeInt,0)!=0 AND a.GoodsNo=b.GoodsNo AND b.SizeInt >= @SizeStrStart AND b.SizeInt <= @SizeStrEnd ) ");
                    parameter.Add("@SizeStrStart", inlayProductSearch.SizeStrStart);
                    parameter.Add("@SizeStrEnd", inlayProductSearch.SizeStrEnd);
                }
                else if (inlayProductSearch.SizeStrStart.ToDouble() > 0 && inlayProductSearch.SizeStrEnd.ToDouble() == 0)
                {
                    sbSql.Append("\n AND EXISTS ( select GoodsNo from dbo.Product_Stock  b with(NoLock)  WHERE StatusMark=1 AND ISNULL(b.SizeInt,0)!=0 AND a.GoodsNo=b.GoodsNo AND b.SizeInt >= @SizeStrStart )");
                    parameter.Add("@SizeStrStart", inlayProductSearch.SizeStrStart);
                }
                else if (inlayProductSearch.SizeStrStart.ToDouble() == 0 && inlayProductSearch.SizeStrEnd.ToDouble() > 0)
                {
                    sbSql.Append("\n AND EXISTS ( select GoodsNo from dbo.Product_Stock  b with(NoLock)  WHERE StatusMark=1 AND ISNULL(b.SizeInt,0)!=0 AND a.GoodsNo=b.GoodsNo AND b.SizeInt <= @SizeStrEnd  )");
                    parameter.Add("@SizeStrEnd", inlayProductSearch.SizeStrEnd);
                }

                // Stone weights use the same two modes as the GetSqlStr inlay branch: a range from
                // the first two sorted values, or an exact match on every listed value.
                if (inlayProductSearch.StoneWeights.IsNotEmptyList())
                {
                    inlayProductSearch.StoneWeights.Sort((x, y) => x.CompareTo(y));
                    if (inlayProductSearch.IsStoneWeightRange)
                    {
                        if (inlayProductSearch.StoneWeights.Count > 0)
                        {
                            StringBuilder strBuilder = new StringBuilder();
                            strBuilder.Append(
                                $@" {"\n"}  AND EXISTS( SELECT DISTINCT ProductId  FROM dbo.Product_ProductStockSize b with(nolock) WHERE b.CategoryId = 22 
                                AND b.ValueDec>={inlayProductSearch.StoneWeights[0]} ");
                            if (inlayProductSearch.StoneWeights.Count > 1)
                            {
                                strBuilder.Append($@" AND b.ValueDec<={inlayProductSearch.StoneWeights[1]} ");
                            }
                            strBuilder.Append(" AND b.ProductId=a.ProductId )");
                            sbSql.Append("\n " + strBuilder.ToString() + " ");
                        }
                    }
                    else
                    {
                        sbSql.Append($@" AND EXISTS( SELECT DISTINCT ProductId FROM dbo.Product_ProductStockSize b with(nolock) WHERE   CategoryId = 22 AND ValueDec IN ( '{string.Join("','", inlayProductSearch.StoneWeights)}' ) AND ProductId=a.ProductId ) ");
                    }
                }

                if (inlayProductSearch.StockSizes.IsNotEmptyList())
                {
                    sbSql.Append($@" {"\n"} AND EXISTS( SELECT DISTINCT ProductId
                    FROM dbo.Product_ProductStockSize b with(nolock) WHERE CategoryId = 21
                    AND ValueDec IN ( {Str.GetWhereIds(inlayProductSearch.StockSizes)} ) AND b.ProductId=a.ProductId )");
                }
                if (inlayProductSearch.Claritys.IsNotEmptyList())
                {
                    sbSql.Append($@" {"\n"} AND EXISTS( SELECT DISTINCT ProductId
                    FROM dbo.Product_ProductStockSize b with(nolock) WHERE   CategoryId = 23
                    AND ValueStr IN ( {Str.GetWhereIds(inlayProductSearch.Claritys)} ) AND b.ProductId=a.ProductId )");
                }
                if (inlayProductSearch.Colors.IsNotEmptyList())
                {
                    sbSql.Append($@" {"\n"} AND EXISTS( SELECT DISTINCT ProductId 
                    FROM dbo.Product_ProductStockSize b with(nolock) WHERE CategoryId = 24
                    AND ValueStr IN ( {Str.GetWhereIds(inlayProductSearch.Colors)}  ) AND b.ProductId=a.ProductId )");
                }

                if (inlayProductSearch.GoodsMark == "SpecialMark")
                {
                    sbSql.Append("\n AND (A.SpecialMark=1 or A.MainStoneMark=1 ) ");
                }

                if (inlayProductSearch.TopEncode.IsNotEmptyList() && inlayProductSearch.TopEncode.Count == 1)
                {
                    sbSql.Append("\n AND EXISTS(SELECT 1 FROM dbo.Product_ProductTop b WITH(NOLOCK) INNER JOIN dbo.Product_ProductTopDetail c WITH(NOLOCK) ON c.ProductTopId = b.ProductTopId WHERE b.encode=@TopEncode and a.ProductId=c.ProductId) ");
                    parameter.Add("@TopEncode", inlayProductSearch.TopEncode[0]);
                }

                if (inlayProductSearch.ProductId.IsNotEmptyList())
                {
                    inlayProductSearch.ProductId = inlayProductSearch.ProductId.Where(t => t.IsNotEmpty()).ToList();

                    if (inlayProductSearch.ProductId.IsNotEmptyList())
                    {
                        if (inlayProductSearch.ProductId.Count == 1)
                        {
                            sbSql.Append("\n AND a.ProductId =@ProductId ");
                            parameter.Add("@ProductId", inlayProductSearch.ProductId[0]);
                        }
                        else
                        {
                            sbSql.Append("\n AND a.ProductId in (" + Str.GetWhereIds(inlayProductSearch.ProductId) + ") ");
                        }
                    }
                }

                if (inlayProductSearch.GoodsNos.IsNotEmptyList())
                {
                    if (inlayProductSearch.GoodsNos.Count == 1)
                    {
                        sbSql.Append("\n AND a.GoodsNo =@GoodsNo ");
                        parameter.Add("@GoodsNo", inlayProductSearch.GoodsNos[0]);
                    }
                    else
                    {
                        sbSql.Append("\n AND a.GoodsNo in (" + Str.GetWhereIds(inlayProductSearch.GoodsNos) + ") ");
                    }
                }
                if (inlayProductSearch.ProductIntId.IsNotEmpty())
                {
                    sbSql.Append("\n AND A.ProductIntId=@ProductIntId ");
                    parameter.Add("@ProductIntId", inlayProductSearch.ProductIntId);
                }

                #region 关键词标签搜索
                if (inlayProductSearch.TagStrs.IsNotEmptyList())
                {
                    int k = 0;
                    sbSql.Append("\n AND ( ");
                    bool hasTagCondition = false;
                    foreach (var item in inlayProductSearch.TagStrs)
                    {
                        if (!item.IsEmpty())
                        {
                            if (hasTagCondition)
                            {
                                sbSql.Append("\n\t or ");
                            }
                            if (!hasTagCondition) hasTagCondition = true;
                            sbSql.Append(" A.Tags like @tg" + k.ToString() + " ");
                            parameter.Add("@tg" + k.ToString(), "%" + item + "%");
                            k++;
                        }
                    }
                    sbSql.Append(" ) ");
                }
                #endregion

                // The inlay default is MainStoneMark 1 unless explicit ProductIds were sent; a
                // given value is matched exactly.
                if (inlayProductSearch.MainStoneMark.IsEmpty())
                {
                    if (!inlayProductSearch.ProductId.IsNotEmptyList())
                    {
                        sbSql.Append("\n AND ISNULL(a.MainStoneMark,0)=1 ");
                    }
                }
                else
                {
                    sbSql.Append($"\n AND ISNULL(a.MainStoneMark,0)={inlayProductSearch.MainStoneMark} ");
                }
                #endregion
            }
            else
            {
                // When neither search data nor inlay data exist, results are limited to
                // MainStoneMark 0, with null counting as 0.
                sbSql.Append("\n AND ISNULL(a.MainStoneMark,0)=0 ");
            }

            // Tag groups are built as in GetSqlStr: one correlated EXISTS per distinct TagId,
            // matching any of that tag's items.
            if (Tags.IsNotEmptyList())
            {
                foreach (var tagId in Tags.Select(p => p.TagId).Distinct().ToList())
                {
                    List<string> queryTagItemIds = Tags.Where(p => p.TagId == tagId).Select(p => p.TagItemId).ToList();
                    sbSql.Append("\n AND EXISTS(  ");
                    sbSql.Append(" select distinct pta.ProductId from [dbo].[view_Store_Product_TagAlbums] pta(NOLOCK) ");
                    sbSql.Append(" where pta.TagItemId in (" + Str.GetWhereIds(queryTagItemIds) + ") AND pta.ProductId=a.ProductId  ");
                    sbSql.Append(" ) ");
                }
            }

            // Like GetSqlStr, this skips the fixed category exclusion only for a parsed search
            // with Platform 2.
            if (search.IsEmpty() || search.Platform != 2)
            {
                sbSql.Append("\n AND A.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde' ");
            }
        }

        /// <summary>
        /// 获取搜索条件(第三版): 与第二版相同的条件
        /// </summary>
        public static void GetSqlStrV3(
                   string json, StringBuilder sbSql,
                   DynamicParameters parameter = null, List<PlusTagItems> Tags = null,
                   List<AllPriceMechanismModel> searchSettings = null,
                   ReqBrowseProduct browseProduct = null,
                   InlayProductSearch inlayProductSearch = null,
                   ReqProductTopsModel reqProductTops = null)
        {
            // Delegates straight to GetV2SqlStr, so V3 appends exactly the V2 conditions for the
            // arguments it forwards.
            GetV2SqlStr(json, sbSql, parameter, Tags, searchSettings, browseProduct, inlayProductSearch);
        }

        /// <summary>
        /// 商品展示标签: 批价分类(爆款),新品,精品,热销,惠,
        /// </summary>
        public static string GetProductTagStr(ResProductList item)
        {
            // Builds a comma-terminated list of labels. The first label is "爆款" for one fixed
            // PriceAddId and BuyCategoryName otherwise; each mark equal to 1 then adds its own
            // label. Example: BuyCategoryName X with NewMark 1 and TopMark 1 gives "X,新品,热销,", and
            // the result always ends with a comma.
            return (item.PriceAddId == "6ee8d471-0f21-4f6d-b040-4a16bfca85bf" ? "爆款" : item.BuyCategoryName) + ","
                + (item.NewMark == 1 ? "新品," : "") + (item.FineMark == 1 ? "精品," : "") + (item.TopMark == 1 ? "热销," : "")
                + (item.SpecialMark == 1 ? "惠," : "");
        }
    }
}
