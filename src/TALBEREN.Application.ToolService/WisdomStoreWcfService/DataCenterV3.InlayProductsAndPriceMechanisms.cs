/*
 * Product listing and pricing-rule lookups for a shop, built as parameterised SQL run through
 * Dapper-backed repositories, with some results cached in a shared stack cache.
 * GetInlayProductList and GetProductStockSizes assemble a base query, add fixed filters, let
 * StrHelper.GetSqlStrV3 append search conditions, and exclude suppliers from the customer's ignore
 * configuration. Listing rows then pass through GetConvertProductModel, which derives display
 * flags and tag text from the static supplier-code lists. The price-mechanism and gold-type
 * methods resolve a customer's display-category price set through PriceMechanismCenter and keep
 * results for one hour under keys that include the customer id.
 */
using Dapper;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.DataBase.Repository;
using Learun.Cache.Factory;
using Learun.Util;
using Learun.Util.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV3
    {
        #region WebCache和redisCache
        /// <summary>
        /// Static, so every instance and request shares one cache handle; entries written below
        /// expire one hour after writing.
        /// </summary>
        static IStackCache redisCache = CacheFactory.StackCaChe();
        #endregion

        #region 变量(非redis缓存)
        /// <summary>
        /// 自有供应链编码(秒发订单列表)
        /// 自有供应链编码(秒发订单列表)
        /// 自有供应链编码(秒发订单列表)
        /// </summary>
        public static List<string> SelfScmCodeStrs = null;
        /// <summary>
        /// 自有云仓编码
        /// 自有云仓编码
        /// 自有云仓编码
        /// </summary>
        public static List<string> OwnScmCodeStrs = null;
        /// <summary>
        /// 自有云仓标签
        /// 自有云仓标签
        /// 自有云仓标签
        /// </summary>
        public static List<PlusTag> OwnScmCodes = null;
        #endregion

        #region 线程锁
        /// <summary>
        /// 获取GetCategoryModelList字典
        /// 获取GetCategoryModelList字典
        /// 获取GetCategoryModelList字典
        /// </summary>
        public static object lockGetCategoryModelList = new object();
        /// <summary>
        /// 获取GetCategoryModelList字典
        /// 获取GetCategoryModelList字典
        /// 获取GetCategoryModelList字典
        /// </summary>
        public static object lockGetCategoryModels = new object();
        public static object lockGetSearchBaseTags = new object();
        /// <summary>
        /// 获取GetAllGoldTypes字典
        /// 获取GetAllGoldTypes字典
        /// 获取GetAllGoldTypes字典
        /// </summary>
        public static object lockGetGoldTypes = new object();
        public static object lockGetClassificationModels = new object();
        public static object lockGetSearchProductAlbums = new object();
        public static object lockGetSearchProductMain = new object();
        /// <summary>
        /// 获取ProductStockGoldWeight字典
        /// 获取ProductStockGoldWeight字典
        /// 获取ProductStockGoldWeight字典
        /// </summary>
        public static object lockGetProductStockGoldWeight = new object();
        #endregion

        #region 私有公共变量
        /// <summary>
        /// Static cache handle shared by all instances, separate from redisCache.
        /// </summary>
        public static IStackCache webCache = CacheFactory.WebCache();
        #endregion

        #region 更新秒发商品,原接口保留
        /// <summary>
        /// 更新秒发商品
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ResInlayProductList> GetInlayProductList(Pagination pagination, InlayProductSearch data)
        {
            // The SELECT and the WHERE are kept in separate builders so the same finished WHERE
            // text can also feed the paging count query.
            StringBuilder strSql = new StringBuilder();
            // Collects the Dapper parameters used by every appended condition; the row query and
            // the count query are run with this same set.
            var dynamicParameters = new DynamicParameters();
            strSql.Append($@" SELECT ProductId,GoodsNo,Title,ImgUrl AS CoverPicture,VideoUrl
                ,MainStoneMark,TopMark,FineMark,SpecialMark
                ,BuyCategoryId AS PriceAddId,CategoryId,CategoryItemId,GoldTypeId,ClassificationId,PriceMechanismId
                ,BuyCategoryName,CategoryName,GoldTypeName,ClassificationName,PriceMechanismName,ProductPriceCategory
                ,ProductIntId,SortCode,OrderCount,CreateDate,ScmEnCode
                ,(StockNums-LockStockNums)  AS StockNums  --where
                ,GoodsParameters, ZhaiYao
                ,MinWeight AS MinGoldWeight,MaxWeight AS MaxGoldWeight
                ,CostPrice,SpecialPrice,MarketPrice,StockShowModel
                ,SellPriceType,ProductFixedPriceMark
                ,SaleOtherFeePrice,SaleFeePrice,ISNULL(SalePrice,0) SellPrice
                ,AccessoryFeePrice,OtherFeePrice,SaleFeePriceUnit,SaleOtherFeePriceUnit,(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,UnitName
                ,ISNULL(Tags,'') TagAlbumsStr
            FROM dbo.Product_ProductMain A WITH(NOLOCK) WHERE 1=1 ");
            //获取当前该商家ID->展示分类的价格体系
            var allpriceMaps = this.GetAllPriceMechanismDetails(data?.CustomerId);

            // Holds every filter condition; it must be complete before it is appended to strSql
            // and copied into the count query, or the two queries would filter differently.
            StringBuilder strSqlWhere = new StringBuilder();
            // Stays empty unless the search names tag items, in which case GetSqlStrV3 receives
            // the global tag items matching the search.
            List<PlusTagItems> myallTagItemList = new List<PlusTagItems>();
            // data is dereferenced here, so callers must pass a non-null search object even though
            // CustomerId is read with ?. above.
            if (data.TagItemId.IsNotEmptyList())
            {
                //完全同 GetSearchProduct类同的参数
                myallTagItemList = new List<PlusTagItems>(GetGlobalTagItemList(data, null));
            }
            //非 可见门店的商品的
            strSqlWhere.Append($"\n AND A.EnabledMark = 1 AND A.DeleteMark = 0 AND A.LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode <>'ZLFNQKJ' ");
            // Appends the search conditions and their parameters to strSqlWhere, using the tag
            // items and the customer's price mechanisms loaded above.
            StrHelper.GetSqlStrV3("", strSqlWhere, dynamicParameters, myallTagItemList, allpriceMaps, null, data,null);
            //屏蔽厂商
            var ignoreList = this.GetIgnoreScmConfig(data?.CustomerId);
            // The guard keeps an empty or null ignore list from adding any clause.
            if (ignoreList?.Count > 0)
            {
                // Dapper expands the list parameter into an IN list, one parameter per supplier
                // code, e.g. two codes become NOT IN (@IgnoreScmEncodes1,@IgnoreScmEncodes2).
                strSqlWhere.Append($@" AND A.ScmEnCode NOT IN @IgnoreScmEncodes");
                dynamicParameters.Add("IgnoreScmEncodes", ignoreList.Select(n => n.ScmEncode).ToList());
            }
            // The base filter already requires LockStockNums < StockNums, so the selected
            // StockNums (stock minus locked) is always at least 1, e.g. 5 in stock and 2 locked
            // shows 3.
            strSql.Append(strSqlWhere);
            IEnumerable<ResInlayProductList> list = null;
            // Without pagination every matching row is returned; with it the repository pages the
            // row query and counts with the same WHERE text.
            if (pagination == null)
            {
                list = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResInlayProductList>(strSql.ToString(), dynamicParameters);
            }
            else
            {
                list = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResInlayProductList>(strSql.ToString(), dynamicParameters, pagination,
                    $" SELECT COUNT(1) FROM dbo.Product_ProductMain A WITH(NOLOCK) WHERE 1=1 {strSqlWhere.ToString()}");
            }
            // Empty results are returned unchanged; otherwise rows are enriched through the
            // ResInlayProductList overload of GetConvertProductModel.
            if (list.Any())
            {
                return this.GetConvertProductModel(list);
            }
            return list;
        }

        /// <summary>
        /// 转换商品名(恢复第四版的逻辑)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private IEnumerable<ResProductList> GetConvertProductModel(IEnumerable<ResProductList> data)
        {
            // Mutates each item in place and returns the same sequence; SelfScmCodeStrs,
            // OwnScmCodeStrs and OwnScmCodes start null and must be assigned before this runs, or
            // Contains and FirstOrDefault throw.
            foreach (var item in data)
            {
                // Flags products created in the last 30 days: created 10 days ago gives 1, 45 days
                // ago gives 0.
                item.NewMark = item.CreateDate.ToDate() > DateTime.Now.AddDays(-30) ? 1 : 0;
                //前缀在这里补充
                item.Title = $@"{item?.GoldTypeName} " + item.Title;
                // Result is 0 only when MainStoneMark is not 1 and SpecialMark is not 1; either
                // one being 1 gives 1.
                item.SpecialMark = item.MainStoneMark.ToInt() != 1 && item.SpecialMark != 1 ? 0 : 1;
                //V3.0 定制特别标.
                item.Four9ToThree9Mark = item.GoldTypeId == EnumGoldType.GoldTypeId9999 && item.CategoryId != EnumCategoryId.GoldTypeIdJT && SelfScmCodeStrs.Contains(item.ScmEnCode) ? 1 :
                        (item.GoldTypeId != EnumGoldType.GoldTypeId9999 ? 2 : (!SelfScmCodeStrs.Contains(item.ScmEnCode) ? 0 : 2));
                // Tag text from the product's tags, with the own-cloud-warehouse label appended
                // when the supplier code is in SelfScmCodeStrs.
                item.TagsStr = StrHelper.GetProductTagStr(item) + (SelfScmCodeStrs.Contains(item.ScmEnCode) ? "自有云仓" : "");
                if (OwnScmCodeStrs.Contains(item.ScmEnCode))
                {
                    //custom 自有云仓标签
                    item.TagsStr = $@"{item.TagsStr},{OwnScmCodes.FirstOrDefault(t => t.TagId == item.ScmEnCode).TagName}";
                }
                // Collapses doubled separators and drops trailing commas, e.g. "a,,b," becomes
                // "a,b".
                item.TagsStr = item.TagsStr.Replace(",,", ",").TrimEnd(',');
            }

            return data;
        }

        /// <summary>
        /// 转换商品名(恢复第四版的逻辑)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private IEnumerable<ResInlayProductList> GetConvertProductModel(IEnumerable<ResInlayProductList> data)
        {
            // Same enrichment as the ResProductList overload, for listing rows;
            // GetInlayProductList calls this one.
            foreach (var item in data)
            {
                // 1 when CreateDate falls within the last 30 days of the current local time, else
                // 0.
                item.NewMark = item.CreateDate.ToDate() > DateTime.Now.AddDays(-30) ? 1 : 0;
                //前缀在这里补充
                item.Title = $@"{item?.GoldTypeName} " + item.Title;
                // Merges the main-stone flag into SpecialMark: 0 only when both flags differ from
                // 1.
                item.SpecialMark = item.MainStoneMark.ToInt() != 1 && item.SpecialMark != 1 ? 0 : 1;
                //V3.0 定制特别标.
                item.Four9ToThree9Mark = item.GoldTypeId == EnumGoldType.GoldTypeId9999 && item.CategoryId != EnumCategoryId.GoldTypeIdJT && SelfScmCodeStrs.Contains(item.ScmEnCode) ? 1 :
                        (item.GoldTypeId != EnumGoldType.GoldTypeId9999 ? 2 : (!SelfScmCodeStrs.Contains(item.ScmEnCode) ? 0 : 2));
                // Four9ToThree9Mark cases: gold type 9999 and category not GoldTypeIdJT and
                // supplier in SelfScmCodeStrs gives 1; gold type other than 9999 gives 2; 9999
                // from a supplier not in the list gives 0; 9999, listed supplier and category
                // GoldTypeIdJT gives 2.
                item.TagsStr = StrHelper.GetProductTagStr(item) + (SelfScmCodeStrs.Contains(item.ScmEnCode) ? "自有云仓" : "");
                // Suppliers in OwnScmCodeStrs also get the matching OwnScmCodes tag name appended;
                // a code missing from OwnScmCodes would make FirstOrDefault return null and
                // TagName throw.
                if (OwnScmCodeStrs.Contains(item.ScmEnCode))
                {
                    //custom 自有云仓标签
                    item.TagsStr = $@"{item.TagsStr},{OwnScmCodes.FirstOrDefault(t => t.TagId == item.ScmEnCode).TagName}"; 
                }
                // Removes doubled commas and trailing commas left by empty tag parts.
                item.TagsStr = item.TagsStr.Replace(",,", ",").TrimEnd(',');
            }

            return data;
        }

        /// <summary>
        /// 获取商品信息(长驻锌钻)
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductStockSizeEntity> GetProductStockSizes(InlayProductSearch data)
        {
            #region sql片段
            // Returns stock-size attribute rows, joined to the main product table so the same
            // product filters apply as in the listing.
            StringBuilder strSql = new StringBuilder();
            var dynamicParameters = new DynamicParameters();
            strSql.Append($@" SELECT t.*
                    FROM Product_ProductStockSize t with(nolock)
                    INNER JOIN dbo.Product_ProductMain A WITH(NOLOCK) ON A.ProductId = t.ProductId
                    WHERE 1=1 ");
            #endregion
            #region 筛选过滤
            //非 可见门店的商品的
            strSql.Append($"\n AND A.EnabledMark = 1 AND A.DeleteMark = 0 AND A.LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode <>'ZLFNQKJ' ");
            //条件
            StringBuilder strSqlWhere = new StringBuilder();
            // Opens a group of four OR-ed category clauses, so a row passes when it matches any
            // one of them.
            strSqlWhere.Append($@"
                                AND ( ");
            // False only for the first clause, which therefore gets no OR prefix; it is set true
            // before every later clause.
            bool isOrFlag = false;
            // Each category contributes a value filter when its list is given, or all of its rows
            // otherwise. Example: StockSizes [10, 12] and the other lists empty give (CategoryId
            // 21 AND ValueDec IN (10,12)) OR CategoryId 22 OR CategoryId 23 OR CategoryId 24.
            if (data.StockSizes.IsNotEmptyList())
            {
                strSqlWhere.Append($@"{Environment.NewLine} {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=21 AND t.ValueDec IN @StockSizeValues)");
                dynamicParameters.Add("StockSizeValues", data.StockSizes);
            }
            else
            {
                strSqlWhere.Append($@"{Environment.NewLine} {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=21) ");
            }
            isOrFlag = true;
            if (data.StoneWeights.IsNotEmptyList())
            {
                strSqlWhere.Append($@"{Environment.NewLine} {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=22 AND t.ValueDec IN @StoneWeightValues)");
                dynamicParameters.Add("StoneWeightValues", data.StoneWeights);
            }
            else
            {
                strSqlWhere.Append($@"{Environment.NewLine} {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=22) ");
            }
            // Categories 23 and 24 match on ValueStr, while 21 and 22 match on ValueDec.
            if (data.Claritys.IsNotEmptyList())
            {
                strSqlWhere.Append($@"{Environment.NewLine} {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=23 AND t.ValueStr IN @ClarityValues)");
                dynamicParameters.Add("ClarityValues", data.Claritys);
            }
            else
            {
                strSqlWhere.Append($@"{Environment.NewLine} {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=23) ");
            }
            if (data.Colors.IsNotEmptyList())
            {
                strSqlWhere.Append($@"{Environment.NewLine} {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=24 AND t.ValueStr IN @ColorValues)");
                dynamicParameters.Add("ColorValues", data.Colors);
            }
            else
            {
                strSqlWhere.Append($@"{Environment.NewLine} {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=24) ");
            }
            // Closes the OR group before further conditions are appended with AND.
            strSqlWhere.Append($@"
                                ) ");
            strSql.Append(strSqlWhere);
            // Tag items are loaded only when the search names tag item ids.
            var allTagItemList = new List<PlusTagItems>();
            if ((data.TagItemId != null) && (data.TagItemId.Count > 0))
            {
                allTagItemList = new List<PlusTagItems>(this.GetGlobalTagItemList(data, null));
            }
            //before V3.0 默认获取"最新客户价格机制"
            //现在是：a.按照客户的主页搜索重置为“品类分类机制” b.按照代理商搜索默认为“行业价格机制” c.公用的主页默认为“品类分类配置”
            this.GetAllPriceMechanismDetails(data?.CustomerId);
            // Search conditions are appended directly to strSql here, after the closed OR group,
            // without a price-mechanism list.
            StrHelper.GetSqlStrV3("", strSql, dynamicParameters, allTagItemList, null, null, data,null);
            //屏蔽厂商
            var ignoreList = this.GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreList?.Count > 0)
            {
                // Same supplier exclusion as the listing query, appended after the search
                // conditions.
                strSql.Append($@" AND A.ScmEnCode NOT IN @IgnoreScmEncodes");
                dynamicParameters.Add("IgnoreScmEncodes", ignoreList.Select(n => n.ScmEncode).ToList());
            }
            #endregion
            // Runs on the read connection and materialises the rows before returning.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductStockSizeEntity>(strSql.ToString(), dynamicParameters).ToList();

        }
        #endregion

        #region 销售门店(展示分类-动态加价机制)
        /// <summary>
        /// 销售门店(展示分类-动态加价机制)
        /// 销售门店(展示分类-动态加价机制)
        /// 销售门店(展示分类-动态加价机制)
        /// </summary>
        /// <returns></returns>
        public List<AllPriceMechanismList> GetAllPriceMechanismList(string customerId)
        {
            // The catch rethrows unchanged, keeping the original stack trace.
            try
            {
                // Cache key per customer id, so each customer's price mechanisms are cached
                // separately.
                string mycacheKey = "ToolWcfService_PriceMechanismUtil_GetAllPriceMechanismList_:" + customerId;
                List<AllPriceMechanismList> allPriceMechanismList = redisCache.GetCache<List<AllPriceMechanismList>>(mycacheKey);
                // A cached empty list counts as a miss, so a customer with no mechanisms is looked
                // up again on every call.
                if (allPriceMechanismList != null && allPriceMechanismList.Count > 0)
                {
                    return allPriceMechanismList;
                }
                else
                {

                    allPriceMechanismList = new List<AllPriceMechanismList>();
                    //销售门店
                    //forSalesAddPriceGoldId获取的是客户对应的 “展示分类方式” 
                    string forSalesAddPriceGoldId = new PriceMechanismCenter().GetMode(customerId)?.ShopGoldPriceV2SetId;
                    var forSalesAddPriceGoldIdList = new PriceMechanismCenter().GetAllAddPriceGolds(forSalesAddPriceGoldId).ToList();
                    foreach (AllPriceMechanismModel item in forSalesAddPriceGoldIdList)
                    {
                        AllPriceMechanismList model = new AllPriceMechanismList();
                        // Copies matching properties from the mechanism model into the list model
                        // before the extra fields are set.
                        CommonMethod.Mapper(item, ref model);
                        // GoldWeightJson is parsed into gram-weight entries; a null JSON string
                        // leaves the list null.
                        model.CostGramWeightList = item.GoldWeightJson?.ToObject<List<GoldWeightModel>>();
                        model.CustomerId = customerId;
                        allPriceMechanismList.Add(model);
                    }
                    // Written only after every item is mapped, so the cache never holds a partial
                    // list.
                    redisCache.WriteCache(allPriceMechanismList, mycacheKey, DateTime.Now.AddHours(1));
                }
                return allPriceMechanismList;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region 获取全部价格机制(行业价格机制)-展示分类
        /// <summary>
        /// 获取全部价格机制(行业价格机制)
        /// 获取全部价格机制(行业价格机制)
        /// 获取全部价格机制(行业价格机制)
        /// </summary>
        /// <returns></returns>
        public List<AllPriceMechanismModel> GetAllPriceMechanismDetails(string customerId)
        {
            // Same cache pattern as GetAllPriceMechanismList, under a different key prefix and
            // with fee intervals attached.
            try
            {
                List<AllPriceMechanismModel> result = new List<AllPriceMechanismModel>();
                string mycacheKey = "ToolService_DataCenterV3_GetAllPriceMechanismDetails:" + customerId;
                // A non-empty cached list is returned as is; empty or absent lists trigger a
                // rebuild.
                List<AllPriceMechanismModel> allPriceMechanismMode = redisCache.GetCache<List<AllPriceMechanismModel>>(mycacheKey);
                if (allPriceMechanismMode != null && allPriceMechanismMode.Count > 0)
                {
                    result = allPriceMechanismMode;
                }
                else
                {

                    PriceMechanismCenter priceMechanismCenter = new PriceMechanismCenter();
                    // Both the mechanisms and their fee intervals are loaded for this one price
                    // set id.
                    string priceGoldId = new PriceMechanismCenter().GetMode(customerId)?.ShopGoldPriceV2SetId;
                    //正确获取【展示分类的价格机制】
                    result = new PriceMechanismCenter().GetAllAddPriceGolds(priceGoldId).ToList();
                    var feeIntervals = priceMechanismCenter.GetAllAddPriceFees(priceGoldId);
                    foreach (var item in result)
                    {
                        // Fee intervals are matched to each mechanism by ClientAddPriceGoldId,
                        // then split by FeeCategoryId: 1 into CostLaborList, 2 into
                        // CostAccessoriesList and 3 into CostRateList.
                        var ifeeIntervals = feeIntervals.Where(n => n.ClientAddPriceGoldId == item.ClientAddPriceGoldId).ToList();
                        item.CostLaborList = ifeeIntervals?.Where(n => n.FeeCategoryId == 1).ToList();
                        item.CostAccessoriesList = ifeeIntervals?.Where(n => n.FeeCategoryId == 2).ToList();
                        item.CostRateList = ifeeIntervals?.Where(n => n.FeeCategoryId == 3).ToList();
                        //获取克重.
                        item.CostGramWeightList = item.GoldWeightJson?.ToObject<List<GoldWeightModel>>();
                    }
                    // The cached list already carries the fee and gram-weight lists, so cache hits
                    // return fully enriched items.
                    redisCache.WriteCache(result, mycacheKey, DateTime.Now.AddHours(1));
                }
                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region 获取成色特性
        /// <summary>
        /// 获取成色特性
        /// 获取成色特性
        /// 获取成色特性
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CommonV2GoldTypePriceAddEntity> GetCommonV2GoldTypePriceAdd()
        {
            try
            {
                //先从缓存中获取
                List<CommonV2GoldTypePriceAddEntity> colorExpList = new List<CommonV2GoldTypePriceAddEntity>();
                // One global key with no customer id, because the whole table is read regardless
                // of caller.
                string mycacheKey = "ToolService_DataCenterV3_GetCommonV2GoldTypePriceAdd";
                List<CommonV2GoldTypePriceAddEntity> colorExpCache = redisCache.GetCache<List<CommonV2GoldTypePriceAddEntity>>(mycacheKey);
                if (colorExpCache != null && colorExpCache.Count > 0)
                {
                    colorExpList = colorExpCache;
                }
                else
                {
                    // Reads every row of the gold-type price-add table from the WSDataLink
                    // database.
                    string strSql = @"select * from TalberenZJ_CommonV2GoldTypePriceAdd with(nolock)  ";
                    colorExpList = new RepositoryFactory().BaseRepository("WSDataLink").FindList<CommonV2GoldTypePriceAddEntity>(strSql).ToList();
                    // Cached for one hour; an empty table result is written too but is treated as
                    // a miss on the next read.
                    redisCache.WriteCache(colorExpList, mycacheKey, DateTime.Now.AddHours(1));
                }
                return colorExpList;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region 获取成色特性(展示分类-动态加价机制)
        /// <summary>
        /// 获取成色特性(展示分类-动态加价机制)
        /// 以便能获取成色的信息.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CommonV2GoldTypePriceAddEntity> GetCommonGoldTypePriceAddList(string customerId)
        {
            try
            {
                //获取该用户的"动态加价"
                string priceGoldId = new PriceMechanismCenter().GetMode(customerId)?.ShopGoldPriceV2SetId;
                // Not cached; resolves the gold-type price-add rows for the customer's price set.
                // A b row is joined when the price add's GoldTypeIdMark is 0 or null (any gold
                // type), or when it is 1 and b's gold type equals t's. DISTINCT removes repeats
                // when several t rows reach the same b row.
                string strSql = $@"select DISTINCT b.* from TalberenZJ_ClientV2AddPriceGolds t
                                        left join TalberenZJ_ClientV2AddPriceMain a on a.ClientAddPriceId = t.ClientAddPriceId
                                        left join TalberenZJ_CommonV2PriceAdd c on c.PriceAddId = a.PriceAddId
                                        inner join TalberenZJ_CommonV2GoldTypePriceAdd b on b.PriceAddId = a.PriceAddId 
                                        and (( ISNULL(c.GoldTypeIdMark, 0)=0 ) or ( ISNULL(c.GoldTypeIdMark, 0)=1 and b.GoldTypeId = t.GoldTypeId))
                                        where a.AddPriceSaveId = @AddPriceSaveId";
                var dynamicParameters = new DynamicParameters();
                // The price set id from GetMode is the only parameter; it is null when no mode is
                // found for the customer.
                dynamicParameters.Add("AddPriceSaveId", priceGoldId);
                // Returned straight from the repository without copying into a list.
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<CommonV2GoldTypePriceAddEntity>(strSql, dynamicParameters);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

    }
}
