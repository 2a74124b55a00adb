/*
 * Reads and updates real-name verification records in Client_CustomerRealUser, and holds static
 * cache handles and lock objects for the partial DataCenter class. GetRalUserList turns an
 * optional JSON filter into extra SQL AND clauses. These are appended to a fixed "where 1=1"
 * query. SaveRalUserModel writes one model back through a separate connection name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Learun.Util;
using Dapper;
using System.Data.SqlClient;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenter
    {
        #region 实名认证
        public IEnumerable<CustomerRealUserModel> GetRalUserList(string queryJson)
        {
            // Stays empty when queryJson is empty, so every row is returned, ordered by
            // CreateDate.
            string whereSql = "";
            if (!queryJson.IsEmpty())
            {
                var queryParam = queryJson.ToJObject();
                // Only the exact string "1" turns this filter on. It keeps store-marked customers
                // whose real name differs from ExpandA, or where either value is null.
                if (!queryParam["StoreMark"].IsEmpty() && queryParam["StoreMark"].ToString() == "1")
                {
                    whereSql += @" AND EXISTS( SELECT 1 FROM dbo.Client_CustomerMain a WHERE 1=1 AND a.CustomerId=r.CustomerId AND a.StoreMark=1)
                                        AND ( r.UserRealName!=r.ExpandA OR UserRealName IS NULL OR ExpandA IS NULL )";
                }

                #region 只查询选中用户
                if (queryParam["CustomerIds"].IsNotEmpty())
                {
                    // Splits on commas and doubles single quotes in each id before it goes into
                    // the IN list, so "a,b'c" gives a and b''c.
                    List<string> CustomerIdsList = queryParam["CustomerIds"].ToString().Split(',').Select(id => id.Replace("'", "''")).ToList();
                    whereSql += " AND  r.CustomerId in (" + Str.GetWhereIds(CustomerIdsList) + ")";
                }
                #endregion

                if (!queryParam["CompanyCardFlag"].IsEmpty() && queryParam["CompanyCardFlag"].ToString() == "1")
                {
                    // Picks category 1 users with LicenseCheckMark 2 in two cases: they have
                    // license pictures but lack a company number, company name or ExpandA, or they
                    // have ID pictures but lack a real name or user code.
                    whereSql += " and [UserCategoryId]=1 and [LicenseCheckMark]=2 and ((LicenseCheckMark=2 and isnull(CompanyLicensePictures,'')<>'' and (ISNULL(CompanyNo,'')='' OR ISNULL(CompanyName,'')='' OR ISNULL(ExpandA,'')='')) or (isnull(UserCodeAPictures,'')<>'' and (ISNULL(UserRealName,'')='' OR ISNULL(UserCode,'')='')))  ";
                    // Leaves out customers that already have a row whose ExpandTags contains this
                    // text.
                    whereSql += " and not exists( select 1 from Client_CustomerRealUser u where [ExpandTags] like '%自动识别0606%' and u.customerid = r.customerid ) ";
                }

            }

            // Reads through the "ZJBaseDbRead" connection name, and the rows are collected into a
            // HashSet before they are returned.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CustomerRealUserModel>("select  * from Client_CustomerRealUser r where 1=1 " + whereSql + " order by CreateDate asc ").ToHashSet();
        }

        public void SaveRalUserModel(CustomerRealUserModel realUserModel)
        {
            // Writes through a different connection name from the one GetRalUserList reads with.
            new RepositoryFactory().BaseRepository("ZJBaseDbReadc").Update(realUserModel);
        }
        #endregion
        #region 基础资料

        /// <summary>
        /// redis缓存
        /// </summary>
        static IStackCache redisCache = CacheFactory.StackCaChe();
        /// <summary>
        /// 自动打标缓存
        /// </summary>
        public static List<PlusTag> SelfScmCodes = null;
        public static List<PlusTag> OwnScmCodes = null;

        /// <summary>
        /// These fields are static, so each lock object is shared by every DataCenter instance.
        /// </summary>
        public static object lockGetCategoryModelList = new object();
        public static object lockGetCategoryModels = new object();
        public static object lockGetSearchBaseTags = new object();
        public static object lockGetGoldTypes = new object();
        public static object lockGetClassificationModels = new object();


        public static object lockGetSearchProductAlbums = new object();
        public static object lockGetSearchProductMain = new object();
        public static object lockGetProductStockGoldWeight = new object();

        /// <summary>
        /// WEB缓存
        /// </summary>
        public static IStackCache webCache = CacheFactory.WebCache();

        #endregion
    }

}
