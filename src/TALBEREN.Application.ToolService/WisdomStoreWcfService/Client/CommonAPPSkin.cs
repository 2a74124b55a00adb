/*
 * Client-facing reads of app skins. Each method sends the query JSON and pagination to a
 * business-layer query and wraps the materialised rows in a created list response. The first two
 * use the shared skin business object, and the detail read builds its own detail business object.
 * Any exception is turned into an exception code, an error message and null data, so callers never
 * see the exception itself.
 */
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using TALBEREN.Application.ToolEntity;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService.Client
{
    public class CommonAPPSkin
    {
        private ICache redisCache = CacheFactory.CaChe();
        CommonAPPSkinBLL bll = new CommonAPPSkinBLL();

        /// <summary>
        /// Gets the skin list from the shared business object's GetResAPPSkins; the query JSON goes
        /// first and pagination second, the reverse of this method's own parameters.
        /// </summary>
        public ResListEntity<List<ResCommonAPPSkin>> GetResAPPSkins(Pagination pagination, string queryJson)
        {
            ResListEntity<List<ResCommonAPPSkin>> res = new ResListEntity<List<ResCommonAPPSkin>>().Create();
            try
            {
                List<ResCommonAPPSkin> list = bll.GetResAPPSkins(queryJson, pagination).ToList();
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
        /// <summary>
        /// Same flow as GetResAPPSkins, but reads through GetSysAPPSkins; RecordCount is the number
        /// of rows returned.
        /// </summary>
        public ResListEntity<List<ResCommonAPPSkin>> GetSysAPPSkins(Pagination pagination, string queryJson)
        {
            ResListEntity<List<ResCommonAPPSkin>> res = new ResListEntity<List<ResCommonAPPSkin>>().Create();
            try
            {
                List<ResCommonAPPSkin> list = bll.GetSysAPPSkins(queryJson, pagination).ToList();
                res.Data = list;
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
        public ResListEntity<List<ResCommonAPPSkinDetail>> GetResAPPSkinDetail(Pagination pagination, string queryJson)
        {
            ResListEntity<List<ResCommonAPPSkinDetail>> res = new ResListEntity<List<ResCommonAPPSkinDetail>>().Create();
            try
            {
                // A fresh detail business object is created on each call, and this one takes
                // pagination before the query JSON.
                CommonAPPSkinDetailBLL bLL = new CommonAPPSkinDetailBLL();
                List<ResCommonAPPSkinDetail> list = bLL.GetResAPPSkins(pagination, queryJson).ToList();
                res.Data = list;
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
