/*
 * Answers a client's version check. It reads an enabled version record, copies its fields into a
 * response object and sets UpdateMark from a comparison with the version number the client sent.
 * Any failure during lookup or mapping yields an exception code and null data.
 */
using Dapper;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.Util;
using Learun.Util.Common;
using System;
using System.Web;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService.Client
{
    public class CommonAPPVersion
    {
        private ICache redisCache = CacheFactory.CaChe();
        CommonAPPVersionBLL bll = new CommonAPPVersionBLL();
        /// <summary>
        /// 获取版本信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ResEntity<ResCommonAPPVersion> GetResCommonAPPVersion(ReqCommonAPPVersion data)
        {
            ResEntity<ResCommonAPPVersion> res = new ResEntity<ResCommonAPPVersion>().Create();
            ResCommonAPPVersion resCommonAPPVersion = new ResCommonAPPVersion();
     
            // Default of 1 is kept unless a matched record's version number differs from a
            // non-empty client version.
            int updateMark =1;
            try
            {
                CommonAPPVersionLinkEntity versionLink = new CommonAPPVersionLinkEntity();
                CommonAPPVersionEntity entiry = null;
                // The lookup filters on the link entity's APPVersionId together with EnabledMark
                // == 1; if nothing matches, it falls back to any enabled record.
                if (versionLink != null)
                {
                    // 通过指定ID获取未失效
                    entiry = bll.GetTopOneEntity(t => t.APPVersionId == versionLink.APPVersionId && t.EnabledMark == 1);
                    if (entiry != null)
                    {
                        // Example: client sends "1.0" and the record holds "1.1", so UpdateMark
                        // becomes 0. An empty client version, or an equal one, leaves it at 1, and
                        // the fallback branch never changes it.
                        if (!data.VersionNo.IsEmpty() && entiry.VersionNo != data.VersionNo)
                        {
                            updateMark = 0;
                        }
                    }
                    else
                    {
                        // 获取最新版本
                        entiry = bll.GetTopOneEntity(t => t.EnabledMark == 1);
                    }
                }
                else
                {
                    entiry = bll.GetTopOneEntity(t => t.EnabledMark == 1);
                }

                // Record fields are mapped onto the response object passed by ref, and then
                // UpdateMark is set on top.
                CommonMethod.Mapper<ResCommonAPPVersion, CommonAPPVersionEntity>(entiry, ref resCommonAPPVersion);
                resCommonAPPVersion.UpdateMark = updateMark;
                res.Data = resCommonAPPVersion;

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
