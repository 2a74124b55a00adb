/*
 * Reads a customer's enabled shop search settings and the distinct price markup relations in the
 * same table. Both queries get their customer id from CustomerIdOf, which
 * StoreCustomIgnoreScmConfigBLL also uses. An empty id selects the common rows that belong to no
 * customer. A customer's rows and the common rows never come back together from one call.
 */
using System;
using System.Collections.Generic;
using Learun.DataBase.Repository;
using Learun.Util;
using Newtonsoft.Json.Linq;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 店铺摘要配置（店铺展示的商品范围、价格加价）
    /// </summary>
    public class StoreClientShopSearchBLL
    {
        /// <summary>
        /// 客户的有效店铺配置；CustomerId 为空时为通用配置（不属于任何客户的配置）
        /// </summary>
        public IEnumerable<ShopSearchSetting> GetNewList(string queryJson)
        {
            // ISNULL(t.CustomerId,'') lets a NULL CustomerId match the empty id. So "" selects the
            // common rows, and "C1" selects only C1's rows. Results come ordered by CategoryId and
            // then SortCode.
            string strSql = @" SELECT t.* FROM dbo.Store_ClientShopSearch t WITH(NOLOCK)
                WHERE t.EnabledMark=1 AND ISNULL(t.CustomerId,'')=@CustomerId ORDER BY t.CategoryId, t.SortCode ";
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ShopSearchSetting>(strSql, new { CustomerId = CustomerIdOf(queryJson) });
        }

        /// <summary>
        /// 客户的价格加价关系（加价Id对应的计价方式、成色、金特色）；CustomerId 为空时为通用配置
        /// </summary>
        public IEnumerable<PriceAddRelationModel> GetPriceAddRelationList(string queryJson)
        {
            // DISTINCT collapses rows that repeat the same four columns. Rows with a NULL or empty
            // PriceAddId are left out.
            string strSql = @" SELECT DISTINCT t.PriceAddId, t.PriceMechanismId, t.GoldTypeId, t.ClassificationId FROM dbo.Store_ClientShopSearch t WITH(NOLOCK)
                WHERE t.EnabledMark=1 AND ISNULL(t.PriceAddId,'')<>'' AND ISNULL(t.CustomerId,'')=@CustomerId ";
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList<PriceAddRelationModel>(strSql, new { CustomerId = CustomerIdOf(queryJson) });
        }

        /// <summary>查询条件里的客户Id（CustomerId 或 customerId），没有时为空</summary>
        internal static string CustomerIdOf(string queryJson)
        {
            // OrdinalIgnoreCase lets the key be written in any case, such as "customerId" or
            // "CUSTOMERID".
            var value = queryJson.ToJObject().GetValue("CustomerId", StringComparison.OrdinalIgnoreCase);
            // A missing or empty value becomes "", which the callers' SQL treats as the common
            // configuration.
            return value.IsEmpty() ? "" : value.ToString();
        }
    }
}
