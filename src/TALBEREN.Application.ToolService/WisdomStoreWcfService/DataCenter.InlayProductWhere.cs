/*
 * Builds the filter groups for an inlay product search, each one a ProductListConditionModel with
 * a title, a search key and the items a user can pick. InlayProductWhere first loads one row for
 * each distinct mix of category, category item, gold type, classification and tag item across the
 * matching products. Those rows come from the Redis cache, or from a SQL query whose result is
 * then cached. It groups the rows in memory into category, classification, category item, gold
 * type and per-tag option lists. When any rows exist, it also adds stone weight, colour, clarity
 * and size lists built from GetProductStockSizes. A running counter numbers the groups in the
 * order they are appended, and HideKeys lets the caller leave out most groups.
 */
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.DataBase.Repository;
using Learun.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    /// <summary>
    /// 数据相关操作
    /// </summary>
    public partial class DataCenter
    {


        /// <summary>
        /// 获取 镶嵌 分类商品
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<ProductListConditionModel> InlayProductWhere(InlayProductSearch data)
        {
            // Groups go into this list in a fixed order, and the caller receives them in that
            // order.
            List<ProductListConditionModel> ls = new List<ProductListConditionModel>();
            // The counter goes up only after a group is actually added, so Sort values stay
            // consecutive from 1 even when groups are hidden or empty. For example, if the
            // category group is skipped and classifications exist, the classification group gets
            // Sort 1.
            var sort = 1;

            //查询火入  【存在 缓存】
            //镶嵌 分类商品 缓存 key
            string CacheKeyInlayProduct = "ToolWcfService_ZJDataInfo_InlayProductWhere_" + data.CustomerId + data.ToJson();
            //获取缓存 镶嵌 分类商品 
            var resData = redisCache.GetCache<List<ResProductGroupModel>>(CacheKeyInlayProduct);
            // The cache key joins CustomerId with the JSON of the whole search object, so any
            // change in any filter field gets its own entry. A null or empty cached list counts as
            // a miss, so a search with no matches runs the query again on every call and rewrites
            // the cache. Fresh results are kept for the number of minutes in the
            // LongDataExpireTime config value.
            if (!resData.IsNotEmptyList())
            {
                // Holds the named parameters for the query. GetSqlStr below and the promotion join
                // both share it.
                var parameter = new Dapper.DynamicParameters();

                StringBuilder sql = new StringBuilder();

                // The innermost select keeps only products that are enabled, not deleted, not
                // accessories, and whose StockNums is greater than LockStockNums; it also excludes
                // one ScmEnCode. Four9ToThree9Mark yields 1, 0 or 2 depending on the gold type,
                // the category, and whether ScmEnCode is among the TagIds in SelfScmCodes (or
                // matches a literal code when that list is empty). The text stops after WHERE 1=1
                // so that conditions can be appended. The outer DISTINCT reduces the result to one
                // row for each distinct combination of the listed columns.
                sql.AppendLine(@" SELECT DISTINCT a.CategoryId,a.CategoryName,a.CategoryItemId , a.CategoryItemName , a.GoldTypeId , a.GoldTypeName , a.ClassificationId ,a.ClassificationName ,
                    d.TagId , d.TagName , c.TagItemId , c.TagItemName
                            FROM (SELECT * FROM (
							    SELECT  a.ProductId,A.CategoryItemId,A.CategoryItemName,A.CategoryName,A.GoldTypeName,a.ClassificationName, A.GoodsNo,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	                            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? " in (" + SelfScmCodes.Select(t => t.TagId).ToList().GetWhereIds() + " ) " : "='ZYC'") + @")  THEN  1
				                WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? " not in (" + SelfScmCodes.Select(t => t.TagId).ToList().GetWhereIds() + " ) " : "!='ZYC'") + @" ) THEN 0
				                ELSE  2 END) Four9ToThree9Mark
                               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,a.Title,a.ZhaiYao,Tags
                                FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 AND a.EnabledMark=1 AND ISNULL(A.DeleteMark,0) = 0 AND LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ')
                            ) a WHERE 1=1 ");

                //获取是否显示展示设置
                var extendWhereSetting = GetShopSearchSetting(new { data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();

                // Receives the builder, the parameter bag, the customer's 认证墙 search settings and
                // the search object. It runs before the closing parenthesis is appended, so
                // anything it writes lands inside the derived table's WHERE clause.
                ToolService.Common.StrHelper.GetSqlStr("", sql, parameter, null, extendWhereSetting, null, null, null, data);

                // Closes the derived table opened by the first FROM and names it a, so the joins
                // below can use a.ProductId.
                sql.Append(" )a ");

                //如果 有营销活动ID 需要 继续 链接【推荐使用 此活动 需要链接 此产品】
                if (!string.IsNullOrWhiteSpace(data.PromotionMainId))
                {
                    // The inner join drops every product that has no detail row for this
                    // promotion, so only promoted products supply options.
                    sql.AppendLine(" INNER JOIN dbo.Activity_ProductPromotionDetail ac with(nolock) ON ac.ProductId = a.ProductId and ProductPromotionMainId =@PromotionMainId ");
                    // The promotion id goes in as a parameter rather than into the SQL text.
                    parameter.Add("@PromotionMainId", data.PromotionMainId);
                }

                //品类明细标签
                sql.AppendLine(@" 
                LEFT JOIN dbo.Product_TagAlbums b with(nolock) ON a.ProductId = b.ProductId 
                LEFT JOIN dbo.Product_TagItem c with(nolock) ON b.TagItemId = c.TagItemId AND c.DeleteMark = 0 
                LEFT JOIN dbo.Product_Tag d with(nolock) ON c.TagId = d.TagId AND d.DeleteMark = 0 ");

                //品类
                resData = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductGroupModel>(sql.ToString(), parameter).ToList();

                //写入缓存
                redisCache.WriteCache(resData, CacheKeyInlayProduct, DateTime.Now.AddMinutes(Config.GetValue("LongDataExpireTime").ToInt()));
            }
            //有id 则不执行
            if (!data.CategoryId.IsNotEmptyList() || !data.CategoryItemId.IsNotEmptyList())
            {
                //品类
                var categories = resData.GroupBy(g =>
                          new { CategoryId = g.CategoryId, CategoryName = g.CategoryName }).Where(w => w.Key.CategoryId.IsNotEmpty())
                          .Select(s => new SearchItem()
                          {
                              Id = s.Key.CategoryId,
                              Name = s.Key.CategoryName
                          }).ToList();

                //显示处理
                if (categories.IsNotEmptyList())
                {
                    // This block runs unless both CategoryId and CategoryItemId are supplied, and
                    // HideKeys does not affect it. Categories are not sorted, so they keep the
                    // order in which they first appear in the rows. Only this group sets IsRefresh
                    // to 1.
                    ls.Add(new ProductListConditionModel()
                    {
                        Title = "品类",
                        SearchType = WSearchType.Selectd.ToString(),
                        SearchKey = WSearchKey.CategoryId.ToString(),
                        SelectdItems = categories,
                        Sort = sort,
                        IsRefresh = 1
                    });
                    sort++;
                }
            }
            //金特色
            if (data.HideKeys == null || !data.HideKeys.Contains(WSearchKey.ClassificationId.ToString()))
            {
                // Groups on the id and name pair, drops empty ids and orders by name. If one id
                // appears with two names, it yields two items with the same Id.
                var classifications = resData.GroupBy(g => new { ClassificationId = g.ClassificationId, ClassificationName = g.ClassificationName })
               .Where(w => w.Key.ClassificationId.IsNotEmpty())
               .OrderBy(t => t.Key.ClassificationName)
               .Select(s => new SearchItem()
               {
                   Id = s.Key.ClassificationId,
                   Name = s.Key.ClassificationName
               }).ToList();
                // An empty list adds no group and uses up no Sort number.
                if (classifications.Count > 0)
                {
                    ls.Add(new ProductListConditionModel()
                    {
                        SearchType = WSearchType.Selectd.ToString(),
                        Title = "金特色",
                        SearchKey = WSearchKey.ClassificationId.ToString(),
                        Sort = sort,
                        SelectdItems = classifications,
                    });
                    sort++;
                }
            }




            //分类
            if (data.HideKeys == null || !data.HideKeys.Contains(WSearchKey.CategoryItemId.ToString()))
            {

                // Category items follow the same pattern as classifications: rows with an empty id
                // are dropped and the rest are ordered by name.
                var categoryItems = resData.GroupBy(g => new { CategoryItemId = g.CategoryItemId, CategoryItemName = g.CategoryItemName })
                                     .Where(w => w.Key.CategoryItemId.IsNotEmpty())
                                      .OrderBy(t => t.Key.CategoryItemName)

                    .Select(s => new SearchItem()
                    {
                        Id = s.Key.CategoryItemId,
                        Name = s.Key.CategoryItemName
                    }).ToList();
                if (categoryItems.IsNotEmptyList())
                {
                    ls.Add(new ProductListConditionModel()
                    {
                        SearchType = WSearchType.Selectd.ToString(),
                        Title = "分类",
                        SearchKey = WSearchKey.CategoryItemId.ToString(),
                        Sort = sort,
                        SelectdItems = categoryItems
                    });
                    sort++;
                }
            }
            //金成色
            if (data.HideKeys == null || !data.HideKeys.Contains(WSearchKey.GoldTypeItemId.ToString()))
            {
                // The hide check uses the key GoldTypeItemId, while the grouping is on GoldTypeId
                // and GoldTypeName, ordered by name.
                var goldTypes = resData.GroupBy(g => new { GoldTypeId = g.GoldTypeId, GoldTypeName = g.GoldTypeName })
                .Where(w => w.Key.GoldTypeId.IsNotEmpty())
                  .OrderBy(t => t.Key.GoldTypeName)
                .Select(s => new SearchItem()
                {
                    Id = s.Key.GoldTypeId,
                    Name = s.Key.GoldTypeName
                }).ToList();
                if (goldTypes.Count > 0)
                {
                    ls.Add(new ProductListConditionModel()
                    {

                        SearchType = WSearchType.Selectd.ToString(),
                        Title = "金成色",
                        SearchKey = WSearchKey.GoldTypeItemId.ToString(),
                        Sort = sort,
                        SelectdItems = goldTypes,
                    });
                    sort++;
                }
            }
            //产品标签
            if (data.HideKeys == null || !data.HideKeys.Contains(WSearchKey.TagItemId.ToString()))
            {
                // Tags arrive through LEFT JOINs with their DeleteMark checks in the ON clauses,
                // so a product without a live tag still yields a row with null tag columns. The
                // IsNotEmpty filter removes those rows. Tags are ordered by name.
                var tags = resData.GroupBy(g => new { TagId = g.TagId, TagName = g.TagName })
                   .Where(w => w.Key.TagId.IsNotEmpty())
                     .OrderBy(t => t.Key.TagName)
                   .ToList();
                foreach (var tag in tags)
                {
                    // For each tag, this scans all rows again for that TagId and collects its
                    // distinct items in first-appearance order, without sorting.
                    var tagItems = resData.Where(w => w.TagId == tag.Key.TagId).GroupBy(g => new { TagItemId = g.TagItemId, TagItemName = g.TagItemName })
                   .Where(w => w.Key.TagItemId.IsNotEmpty())
                   .Select(s => new SearchItem()
                   {
                       Id = s.Key.TagItemId,
                       Name = s.Key.TagItemName
                   }).ToList();
                    // Unlike the other groups, this one is added even when tagItems is empty. Each
                    // tag gets its own group titled with the tag name, and all of these groups
                    // share the SearchKey TagItemId.
                    ls.Add(new ProductListConditionModel()
                    {

                        SearchType = WSearchType.Selectd.ToString(),
                        SearchKey = WSearchKey.TagItemId.ToString(),
                        Title = tag.Key.TagName,
                        Sort = sort,
                        SelectdItems = tagItems,
                    });
                    sort++;
                }
            }
            // Stock sizes are fetched only when rows exist. With no rows, the gold weight group
            // below is the only thing returned.
            if (resData.Count > 0)
            {
                //如果没有数据的化 就不处理了
                List<ProductStockSizeEntity> sizes = new List<ProductStockSizeEntity>();

                //获取 镶嵌 分类商品 尺寸--存在缓存
                sizes = GetProductStockSizes(data).ToList();


                //特定查询

                //主石
                if (data.HideKeys == null || !data.HideKeys.Contains(WSearchKey.StoneWeights.ToString()))
                {
                    // Size rows with CategoryId 22 feed the 主石 group, ordered by ascending
                    // ValueDec. The Id is ValueDec formatted with G0, and the display text is
                    // StockName, so one value with two names gives two items.
                    var stoneWeights = sizes.Where(w => w.CategoryId == 22).GroupBy(g => new { ValueDec = g.ValueDec, StockName = g.StockName })
                        .OrderBy(t => t.Key.ValueDec)
                        .Select(s => new SearchItem()
                        {
                            Id = s.Key.ValueDec.Value.ToString("G0"),
                            Name = s.Key.StockName
                        }).ToList();
                    if (stoneWeights.Count > 0)
                    {
                        ls.Add(new ProductListConditionModel()
                        {
                            SearchType = WSearchType.Selectd.ToString(),
                            Title = "主石",
                            SearchKey = WSearchKey.StoneWeights.ToString(),
                            Sort = sort,
                            SelectdItems = stoneWeights,
                        });
                        sort++;
                    }
                }



                //颜色
                if (data.HideKeys == null || !data.HideKeys.Contains(WSearchKey.Colors.ToString()))
                {
                    // Rows with CategoryId 24 are used here. The Id is ValueStr, and ordering
                    // happens after projection, so it sorts by the display name.
                    var colors = sizes.Where(w => w.CategoryId == 24).GroupBy(g =>
                             new { ValueStr = g.ValueStr, StockName = g.StockName })
                             .Select(s => new SearchItem()
                             {
                                 Id = s.Key.ValueStr,
                                 Name = s.Key.StockName
                             })
                             .OrderBy(o => o.Name)
                             .ToList();
                    if (colors.Count > 0)
                    {
                        ls.Add(new ProductListConditionModel()
                        {
                            SearchType = WSearchType.Selectd.ToString(),
                            Title = "颜色",
                            SearchKey = WSearchKey.Colors.ToString(),
                            Sort = sort,
                            SelectdItems = colors,
                        });
                        sort++;
                    }
                }
                //净度
                if (data.HideKeys == null || !data.HideKeys.Contains(WSearchKey.Claritys.ToString()))
                {
                    // Rows with CategoryId 23 are ordered by the code that
                    // ClaritysSort.GetSortCode returns for each name, not alphabetically.
                    var claritys = sizes.Where(w => w.CategoryId == 23)
                       .GroupBy(g => new { ValueStr = g.ValueStr, StockName = g.StockName })
                      .Select(s => new SearchItem()
                      {
                          Id = s.Key.ValueStr,
                          Name = s.Key.StockName
                      })
                      .OrderBy(o => Learun.Util.Sort.ClaritysSort.GetSortCode(o.Name))
                         .ToList();
                    if (claritys.Count > 0)
                    {
                        ls.Add(new ProductListConditionModel()
                        {
                            SearchType = WSearchType.Selectd.ToString(),
                            Title = "净度",
                            SearchKey = WSearchKey.Claritys.ToString(),
                            Sort = sort,
                            SelectdItems = claritys,
                        });
                        sort++;
                    }
                }
                //尺寸
                if (data.HideKeys == null || !data.HideKeys.Contains(WSearchKey.StockSizes.ToString()))
                {
                    // Rows with CategoryId 21 are ordered by ValueDec, and the name shows the same
                    // formatted number. For example, ValueDec 17 gives Id "17" and name "17#" when
                    // the search's CategoryId list contains the fixed category id checked here;
                    // otherwise the name is "17".
                    var stockSizes = sizes.Where(w => w.CategoryId == 21).GroupBy(g => new { ValueDec = g.ValueDec, StockName = g.StockName })
                        .OrderBy(t => t.Key.ValueDec)
                        .Select(s => new SearchItem()
                        {
                            Id = s.Key.ValueDec.Value.ToString("G0"),
                            Name = $"{(data.CategoryId.IsNotEmptyList() ? (data.CategoryId.Exists(e => e == "00becac6-1526-4e55-86aa-056cc26cec6d") ? s.Key.ValueDec.Value.ToString("G0") + "#" : s.Key.ValueDec.Value.ToString("G0")) : s.Key.ValueDec.Value.ToString("G0"))}"
                        }).ToList();
                    if (stockSizes.Count > 0)
                    {
                        ls.Add(new ProductListConditionModel()
                        {
                            SearchType = WSearchType.Selectd.ToString(),
                            Title = "尺寸",
                            SearchKey = WSearchKey.StockSizes.ToString(),
                            Sort = sort,
                            SelectdItems = stockSizes,
                        });
                        sort++;
                    }
                }
            }
            //金重
            ls.Add(new ProductListConditionModel()
            {
                SearchKey = WSearchKey.GoldWeight.ToString(),
                SearchType = WSearchType.Input.ToString(),
                Title = "金重",
                Sort = sort,
                InputItems = new SearchValue()
                {
                    StartValue = WSearchKey.GoldWeightStart.ToString(),
                    EndVallue = WSearchKey.GoldWeightEnd.ToString(),
                    InputType = InputType.Double.ToString(),
                }
            });

            // The 金重 input group above is always appended, whatever HideKeys or the row count is,
            // and it always comes last. Its StartValue and EndVallue carry the key names
            // GoldWeightStart and GoldWeightEnd, not numbers.
            sort++;


            // Only the raw rows are cached; the groups themselves are rebuilt from them on every
            // call.
            return ls;

        }
    }
}
