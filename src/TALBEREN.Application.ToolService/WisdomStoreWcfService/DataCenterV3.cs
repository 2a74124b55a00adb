/*
 * Serves store settings and product data to service callers: price-range search settings,
 * price-add relations, payment categories, recommended categories, common config details, ignored
 * supplier lists and product queries. Most readers use a cache-aside pattern: read a key from the
 * Redis or web cache, return it on a hit, otherwise load through a BLL or raw SQL and write the
 * result back with a fixed expiry. The constructor fills the supplier-code lists through
 * GetCommonConfigDetail, so creating an instance can itself reach the cache or database.
 * GetProductList combines the others: it needs price mechanism details first, adds tag items and
 * ignored supplier codes to its WHERE clause, and converts the rows at the end.
 */
using Dapper;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV3
    {
        public DataCenterV3()
        {
            // Loaded only while the list is null. A config with no rows still produces an empty,
            // non-null list, so this check does not reload it while the field keeps that value.
            if (SelfScmCodeStrs == null)
                SelfScmCodeStrs = GetCommonConfigDetail("SelfScmCodes")?.Select(t => t.ParameterValue).ToList(); //自营供应商
            // Reloaded whenever the list is null or empty. Each detail's ParameterValue becomes
            // TagId and its ParameterName becomes TagName. The string list is derived in the same
            // step, so both lists come from the same load.
            if (!OwnScmCodes.IsNotEmptyList())
            {
                OwnScmCodes = GetCommonConfigDetail("OwnScmCodes")?.Select(t => new PlusTag() { TagId = t.ParameterValue, TagName = t.ParameterName }).ToList();
                OwnScmCodeStrs = OwnScmCodes?.Select(t => t.TagId).ToList();//自营款式
            }
        }
        #region WCF Service
        /// <summary>
        /// 新批价区间部分
        /// </summary>
        public List<ShopSearchSetting> GetShopSearchSetting(string queryjson)
        {
            try
            {
                // Empty input returns an empty list without touching the cache.
                if (queryjson.IsEmpty()) return new List<ShopSearchSetting>();
                var JsonData = queryjson.ToJObject();
                // The key is per customer. If CustomerId is missing, the token is null and adds
                // nothing, so every such request shares the key ending in ":".
                var cacheKey = "ToolWcfService_ZJDataInfo_GetShopSearchSetting_:" + JsonData["CustomerId"];
                bool useCache = true;
                if (useCache)
                {
                    var cache = redisCache.GetCache<List<ShopSearchSetting>>(cacheKey);
                    if (cache != null)
                    {
                        return cache;
                    }
                }
                var CustomerShopSearchBll = new StoreClientShopSearchBLL();

                // The customer-specific query runs first. An empty result falls back to the shared
                // settings.
                var data = CustomerShopSearchBll.GetNewList(queryjson).ToList();
                if (data == null || data.Count() == 0)
                {
                    // The fallback rows are not written under this customer's key, so the
                    // customer's own rows are picked up as soon as they exist. The fallback list
                    // is still cached by GetCommShopSearchSetting.
                    useCache = false;//没有数据就不缓存了
                    data = GetCommShopSearchSetting();
                }
                var relist = new List<ShopSearchSetting>();
                ShopSearchSetting rm = new ShopSearchSetting();
                foreach (var m in data)
                {
                    rm = new ShopSearchSetting();
                    // Each row is copied into a fresh model so the gold weight ranges can be set
                    // without touching the source row.
                    CommonMethod.Mapper(m, ref rm);
                    // An explicit JSON range list wins. Otherwise, a mark of 1 with a maximum
                    // builds one range from zero. For example, MaxGoldWeight "5.2" gives
                    // [{StartGold 0, EndGold 5.2}]. In any other case the mapped list is left as
                    // it is.
                    if (rm.GoldWeightJson.IsNotEmpty())
                    {
                        rm.GoldWeightList = rm.GoldWeightJson.ToList<GoldWeightItem>();
                    }
                    else
                    {
                        if (rm.GoldWeightMark == 1 && rm.MaxGoldWeight.IsNotEmpty())
                        {
                            rm.GoldWeightList = new List<GoldWeightItem>() { new GoldWeightItem() { StartGold = 0, EndGold = rm.MaxGoldWeight.ToDecimal() } };
                        }
                    }
                    relist.Add(rm);
                }
                if (useCache)
                {
                    // Customer settings are cached in Redis for 30 minutes.
                    redisCache.WriteCache<List<ShopSearchSetting>>(relist, cacheKey, DateTime.Now.AddMinutes(30));
                }
                return relist;
            }
            catch (Exception ex) { throw ex; }
        }


        /// <summary>
        /// 新批价区间部分:通用形态数据
        /// </summary>
        public List<ShopSearchSetting> GetCommShopSearchSetting()
        {
            try
            {
                // One key is shared by every caller, held in the web cache rather than Redis, for
                // one hour.
                var cacheKey = "ToolWcfService_ZJDataInfo_GetCommShopSearchSetting_";
                bool useCache = true;
                if (useCache)
                {
                    var cache = webCache.GetCache<List<ShopSearchSetting>>(cacheKey);
                    if (cache != null)
                    {
                        return cache;
                    }
                }
                var CustomerShopSearchBll = new StoreClientShopSearchBLL();

                // Runs the same BLL query as the per-customer path, but with an empty filter
                // object ({}).
                var data = CustomerShopSearchBll.GetNewList(new { }.ToJson()).ToList();
                var relist = new List<ShopSearchSetting>();
                ShopSearchSetting rm = new ShopSearchSetting();
                foreach (var m in data)
                {
                    rm = new ShopSearchSetting();
                    CommonMethod.Mapper(m, ref rm);
                    if (rm.GoldWeightJson.IsNotEmpty())
                    {
                        rm.GoldWeightList = rm.GoldWeightJson.ToList<GoldWeightItem>();
                    }
                    else
                    {
                        if (rm.GoldWeightMark == 1 && rm.MaxGoldWeight.IsNotEmpty())
                        {
                            rm.GoldWeightList = new List<GoldWeightItem>() { new GoldWeightItem() { StartGold = 0, EndGold = rm.MaxGoldWeight.ToDecimal() } };
                        }
                    }
                    relist.Add(rm);
                }
                if (useCache)
                {
                    webCache.WriteCache<List<ShopSearchSetting>>(relist, cacheKey, DateTime.Now.AddHours(1));
                }
                return relist;
            }
            catch (Exception ex) { throw ex; }
        }


        /// <summary>
        ///判断是否在给定的批价区间内
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="priceAddId"></param>
        /// <returns></returns>
        public bool GetGroupConfigUser(string customerId, string priceAddId)
        {
            var sqlstr = new StringBuilder();
            // Follows customer → group link → group config → shop search setting. It counts
            // matches for the given PriceAddId where all four rows are enabled. Because the WHERE
            // clause tests columns from every joined table, the LEFT JOINs behave like inner
            // joins.
            sqlstr.Append(@" select count(1) 'value'
        FROM Store_CustomerGroupLink t with(nolock)
        LEFT JOIN Store_CustomerGroup a with(nolock) on a.GroupId = t.GroupId
        LEFT JOIN Store_GroupConfig b with(nolock) on b.GroupId = a.GroupId 
        LEFT JOIN Store_ClientShopSearch c with(nolock) on c.CustomerShopSearchId = b.ParamValue
        where t.CustomerId=@CustomerId and c.PriceAddId = @PriceAddId 
        and t.EnabledMark = 1 and a.EnabledMark = 1 and b.EnabledMark = 1 and c.EnabledMark = 1  ");
            dynamic result = new RepositoryFactory().BaseRepository("WSDataLink").FindList<object>(sqlstr.ToString(), new { CustomerId = customerId, PriceAddId = priceAddId }).FirstOrDefault();
            // The count comes back under the alias "value". Any match at all makes the customer
            // part of that price range.
            return result.value > 0;
        }
        /// <summary>
        /// 自营模式支付方式
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        public List<ResCustomerPayCategoryModel> GetCustomerShopPayCategoryList(string CustomerId)
        {
            var sqlstr = new StringBuilder();
            // Rewrites the host part of PayImgUrl in SQL. There is no EnabledMark filter, so
            // disabled categories are returned too, with their EnabledMark for the caller to
            // check.
            sqlstr.Append(
            @" SELECT t.CustomerShopPayCategoryId ,t.CustomerId ,t.Category ,t.PayTitle ,REPLACE(t.PayImgUrl,'media.storage.example','img.shop.example')  PayImgUrl ,t.AppId ,t.MchId ,t.AppKey ,t.AppSecret ,t.BankCategory ,t.BankName ,t.BankNo ,t.SortCode ,t.EnabledMark FROM dbo.view_Store_CustomerShopPayCategoryId t WHERE 1=1 AND  customerId =@CustomerId ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResCustomerPayCategoryModel>(sqlstr.ToString(), new { CustomerId = CustomerId }).ToList();
        }
        /// <summary>
        /// 自营模式支付方式
        /// </summary>
        /// <param name="CustomerShopPayCategoryId"></param>
        /// <returns></returns>
        public ResCustomerPayCategoryModel GetCustomerShopPayCategory(string CustomerShopPayCategoryId)
        {
            var sqlstr = new StringBuilder();
            sqlstr.Append(
            @" SELECT top 1 t.CustomerShopPayCategoryId ,t.CustomerId ,t.Category ,t.PayTitle ,REPLACE(t.PayImgUrl,'media.storage.example','img.shop.example')  PayImgUrl ,t.AppId ,t.MchId ,t.AppKey ,t.AppSecret ,t.BankCategory ,t.BankName ,t.BankNo ,t.SortCode ,t.EnabledMark FROM dbo.view_Store_CustomerShopPayCategoryId t WHERE 1=1 AND  CustomerShopPayCategoryId =@CustomerShopPayCategoryId ");
            // Returns null when no category has this id.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResCustomerPayCategoryModel>(sqlstr.ToString(), new { CustomerShopPayCategoryId = CustomerShopPayCategoryId }).FirstOrDefault();
        }

        /// <summary>
        /// 带缓存的的批价关系配置
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        public List<PriceAddRelationModel> GetPriceAddRelationList(string CustomerId)
        {
            try
            {
                // One Redis key per customer, kept 30 minutes. Unlike the config readers below, an
                // empty list is cached as well.
                var cacheKey = "ToolWcfService_ZJDataInfo_GetPriceAddRelationList_" + CustomerId;
                bool useCache = true;
                if (useCache)
                {
                    var cache = redisCache.GetCache<List<PriceAddRelationModel>>(cacheKey);
                    if (cache != null)
                    {
                        return cache;
                    }
                }
                var CustomerShopSearchBll = new StoreClientShopSearchBLL();

                var data = CustomerShopSearchBll.GetPriceAddRelationList(new { CustomerId = CustomerId }.ToJson()).ToList();
                if (useCache)
                {
                    redisCache.WriteCache<List<PriceAddRelationModel>>(data, cacheKey, DateTime.Now.AddMinutes(30));
                }
                return data;
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// 获取推荐分类配置
        /// </summary>
        /// <param name="ChannelId"></param>
        /// <returns></returns>
        public List<ResRecommendCategory> IndexRecommendCategory(string ChannelId)
        {
            var strSql = new StringBuilder();
            // Only enabled rows for the channel, ordered by SortCode.
            strSql.Append(@" SELECT * FROM dbo.Product_ProductTop t WITH(NOLOCK) WHERE 1=1 AND t.EnabledMark=1 and t.ChannelId=@ChannelId order by SortCode ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResRecommendCategory>(strSql.ToString(), new { ChannelId = ChannelId }).ToList();
        }

        /// <summary>
        /// Returns null for an empty code. Results are cached in Redis for two hours, but only
        /// non-empty ones, so a missing config is queried again on every call until rows exist.
        /// </summary>
        public List<ResConfigDetailModel> GetCommonConfigDetail(string ConfigCode)
        {
            if (ConfigCode.IsEmpty()) return null;
            try
            {
                var cacheKey = "ToolWcfService_ZJDataInfo_GetCommonConfigDetail_" + ConfigCode;
                bool useCache = true;
                if (useCache)
                {
                    var cache = redisCache.GetCache<List<ResConfigDetailModel>>(cacheKey);
                    if (cache != null)
                    {
                        return cache;
                    }
                }
                var data = new StoreCommonConfigDetailBLL().GetWcfList(new { ConfigCode = ConfigCode }.ToJson()).ToList();
                if (data.IsNotEmptyList() && useCache)
                {
                    redisCache.WriteCache<List<ResConfigDetailModel>>(data, cacheKey, DateTime.Now.AddHours(2));
                }
                return data;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取自定义忽略款式
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public List<CustomIgnoreScmConfigEntity> GetIgnoreScmConfig(string customerId)
        {
            // Returns null for an empty customer. GetProductList handles that with its
            // null-conditional count check.
            if (customerId.IsEmpty()) return null;
            try
            {
                var cacheKey = "ToolWcfService_ZJDataInfo_GetIgnoreScmConfig_" + customerId;
                bool useCache = true;
                if (useCache)
                {
                    var cache = redisCache.GetCache<List<CustomIgnoreScmConfigEntity>>(cacheKey);
                    if (cache != null)
                    {
                        return cache;
                    }
                }
                var data = new StoreCustomIgnoreScmConfigBLL().GetList(new { CustomerId = customerId }.ToJson()).ToList();
                // As with config details, only non-empty lists are cached, for two hours.
                if (data.IsNotEmptyList() && useCache)
                {
                    redisCache.WriteCache<List<CustomIgnoreScmConfigEntity>>(data, cacheKey, DateTime.Now.AddHours(2));
                }
                return data;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取商品数据
        /// </summary>
        /// <param name="pagination"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ResProductList> GetProductList(Pagination pagination, ProductSearch data)
        {
            var strSql = new StringBuilder();
            var parameter = new DynamicParameters();
            //字段
            strSql.Append($@" SELECT ProductId,GoodsNo,Title,ImgUrl AS CoverPicture,VideoUrl
                ,MainStoneMark,TopMark,FineMark,SpecialMark
                ,BuyCategoryId AS PriceAddId,CategoryId,CategoryItemId,GoldTypeId,ClassificationId,PriceMechanismId
                ,BuyCategoryName,CategoryName,GoldTypeName,ClassificationName,PriceMechanismName,ProductPriceCategory
                ,ProductIntId,SortCode,OrderCount,CreateDate,ScmEnCode
                ,(StockNums-LockStockNums)  AS StockQuantity  --where
                ,GoodsParameters, ZhaiYao
                ,MinWeight AS MinGoldWeight,MaxWeight AS MaxGoldWeight
                ,CostPrice,SpecialPrice,MarketPrice,StockShowModel
                ,SellPriceType,ProductFixedPriceMark
                ,SaleOtherFeePrice,SaleFeePrice,ISNULL(SalePrice,0) SellPrice
                ,AccessoryFeePrice,OtherFeePrice,SaleFeePriceUnit,SaleOtherFeePriceUnit,(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,UnitName
                ,ISNULL(Tags,'') TagAlbumsStr
            FROM dbo.Product_ProductMain A WITH(NOLOCK) WHERE 1=1 ");
            // Without price mechanism details for the customer, no product query runs and an empty
            // list is returned.
            List<AllPriceMechanismModel> allpricemechanismmodels = this.GetAllPriceMechanismDetails(data?.CustomerId);
            if (!allpricemechanismmodels.IsNotEmptyList()) return new List<ResProductList>();
            List<PlusTagItems> tagItemList = new List<PlusTagItems>();
            if (data.TagItemId.IsNotEmptyList())
            {
                // Tag items are fetched only when the search carries tag ids. Otherwise an empty
                // list is passed on.
                tagItemList = GetGlobalTagItemList(data).ToList();
            }
            // Base filter: enabled, not deleted, some stock not locked, not an accessory, and one
            // supplier code excluded.
            var where = new StringBuilder();
            where.Append(
            $"\n AND A.EnabledMark = 1 AND A.DeleteMark = 0 AND A.LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode <>'ZLFNQKJ' ");
            // Appends the search-driven conditions and their bound parameters to the same
            // builders, using the search JSON, tag items and price mechanisms.
            StrHelper.GetSqlStrV3(data.ToJson(), where, parameter, tagItemList, allpricemechanismmodels, null, null, null);
            // The customer's ignored supplier codes are placed inline into a NOT IN list. The list
            // is skipped when it is null or empty.
            List<CustomIgnoreScmConfigEntity> ignorescmconfigs = this.GetIgnoreScmConfig(data?.CustomerId);
            if (ignorescmconfigs?.Count > 0)
            {
                where.Append($" AND A.ScmEnCode NOT IN('{string.Join("','", ignorescmconfigs.Select(n => n.ScmEncode))}')");
            }
            IEnumerable<ResProductList> list = null;
            // The WHERE text is appended here and reused as is for the count query below, so the
            // total matches the filtered rows.
            strSql.Append(where);
            //开启分页
            if (pagination == null)
            {
                // With no pagination, every matching row is returned.
                list = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductList>(strSql.ToString(), parameter);
            }
            else
            {
                // The paged query gets the same parameter set and a COUNT built from the same FROM
                // and WHERE clauses.
                list = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductList>(strSql.ToString(), parameter, pagination
                    , @" SELECT COUNT(1) FROM dbo.Product_ProductMain A WITH(NOLOCK) WHERE 1=1 " + where.ToString());
            }
            if (list.Any())
            {
                // Conversion runs only when rows exist. An empty result is returned unconverted.
                return this.GetConvertProductModel(list);
            }

            return list;
        }
        #endregion

    }
}
