/*
 * Reads the enabled detail rows of app skins as pages of ResCommonAPPSkinDetail. The query can be
 * narrowed to one skin by APPSkinId. Unlike CommonAPPSkinBLL, its method takes the Pagination
 * first and the query JSON second.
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
    /// APP皮肤明细
    /// </summary>
    public class CommonAPPSkinDetailBLL
    {
        /// <summary>
        /// 皮肤的明细（条件：APPSkinId）
        /// </summary>
        public IEnumerable<ResCommonAPPSkinDetail> GetResAPPSkins(Pagination pagination, string queryJson)
        {
            var queryParam = queryJson.ToJObject();
            var dp = new DynamicParameters(new { });
            // Only EnabledMark=1 rows are read. Nothing here checks whether the parent skin is
            // itself enabled.
            string strSql = @"SELECT t.APPSkinDetailId, t.APPSkinId, t.EnCode, t.ImgUrl, t.SortCode FROM dbo.Store_CommonAPPSkinDetail t WITH(NOLOCK)
                WHERE t.EnabledMark=1 ";
            // Without an APPSkinId that passes IsEmpty, detail rows of every skin are returned.
            if (!queryParam["APPSkinId"].IsEmpty())
            {
                strSql += " AND t.APPSkinId=@APPSkinId ";
                // The skin id is bound as a string parameter rather than joined into the SQL text.
                dp.Add("APPSkinId", queryParam["APPSkinId"].ToString(), DbType.String);
            }
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResCommonAPPSkinDetail>(strSql, dp, pagination);
        }
    }
}
