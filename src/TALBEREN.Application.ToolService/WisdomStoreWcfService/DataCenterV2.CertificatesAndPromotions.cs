/*
 * Runs read-only lookups against the "ZJBaseDbRead" repository for certificate categories,
 * certificates, certificate album products, promotion headers, promotion activities, promotion
 * detail rows, and the category and tag combinations of sellable products. Each method builds its
 * SQL in a StringBuilder and passes values through Dapper DynamicParameters, adding a filter only
 * when its input is filled, and opens a new repository for each call. Only the certificate
 * category list uses the shared redisCache field. That method caches the whole unfiltered list and
 * filters it in memory. The product group query also combines the SelfScmCodes field with tag
 * items and price mechanism data before handing the open query to StrHelper.GetV2SqlStr.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.DataBase.Repository;
using Learun.Util;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using System.Data.Common;
using Dapper;
namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    /// <summary>
    /// 数据服务类
    /// </summary>
    public partial class DataCenterV2
    {
        #region 资讯中心
        /// <summary>
        /// 获取证书主题列表
        /// </summary>
        /// <param name="CertificateCategoryId"></param>
        /// <returns></returns>
        public List<CertificateCategoryEntity> GetCertificateCategoryList(string CertificateCategoryId)
        {
            // The key holds no category id, so one cache entry holds the full list for every
            // caller and any id filter is applied after reading it.
            string cacheKey = "ToolWcfService_ZJDataInfo_GetCertificateCategoryList_";
            var cacheData = redisCache.GetCache<List<CertificateCategoryEntity>>(cacheKey);
            // On a cache hit, an empty id returns the whole cached list; otherwise only matching
            // entries are returned.
            if (cacheData != null)
            {
                if (CertificateCategoryId.IsNotEmpty())
                {
                    // For example, with 10 cached categories and one matching id this returns a
                    // list of one; an id with no match gives an empty list, not null.
                    return cacheData.Where(t => t.CertificateCategoryId == CertificateCategoryId).ToList();
                }
                return cacheData;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(" select *  from [dbo].[view_Store_Product_CertificateCategory] t  where 1=1 ");
            var dataList = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CertificateCategoryEntity>(sb.ToString()).ToList();
            // An empty query result is not cached, so every call keeps hitting the database until
            // rows exist.
            if (dataList.IsNotEmptyList())
            {
                // Absolute expiry: the list is rebuilt at most once per 60 minutes after it is
                // written, however often it is read.
                redisCache.WriteCache(dataList, cacheKey, DateTime.Now.AddMinutes(60));
            }
            // Filtering repeats the cache-hit branch so both paths return the same shape for the
            // same id.
            if (CertificateCategoryId.IsNotEmpty())
            {
                return dataList.Where(t => t.CertificateCategoryId == CertificateCategoryId).ToList();
            }
            return dataList;
        }

        /// <summary>
        /// 获取证书详情
        /// </summary>
        /// <param name="CertificateId"></param>
        /// <returns></returns>
        public CertificateEntity GetCertificateEntity(string CertificateId)
        {
            StringBuilder sb = new StringBuilder();
            DynamicParameters dp = new DynamicParameters();
            sb.Append(" select *  from [dbo].[view_Store_Product_Certificate] t where 1=1 and CertificateId=@CertificateId ");
            dp.Add("@CertificateId", CertificateId);
            // Returns null when no row has this id; if several rows match, only the first is
            // returned.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CertificateEntity>(sb.ToString(), dp).FirstOrDefault();
        }

        /// <summary>
        /// 获取证书专辑图片
        /// </summary>
        /// <param name="ProductIds"></param>
        /// <param name="CertificateId"></param>
        /// <returns></returns>
        public IEnumerable<CertificateAlbumsProductEntity> GetCertificateAlbumsOrderList(List<string> ProductIds, string CertificateId)
        {
            StringBuilder sb = new StringBuilder();
            DynamicParameters dp = new DynamicParameters();
            // TOP 100 caps the result, and only categories that are enabled and not deleted
            // contribute rows.
            sb.Append(@" SELECT TOP 100 a.*,p.[CertificatePrice],p.[CertificateSonName] ,c.[GoldMark]
                    FROM [dbo].[view_Store_Product_CertificateAlbums]  a WITH(NOLOCK)
                     inner join [dbo].[view_Store_Product_CertificatePrice] p with(nolock) on p.CertificatePriceId=a.CertificatePriceId  
                     inner join [dbo].[view_Store_Product_CertificateCategory](nolock) c on p.[CertificateCategoryId]=c.[CertificateCategoryId]
                     WHERE 1=1 and c.EnableMark=1 and c.DeleteMark=0  ");
            // The CertificateId argument is compared with the album's CertificateCategoryId
            // column.
            sb.Append(" and a.CertificateCategoryId=@CertificateId ");
            dp.Add("@CertificateId", CertificateId);
            // ProductIds must not be null because Count is read directly; an empty list drops the
            // product filter but keeps the 100-row cap. Dapper expands the list into one parameter
            // per element for the IN clause.
            if (ProductIds.Count > 0)
            {
                sb.Append(" and ProductId in @ProductIds  ");
                dp.Add("@ProductIds", ProductIds);
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CertificateAlbumsProductEntity>(sb.ToString(), dp);
        }
        #endregion
        #region 活动中心
        /// <summary>
        /// 获取活动主表信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ResProductPromotionMain> GetProductPromotionMain(ReqProductPromotionModel data)
        {
            StringBuilder sb = new StringBuilder();
            DynamicParameters dp = new DynamicParameters();
            sb.Append(@" select * from dbo.view_Store_ProductPromotionMain t where 1=1 ");
            // SearchString goes to LIKE unchanged, so any wildcards must come from the caller;
            // without % it acts as an exact title match.
            if (data.SearchString.IsNotEmpty())
            {
                sb.Append(" and t.Title like @SearchString ");
                dp.Add("@SearchString", data.SearchString);
            }
            // Both filters are optional; with neither set, every row of the view is returned.
            if (data.ProductPromotionMainId.IsNotEmpty())
            {
                sb.Append(" and t.ProductPromotionMainId=@ProductPromotionMainId ");
                dp.Add("@ProductPromotionMainId", data.ProductPromotionMainId);
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductPromotionMain>(sb.ToString(), dp);
        }
        /// <summary>
        /// 获取活动推广专辑
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ResProductPromotionMainActivity> GetProductPromotionMainActivity(ReqProductPromotionModel data)
        {
            StringBuilder sb = new StringBuilder();
            DynamicParameters dp = new DynamicParameters();
            // Uses the same optional title and main-id filters as GetProductPromotionMain, against
            // the activity view.
            sb.Append(@" select * from dbo.view_Store_ProductPromotionMain_Activity t where 1=1  ");
            if (data.SearchString.IsNotEmpty())
            {
                sb.Append(" and t.Title like @SearchString ");
                dp.Add("@SearchString", data.SearchString);
            }
            if (data.ProductPromotionMainId.IsNotEmpty())
            {
                sb.Append(" and t.ProductPromotionMainId=@ProductPromotionMainId ");
                dp.Add("@ProductPromotionMainId", data.ProductPromotionMainId);
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductPromotionMainActivity>(sb.ToString(), dp);
        }

        /// <summary>
        /// 获取活动专辑商品
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ResProductPromotionDetail> GetProductPromotionDetail(ReqProductPromotionModel data)
        {
            StringBuilder sb = new StringBuilder();
            DynamicParameters dp = new DynamicParameters();
            // Only the main id can narrow this query; SearchString in the request is not used
            // here.
            sb.Append(@" select * from dbo.view_Store_ProductPromotionDetail t where 1=1 ");
            if (data.ProductPromotionMainId.IsNotEmpty())
            {
                sb.Append(" and t.ProductPromotionMainId=@ProductPromotionMainId ");
                dp.Add("@ProductPromotionMainId", data.ProductPromotionMainId);
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductPromotionDetail>(sb.ToString(), dp);
        }
        #endregion

        #region 商城相关
        #region 吊牌相关
        /// <summary>
        /// 根据标签和标签明细查询对应款式的分类及标签分组
        /// </summary>
        /// <param name="data"></param>
        /// <param name="productSearch"></param>
        /// <returns></returns>
        public IEnumerable<ResProductGroupModel> GetProductGroupModels(InlayProductSearch data = null, ProductSearch productSearch = null)
        {
            // A null request becomes an empty search so the member reads below do not throw.
            data = data ?? new InlayProductSearch();
            DynamicParameters dp = new DynamicParameters();
            StringBuilder sb = new StringBuilder();
            // The innermost query keeps enabled, non-deleted, non-accessory products whose stock
            // exceeds locked stock, and it maps 'Au750' to 'AU750'. Four9ToThree9Mark is 1 for the
            // fixed gold type outside the excluded category when ScmEnCode is one of SelfScmCodes'
            // TagIds, or 'ZYC' when that list is empty. It is 0 for that gold type when ScmEnCode
            // falls outside the set, and 2 otherwise. The text ends with the outer derived table's
            // WHERE still open.
            sb.AppendLine(@" SELECT DISTINCT a.CategoryId,a.CategoryName,a.CategoryItemId , a.CategoryItemName , a.GoldTypeId , a.GoldTypeName , a.ClassificationId ,a.ClassificationName ,
                    d.TagId , d.TagName , c.TagItemId , c.TagItemName,a.BuyCategoryId 'PriceAddId'
                            FROM (SELECT * FROM (
							    SELECT  a.ProductId,A.CategoryItemId,A.CategoryItemName,A.CategoryName,iif(A.GoldTypeName='Au750','AU750',A.GoldTypeName) GoldTypeName,a.ClassificationName, A.GoodsNo,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel,BuyCategoryId
	                            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode " +
                         (SelfScmCodes.IsNotEmptyList() ? $@" in ({SelfScmCodes.Select(t => t.TagId).ToList().GetWhereIds()} ) " : "='ZYC'") + $@")  THEN  1
				                WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? $" not in ({ SelfScmCodes.Select(t => t.TagId).ToList().GetWhereIds()} ) " : "!='ZYC'")} ) THEN 0
				                ELSE  2 END) Four9ToThree9Mark
                               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,a.Title,a.ZhaiYao,Tags
                       FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 AND a.EnabledMark=1 AND ISNULL(A.DeleteMark,0) = 0 AND A.StockNums>A.LockStockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ')
                       ) a WHERE 1=1 ");

            // Global tag items are loaded only when tag item ids were requested; otherwise an
            // empty list goes to the SQL helper.
            var plusTagItems = data.TagItemId.IsNotEmptyList() ? GetGlobalTagItemList(data, null).ToList() : new List<PlusTagItems>() { };

            var allPriceMechanismDatas = GetAllPriceMechanismDetails(data?.CustomerId);
            // The builder and parameters are handed over while the outer WHERE 1=1 is still open,
            // so conditions appended there narrow the product set.
            StrHelper.GetV2SqlStr("", sb, dp, plusTagItems, allPriceMechanismDatas, null, data);
            // Closes the outer derived table as alias a; this must come after the helper call, or
            // its conditions would fall outside the subquery.
            sb.Append(" )a ");

            //活动专用
            if (!string.IsNullOrWhiteSpace(data.PromotionMainId))
            {
                // The inner join keeps only products listed in the given promotion.
                sb.AppendLine(@" INNER JOIN dbo.Activity_ProductPromotionDetail ac with(nolock) ON ac.ProductId = a.ProductId and ProductPromotionMainId =@PromotionMainId ");
                dp.Add("@PromotionMainId", data.PromotionMainId);
            }
            // Left joins keep products with no tags, so their tag columns come back as null;
            // DISTINCT collapses the repeated rows that products with several tag items would
            // produce.
            sb.AppendLine(@" 
                LEFT JOIN dbo.Product_TagAlbums b with(nolock) ON a.ProductId = b.ProductId 
                LEFT JOIN dbo.Product_TagItem c with(nolock) ON b.TagItemId = c.TagItemId AND c.DeleteMark = 0 
                LEFT JOIN dbo.Product_Tag d with(nolock) ON c.TagId = d.TagId AND d.DeleteMark = 0 ");



            // ToList runs the query here and materializes the result before returning.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductGroupModel>(sb.ToString(), dp).ToList();
        }
        #endregion
        #endregion
    }
}
