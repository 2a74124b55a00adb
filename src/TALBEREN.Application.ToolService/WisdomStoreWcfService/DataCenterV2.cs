/*
 * Reads price-markup settings for a store customer and shapes them for callers.
 * GetAllPriceMechanismDetails and GetCommonV2GoldTypePriceAdd cache their results in the stack
 * cache for one hour. GetCommonGoldTypePriceAddList queries the database on every call. The
 * per-customer methods first resolve the shop's V2 set id through PriceMechanismCenter.GetMode and
 * then filter the markup rows by that id.
 */
using Dapper;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;

using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV2
    {
        /// <summary>
        /// 缓存
        /// </summary>
        private static IStackCache redisCache = CacheFactory.StackCaChe();

        /// <summary>
        /// 自有条码
        /// </summary>
        public static List<PlusTag> SelfScmCodes = null;
        /// <summary>
        ///  客供线下条码
        /// </summary>
        public static List<PlusTag> OwnScmCodes = null;

        public static object lockGetCategoryModelList = new object();
        public static object lockGetCategoryModels = new object();
        public static object lockGetSearchBaseTags = new object();
        public static object lockGetGoldTypes = new object();
        public static object lockGetClassificationModels = new object();
        public static object lockGetSearchProductAlbums = new object();
        public static IStackCache webCache = CacheFactory.WebCache();

        public static object lockGetSearchProductMain = new object();

        public static object lockGetProductStockGoldWeight = new object();


        /// <summary>
        /// 价格机制列表获取接口
        /// </summary>
        /// <returns></returns>
        public List<AllPriceMechanismModel> GetAllPriceMechanismDetails(string customerId)
        {
            try
            {
                var allpricedetail = new List<AllPriceMechanismModel>();
                //加入缓存
                var cacheKey = "ToolService_DataCenterV2_GetAllPriceMechanismDetails:" + customerId;

                // The key carries the customer id, so each customer has its own cache entry.
                var cacheData = redisCache.GetCache<List<AllPriceMechanismModel>>(cacheKey);

                // An empty cached list counts as a miss, so a customer with no markup rows goes
                // back to the data source on every call.
                if (cacheData != null && cacheData.Count > 0)
                {
                    allpricedetail = cacheData;
                }
                else
                {
                    var priceCenter = new PriceMechanismCenter();
                    // If GetMode returns null, the null-conditional leaves shopV2SetId null, and
                    // that null is what the two following calls receive.
                    string shopV2SetId = new PriceMechanismCenter().GetMode(customerId, false)?.ShopGoldPriceV2SetId;

                    allpricedetail = new PriceMechanismCenter().GetAllAddPriceGolds(shopV2SetId).ToList();

                    var allPriceFees = priceCenter.GetAllAddPriceFees(shopV2SetId);

                    foreach (var item in allpricedetail)
                    {
                        // Fees are matched to a gold row by ClientAddPriceGoldId and then split by
                        // FeeCategoryId. For example, a row whose fees have categories 1, 1 and 3
                        // gets two labor entries, no accessories and one rate. A fee with any
                        // other category lands in none of the lists.
                        var goldFees = allPriceFees.Where(n => n.ClientAddPriceGoldId == item.ClientAddPriceGoldId).ToList();
                        item.CostLaborList = goldFees?.Where(n => n.FeeCategoryId == 1).ToList();
                        item.CostAccessoriesList = goldFees?.Where(n => n.FeeCategoryId == 2).ToList();
                        item.CostRateList = goldFees?.Where(n => n.FeeCategoryId == 3).ToList();
                        // GoldWeightJson is a JSON token converted to the weight list. When the
                        // token is null, CostGramWeightList stays null.
                        item.CostGramWeightList = item.GoldWeightJson?.ToObject<List<GoldWeightModel>>();
                    }
                    // The expiry is one hour from the time of writing. Until the entry expires,
                    // later changes to this customer's settings are not read.
                    redisCache.WriteCache(allpricedetail, cacheKey, DateTime.Now.AddHours(1.0));
                }


                return allpricedetail;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<CommonV2GoldTypePriceAddEntity> GetCommonV2GoldTypePriceAdd()
        {
            try
            {
                List<CommonV2GoldTypePriceAddEntity> list = new List<CommonV2GoldTypePriceAddEntity>();

                var cacheKey = "ToolService_DataCenterV2_GetCommonV2GoldTypePriceAdd";

                var cacheData = redisCache.GetCache<List<CommonV2GoldTypePriceAddEntity>>(cacheKey);

                if (cacheData != null && cacheData.Count > 0)
                {
                    list = cacheData;
                }
                else
                {
                    // The query returns the whole table with no filter, and with(nolock) reads
                    // without taking shared locks.
                    string strSql = @"select * from TalberenZJ_CommonV2GoldTypePriceAdd with(nolock)  ";
                    list = new RepositoryFactory().BaseRepository("WSDataLink").FindList<CommonV2GoldTypePriceAddEntity>(strSql).ToList();

                    // An empty result is still written, but the Count check above treats it as a
                    // miss.
                    redisCache.WriteCache(list, cacheKey, DateTime.Now.AddHours(1.0));
                }

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 获取当前门店使用的加价类别
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CommonV2GoldTypePriceAddEntity> GetCommonGoldTypePriceAddList(string customerId)
        {
            try
            {
                string shopV2SetId = new PriceMechanismCenter().GetMode(customerId, false)?.ShopGoldPriceV2SetId;

                // A gold-type markup row joins through its price-add set. If that set's
                // GoldTypeIdMark is 0 or null, the row matches every client gold row. If the mark
                // is 1, the row matches only client gold rows of the same GoldTypeId. DISTINCT
                // removes the duplicates that arise when several client gold rows match the same
                // markup row.
                string sql = @"select DISTINCT b.* from TalberenZJ_ClientV2AddPriceGolds t
                                        left join TalberenZJ_ClientV2AddPriceMain a on a.ClientAddPriceId = t.ClientAddPriceId
                                        left join TalberenZJ_CommonV2PriceAdd c on c.PriceAddId = a.PriceAddId
                                        inner join TalberenZJ_CommonV2GoldTypePriceAdd b on b.PriceAddId = a.PriceAddId 
                                        and (( ISNULL(c.GoldTypeIdMark, 0)=0 ) or ( ISNULL(c.GoldTypeIdMark, 0)=1 and b.GoldTypeId = t.GoldTypeId))
                                        where a.AddPriceSaveId = @AddPriceSaveId";

                // A null set id is sent as an empty string, so the parameter is never null.
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<CommonV2GoldTypePriceAddEntity>(sql, new { AddPriceSaveId = shopV2SetId ?? "" });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
