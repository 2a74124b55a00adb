/*
 * Builds parameterized SQL with StringBuilder and Dapper DynamicParameters over product views,
 * then runs it on the "ZJBaseDbRead" repository to return category lists, classification lists,
 * tag lists, product images and product counts. Most queries follow one order: a base SELECT opens
 * a WHERE, shop search settings filtered to CategoryEnum.认证墙 and the search serialized to JSON go
 * to StrHelper.GetSqlStr, which appends further predicates in place, and then ScmEnCode values
 * from GetIgnoreScmConfig are excluded. GetTagsList and GetTagItemList combine the product-driven
 * ids from GetTagItems with GetGlobalTagList and GetGlobalTagItemList, whose results are kept in
 * redisCache for 60 minutes.
 */
using Dapper;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenter
    {
        #region 横向分类

        /// <summary>
        /// Returns one row per category item among the products that match the search, because the
        /// query groups by CategoryItemId, CategoryName and SortCode; rows come back ordered by
        /// SortCode.
        /// </summary>
        public IEnumerable<CategoryModel> GetCategoryItemList(ProductSearch data)
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters parameter = new DynamicParameters();
            strSql.Append($@" SELECT A.CategoryItemId as CategoryId,B.CategoryName,B.SortCode 
                            FROM [dbo].[view_Store_ProductMain] A WITH (NOLOCK) 
                            INNER JOIN [dbo].[view_Store_Product_Category] b  WITH (NOLOCK) on A.CategoryItemId=b.CategoryId ");
      
          

            // Both branches open the WHERE clause, so every clause appended later, including the
            // ScmEnCode exclusion that starts with " and", has a WHERE to attach to; with a
            // GoodsMark the products are limited to those in that promotion.
            if (!data.GoodsMark.IsEmpty())
            {
                strSql.Append(@"  RIGHT JOIN [dbo].view_Store_ProductPromotionDetail d  WITH (NOLOCK) on a.productid=d.productid   ");
                strSql.Append(@"  where d.ProductPromotionMainId=@PromotionMainId");
                parameter.Add("PromotionMainId", data.GoodsMark);
            }
            else
            {
                strSql.Append(@"  where 1=1  ");
            }

            // Only shop search settings whose CategoryId equals CategoryEnum.认证墙 are kept and
            // handed to GetSqlStr.
            var shopSearchSetting = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where

                                    (t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();

            // GetSqlStr appends its predicates onto strSql and parameter in place, so it must run
            // after the WHERE is opened and before GROUP BY is appended.
            StrHelper.GetSqlStr(data.ToJson(), strSql, parameter, null, shopSearchSetting, null, null, null, null);

            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
            {
                // Codes are embedded as quoted literals: codes X and Y produce " and A.ScmEnCode
                // not in('X','Y')"; a null or empty config list adds nothing.
                strSql.Append(" and A.ScmEnCode not in('" + String.Join("','", ignoreScmConfigs.Select(n => n.ScmEncode)) + "')");
            }

            // GROUP BY and ORDER BY are appended last because every filter clause has to come
            // before them.
            strSql.Append("  group by  A.CategoryItemId ,B.CategoryName,B.SortCode  ");
            strSql.Append(" Order by B.SortCode  ");

            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(strSql.ToString(), parameter);

        }
        #endregion




        #region 项链分类

        /// <summary>
        /// Applies the same filter sequence inside the CTE temProduct, then returns the distinct
        /// classification id and name pairs of the matching products.
        /// </summary>
        public IEnumerable<ResClassification> GetResClassificationList(ProductSearch data)
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters parameter = new DynamicParameters();
            strSql.Append($@" with temProduct as(select a.ProductId, GoldTypeId, a.CategoryId, ClassificationId,ClassificationName from [dbo].[view_Store_ProductMain] A  WITH (NOLOCK)  ");

            if (!data.GoodsMark.IsEmpty())
            {
                strSql.Append(@"  right join [dbo].view_Store_ProductPromotionDetail d  WITH (NOLOCK) on a.productid=d.productid   ");
                strSql.Append(@"  where d.ProductPromotionMainId=@PromotionMainId");
                parameter.Add("PromotionMainId", data.GoodsMark);
            }
            else
            {
                strSql.Append(@"  where 1=1  ");
            }


            var shopSearchSetting = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where
                                    (t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();


            StrHelper.GetSqlStr(data.ToJson(), strSql, parameter, null, shopSearchSetting, null, null, null, null);

            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
            {
                strSql.Append(" and A.ScmEnCode not in('" + String.Join("','", ignoreScmConfigs.Select(n => n.ScmEncode)) + "')");
            }
            // The leading ")" closes the CTE opened at the start, so every clause appended before
            // this line filters temProduct; rows with a null ClassificationId are dropped.
            strSql.Append(") select distinct  ClassificationId,ClassificationName from temProduct  WITH (NOLOCK) where ClassificationId is not null  ");


            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResClassification>(strSql.ToString(), parameter);

        }
        #endregion

        #region 标签
        /// <summary>
        /// Returns the global tags whose TagId occurs among the tag items found on matching
        /// products; a tag owning several such items appears once in tagIds per item, which
        /// Contains tolerates.
        /// </summary>
        public IEnumerable<PlusTag> GetTagsList(ProductSearch data, IRepository db = null)
        {
            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }
            
            var tagIds = GetTagItemList(data).Select(t => t.TagId).ToList();
            var tagList = GetGlobalTagList(data).Where(t => {
                return tagIds.Contains(t.TagId);
                }).Distinct();
            return tagList;
        }

        /// <summary>
        /// 超级属性标签选项
        /// </summary>
        /// <param name="data"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public IEnumerable<PlusTagItems> GetTagItemList(ProductSearch data, IRepository db = null)
        {
            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }

            // GetTagItems yields the item ids present on matching products; the global item list
            // is requested with an empty ProductSearch so it comes from the unfiltered base cache
            // key, and is then narrowed to those ids.
            var list = GetTagItems(data);
            //根据TagItemId进一步筛选
            return GetGlobalTagItemList(new ProductSearch()).Where(t => list.Contains(t.TagItemId)).ToList();
        }



        /// <summary>
        /// 所有的TAG模块(用于首页处理)
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public IEnumerable<PlusTag> GetGlobalTagList(ProductSearch data, IRepository db = null)
        {
            // The key is fixed, so every caller shares one cached tag list whatever data holds.
            var redisKey = "ToolWcfService_ZJDataInfo_GetGlobalTags_";
            const bool isCached = true;
            if (isCached)
            {

                // A cache hit returns before any repository is created or queried.
                var cacheValue = redisCache.GetCache<List<PlusTag>>(redisKey);
                if (cacheValue != null)
                {
                    return cacheValue;
                }
            }

            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");

            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@" SELECT DISTINCT Tag.TagId,TagName from  [dbo].[view_Store_Product_Tag] Tag  WHERE  1=1 ");

            // On a miss, all distinct tags are read from the tag view and written back with a
            // 60-minute expiry.
            var result = db.FindList<PlusTag>(strSql.ToString()).ToList();

            if (isCached)
            {
                redisCache.WriteCache(result, redisKey, DateTime.Now.AddMinutes(60));
            }
            return result;
        }



        /// <summary>
        /// 全局的TAGITENMLIST
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public IEnumerable<PlusTagItems> GetGlobalTagItemList(ProductSearch data, IRepository db = null)
        {
            // With TagItemId values the key gets a suffix, for example ids 3 and 7 give
            // "ToolWcfService_ZJDataInfo_GetGlobalTagItems_3_7", and isCached becomes false, so
            // that key is only read and the filtered result is not written.
            var redisKey = "ToolWcfService_ZJDataInfo_GetGlobalTagItems_";
            bool isCached = true;
            if (isCached)
            {
                if (data.IsNotEmpty() && data.TagItemId.IsNotEmptyList())
                {
                    redisKey += string.Join("_", data.TagItemId);
                    isCached = false;
                }
                var cacheValue = redisCache.GetCache<List<PlusTagItems>>(redisKey);
                if (cacheValue != null)
                {
                    return cacheValue;
                }
            }

            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }
            StringBuilder strSql = new StringBuilder();
            DynamicParameters parameter = new DynamicParameters();
            strSql.Append(@" select TagItemId,TagId,TagItemName from [dbo].[view_Store_Product_TagItem] a where 1=1 ");
            // Each id becomes its own parameter; two ids add @TagItemId0 and @TagItemId1 and the
            // clause " AND a.TagItemId in (@TagItemId0,@TagItemId1) ".
            if (data.IsNotEmpty() && data.TagItemId.IsNotEmptyList())
            {
                var tagItemIds = data.TagItemId.ToList();
                for (int i = 0; i < tagItemIds.Count; i++)
                {
                    parameter.Add("TagItemId" + i, tagItemIds[i]);
                }
                strSql.Append(" AND a.TagItemId in (" + string.Join(",", tagItemIds.Select((t, i) => "@TagItemId" + i)) + ") ");
            }
           
            // Without ids the whole item list is cached under the base key, which is the entry
            // GetTagItemList reads through its empty ProductSearch.
            var result = db.FindList<PlusTagItems>(strSql.ToString(), parameter);
            if (isCached)
            {
                redisCache.WriteCache(result, redisKey, DateTime.Now.AddMinutes(60));
            }
            return result;
        }



        /// <summary>
        /// Same key scheme and query as the ProductSearch overload, so both overloads read and
        /// write the same cache entries.
        /// </summary>
        public IEnumerable<PlusTagItems> GetGlobalTagItemList(InlayProductSearch data, IRepository db = null)
        {
            var redisKey = "ToolWcfService_ZJDataInfo_GetGlobalTagItems_";
            bool isCached = true;
            if (isCached)
            {
                if (data.IsNotEmpty() && data.TagItemId.IsNotEmptyList())
                {
                    redisKey += string.Join("_", data.TagItemId);
                    isCached = false;
                }
                var cacheValue = redisCache.GetCache<List<PlusTagItems>>(redisKey);
                if (cacheValue != null)
                {
                    return cacheValue;
                }
            }
            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }
            StringBuilder strSql = new StringBuilder();
            DynamicParameters parameter = new DynamicParameters();
            strSql.Append(@" select TagItemId,TagId,TagItemName from [dbo].[view_Store_Product_TagItem] a where 1=1 ");
            if (data.IsNotEmpty() && data.TagItemId.IsNotEmptyList())
            {
                var tagItemIds = data.TagItemId.ToList();
                for (int i = 0; i < tagItemIds.Count; i++)
                {
                    parameter.Add("TagItemId" + i, tagItemIds[i]);
                }
                strSql.Append(" AND a.TagItemId in (" + string.Join(",", tagItemIds.Select((t, i) => "@TagItemId" + i)) + ") ");
            }
            
            var result = db.FindList<PlusTagItems>(strSql.ToString(), parameter);
            if (isCached)
            {
                redisCache.WriteCache(result, redisKey, DateTime.Now.AddMinutes(60));
            }
            return result;
        }





        /// <summary>
        /// 返回TagITEM表ID
        /// </summary>
        /// <param name="data"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public IEnumerable<string> GetTagItems(ProductSearch data, IRepository db = null)
        {
            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }
            StringBuilder strSql = new StringBuilder();
            DynamicParameters parameter = new DynamicParameters();
            // The CTE temProduct collects the products matching the search; its WHERE is opened
            // here for the predicates GetSqlStr appends.
            strSql.Append($@" with temProduct as(select ProductId, GoldTypeId, a.CategoryId from [dbo].[view_Store_ProductMain] A  WITH (NOLOCK) where 1=1  ");

            //筛选属性
            List<PlusTagItems> tagItems = new List<PlusTagItems>();
            // Selected tag items are loaded as full records only when TagItemId has entries;
            // otherwise GetSqlStr receives an empty list.
            if(data.TagItemId.IsNotEmptyList())
            {
                tagItems = GetGlobalTagItemList(data).ToList();
            }
            //橱窗配置产品
           var shopSearchSetting = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where
                                    (t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();

            
            // Unlike the category queries, tagItems is passed here, so the selected tag items also
            // narrow temProduct.
            StrHelper.GetSqlStr(data.ToJson(), strSql, parameter, tagItems, shopSearchSetting, null, null, null, null);

            // Returns each TagItemId that TagAlbums links to at least one product in temProduct,
            // once per item because of DISTINCT.
            strSql.Append($@")
                SELECT DISTINCT t1.TagItemId FROM [dbo].[view_Store_Product_TagAlbums] t1(NOLOCK) WHERE 1=1 AND EXISTS(SELECT t1.TagItemId FROM temProduct t WHERE t.ProductId=t1.ProductId) "); 
           
            // Only the ids are kept; GetTagItemList later matches them against the global item
            // list.
            return db.FindList<PlusTagItems>(strSql.ToString(), parameter).Select(t => t.TagItemId);
        }

        #endregion





        #region 产品图片
        /// <summary>
        /// 获取产品图片列表
        /// </summary>
        /// <param name="ProductId">产品Id</param>
        /// <returns></returns>
        public IEnumerable<ImageAlbumsEntity> GetProductImgList(string ProductId)
        {
            StringBuilder strSql = new StringBuilder();
            // Images come ordered by SortCode ascending.
            strSql.Append($@"  select   ImageAlbumsId,ThumbPath,OriginalPath,SortCode,ProductId  from [dbo].view_Store_Product_ImageAlbums where  1=1  ");
            // With an empty ProductId no filter is added and images of all products are returned;
            // the anonymous parameter object still carries ProductId.
            if (!ProductId.IsEmpty())
            {
                strSql.Append(@" and ProductId = @ProductId ");
            }

            strSql.Append(@" order by SortCode asc ");


            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ImageAlbumsEntity>(strSql.ToString(), new { ProductId });

        }

        #endregion

        #region 商品列表数量
        /// <summary>
        /// 条件查询多少条
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int ProductListConditionNums(ReqProductListCondition data)
        {
            // Counts rows of a derived table of enabled, undeleted, non-accessory products whose
            // StockNums exceeds LockStockNums, after the outer filters appended below.
            StringBuilder strSql = new StringBuilder();
            DynamicParameters parameter = new DynamicParameters();
            // Four9ToThree9Mark is 1 or 0 for the listed GoldTypeId depending on whether ScmEnCode
            // is in SelfScmCodes (compared with 'ZYC' when that list is empty), and 2 for any
            // other gold type; the first branch also excludes one CategoryId.
            strSql.Append($@"  SELECT count(1) FROM (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList()?" in (" + Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId)) + " ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode { (SelfScmCodes.IsNotEmptyList() ? " not in (" + Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId)) + " ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,a.Title,a.ZhaiYao,Tags
              FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1 = 1 AND a.EnabledMark = 1  AND A.DeleteMark = 0 AND LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN('ZLFNQKJ') ) A 
                WHERE 1=1 and  ScmEnCode!='GFBK' ");


            //筛选属性
            List<PlusTagItems> tagItems = new List<PlusTagItems>();
            // TagItemId is checked for null before Count, so a search without tag items skips the
            // lookup and passes an empty list.
            if (data.ProductSearch.TagItemId!=null && data.ProductSearch.TagItemId.Count > 0)
            {
                tagItems = GetGlobalTagItemList(data.ProductSearch).ToList();
            }
            //橱窗配置产品
            var shopSearchSetting = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where
                                    (t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();

            // The outer alias A wraps the derived table, so predicates from GetSqlStr and the
            // ScmEnCode exclusion refer to its projected columns.
            StrHelper.GetSqlStr(data.ProductSearch.ToJson(), strSql, parameter, tagItems, shopSearchSetting, null, null, null, null);

             var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
            {
                strSql.Append(" and A.ScmEnCode not in('" + String.Join("','", ignoreScmConfigs.Select(n => n.ScmEncode)) + "')");
            }


            // FindObject returns the single count(1) value, which ToInt converts to an int.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString(), parameter).ToInt();
        }

        /// <summary>
        /// 镶嵌 条件查询多少条
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int InlayProductListConditionNums(ReqInlayProductListCondition data)
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters parameter = new DynamicParameters();

            // Counts inlay products with the same base stock, enabled, deleted and accessory
            // filters as ProductListConditionNums, wrapped in the derived table A.
            strSql.Append($@" SELECT count(1) FROM  (  SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,ImgUrl AS CoverPicture,a.CreateDate,a.CostPrice,TopMark,case when DATEDIFF(day,a.CreateDate,getdate())<30 then 1 else 0 end as NewMark,FineMark, [ZhaiYao],A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory,a.Content
              ,   ( CASE WHEN[GoldTypeName] IS NULL THEN[Title]  ELSE [GoldTypeName] + ' ' + [Title] END) AS Title,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,MarketPrice,A.VideoUrl,ClassificationId,MainStoneMark,SpecialMark,A.GoodsParameters
              , SpecialPrice,StockShowModel
              , SaleOtherFeePrice ,  SaleFeePrice,ISNULL(A.SalePrice,0) SellPrice
              --,   case when SalePrice=0 or SalePrice is null then (case when GoldTypeId='d675aac6-b963-4a71-b7b2-1902d0025f88' then [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice])*0.755 else [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice]) end) else SalePrice end as SellPrice 
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],[SaleOtherFeePriceUnit],(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,A.Tags,a.UnitName
                FROM Product_ProductMain  A  WITH(NOLOCK)  
                WHERE 1=1 AND LockStockNums<A.StockNums  AND A.DeleteMark = 0 AND A.EnabledMark = 1 AND A.AccessoriesMark<>1  AND A.ScmEnCode NOT IN ('ZLFNQKJ') ) A  WHERE 1=1  ");

            #region MyRegion
            //筛选属性
            List<PlusTagItems> tagItems = new List<PlusTagItems>();
            if (data.ProductSearch.TagItemId != null && data.ProductSearch.TagItemId.Count > 0)
            {
                tagItems = GetGlobalTagItemList(data.ProductSearch).ToList();
            }
            //橱窗配置产品
            var shopSearchSetting = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where
                                    (t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();

            // Unlike ProductListConditionNums, an empty JSON string is passed and the
            // InlayProductSearch object goes in the last argument, so GetSqlStr takes its filters
            // from that object.
            StrHelper.GetSqlStr("", strSql, parameter, tagItems, shopSearchSetting, null, null, null, data.ProductSearch);

            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
            {
                strSql.Append(" and A.ScmEnCode not in('" + String.Join("','", ignoreScmConfigs.Select(n => n.ScmEncode)) + "')");
            }
            #endregion

            // The scalar count(1) result is converted to int the same way as in
            // ProductListConditionNums.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString(), parameter).ToInt();
        }
        #endregion
    }
}
