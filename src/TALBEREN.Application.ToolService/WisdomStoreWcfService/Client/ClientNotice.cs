/*
 * Wraps the notice business layer for client callers: it runs the paged notice query and packs the
 * rows into a list response. If the query throws, the response instead carries an exception code
 * and message and no data.
 */
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Dapper;
using TALBEREN.Application.ToolEntity;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService.Client
{
    public class ClientNotice
    {
        private ICache redisCache = CacheFactory.CaChe();
        StoreClientNoticeBLL bll = new StoreClientNoticeBLL();
        public ResListEntity<List<ResClientNotice>> GetClientNotices(string queryJson, Pagination pagination)
        {
            ResListEntity<List<ResClientNotice>> res = new ResListEntity<List<ResClientNotice>>();
            try
            {
                // RecordCount is taken from the materialised list, so it counts only the rows this
                // call returned.
                List<ResClientNotice> list = bll.GetClientNotices(queryJson, pagination).ToList();
                res.Data= list;
                res.RecordCount = list.Count();
            }
            catch (Exception)
            {
                res.Code = EnumCode.ThrowException;
                res.Msg = "数据获取出错！";
                res.Data = null;
            }
            return res;
        }
    }

   
}
