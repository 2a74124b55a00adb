/*
 * Builds and runs SQL Server queries for the product catalogue, a customer's browsing history,
 * single-product detail, the highest fee within a price-add group, and the product category lists.
 * Each product query starts from a fixed inner SELECT and hands the caller's search object to
 * StrHelper.GetV2SqlStr, which appends filter clauses and parameters to the same StringBuilder.
 * Only after that are the supplier-exclusion filter and the closing wrapper appended. Account info
 * and category lists are read through redisCache first and go to the database only on a miss,
 * after which the result is written back with an expiry.
 */
using TALBEREN.Application.ToolService.Common;
using TALBEREN.Application.ToolService.WisdomStoreWcfService;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV2
    {
        /// <summary>
        /// 获取商品列表
        /// </summary>
        /// <param name="pagination"></param>
        /// <param name="data">条件数据</param>
        /// <returns></returns>
        public IEnumerable<ResProductList> GetProductList(Pagination pagination, ProductSearch data)
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters dynamicParameters = new DynamicParameters();
            // ROW_NUMBER partitioned by ProductId lets the closing "where Row = 1" keep one row
            // per product. The inner query keeps only enabled, undeleted, non-accessory products
            // whose locked stock is below total stock, so a product with 5 in stock and 5 locked
            // is left out. StockQuantity is the difference between those two counts. Title is
            // prefixed with GoldTypeName when that column is set. SellPrice becomes 0 when
            // SalePrice is NULL. NewMark is 1 for products created less than 30 days ago.
            strSql.Append($@" SELECT * FROM( SELECT ROW_NUMBER() OVER(partition by   a.ProductId order by   a.ProductId asc)AS Row,  a.ProductId, GoodsNo, CoverPicture,a.CreateDate,TopMark,NewMark,FineMark, A.ZhaiYao,A.CategoryName,A.GoldTypeName,A.CategoryId,A.CategoryItemId,A.GoldTypeId,PriceMechanismId,Title,a.SortCode,OrderCount,ScmEnCode,  StockQuantity , ProductIntId,MarketPrice,MainStoneMark,SpecialMark, SpecialPrice,StockShowModel,   SaleOtherFeePrice,  SaleFeePrice,CostPrice, SellPrice, MinGoldWeight, MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],A.VideoUrl,[SaleOtherFeePriceUnit],  SaleFeeSort,TagAlbumsStr, TagsStr ,GoodsParameters,Four9ToThree9Mark,a.SellPriceType,a.ProductFixedPriceMark,a.BuyCategoryId 'PriceAddId'
                from ( SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,ImgUrl AS CoverPicture,a.CreateDate,a.CostPrice,TopMark,case when DATEDIFF(day,a.CreateDate,getdate())<30 then 1 else 0 end as NewMark,FineMark, [ZhaiYao],A.CategoryId,[GoldTypeId],a.BuyCategoryId,PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory,a.Content
              ,   ( CASE WHEN[GoldTypeName] IS NULL THEN[Title]  ELSE [GoldTypeName] + ' ' + [Title] END) AS Title,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,MarketPrice,A.VideoUrl,ClassificationId,MainStoneMark,IIF(MainStoneMark=1 or SpecialMark=1,1,0) SpecialMark,A.GoodsParameters
              , SpecialPrice,StockShowModel
              , SaleOtherFeePrice ,  SaleFeePrice,ISNULL(A.SalePrice,0) SellPrice
              --,   case when SalePrice=0 or SalePrice is null then (case when GoldTypeId='d675aac6-b963-4a71-b7b2-1902d0025f88' then [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice])*0.755 else [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice]) end) else SalePrice end as SellPrice 
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],[SaleOtherFeePriceUnit],(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,A.Tags,a.UnitName,isnull(a.Tags,'') TagAlbumsStr
               , (
                    IIF(a.BuyCategoryId='6ee8d471-0f21-4f6d-b040-4a16bfca85bf','爆款',b.BuyCategoryName)+','
	            + (  CASE WHEN (DATEDIFF(day,a.CreateDate,getdate())<30) THEN '新品,' ELSE '' END  + CASE FineMark WHEN 1 THEN '精品,'  ELSE '' END + CASE TopMark WHEN 1 THEN '热销,'  ELSE ''  END  )
	            + (  CASE SpecialMark WHEN 1 THEN '惠,'   ELSE  '' END)
	            + (  CASE WHEN A.ScmEnCode {(Extensions.IsNotEmptyList(SelfScmCodes) ? $" in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "='ZYC'")} THEN '自有云仓' 
                        {OwnScmCodes.ToWhenSql()}
                        ELSE  '' END)) AS TagsStr 
	            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186' AND A.ScmEnCode {(Extensions.IsNotEmptyList(SelfScmCodes) ? $" in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(Extensions.IsNotEmptyList(SelfScmCodes) ? $" not in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark,a.SellPriceType,a.ProductFixedPriceMark
              FROM Product_ProductMain  A  WITH(NOLOCK)  
			  LEFT JOIN dbo.Product_BuyCategorys b WITH(NOLOCK) ON b.BuyCategoryId=a.BuyCategoryId
                WHERE 1=1  AND LockStockNums<A.StockNums  AND A.DeleteMark = 0 AND A.EnabledMark = 1 AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ')) a WHERE 1=1  ");
            // Loads the price mechanism details that apply to this customer. They are passed to
            // GetV2SqlStr below, so a customer with none gets an empty list back and no query is
            // run.
            var mechanisms = GetAllPriceMechanismDetails(data?.CustomerId);
            if (!mechanisms.IsNotEmptyList()) return new List<ResProductList>();

            List<PlusTagItems> plusTagItems = new List<PlusTagItems>();
            // data is dereferenced from this point on, so callers must pass a search object even
            // though CustomerId was read null-safely above. Tag items are looked up only when tag
            // filters were requested; otherwise an empty list is passed.
            if (data.TagItemId.IsNotEmptyList())
            {
                plusTagItems = GetGlobalTagItemList(data, null).ToList();
            }
            // Appends WHERE conditions built from the JSON form of the search to the open outer
            // query. It must run before the Row = 1 wrapper is closed at the end of the method.
            StrHelper.GetV2SqlStr(data.ToJson(), strSql, dynamicParameters, plusTagItems, mechanisms, null, null);
            // Suppliers configured as ignored for this customer are removed through a list
            // parameter, which Dapper expands into an IN list. When nothing is configured, neither
            // the clause nor the parameter is added.
            var ignoreConfigList = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreConfigList?.Count > 0)
            {
                strSql.Append(" and A.ScmEnCode not in @IgnoreScmCodes");
                dynamicParameters.Add("IgnoreScmCodes", ignoreConfigList.Select(n => n.ScmEncode).ToList());
            }
            // Closes the ROW_NUMBER subquery opened at the start. It must be the last fragment,
            // because every filter appended earlier belongs inside it.
            strSql.Append(" ) t where Row = 1 ");
            // A null pagination returns every matching row; otherwise the repository's paged
            // FindList overload is used with the same SQL and parameters.
            if (pagination == null)
            {
                return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductList>(strSql.ToString(), dynamicParameters);
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductList>(strSql.ToString(), dynamicParameters, pagination);
        }

        /// <summary>
        /// 获取商户账户信息
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        public ClientCustomerMainEntity GetAccountInfo(string CustomerId,string EnCode=null)
        {
            try
            {
                // The cache key uses CustomerId when it is non-empty and falls back to EnCode
                // otherwise. For example, an empty CustomerId with EnCode "A1" gives a key ending
                // in ":A1", so lookups by code and by id are cached under separate keys.
                var cacheKey = "ToolWcfService_ZJDataInfo_GetAccountInfo_:" + (CustomerId.IsEmpty() ? EnCode : CustomerId);
                var isRedis = true;
                if (isRedis == true)
                {
                    // A cached entity is returned as is, without touching the database, for up to
                    // the 30 minutes set when it was written.
                    var findEntity = redisCache.GetCache<ClientCustomerMainEntity>(cacheKey);
                    if (findEntity != null)
                    {
                        return findEntity;
                    }
                }
                // On a miss the business layer is queried with both identifiers, and its result is
                // cached for 30 minutes before being returned.
                var data = new ClientCustomerMainBLL().GetAccountInfo(CustomerId,EnCode);
                if (isRedis == true)
                {

                    redisCache.WriteCache<ClientCustomerMainEntity>(data, cacheKey, DateTime.Now.AddMinutes(30));
                }
                return data;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取商品浏览历史
        /// </summary>
        /// <param name="pagination"></param>
        /// <param name="data"></param>
        /// <param name="browseProduct"></param>
        /// <returns></returns>
        public IEnumerable<ResProductList> GetProductHistory(Pagination pagination, ProductSearch data, ReqBrowseProduct browseProduct = null)
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters dynamicParameters = new DynamicParameters();
            // Here ROW_NUMBER orders each product's rows by log CreateDate descending, so the Row
            // = 1 wrapper keeps the most recent log entry per product. The customer condition is
            // placed in the LEFT JOIN's ON clause, so it narrows which log rows attach and does
            // not remove products by itself. The query reads from the product view on the
            // WSDataLink connection rather than from the base table.
            strSql.Append($@" SELECT * FROM( SELECT ROW_NUMBER() OVER(partition by   a.ProductId order by   b.CreateDate desc)AS Row,  a.ProductId, GoodsNo, CoverPicture,TopMark,NewMark,FineMark, A.ZhaiYao,A.CategoryId,A.GoldTypeId,PriceMechanismId,Title,a.SortCode,OrderCount,ScmEnCode,  StockQuantity , ProductIntId,MarketPrice,MainStoneMark,IIF(MainStoneMark=1 or SpecialMark=1,1,0) SpecialMark, SpecialPrice,StockShowModel,   SaleOtherFeePrice,  SaleFeePrice,CostPrice, SellPrice, MinGoldWeight, MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],A.VideoUrl,[SaleOtherFeePriceUnit],  SaleFeeSort, TagsStr ,b.CreateDate ,b.CustomerId
                FROM [dbo].[view_Store_ProductMain]  A  With(NoLock)
                LEFT JOIN dbo.Store_CustomerApiLog b(NOLOCK ) ON b.KeyData=a.ProductId {(data.CustomerId.IsNotEmpty() ? " and b.CustomerId=@HistoryCustomerId " : "")}
                WHERE 1=1  ");
            // The parameter is added only under the same condition that put @HistoryCustomerId
            // into the join text. Both steps must stay in step, or the SQL would reference a
            // parameter that was never supplied.
            if (data.CustomerId.IsNotEmpty())
            {
                dynamicParameters.Add("HistoryCustomerId", data.CustomerId);
            }
            // Unlike GetProductList, an empty mechanism list does not end the call early. It is
            // passed straight through together with browseProduct, which GetV2SqlStr may turn into
            // further conditions.
            var mechanisms = GetAllPriceMechanismDetails(data?.CustomerId);
            StrHelper.GetV2SqlStr(data.ToJson(), strSql, dynamicParameters, null, mechanisms, browseProduct, null);
            strSql.Append(@" ) t where Row = 1 ");
            if (pagination == null)
            {
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResProductList>(strSql.ToString(), dynamicParameters);
            }
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResProductList>(strSql.ToString(), dynamicParameters, pagination);
        }


        /// <summary>
        /// 获取商品详情
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ResProduct GetProductEntity(ProductSearch data = null)
        {
            StringBuilder strSql = new StringBuilder();
            // Uses the same inner product query as GetProductList but without the ROW_NUMBER
            // wrapper, so any duplicate rows are reduced only by FirstOrDefault at the end. Fee
            // columns are aliased to MinSaleOtherFeePrice and MinSaleFeePrice so that they map to
            // those ResProduct properties.
            strSql.Append($@"
                   SELECT  StockQuantity,[ProductId],[GoodsNo],[ZhaiYao],ProductIntId, SpecialMark,CategoryId,CategoryName,CategoryItemId,				
	                Title,[GoldTypeId],GoldTypeName,PriceMechanismId, SellPrice,MarketPrice,ClassificationId,ScmEnCode,[AccessoryFeePrice],[OtherFeePrice],  				
	                [NewMark],[FineMark],MainStoneMark,StockShowModel, VideoUrl,SpecialPrice,  				
	                [OrderCount], CoverPicture, MinGoldWeight,  MaxGoldWeight,[SaleOtherFeePrice] as MinSaleOtherFeePrice 				
	                ,[SaleFeePrice] as MinSaleFeePrice , [CreateDate] ,[SaleFeePriceUnit],[SaleOtherFeePriceUnit],UnitName,TagAlbumsStr,TagsStr,Four9ToThree9Mark,a.SellPriceType,a.ProductFixedPriceMark,a.BuyCategoryId 'PriceAddId'  FROM (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,ImgUrl AS CoverPicture,a.CreateDate,a.CostPrice,TopMark,NewMark,FineMark, [ZhaiYao],A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory,a.Content
              ,   ( CASE WHEN[GoldTypeName] IS NULL THEN[Title]  ELSE [GoldTypeName] + ' ' + [Title] END) AS Title,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,MarketPrice,A.VideoUrl,ClassificationId,MainStoneMark,IIF(MainStoneMark=1 or SpecialMark=1,1,0) SpecialMark,A.GoodsParameters
              , SpecialPrice,StockShowModel
              , SaleOtherFeePrice ,  SaleFeePrice,ISNULL(A.SalePrice,0) SellPrice
              --,   case when SalePrice=0 or SalePrice is null then (case when GoldTypeId='d675aac6-b963-4a71-b7b2-1902d0025f88' then [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice])*0.755 else [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice]) end) else SalePrice end as SellPrice 
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],[SaleOtherFeePriceUnit],(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,A.Tags,a.UnitName,isnull(a.Tags,'') TagAlbumsStr
               , ( 
                   IIF(a.BuyCategoryId='6ee8d471-0f21-4f6d-b040-4a16bfca85bf','爆款',b.BuyCategoryName)+','
	            + (  CASE WHEN (DATEDIFF(day,a.CreateDate,getdate())<30) THEN '新品,' ELSE '' END  + CASE FineMark WHEN 1 THEN '精品,'  ELSE '' END + CASE TopMark WHEN 1 THEN '热销,'  ELSE ''  END  )
	            + (  CASE SpecialMark WHEN 1 THEN '惠,'   ELSE  '' END)
	            + (  CASE WHEN A.ScmEnCode {(Extensions.IsNotEmptyList(SelfScmCodes) ? $" in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "='ZYC'")} THEN '自有云仓' 
                        {OwnScmCodes.ToWhenSql()}
                        ELSE  '' END)) AS TagsStr 
	            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186' AND A.ScmEnCode {(Extensions.IsNotEmptyList(SelfScmCodes) ? $" in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(Extensions.IsNotEmptyList(SelfScmCodes) ? $" not in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark,a.BuyCategoryId,a.SellPriceType,a.ProductFixedPriceMark
              FROM Product_ProductMain  A  WITH(NOLOCK) 
                --LEFT JOIN [dbo].[Activity_ProductPromotionDetail] d WITH(NOLOCK)  ON a.productid=d.productid    
			  LEFT JOIN dbo.Product_BuyCategorys b WITH(NOLOCK) ON b.BuyCategoryId=a.BuyCategoryId
                WHERE 1=1  AND LockStockNums<A.StockNums  AND A.DeleteMark = 0 AND A.EnabledMark = 1 AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ') ) a where 1=1  ");
            var mechanisms = GetAllPriceMechanismDetails(data?.CustomerId);
            DynamicParameters dynamicParameters = new DynamicParameters();
            // The search's conditions are appended directly after "where 1=1" of the outer SELECT;
            // no closing wrapper is needed here.
            StrHelper.GetV2SqlStr(data.ToJson(), strSql, dynamicParameters, null, mechanisms, null, null);

            var ignoreConfigList = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreConfigList?.Count > 0)
            {
                strSql.Append(" and A.ScmEnCode not in @IgnoreScmCodes");
                dynamicParameters.Add("IgnoreScmCodes", ignoreConfigList.Select(n => n.ScmEncode).ToList());
            }
            // Returns the first matching product, or null when no product passes the filters.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProduct>(strSql.ToString(), dynamicParameters).FirstOrDefault();
        }

        /// <summary>
        /// 锁价计算单价查询
        /// </summary>
        /// <param name="data"></param>
        public ResProduct GetMaxFeeProduct(ReqPriceAddModel data = null)
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters dynamicParameters = new DynamicParameters();
            // The search carries only the price-add id. If data is null, the list holds a single
            // null entry rather than being empty.
            ProductSearch search = new ProductSearch()
            {
                PriceAddId = new List<string>{data?.PriceAddId},
            };
            // Takes the largest combined sale fee in the group and aliases it as OtherFeePrice so
            // that it lands in that ResProduct property. For rows with fees 3+2 and 4+4, the
            // result is 8. An aggregate with no matching rows still returns one row, with a NULL
            // value.
            strSql.Append(@"  SELECT MAX(SaleOtherFeePrice+SaleFeePrice) OtherFeePrice
                from [dbo].[view_Store_ProductMain]  A  With(NoLock) WHERE 1=1     ");
            this.GetPriceAddRelationList("").FirstOrDefault(t=>t.PriceAddId == data?.PriceAddId);
            // No mechanisms, tag items or browse data are supplied, so only the conditions derived
            // from PriceAddId are added.
            StrHelper.GetV2SqlStr(search.ToJson(), strSql, dynamicParameters, null, null, null, null);
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProduct>(strSql.ToString(), dynamicParameters).FirstOrDefault();
        }

        
        /// <summary>
        /// 商品分类
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CategoryModel> GetV2CategoryModelList()
        {
            try
            {
                // Checks the shared Redis cache first; a hit skips both locks and the query.
                var cacheKey = "ToolWcfService_ZJDataInfo_GetV2CategoryModelList";
                var findList = redisCache.GetCache<List<CategoryModel>>(cacheKey);
                if (findList != null)
                {
                    return findList;
                }

                // The in-process lock is shared with GetCategoryModelList, so the two loaders run
                // one at a time within this process. The Redis key extends the guard across
                // processes.
                lock (lockGetCategoryModelList)
                {
                    var cacheLockKey = "ToolWcfService_ZJDataInfo_GetV2CategoryModelList_lockKey";
                    // If another loader holds the Redis key, this one waits 100 ms and checks the
                    // cache again. If the cache is still empty, it falls through and queries
                    // anyway instead of waiting longer.
                    if (redisCache.GetCache<string>(cacheLockKey).IsNotEmpty())
                    {
                        System.Threading.Thread.Sleep(100);
                        findList = redisCache.GetCache<List<CategoryModel>>(cacheKey);
                        if (findList != null)
                        {
                            return findList;
                        }
                    }
                    else
                    {
                        // Marks the load as in progress. The marker expires after one minute,
                        // since nothing in this method removes it.
                        redisCache.WriteCache<string>(cacheLockKey, cacheLockKey, DateTime.Now.AddMinutes(1));
                    }

                    StringBuilder strSql = new StringBuilder();
                    // Listed category ids get fixed sort codes such as '11', '21' … '141', stored
                    // as strings; every other category keeps its own SortCode. The query has no
                    // ORDER BY, so sorting by these codes is left to the caller.
                    strSql.Append(@" SELECT CategoryId,CategoryName,ParentId,CASE CategoryId 
                            WHEN '03e58999-599d-45d7-8c55-d040f62b2d89' THEN '11'
                            WHEN '00becac6-1526-4e55-86aa-056cc26cec6d' THEN '21'
                            WHEN '86c97adf-7cbd-47b8-8c74-f476485ffc61' THEN '31'
                            WHEN '8ee38202-e31e-40d0-b0e3-5c59a1cd9ead' THEN '41'
                            WHEN '29991ff3-24bf-44a5-b4f7-65891a474186' THEN '51'
                            WHEN '947146c3-f7ee-45ab-aa5b-980c8e643a9f' THEN '61'
                            WHEN '8b618d3b-2d00-4401-ae58-47d6ffef3ae8' THEN '71'
                            WHEN 'd3e7b671-6f0a-43fb-8db7-e95541a5c770' THEN '81'
                            WHEN '29ddb2ae-afb7-446a-a519-9a4c3aefac20' THEN '91'
                            WHEN '2265985f-e3bc-439d-bc5e-6faaf73dc007' THEN '101'
                            WHEN '334a6196-2e97-4a4f-8ede-aac38d402292' THEN '111'
                            WHEN '1afc543f-c927-4839-906e-a6417eb5aaba' THEN '121'
                            WHEN 'ba76a294-aac6-4355-89cb-59975b480dde' THEN '131'
                            WHEN '5d6c112c-f8bb-43c2-9a29-b252d8212e0c' THEN '141'
                             ELSE SortCode END SortCode
                            FROM [dbo].[view_Store_Product_Category] ");
                    var getList = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(strSql.ToString());
                    // The category tree is cached for 210 minutes, longer than the 120 minutes
                    // used by GetCategoryModelList.
                    redisCache.WriteCache<IEnumerable<CategoryModel>>(getList, cacheKey, DateTime.Now.AddMinutes(210));
                    return getList;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Loads categories with the same cache-then-lock pattern as GetV2CategoryModelList, under
        /// its own cache and lock keys. It returns the view's own SortCode values already ordered
        /// by the database.
        /// </summary>
        public IEnumerable<CategoryModel> GetCategoryModelList()
        {
            try
            {
                var cacheKey = "ToolWcfService_ZJDataInfo_GetCategoryModelList";
                var findList = redisCache.GetCache<List<CategoryModel>>(cacheKey);
                if (findList != null)
                {
                    return findList;
                }

                lock (lockGetCategoryModelList)
                {
                    var cacheLockKey = "ToolWcfService_ZJDataInfo_GetCategoryModelList_lockKey";
                    // The same 100 ms wait and single recheck applies here. On a second miss, the
                    // query runs regardless.
                    if (redisCache.GetCache<string>(cacheLockKey).IsNotEmpty())
                    {
                        System.Threading.Thread.Sleep(100);
                        findList = redisCache.GetCache<List<CategoryModel>>(cacheKey);
                        if (findList != null)
                        {
                            return findList;
                        }
                    }
                    else
                    {
                        redisCache.WriteCache<string>(cacheLockKey, cacheLockKey, DateTime.Now.AddMinutes(1));
                    }

                    StringBuilder strSql = new StringBuilder();
                    // Unlike the V2 list, the rows are ordered in SQL by the stored SortCode, and
                    // no ids are remapped.
                    strSql.Append(@" select * from [dbo].view_Store_Product_Category a where 1=1 Order by SortCode  ");
                    var getList = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(strSql.ToString());
                    redisCache.WriteCache<IEnumerable<CategoryModel>>(getList, cacheKey, DateTime.Now.AddMinutes(120));
                    return getList;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
