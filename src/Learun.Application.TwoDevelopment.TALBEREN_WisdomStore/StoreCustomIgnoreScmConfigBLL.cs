/*
 * Lists the suppliers a customer has set to ignore, reading the customer id through
 * StoreClientShopSearchBLL.CustomerIdOf.
 */
using System.Collections.Generic;
using Learun.DataBase.Repository;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 客户临时忽略的供应商
    /// </summary>
    public class StoreCustomIgnoreScmConfigBLL
    {
        /// <summary>
        /// 客户（CustomerId 或 customerId）忽略的有效供应商
        /// </summary>
        public IEnumerable<CustomIgnoreScmConfigEntity> GetList(string queryJson)
        {
            // Unlike the shop search queries, there is no ISNULL here. An empty id matches only
            // rows whose CustomerId is '', and rows with NULL never match.
            string strSql = @" SELECT t.CustomIgnoreScmConfigId, t.CustomerId, t.ScmEncode FROM dbo.Store_CustomIgnoreScmConfig t WITH(NOLOCK)
                WHERE t.EnabledMark=1 AND t.CustomerId=@CustomerId ";
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList<CustomIgnoreScmConfigEntity>(strSql, new { CustomerId = StoreClientShopSearchBLL.CustomerIdOf(queryJson) });
        }
    }
}
