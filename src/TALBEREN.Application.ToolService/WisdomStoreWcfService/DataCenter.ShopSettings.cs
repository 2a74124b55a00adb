/*
 * Reads shop configuration for the store service: customer search settings, price-add relations,
 * ignored-supplier settings, common config details, pay categories and recommended categories.
 * Most readers check a cache first (redisCache, or webCache for the shared search settings), build
 * the list on a miss, then write it back with an expiry between 30 minutes and 2 hours. The pay,
 * group and recommendation readers skip caching and run SQL directly on named repositories.
 * GetShopSearchSetting falls back to GetCommShopSearchSetting when a customer has no rows of its
 * own. The constructor fills SelfScmCodes and OwnScmCodes through GetCommonConfigDetail, so those
 * members share that method's cache.
 */
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.Util;
using Learun.Util.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    /// <summary>
    /// 老板货数据中心
    /// </summary>
    public partial class DataCenter
    {
        /// <summary>
        /// Each list is loaded only when it is not already a non-empty list. Every config detail
        /// row becomes a PlusTag, with ParameterValue as TagId and ParameterName as TagName. If
        /// GetCommonConfigDetail returns null, the ?. chain assigns null, and the next construction
        /// tries the lookup again.
        /// </summary>
        public DataCenter(){

            if (!SelfScmCodes.IsNotEmptyList())
            {
                var list = this.GetCommonConfigDetail("SelfScmCodes");
                SelfScmCodes = list?.Select(t => new PlusTag() { TagId = t.ParameterValue, TagName = t.ParameterName })?.ToList();
            }

            if (!OwnScmCodes.IsNotEmptyList())
            {
                var list = this.GetCommonConfigDetail("OwnScmCodes");
                OwnScmCodes = list?.Select(t => new PlusTag() { TagId = t.ParameterValue, TagName = t.ParameterName })?.ToList();
            }
        }
        #region 店铺摘要配置搜索条件

        /// <summary>
        /// An empty queryjson returns a new empty list without touching the cache. Otherwise the
        /// JSON is expected to carry CustomerId, which keys a 30-minute redisCache entry for that
        /// customer.
        /// </summary>
        public List<ShopSearchSetting> GetShopSearchSetting(string queryjson)
        {
            try
            {
                if (queryjson.IsEmpty())
                {
                    return new List<ShopSearchSetting>();
                }
                var json = queryjson.ToJObject();
                var CacheName = "ToolWcfService_ZJDataInfo_GetShopSearchSetting_:" + json["CustomerId"].ToString();
                // This starts true and is cleared only by the fallback below, which decides
                // whether the result is written back to the cache.
                bool isRedisGo = true;
                if (isRedisGo)
                {
                    var redisCacheData = redisCache.GetCache<List<ShopSearchSetting>>(CacheName);
                    if (redisCacheData != null)
                    {
                        return redisCacheData;
                    }
                }
                var list = new Learun.Application.TwoDevelopment.TALBEREN_WisdomStore.StoreClientShopSearchBLL().GetNewList(queryjson).ToList();

                // When the customer has no rows, the shared settings are used instead. Caching is
                // switched off so the shared list is never stored under this customer's key. As a
                // result, every call for such a customer queries the business layer again, though
                // GetCommShopSearchSetting serves it from its own cache.
                if (list == null || list.Count() == 0)
                {
                    isRedisGo = false;
                    list = GetCommShopSearchSetting();
                }

                var newlist = new List<ShopSearchSetting>();
                var model = new ShopSearchSetting();
                // Each row is copied into a fresh ShopSearchSetting, so the instance created above
                // is never added to the list. GoldWeightList is filled from GoldWeightJson when
                // present. Otherwise, when GoldWeightMark is 1 and MaxGoldWeight is set, it gets
                // one range starting at 0: MaxGoldWeight "5" gives [{StartGold 0, EndGold 5}]. In
                // other cases the mapped value is left as is.
                foreach (var item in list)
                {
                    model = new ShopSearchSetting();
                    item.Mapper<ShopSearchSetting, ShopSearchSetting>(ref model);

                    //计算重量
                    if (model.GoldWeightJson.IsNotEmpty())
                    {
                        model.GoldWeightList = model.GoldWeightJson.ToList<GoldWeightItem>();
                    }
                    else if (model.GoldWeightMark == 1 && model.MaxGoldWeight.IsNotEmpty())
                    {
                        model.GoldWeightList = new List<GoldWeightItem>()
                        {
                            new GoldWeightItem()
                            {
                                StartGold=0,
                                EndGold=model.MaxGoldWeight.ToDecimal()
                            }
                        };
                    }
                    newlist.Add(model);
                }

                if (isRedisGo)
                {
                    redisCache.WriteCache(newlist, CacheName, DateTime.Now.AddMinutes(30));
                }

                return newlist;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Shared search settings are the rows stored with an empty CustomerId. They are cached for
        /// one hour in webCache under a fixed key, and the same gold-weight expansion as in
        /// GetShopSearchSetting is applied.
        /// </summary>
        public List<ShopSearchSetting> GetCommShopSearchSetting()
        {
            try
            {
                var CacheName = "ToolWcfService_ZJDataInfo_GetCommShopSearchSetting_";
                bool isRedisGo = true;
                if (isRedisGo)
                {
                    var redisCacheData = webCache.GetCache< List<ShopSearchSetting>>(CacheName);
                    if (redisCacheData != null)
                    {
                        return redisCacheData;
                    }
                }
                var list = new StoreClientShopSearchBLL().GetNewList(new { CustomerId = "" }.ToJson()).ToList();


                var newlist = new List<ShopSearchSetting>();
                var model = new ShopSearchSetting();
                foreach (var item in list)
                {
                    model = new ShopSearchSetting();
                    item.Mapper<ShopSearchSetting, ShopSearchSetting>(ref model);

                    //计算重量
                    if (model.GoldWeightJson.IsNotEmpty())
                    {
                        model.GoldWeightList = model.GoldWeightJson.ToList<GoldWeightItem>();
                    }
                    else if (model.GoldWeightMark == 1 && model.MaxGoldWeight.IsNotEmpty())
                    {
                        model.GoldWeightList = new List<GoldWeightItem>()
                        {
                            new GoldWeightItem()
                            {
                                StartGold=0,
                                EndGold=model.MaxGoldWeight.ToDecimal()
                            }
                        };
                    }
                    newlist.Add(model);
                }

                // isRedisGo is never cleared in this method, so the list is written back even when
                // it is empty.
                if (isRedisGo)
                {
                    webCache.WriteCache(newlist, CacheName, DateTime.Now.AddHours(1));
                }


                return newlist;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region 特殊库存店铺
        /// <summary>
        /// Returns true when at least one chain exists from the customer through a group link, the
        /// group and its group config to a search setting whose PriceAddId matches. The config's
        /// ParamValue holds the search setting id. All four rows must have EnabledMark 1, and
        /// because the filter tests columns of every joined table, the LEFT JOINs behave like inner
        /// joins.
        /// </summary>
        public bool GetGroupConfigUser(string customerId, string priceAddId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@" select count(1) 'value' from Store_CustomerGroupLink t 
LEFT JOIN Store_CustomerGroup a on a.GroupId = t.GroupId
LEFT JOIN Store_GroupConfig b on b.GroupId = a.GroupId 
LEFT JOIN Store_ClientShopSearch c on c.CustomerShopSearchId = b.ParamValue
where t.CustomerId=@customerId and c.PriceAddId = @priceAddId 
and t.EnabledMark = 1 and a.EnabledMark = 1 and b.EnabledMark = 1 and c.EnabledMark = 1  ");

            var db = new Learun.DataBase.Repository.RepositoryFactory().BaseRepository("WSDataLink");

            // A COUNT query returns exactly one row, read dynamically through its alias value.
            var result = db.FindList<dynamic>(strSql.ToString(), new { customerId = customerId, priceAddId = priceAddId }).FirstOrDefault();

            return result.value > 0;
        }
        #endregion
        #region 电商支付配置

        /// <summary>
        /// 客户支付配置列表
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        public List<ResCustomerPayCategoryModel> GetCustomerShopPayCategoryList(string CustomerId)
        {
            // Reads the customer's pay categories from the read repository with no caching. In
            // SQL, REPLACE swaps one host name inside PayImgUrl for another before the rows are
            // mapped.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@" SELECT t.CustomerShopPayCategoryId ,t.CustomerId ,t.Category ,t.PayTitle ,REPLACE(t.PayImgUrl,'assets.oss.example','img.shop.example')  PayImgUrl ,t.AppId ,t.MchId ,t.AppKey ,t.AppSecret ,t.BankCategory ,t.BankName ,t.BankNo ,t.SortCode ,t.EnabledMark FROM dbo.view_Store_CustomerShopPayCategoryId t WHERE 1=1 AND  customerId =@CustomerId ");

            var db = new Learun.DataBase.Repository.RepositoryFactory().BaseRepository("ZJBaseDbRead");
            return db.FindList<ResCustomerPayCategoryModel>(strSql.ToString(), new { CustomerId = CustomerId }).ToList();
        }

        /// <summary>
        /// 支付配置实体
        /// </summary>
        /// <param name="CustomerShopPayCategoryId"></param>
        /// <returns></returns>
        public ResCustomerPayCategoryModel GetCustomerShopPayCategory(string CustomerShopPayCategoryId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@" SELECT top 1 t.CustomerShopPayCategoryId ,t.CustomerId ,t.Category ,t.PayTitle ,REPLACE(t.PayImgUrl,'assets.oss.example','img.shop.example')  PayImgUrl ,t.AppId ,t.MchId ,t.AppKey ,t.AppSecret ,t.BankCategory ,t.BankName ,t.BankNo ,t.SortCode ,t.EnabledMark FROM dbo.view_Store_CustomerShopPayCategoryId t WHERE 1=1 AND  CustomerShopPayCategoryId =@CustomerShopPayCategoryId ");

            var db = new Learun.DataBase.Repository.RepositoryFactory().BaseRepository("ZJBaseDbRead");

            // Because of TOP 1 and FirstOrDefault, an id with no match returns null.
            return db.FindList<ResCustomerPayCategoryModel>(strSql.ToString(), new { CustomerShopPayCategoryId = CustomerShopPayCategoryId }).FirstOrDefault();
        }
        #endregion

        #region 老板价格加价配置
        /// <summary>
        /// 获取老板价格加价配置
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        public List<PriceAddRelationModel> GetPriceAddRelationList(string CustomerId)
        {
            // Each customer's list is cached in redisCache for 30 minutes and written back
            // whatever its length.
            try
            {
                var CacheName = "ToolWcfService_ZJDataInfo_GetPriceAddRelationList_" + CustomerId;
                bool isRedisGo = true;
                if (isRedisGo)
                {
                    var redisCacheData = redisCache.GetCache<List<PriceAddRelationModel>>(CacheName);
                    if (redisCacheData != null)
                    {
                        return redisCacheData;
                    }
                }

                var list = new StoreClientShopSearchBLL().GetPriceAddRelationList(new { CustomerId = CustomerId }.ToJson()).ToList();

                if (isRedisGo)
                {
                    redisCache.WriteCache(list, CacheName, DateTime.Now.AddMinutes(30));
                }
                return list;
            }
            catch (Exception)
            {
                throw;
            }


        }
        #endregion

        #region 热门导航
        /// <summary>
        /// 左侧推荐类目
        /// </summary>
        /// <returns></returns>
        public List<ResRecommendCategory> IndexRecommendCategory(string ChannelId)
        {

            // Returns enabled entries for the channel in SortCode order. The query is uncached and
            // uses NOLOCK, so it may read uncommitted rows.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@" SELECT * FROM dbo.Product_ProductTop t WITH(NOLOCK) WHERE 1=1 AND t.EnabledMark=1 and t.ChannelId=@ChannelId order by SortCode ");

            var db = new Learun.DataBase.Repository.RepositoryFactory().BaseRepository("ZJBaseDbRead");

            return db.FindList<ResRecommendCategory>(strSql.ToString(), new { ChannelId = ChannelId }).ToList();
        }
        #endregion


        #region 基础配置读取

        /// <summary>
        /// 通用配置集合
        /// </summary>
        /// <param name="ConfigCode"></param>
        /// <returns></returns>
        public List<ResConfigDetailModel> GetCommonConfigDetail(string ConfigCode)
        {
            // An empty code returns null, not an empty list, and callers such as the constructor
            // must allow for that.
            if (ConfigCode.IsEmpty())
            {
                return null;
            }
            try
            {
                var CacheName = "ToolWcfService_ZJDataInfo_GetCommonConfigDetail_" + ConfigCode;
                bool isRedisGo = true;
                if (isRedisGo)
                {
                    var redisCacheData = redisCache.GetCache<List<ResConfigDetailModel>>(CacheName);
                    if (redisCacheData != null)
                    {
                        return redisCacheData;
                    }
                }

                var list = new Learun.Application.TwoDevelopment.TALBEREN_WisdomStore.StoreCommonConfigDetailBLL().GetWcfList(new { ConfigCode = ConfigCode }.ToJson()).ToList();

                // Only non-empty results are cached, for two hours. A code with no rows goes back
                // to the database on every call.
                if (list.IsNotEmptyList()&& isRedisGo)
                {
                    redisCache.WriteCache(list, CacheName, DateTime.Now.AddHours(2));
                }
                return list;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 获取临时自定义忽略供应商接口
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public List<CustomIgnoreScmConfigEntity> GetIgnoreScmConfig(string customerId)
        {
            // This follows the same pattern as GetCommonConfigDetail: an empty customerId returns
            // null, and only non-empty lists are cached per customer for two hours.
            if (customerId.IsEmpty())
            {
                return null;
            }
            try
            {
                var CacheName = "ToolWcfService_ZJDataInfo_GetIgnoreScmConfig_" + customerId;
                bool isRedisGo = true;
                if (isRedisGo)
                {
                    var redisCacheData = redisCache.GetCache<List<CustomIgnoreScmConfigEntity>>(CacheName);
                    if (redisCacheData != null)
                    {
                        return redisCacheData;
                    }
                }

                var list = new StoreCustomIgnoreScmConfigBLL().GetList(new { CustomerId = customerId }.ToJson()).ToList();

                if (list.IsNotEmptyList() && isRedisGo)
                {
                    redisCache.WriteCache(list, CacheName, DateTime.Now.AddHours(2));
                }
                return list;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
