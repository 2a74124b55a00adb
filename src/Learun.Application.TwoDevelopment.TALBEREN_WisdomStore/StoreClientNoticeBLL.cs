/*
 * Reads enabled client notices as pages of ResClientNotice. The list can be narrowed to one
 * customer by the CustomerId in the query JSON.
 */
using Dapper;
using Learun.DataBase.Repository;
using Learun.Util;
using System.Collections.Generic;
using System.Data;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 客户端公告
    /// </summary>
    public class StoreClientNoticeBLL
    {
        /// <summary>
        /// 有效的公告（条件：CustomerId）
        /// </summary>
        public IEnumerable<ResClientNotice> GetClientNotices(string queryJson, Pagination pagination)
        {
            var queryParam = queryJson.ToJObject();
            var dp = new DynamicParameters(new { });
            // Only EnabledMark=1 rows are read. No date window is applied here.
            string strSql = @"SELECT t.ClientNoticeId, t.Title, t.Content, t.CreateDate FROM dbo.Store_ClientNotice t WITH(NOLOCK)
                WHERE t.EnabledMark=1 ";
            // When CustomerId fails IsEmpty, notices of all customers are returned.
            if (!queryParam["CustomerId"].IsEmpty())
            {
                strSql += " AND t.CustomerId=@CustomerId ";
                // The customer id is bound as a string parameter.
                dp.Add("CustomerId", queryParam["CustomerId"].ToString(), DbType.String);
            }
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResClientNotice>(strSql, dp, pagination);
        }
    }
}
