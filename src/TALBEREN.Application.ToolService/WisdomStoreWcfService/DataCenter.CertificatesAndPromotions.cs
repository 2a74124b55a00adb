/*
 * Runs read-only queries against the "ZJBaseDbRead" database for certificate categories, single
 * certificates, certificate album products, product promotion records and product grouping rows.
 * Each method builds SQL in a StringBuilder that starts with "where 1=1", so optional filters can
 * be added as " and ..." clauses, with values bound through Dapper DynamicParameters. Only the
 * certificate category list goes through the class's redisCache: it keeps the full unfiltered list
 * for 60 minutes and filters by id in memory. GetProductGroupModels also has StrHelper.GetSqlStr
 * add SQL, using global tag items and shop search settings, so the order of its appends matters.
 */
using Dapper;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    /// <summary>
    /// 智慧门店数据中心
    /// </summary>
    public partial class DataCenter
    {
        /// <summary>
        /// 获取证书列表
        /// </summary>
        /// <param name="CertificateCategoryId"></param>
        /// <returns></returns>
        public List<CertificateCategoryEntity> GetCertificateCategoryList(string CertificateCategoryId)
        {
            // The key has no id in it, so one cached entry holds the whole list and serves every
            // CertificateCategoryId.
            var cacheKey = "ToolWcfService_ZJDataInfo_GetCertificateCategoryList_";
            var cachedList = redisCache.GetCache<List<CertificateCategoryEntity>>(cacheKey);
            // A null result is a cache miss and falls through to the database query below.
            if (cachedList != null)
            {
                if (CertificateCategoryId.IsNotEmpty())
                {
                    // Filters in memory and returns a new list, which is empty when no category
                    // matches.
                    return cachedList.Where(t => t.CertificateCategoryId == CertificateCategoryId).ToList();
                }
                return cachedList;
            }
            var strSql = new StringBuilder();
            // Has no id condition, so the whole view is loaded and can be cached as one list.
            strSql.Append($" select *  from [dbo].[view_Store_Product_CertificateCategory] t  where 1=1 ");
            var list = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CertificateCategoryEntity>(strSql.ToString()).ToList();
            // An empty result is not written, so while the view is empty every call queries the
            // database again.
            if (list.IsNotEmptyList())
            {
                // The expiry is an absolute time 60 minutes after the write.
                redisCache.WriteCache(list, cacheKey, DateTime.Now.AddMinutes(60));
            }
            // Uses the same filter as the cached path, so a hit and a miss give the same result
            // for the same id.
            if (CertificateCategoryId.IsNotEmpty())
            {
                return list.Where(t => t.CertificateCategoryId == CertificateCategoryId).ToList();
            }
            return list;
        }

        /// <summary>
        /// 获取单个证书
        /// </summary>
        /// <param name="CertificateId"></param>
        /// <returns></returns>
        public CertificateEntity GetCertificateEntity(string CertificateId)
        {
            var p = new DynamicParameters();
            var strSql = new StringBuilder();
            strSql.Append($" select *  from [dbo].[view_Store_Product_Certificate] t where 1=1 and CertificateId=@CertificateId ");
            p.Add("@CertificateId", CertificateId);
            // FirstOrDefault gives null when no row matches; if several rows match, the first one
            // returned is used, and the query has no ORDER BY.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CertificateEntity>(strSql.ToString(), p).FirstOrDefault();
        }

        /// <summary>
        /// 获取真品专柜
        /// </summary>
        /// <param name="CertificateId"></param>
        /// <returns></returns>
        public IEnumerable<CertificateAlbumsProductEntity> GetCertificateAlbumsOrderList(List<string> ProductIds, string CertificateId)
        {
            var p = new DynamicParameters();
            var strSql = new StringBuilder();
            // TOP 100 has no ORDER BY, so which 100 rows come back is not fixed. Only categories
            // with EnableMark=1 and DeleteMark=0 pass the joins.
            strSql.Append(@" SELECT TOP 100 a.*,p.[CertificatePrice],p.[CertificateSonName] ,c.[GoldMark]
                    FROM [dbo].[view_Store_Product_CertificateAlbums]  a WITH(NOLOCK)
                     inner join [dbo].[view_Store_Product_CertificatePrice] p with(nolock) on p.CertificatePriceId=a.CertificatePriceId  
                     inner join [dbo].[view_Store_Product_CertificateCategory](nolock) c on p.[CertificateCategoryId]=c.[CertificateCategoryId]
                     WHERE 1=1 and c.EnableMark=1 and c.DeleteMark=0  ");
            // The CertificateId argument is compared with the a.CertificateCategoryId column.
            strSql.Append($" and a.CertificateCategoryId=@CertificateId ");
            p.Add("@CertificateId", CertificateId);
            // ProductIds must not be null because Count is read. An empty list skips the filter.
            // Dapper expands "in @ProductIds" into one parameter per element, so three ids become
            // three bound values.
            if (ProductIds.Count > 0)
            {
                strSql.Append($" and ProductId in @ProductIds  ");
                p.Add("@ProductIds", ProductIds);
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CertificateAlbumsProductEntity>(strSql.ToString(), p);
        }

        /// <summary>
        /// 获取商品主数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ResProductPromotionMain> GetProductPromotionMain(ReqProductPromotionModel data)
        {
            var p = new DynamicParameters();
            var strSql = new StringBuilder();
            strSql.Append(@" select * from dbo.view_Store_ProductPromotionMain t where 1=1 ");
            if (data.SearchString.IsNotEmpty())
            {
                // SearchString is bound as given, so LIKE only does partial matching if the caller
                // includes % wildcards. "ring" alone matches only titles equal to "ring".
                strSql.Append($" and t.Title like @SearchString ");
                p.Add("@SearchString", data.SearchString);
            }
            // When both filters are set, they are combined with AND.
            if (data.ProductPromotionMainId.IsNotEmpty())
            {
                strSql.Append($" and t.ProductPromotionMainId=@ProductPromotionMainId ");
                p.Add("@ProductPromotionMainId", data.ProductPromotionMainId);
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductPromotionMain>(strSql.ToString(), p);
        }

        /// <summary>
        /// 活动表单活动主数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ResProductPromotionMainActivity> GetProductPromotionMainActivity(ReqProductPromotionModel data)
        {
            var p = new DynamicParameters();
            var strSql = new StringBuilder();
            // Takes the same filters as GetProductPromotionMain but reads the activity view.
            strSql.Append(@" select * from dbo.view_Store_ProductPromotionMain_Activity t where 1=1  ");
            if (data.SearchString.IsNotEmpty())
            {
                strSql.Append($" and t.Title like @SearchString ");
                p.Add("@SearchString", data.SearchString);
            }
            if (data.ProductPromotionMainId.IsNotEmpty())
            {
                strSql.Append($" and t.ProductPromotionMainId=@ProductPromotionMainId ");
                p.Add("@ProductPromotionMainId", data.ProductPromotionMainId);
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductPromotionMainActivity>(strSql.ToString(), p);
        }

        /// <summary>
        /// 获取商品促销详情
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ResProductPromotionDetail> GetProductPromotionDetail(ReqProductPromotionModel data)
        {
            var p = new DynamicParameters();
            var strSql = new StringBuilder();
            strSql.Append(@" select * from dbo.view_Store_ProductPromotionDetail t where 1=1 ");
            // Without ProductPromotionMainId, every detail row in the view is returned.
            if (data.ProductPromotionMainId.IsNotEmpty())
            {
                strSql.Append($" and t.ProductPromotionMainId=@ProductPromotionMainId ");
                p.Add("@ProductPromotionMainId", data.ProductPromotionMainId);
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductPromotionDetail>(strSql.ToString(), p);
        }

        /// <summary>
        /// 获取商品分组
        /// </summary>
        public IEnumerable<ResProductGroupModel> GetProductGroupModels(InlayProductSearch data = null, ProductSearch productSearch = null)
        {
            var p = new DynamicParameters();
            StringBuilder sql = new StringBuilder();
            // The inner query keeps enabled, undeleted, non-accessory products with StockNums
            // above LockStockNums and normalizes 'Au750' to 'AU750'. Four9ToThree9Mark is 1 for
            // the fixed gold type outside the fixed category when ScmEnCode is in SelfScmCodes, or
            // is 'ZYC' if that list is empty. It is 0 for the same gold type when ScmEnCode is
            // outside that set, and 2 otherwise. So a product of that gold type in the excluded
            // category with an in-set code gets 2.
            sql.AppendLine($@" SELECT DISTINCT a.CategoryId,a.CategoryName,a.CategoryItemId , a.CategoryItemName , a.GoldTypeId , a.GoldTypeName , a.ClassificationId ,a.ClassificationName ,
                    d.TagId , d.TagName , c.TagItemId , c.TagItemName
                            FROM (SELECT * FROM (
							    SELECT  a.ProductId,A.CategoryItemId,A.CategoryItemName,A.CategoryName,iif(A.GoldTypeName='Au750','AU750',A.GoldTypeName) GoldTypeName,a.ClassificationName, A.GoodsNo,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	                            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? $" in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : $"='ZYC'")})  THEN  1
				                WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? $" not in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "!='ZYC'")} ) THEN 0
				                ELSE  2 END) Four9ToThree9Mark
                               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,a.Title,a.ZhaiYao,Tags
                       FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 AND a.EnabledMark=1 AND ISNULL(A.DeleteMark,0) = 0 AND A.StockNums>A.LockStockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ')
                       ) a WHERE 1=1 ");

            // The global tag lookup runs only when data carries tag item ids; otherwise an empty
            // list goes to GetSqlStr.
            var globalTag = new List<PlusTagItems>();
            if (data != null && data.TagItemId.IsNotEmptyList())
            {
                globalTag = GetGlobalTagItemList(data, null).ToList();
            }
            // data may be null, and then CustomerId is sent as null. Only settings whose
            // CategoryId equals the 认证墙 value are kept.
            var setting = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
            // Adds conditions to sql and parameters to p. It must run before the ")a" below,
            // because its conditions belong inside the product subquery.
            StrHelper.GetSqlStr("", sql, p, globalTag, setting, null, null, null, data);

            // Closes the outer subquery opened in the FROM clause above.
            sql.Append($" )a ");
            // The inner join limits the results to products listed in that promotion's detail
            // table.
            if (!string.IsNullOrWhiteSpace(data?.PromotionMainId))
            {
                sql.AppendLine($" INNER JOIN dbo.Activity_ProductPromotionDetail ac with(nolock) ON ac.ProductId = a.ProductId and ProductPromotionMainId =@PromotionMainId ");
                p.Add("@PromotionMainId", data.PromotionMainId);
            }
            // Left joins keep products that have no tags, giving null tag columns. The DISTINCT at
            // the top collapses the repeated rows to one per category, gold type, classification
            // and tag item combination.
            sql.AppendLine($@" 
                LEFT JOIN dbo.Product_TagAlbums b with(nolock) ON a.ProductId = b.ProductId 
                LEFT JOIN dbo.Product_TagItem c with(nolock) ON b.TagItemId = c.TagItemId AND c.DeleteMark = 0 
                LEFT JOIN dbo.Product_Tag d with(nolock) ON c.TagId = d.TagId AND d.DeleteMark = 0 ");
            // ToList runs the query now, so the returned sequence is already loaded.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductGroupModel>(sql.ToString(), p).ToList();
        }
    }
}
