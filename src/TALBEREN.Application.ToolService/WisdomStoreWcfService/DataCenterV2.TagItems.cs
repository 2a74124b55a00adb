using Dapper;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.DataBase.Repository;
using Learun.Util;
using System;
using System.Collections.Generic;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV2
    {
        /// <summary>
        /// 获取列全局标签子项
        /// </summary>
        /// <param name="data">参数查询类</param>
        /// <param name="db">数据访问类</param>
        public IEnumerable<PlusTagItems> GetGlobalTagItemList(ProductSearch data, IRepository db = null)
        {
            return GetGlobalTagItemList(data?.TagItemId, db);
        }

        /// <summary>
        /// 获取列全局标签子项
        /// </summary>
        /// <param name="data">参数查询类</param>
        /// <param name="db">数据访问类</param>
        public IEnumerable<PlusTagItems> GetGlobalTagItemList(InlayProductSearch data, IRepository db = null)
        {
            return GetGlobalTagItemList(data?.TagItemId, db);
        }

        /// <summary>
        /// 标签子项：指定了子项时只查这些（不缓存），否则全部（缓存60分钟）
        /// </summary>
        private IEnumerable<PlusTagItems> GetGlobalTagItemList(List<string> tagItemIds, IRepository db)
        {
            var redisKey = "ToolWcfService_ZJDataInfo_GetGlobalTagItems_";
            var useCache = !tagItemIds.IsNotEmptyList();
            if (useCache)
            {
                var cacheVal = redisCache.GetCache<List<PlusTagItems>>(redisKey);
                if (cacheVal != null)
                    return cacheVal;
            }
            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }
            var strSql = new StringBuilder();
            var parameters = new DynamicParameters();
            strSql.Append(@" select TagItemId,TagId,TagItemName from dbo.view_Store_Product_TagItem a where 1=1 ");
            if (!useCache)
            {
                strSql.Append(" AND a.TagItemId in @TagItemIds ");
                parameters.Add("TagItemIds", tagItemIds);
            }
            var dataModel = db.FindList<PlusTagItems>(strSql.ToString(), parameters);
            if (useCache)
                redisCache.WriteCache(dataModel, redisKey, DateTime.Now.AddMinutes(60));
            return dataModel;
        }
    }
}
