/*
 * Reads the enabled detail rows for one configuration code, ordered by SortCode, as
 * ResConfigDetailModel items.
 */
using System.Collections.Generic;
using Learun.DataBase.Repository;
using Learun.Util;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 通用配置明细
    /// </summary>
    public class StoreCommonConfigDetailBLL
    {
        /// <summary>
        /// 一个配置编码（ConfigCode）的有效明细，按排序号
        /// </summary>
        public IEnumerable<ResConfigDetailModel> GetWcfList(string queryJson)
        {
            var queryParam = queryJson.ToJObject();
            // The code must match exactly. No rows are returned for an unknown code.
            string strSql = @" SELECT t.ConfigDetailId, t.ConfigCode, t.ParameterName, t.ParameterValue, t.SortCode FROM dbo.Store_CommonConfigDetail t WITH(NOLOCK)
                WHERE t.EnabledMark=1 AND t.ConfigCode=@ConfigCode ORDER BY t.SortCode ";
            // A missing ConfigCode becomes "", which matches only rows whose ConfigCode is an
            // empty string.
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResConfigDetailModel>(strSql, new { ConfigCode = queryParam["ConfigCode"]?.ToString() ?? "" });
        }
    }
}
