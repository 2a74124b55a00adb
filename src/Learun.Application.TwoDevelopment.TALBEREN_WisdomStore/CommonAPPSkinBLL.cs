/*
 * Reads enabled app skins from the WSDataLink database as pages of ResCommonAPPSkin. One query
 * returns non-system skins, optionally narrowed to one customer. The other returns only system
 * skins. Both pass the caller's Pagination on to the repository along with the SQL.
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
    /// APP皮肤
    /// </summary>
    public class CommonAPPSkinBLL
    {
        /// <summary>
        /// 客户的皮肤（条件：CustomerId）
        /// </summary>
        public IEnumerable<ResCommonAPPSkin> GetResAPPSkins(string queryJson, Pagination pagination)
        {
            // queryJson must be JSON text that ToJObject can parse into an object.
            var queryParam = queryJson.ToJObject();
            var dp = new DynamicParameters(new { });
            // ISNULL(t.SysMark,0)=0 keeps rows whose SysMark is NULL or 0, so only SysMark=1 rows
            // are left out.
            string strSql = @"SELECT t.APPSkinId, t.FullName, t.ImgUrl, t.SortCode FROM dbo.Store_CommonAPPSkin t WITH(NOLOCK)
                WHERE t.EnabledMark=1 AND ISNULL(t.SysMark,0)=0 ";
            // When CustomerId fails the IsEmpty check, no customer filter is added and enabled
            // non-system skins of every customer come back.
            if (!queryParam["CustomerId"].IsEmpty())
            {
                strSql += " AND t.CustomerId=@CustomerId ";
                // The value is bound as a string parameter. Only the fixed filter text is appended
                // to the SQL.
                dp.Add("CustomerId", queryParam["CustomerId"].ToString(), DbType.String);
            }
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResCommonAPPSkin>(strSql, dp, pagination);
        }

        /// <summary>
        /// 系统皮肤
        /// </summary>
        public IEnumerable<ResCommonAPPSkin> GetSysAPPSkins(string queryJson, Pagination pagination)
        {
            string strSql = @"SELECT t.APPSkinId, t.FullName, t.ImgUrl, t.SortCode FROM dbo.Store_CommonAPPSkin t WITH(NOLOCK)
                WHERE t.EnabledMark=1 AND t.SysMark=1 ";
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResCommonAPPSkin>(strSql, null, pagination);
        }
    }
}
