/*
 * Serves shop configuration to the store service from caches and databases: customer search
 * settings, group price-range checks, payment categories, price-range relations, home
 * recommendation slots, common config entries and ignored supply-chain lists. Most readers follow
 * one pattern. They build a key from a fixed prefix plus the input and return the cached list on a
 * hit. Otherwise they load through a business-logic class and write the result back with an
 * expiry. The constructor fills the two supply-chain tag lists from common config, so building an
 * instance while those lists are unfilled runs GetCommonConfigDetail and its cache. Payment, group
 * and recommendation queries go straight to SQL on named connections with no cache.
 */
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using Learun.Util.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    /// <summary>
    /// 资金数据中心 V2.0
    /// </summary>
    public partial class DataCenterV2
    {
        /// <summary>
        /// Each config row becomes a PlusTag with TagId taken from ParameterValue and TagName from
        /// ParameterName; a list that already passes IsNotEmptyList is left as it is, so no lookup
        /// happens.
        /// </summary>
        public DataCenterV2()
        {
            // SelfScmCodes
            if (!SelfScmCodes.IsNotEmptyList())
            {
                // When GetCommonConfigDetail returns null the ?. chain yields null, so
                // SelfScmCodes stays unfilled and the next construction tries again.
                SelfScmCodes = GetCommonConfigDetail("SelfScmCodes")?.Select(t => new PlusTag { TagId = t.ParameterValue, TagName = t.ParameterName }).ToList();
            }

            // OwnScmCodes
            if (!OwnScmCodes.IsNotEmptyList())
            {
                OwnScmCodes = GetCommonConfigDetail("OwnScmCodes")?.Select(t => new PlusTag { TagId = t.ParameterValue, TagName = t.ParameterName }).ToList();
            }
        }
        /// <summary>
        /// 获取客端搜索显示内容
        /// </summary>
        /// <param name="queryjson"></param>
        /// <returns></returns>
        public List<ShopSearchSetting> GetShopSearchSetting(string queryjson)
        {
            try
            {
                // An empty query gets an empty list at once, before any cache key or JSON parsing
                // is attempted.
                if (queryjson.IsEmpty())
                {
                    return new List<ShopSearchSetting>();
                }

                JObject jsonQuery = queryjson.ToJObject();
                // Each customer has its own cache entry, keyed by the CustomerId property of the
                // query JSON.
                string cacheKey = "ToolWcfService_ZJDataInfo_GetShopSearchSetting_:" + jsonQuery["CustomerId"].ToString();


                bool redisCacheSwitch = true;
                if (redisCacheSwitch)
                {
                    List<ShopSearchSetting> list = redisCache.GetCache<List<ShopSearchSetting>>(cacheKey);
                    if (list != null)
                    {
                        return list;
                    }
                }

                // Customer-specific settings come from the whole query JSON, not only CustomerId,
                // although the cache key uses only CustomerId.
                var totalList = new StoreClientShopSearchBLL().GetNewList(queryjson).ToList();
                // With no customer rows the common settings stand in, and the per-customer write
                // below is switched off. A customer who gains settings later therefore sees them
                // on the next call rather than after the 30-minute expiry.
                if (totalList == null || totalList.Count() == 0)
                {
                    redisCacheSwitch = false;
                    totalList = GetCommShopSearchSetting();
                }

                var newList = new List<ShopSearchSetting>();
                var newitem = new ShopSearchSetting();
                foreach (var item in totalList)
                {
                    // A fresh instance per row keeps every element of newList a separate object;
                    // reusing one instance would make all entries the same object holding the last
                    // row.
                    newitem = new ShopSearchSetting();
                    item.Mapper<ShopSearchSetting, ShopSearchSetting>(ref newitem);
                    // GoldWeightJson, when present, is parsed into the range list and wins over
                    // the older single-limit fields.
                    if (newitem.GoldWeightJson.IsNotEmpty())
                    {
                        newitem.GoldWeightList = newitem.GoldWeightJson.ToList<GoldWeightItem>();
                    }
                    else // 兼容老设置 
                    if (newitem.GoldWeightMark == 1 && newitem.MaxGoldWeight.IsNotEmpty())
                    {
                        newitem.GoldWeightList = new List<GoldWeightItem>() {
                                new GoldWeightItem()
                                {
                                     StartGold = 0,
                                     EndGold= newitem.MaxGoldWeight.ToDecimal()
                                }
                                };
                    }
                    newList.Add(newitem);
                }

                if (redisCacheSwitch)
                {
                    // Only customer-specific lists reach the cache here, for 30 minutes.
                    redisCache.WriteCache<List<ShopSearchSetting>>(newList, cacheKey, DateTime.Now.AddMinutes(30));
                }

                return newList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 获取客端搜索显示内容
        /// </summary>
        /// <returns></returns>
        public List<ShopSearchSetting> GetCommShopSearchSetting()
        {
            try
            {
                // One shared key without a customer part, since these are the settings every
                // customer falls back to.
                string cacheKey = "ToolWcfService_ZJDataInfo_GetCommShopSearchSetting_";
                bool redisCacheSwitch = true;
                if (redisCacheSwitch)
                {
                    // This reader uses webCache, not redisCache, so its entries are kept apart
                    // from the per-customer ones.
                    List<ShopSearchSetting> list = webCache.GetCache<List<ShopSearchSetting>>(cacheKey);
                    if (list != null)
                    {
                        return list;
                    }
                }

                // An empty customerId selects the common rows; the mapping and gold-weight
                // handling below match GetShopSearchSetting row for row.
                var totalList = new StoreClientShopSearchBLL().GetNewList(new { customerId = "" }.ToJson()).ToList();
                var newList = new List<ShopSearchSetting>();
                var newitem = new ShopSearchSetting();
                foreach (var item in totalList)
                {
                    newitem = new ShopSearchSetting();
                    item.Mapper<ShopSearchSetting, ShopSearchSetting>(ref newitem);
                    if (newitem.GoldWeightJson.IsNotEmpty())
                    {
                        newitem.GoldWeightList = newitem.GoldWeightJson.ToList<GoldWeightItem>();
                    }
                    else // 兼容老设置 
                    if (newitem.GoldWeightMark == 1 && newitem.MaxGoldWeight.IsNotEmpty())
                    {
                        newitem.GoldWeightList = new List<GoldWeightItem>() {
                                new GoldWeightItem()
                                {
                                     StartGold = 0,
                                     EndGold= newitem.MaxGoldWeight.ToDecimal()
                                }
                                };
                    }
                    newList.Add(newitem);
                }

                if (redisCacheSwitch)
                {
                    // The result is written even when empty and kept for one hour, so changes to
                    // common settings can take up to an hour to show.
                    webCache.WriteCache<List<ShopSearchSetting>>(newList, cacheKey, DateTime.Now.AddHours(1));
                }

                return newList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 获取客户配置在用户列表
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="priceAddId"></param>
        /// <returns></returns>
        public bool GetGroupConfigUser(string customerId, string priceAddId)
        {
            StringBuilder strSql = new StringBuilder();
            // The WHERE filters on columns of the joined tables, so rows without a match in every
            // join drop out. The count only includes links where the customer's group, its config,
            // and the search setting that config points to through ParamValue are all enabled and
            // carry the given PriceAddId.
            strSql.Append(@" select count(1) 'value' from Store_CustomerGroupLink t 
LEFT JOIN Store_CustomerGroup a on a.GroupId = t.GroupId
LEFT JOIN Store_GroupConfig b on b.GroupId = a.GroupId 
LEFT JOIN Store_ClientShopSearch c on c.CustomerShopSearchId = b.ParamValue
where t.CustomerId=@customerId and c.PriceAddId = @priceAddId 
and t.EnabledMark = 1 and a.EnabledMark = 1 and b.EnabledMark = 1 and c.EnabledMark = 1  ");
            // COUNT always returns a single row; the method answers true when at least one such
            // link exists.
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList<dynamic>(strSql.ToString(), new { customerId, priceAddId }).FirstOrDefault().value > 0;
        }
        /// <summary>
        /// 获取客户配置的支付列表
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        public List<ResCustomerPayCategoryModel> GetCustomerShopPayCategoryList(string CustomerId)
        {
            StringBuilder strSql = new StringBuilder();
            // The image URL host is rewritten in SQL, so callers get the current host. No
            // EnabledMark filter is applied, so disabled categories are returned with their flag
            // for the caller to check.
            strSql.Append(@" SELECT t.CustomerShopPayCategoryId ,t.CustomerId ,t.Category ,t.PayTitle ,REPLACE(t.PayImgUrl,'legacy-images.example','images.example') " +
                @" PayImgUrl ,t.AppId ,t.MchId ,t.AppKey ,t.AppSecret ,t.BankCategory ,t.BankName ,t.BankNo ,t.SortCode ,t.EnabledMark FROM dbo.view_Store_CustomerShopPayCategoryId t WHERE 1=1 " +
@" AND  customerId =@CustomerId ");
            // No cache: each call runs the query on the ZJBaseDbRead connection.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResCustomerPayCategoryModel>(strSql.ToString(), new { CustomerId }).ToList();
        }

        /// <summary>
        /// 获取客户配置的支付详情
        /// </summary>
        /// <param name="CustomerShopPayCategoryId"></param>
        /// <returns></returns>
        public ResCustomerPayCategoryModel GetCustomerShopPayCategory(string CustomerShopPayCategoryId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@" SELECT top 1 t.CustomerShopPayCategoryId ,t.CustomerId ,t.Category ,t.PayTitle ,REPLACE(t.PayImgUrl,'legacy-images.example','images.example') " +
                @" PayImgUrl ,t.AppId ,t.MchId ,t.AppKey ,t.AppSecret ,t.BankCategory ,t.BankName ,t.BankNo ,t.SortCode ,t.EnabledMark FROM dbo.view_Store_CustomerShopPayCategoryId t WHERE 1=1 " +
                @" AND  CustomerShopPayCategoryId =@CustomerShopPayCategoryId ");
            // TOP 1 with FirstOrDefault gives null when the id matches no row.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResCustomerPayCategoryModel>(strSql.ToString(), new { CustomerShopPayCategoryId }).FirstOrDefault();
        }
        /// <summary>
        /// 获取价格区间
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        public List<PriceAddRelationModel> GetPriceAddRelationList(string CustomerId)
        {
            try
            {
                // Keyed by customer; an empty CustomerId still builds a key and queries with an
                // empty id.
                string cacheKey = "ToolWcfService_ZJDataInfo_GetPriceAddRelationList_" + CustomerId;
                bool redisCacheSwitch = true;
                if (redisCacheSwitch)
                {
                    List<PriceAddRelationModel> list = redisCache.GetCache<List<PriceAddRelationModel>>(cacheKey);
                    if (list != null)
                    {
                        return list;
                    }
                }

                var newList = new StoreClientShopSearchBLL().GetPriceAddRelationList(new { customerId = CustomerId }.ToJson()).ToList();

                if (redisCacheSwitch)
                {
                    // Unlike the config readers below, this writes the list even when empty, for
                    // 30 minutes.
                    redisCache.WriteCache<List<PriceAddRelationModel>>(newList, cacheKey, DateTime.Now.AddMinutes(30));
                }

                return newList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 商城首页推荐位
        /// </summary>
        /// <param name="ChannelId"></param>
        /// <returns></returns>
        public List<ResRecommendCategory> IndexRecommendCategory(string ChannelId)
        {
            StringBuilder strSql = new StringBuilder();
            // NOLOCK reads without shared locks, so rows still being written may show up; results
            // follow SortCode order within one channel.
            strSql.Append(@" SELECT * FROM dbo.Product_ProductTop t WITH(NOLOCK) WHERE 1=1 AND t.EnabledMark=1 and t.ChannelId=@ChannelId order by SortCode ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResRecommendCategory>(strSql.ToString(), new { ChannelId }).ToList();
        }

        /// <summary>
        /// 获取公共配置信息
        /// </summary>
        /// <param name="ConfigCode"></param>
        /// <returns></returns>
        public List<ResConfigDetailModel> GetCommonConfigDetail(string ConfigCode)
        {
            // An empty code returns null rather than an empty list; the constructor's ?. depends
            // on that.
            if (ConfigCode.IsEmpty())
            {
                return null;
            }

            try
            {
                string cacheKey = "ToolWcfService_ZJDataInfo_GetCommonConfigDetail_" + ConfigCode;
                bool redisCacheSwitch = true;
                if (redisCacheSwitch)
                {
                    List<ResConfigDetailModel> list = redisCache.GetCache<List<ResConfigDetailModel>>(cacheKey);
                    if (list != null)
                    {
                        return list;
                    }
                }

                var newList = new StoreCommonConfigDetailBLL().GetWcfList(new { ConfigCode }.ToJson()).ToList();

                // Empty results are not cached, so a code with no rows is queried again on every
                // call until rows exist; filled lists live two hours.
                if (newList.IsNotEmptyList() && redisCacheSwitch)
                {
                    redisCache.WriteCache<List<ResConfigDetailModel>>(newList, cacheKey, DateTime.Now.AddHours(2));
                }

                return newList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取客户配置的忽略供应链列表缓存2H
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public List<CustomIgnoreScmConfigEntity> GetIgnoreScmConfig(string customerId)
        {
            // An empty customerId returns null without touching cache or database.
            if (customerId.IsEmpty())
            {
                return null;
            }

            try
            {
                string cacheKey = "ToolWcfService_ZJDataInfo_GetIgnoreScmConfig_" + customerId;
                bool redisCacheSwitch = true;
                if (redisCacheSwitch)
                {
                    List<CustomIgnoreScmConfigEntity> list = redisCache.GetCache<List<CustomIgnoreScmConfigEntity>>(cacheKey);
                    if (list != null)
                    {
                        return list;
                    }
                }

                var newList = new StoreCustomIgnoreScmConfigBLL().GetList(new { customerId }.ToJson()).ToList();

                // As with common config, only non-empty lists are cached for two hours; a customer
                // with no ignored supply chains hits the database each time.
                if (newList.IsNotEmptyList() && redisCacheSwitch)
                {
                    redisCache.WriteCache<List<CustomIgnoreScmConfigEntity>>(newList, cacheKey, DateTime.Now.AddHours(2));
                }

                return newList;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
