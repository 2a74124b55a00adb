/*
 * Builds the filter panel for a product list search. A cached DISTINCT query over enabled,
 * in-stock, non-accessory products returns every combination of category, classification, gold
 * type and tag, and LINQ groupings of those rows become selectable options. Rows from
 * GetProductStockSizes add the stone, color, clarity and size options, and a gold-weight range
 * input always closes the list. Each condition that is added takes the next Sort number, and
 * HideKeys can suppress most sections. The SQL text depends on SelfScmCodes, redisCache and
 * StrHelper.GetV2SqlStr, which are shared with other parts of DataCenterV2.
 */
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using Learun.Util.Sort;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV2
    {

        /// <summary>
        /// 获取商品列表搜索的条件
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<ProductListConditionModel> InlayProductWhere(InlayProductSearch data)
        {
            List<ProductListConditionModel> list = new List<ProductListConditionModel>();
            // Sort counter starting at 1. It grows only when a condition is actually added, so
            // Sort values stay consecutive. For example, if the category list is skipped and
            // classifications are hidden, the CategoryItemId condition gets Sort 1.
            int index = 1;
            // The key combines CustomerId with the whole search serialized as JSON, so any change
            // to any search field produces a separate cache entry.
            var cachekey = "ToolWcfService_ZJDataInfo_InlayProductWhere_" + data.CustomerId + data.ToJson();
            List<ResProductGroupModel> ProductGroup = redisCache.GetCache<List<ResProductGroupModel>>(cachekey);
            // A null or empty cached list both count as a miss. An empty query result is still
            // written to the cache, but the next call queries again anyway.
            if (!ProductGroup.IsNotEmptyList())
            {
                DynamicParameters dynamicParameters = new DynamicParameters();
                StringBuilder stringBuilder = new StringBuilder();
                // The inner query computes Four9ToThree9Mark as 1, 0 or 2 from the gold type id,
                // category id and ScmEnCode. When SelfScmCodes has entries, their TagIds replace
                // the single 'ZYC' code in both the IN and NOT IN tests. Its trailing WHERE 1=1 is
                // left open, so text appended next lands inside the outer derived table.
                stringBuilder.AppendLine(@" SELECT DISTINCT a.CategoryId,a.CategoryName,a.CategoryItemId , a.CategoryItemName , a.GoldTypeId , a.GoldTypeName , a.ClassificationId ,a.ClassificationName ,
                    d.TagId , d.TagName , c.TagItemId , c.TagItemName
                            FROM (SELECT * FROM (
							    SELECT  a.ProductId,A.CategoryItemId,A.CategoryItemName,A.CategoryName,A.GoldTypeName,a.ClassificationName, A.GoodsNo,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	                            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? $" in ("+Str.GetWhereIds(SelfScmCodes.Select(t=>t.TagId)) + " ) " : "='ZYC'")+ @")  THEN  1
				                WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode "+ (SelfScmCodes.IsNotEmptyList() ? $" not in (" + Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId)) + " ) " :  "!='ZYC'")+ @" ) THEN 0
				                ELSE  2 END) Four9ToThree9Mark
                               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,a.Title,a.ZhaiYao,Tags,a.BuyCategoryId
                                FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 AND a.EnabledMark=1 AND ISNULL(A.DeleteMark,0) = 0 AND LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ')
                            ) a WHERE 1=1 ");
                // Price mechanism details for this customer are passed to GetV2SqlStr together
                // with the search, the builder and the parameter bag. Whatever SQL and parameters
                // it adds go into the shared stringBuilder and dynamicParameters.
                var allPriceMechanismModels = GetAllPriceMechanismDetails(data?.CustomerId);
                StrHelper.GetV2SqlStr("", stringBuilder, dynamicParameters, null, allPriceMechanismModels, null, data);
                // Closes the outer derived table opened by "FROM (SELECT * FROM (". It must come
                // after GetV2SqlStr and before the joins below, or the statement would not parse.
                stringBuilder.Append(" )a ");
                if (!string.IsNullOrWhiteSpace(data.PromotionMainId))
                {
                    // INNER JOIN keeps only products listed under the given promotion. The id is
                    // bound as a parameter rather than concatenated into the text.
                    stringBuilder.AppendLine(" INNER JOIN dbo.Activity_ProductPromotionDetail ac with(nolock) ON ac.ProductId = a.ProductId and ProductPromotionMainId =@PromotionMainId ");
                    dynamicParameters.Add("@PromotionMainId", data.PromotionMainId);
                }
                // LEFT JOINs keep products that have no tags, as rows with null tag fields. Their
                // category and classification values still produce options, and the tag section
                // skips them through its TagId check.
                stringBuilder.AppendLine(@" 
                LEFT JOIN dbo.Product_TagAlbums b with(nolock) ON a.ProductId = b.ProductId 
                LEFT JOIN dbo.Product_TagItem c with(nolock) ON b.TagItemId = c.TagItemId AND c.DeleteMark = 0 
                LEFT JOIN dbo.Product_Tag d with(nolock) ON c.TagId = d.TagId AND d.DeleteMark = 0 "
                 );
                // Reads from the "ZJBaseDbRead" connection. The result is cached for the number of
                // minutes in the LongDataExpireTime setting.
                ProductGroup = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductGroupModel>(stringBuilder.ToString(), dynamicParameters).ToList();
                redisCache.WriteCache<List<ResProductGroupModel>>(ProductGroup, cachekey, DateTime.Now.AddMinutes(Config.GetValue("LongDataExpireTime").ToInt()));
            }

            #region 分类搜索
            // The category choice is offered when either CategoryId or CategoryItemId is empty.
            // HideKeys does not apply to it, and it is the only condition marked IsRefresh.
            if (!data.CategoryId.IsNotEmptyList() || !data.CategoryItemId.IsNotEmptyList())
            {
                // There is no OrderBy here, so categories keep the order in which GroupBy first
                // meets them in the query rows. Grouping by both id and name means one id with two
                // names yields two options.
                List<SearchItem> CategoryWhere = ProductGroup.GroupBy(g => new { g.CategoryId, g.CategoryName }).Where(w => w.Key.CategoryId.IsNotEmpty()).Select(s => new SearchItem { Id = s.Key.CategoryId, Name = s.Key.CategoryName }).ToList();
                if (CategoryWhere.IsNotEmptyList())
                {
                    list.Add(new ProductListConditionModel { Title = "品类", SearchType = "Selectd", SearchKey = "CategoryId", SelectdItems = CategoryWhere, Sort = index, IsRefresh = 1 });
                    index++;
                }
            }
            if (data.HideKeys == null || !data.HideKeys.Contains("ClassificationId"))
            {
                // Blank ids are dropped before grouping, and the options are sorted by name. The
                // same pattern follows for category items and gold types.
                List<SearchItem> ClassificationWhere = ProductGroup.Where(w => w.ClassificationId.IsNotEmpty()).GroupBy(g => new { g.ClassificationId, g.ClassificationName }).OrderBy(t => t.Key.ClassificationName).Select(s => new SearchItem { Id = s.Key.ClassificationId, Name = s.Key.ClassificationName }).ToList();
                if (ClassificationWhere.Count > 0)
                {
                    list.Add(new ProductListConditionModel { SearchType = "Selectd", Title = "金特色", SearchKey = "ClassificationId", Sort = index, SelectdItems = ClassificationWhere });
                    index++;
                }
            }
            if (data.HideKeys == null || !data.HideKeys.Contains("CategoryItemId"))
            {
                List<SearchItem> CategoryItemWhere = ProductGroup.Where(w => w.CategoryItemId.IsNotEmpty()).GroupBy(g => new { g.CategoryItemId, g.CategoryItemName }).OrderBy(t => t.Key.CategoryItemName).Select(s => new SearchItem { Id = s.Key.CategoryItemId, Name = s.Key.CategoryItemName }).ToList();
                if (CategoryItemWhere.IsNotEmptyList())
                {
                    list.Add(new ProductListConditionModel { SearchType = "Selectd", Title = "分类", SearchKey = "CategoryItemId", Sort = index, SelectdItems = CategoryItemWhere });
                    index++;
                }
            }

            // The gold type options are shown and hidden under the key "GoldTypeItemId", while
            // their ids come from GoldTypeId.
            if (data.HideKeys == null || !data.HideKeys.Contains("GoldTypeItemId"))
            {
                List<SearchItem> GoldTypeWhere = ProductGroup.Where(w => w.GoldTypeId.IsNotEmpty()).GroupBy(g => new { g.GoldTypeId, g.GoldTypeName }).OrderBy(t => t.Key.GoldTypeName).Select(s => new SearchItem { Id = s.Key.GoldTypeId, Name = s.Key.GoldTypeName }).ToList();
                if (GoldTypeWhere.Count > 0)
                {
                    list.Add(new ProductListConditionModel { SearchType = "Selectd", Title = "金成色", SearchKey = "GoldTypeItemId", Sort = index, SelectdItems = GoldTypeWhere });
                    index++;
                }
            }

            if (data.HideKeys == null || !data.HideKeys.Contains("TagItemId"))
            {
                // Adds one condition per distinct tag, ordered by tag name. Each one shares
                // SearchKey "TagItemId" and is titled with the tag's name.
                foreach (var tag in ProductGroup.Where(w => w.TagId.IsNotEmpty()).GroupBy(g => new { g.TagId, g.TagName }).OrderBy(t => t.Key.TagName).ToList())
                {
                    // Unlike the other sections, a tag's condition is added without checking
                    // whether TagWhere has any items.
                    List<SearchItem> TagWhere = ProductGroup.Where(w => w.TagId == tag.Key.TagId).GroupBy(g => new { g.TagItemId, g.TagItemName }).Where(w => w.Key.TagItemId.IsNotEmpty()).Select(s => new SearchItem { Id = s.Key.TagItemId, Name = s.Key.TagItemName }).ToList();
                    list.Add(new ProductListConditionModel { SearchType = "Selectd", SearchKey = "TagItemId", Title = tag.Key.TagName, Sort = index, SelectdItems = TagWhere });
                    index++;
                }
            }

            #endregion
            // Stock-size options are fetched only when the product query returned rows. Otherwise
            // the list goes straight to the gold-weight input.
            if (ProductGroup.Count > 0)
            {
                List<ProductStockSizeEntity> stockSizes = GetProductStockSizes(data).ToList();
                #region 主石
                if (data.HideKeys == null || !data.HideKeys.Contains("StoneWeights"))
                {
                    // Rows with CategoryId 22 form the 主石 options, sorted numerically by ValueDec.
                    // Each option's Id is ValueDec formatted with "G0".
                    List<SearchItem> StoneWeightWhere = stockSizes.Where(w => w.CategoryId == 22).GroupBy(g => new { g.ValueDec, g.StockName }).OrderBy(o => o.Key.ValueDec).Select(s => new SearchItem { Id = s.Key.ValueDec.Value.ToString("G0"), Name = s.Key.StockName }).ToList();
                    if (StoneWeightWhere.Count > 0)
                    {
                        list.Add(new ProductListConditionModel { SearchType = "Selectd", Title = "主石", SearchKey = "StoneWeights", Sort = index, SelectdItems = StoneWeightWhere });
                        index++;
                    }
                }
                #endregion 
                #region  颜色
                if (data.HideKeys == null || !data.HideKeys.Contains("Colors"))
                {
                    // Rows with CategoryId 24 become color options, identified by ValueStr and
                    // sorted by display name.
                    List<SearchItem> ColorWhere = stockSizes.Where(w => w.CategoryId == 24).GroupBy(g => new { g.ValueStr, g.StockName }).Select(s => new SearchItem { Id = s.Key.ValueStr, Name = s.Key.StockName }).OrderBy(o => o.Name).ToList();
                    if (ColorWhere.Count > 0)
                    {
                        list.Add(new ProductListConditionModel { SearchType = "Selectd", Title = "颜色", SearchKey = "Colors", Sort = index, SelectdItems = ColorWhere });
                        index++;
                    }
                }
                #endregion 
                #region 净度
                if (data.HideKeys == null || !data.HideKeys.Contains("Claritys"))
                {
                    // Rows with CategoryId 23 become clarity options. They are ordered by the code
                    // ClaritysSort.GetSortCode returns for each name, not alphabetically.
                    List<SearchItem> ClaritysWhere = stockSizes.Where(w => w.CategoryId == 23).GroupBy(g => new { g.ValueStr, g.StockName }).Select(s => new SearchItem { Id = s.Key.ValueStr, Name = s.Key.StockName }).OrderBy(o => ClaritysSort.GetSortCode(o.Name)).ToList();
                    if (ClaritysWhere.Count > 0)
                    {
                        list.Add(new ProductListConditionModel { SearchType = "Selectd", Title = "净度", SearchKey = "Claritys", Sort = index, SelectdItems = ClaritysWhere });
                        index++;
                    }
                }
                #endregion
                #region 石重
                if (data.HideKeys == null || !data.HideKeys.Contains("StockSizes"))
                {
                    // Rows with CategoryId 21 become size options, sorted numerically. The name is
                    // the formatted number, with "#" appended only when the searched CategoryId
                    // list contains that specific id. For example, a ValueDec of 12 shows as "12#"
                    // in that case and "12" otherwise.
                    List<SearchItem> StockSizeWhere = stockSizes.Where(w => w.CategoryId == 21).GroupBy(g => new { g.ValueDec, g.StockName }).OrderBy(o => o.Key.ValueDec).Select(s => new SearchItem { Id = s.Key.ValueDec.Value.ToString("G0"), Name = data.CategoryId.IsNotEmptyList() ? (data.CategoryId.Exists(e => e == "00becac6-1526-4e55-86aa-056cc26cec6d") ? s.Key.ValueDec.Value.ToString("G0") + "#" : s.Key.ValueDec.Value.ToString("G0")) : s.Key.ValueDec.Value.ToString("G0") }).ToList();
                    if (StockSizeWhere.Count > 0)
                    {
                        list.Add(new ProductListConditionModel { SearchType = "Selectd", Title = "尺寸", SearchKey = "StockSizes", Sort = index, SelectdItems = StockSizeWhere });
                        index++;
                    }
                }
                #endregion
            }

            #region 金重

            // The gold-weight range is always added last and never hidden. The client gets the
            // field names GoldWeightStart and GoldWeightEnd as a Double input.
            list.Add(new ProductListConditionModel { SearchKey = "GoldWeight", SearchType = "Input", Title = "金重", Sort = index, InputItems = new SearchValue { StartValue = "GoldWeightStart", EndVallue = "GoldWeightEnd", InputType = "Double" } }); index++;

            #endregion

            // Conditions are returned in the order they were added, which matches their ascending
            // Sort values.
            return list;
        }
    }
}
