/*
 * Reads catalogue lookups, searchable products and stock details for the store front from the
 * ZJBaseDbRead connection, and customer product collections from WSDataLink. The lookup and
 * product-list methods share one cache-aside pattern: check the cache, enter a per-method
 * in-process lock, consult a companion "_lockKey" marker entry so that concurrent loaders briefly
 * wait for the first one, then query a view and store the whole set with a 30- or 120-minute
 * expiry. The stock methods build parameterised SQL against view_Store_Product_Stock with Dapper
 * DynamicParameters, appending an AND clause only for each filter the request fills in. The cached
 * methods pass query failures on to the caller, while the collection lookup turns them into an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using Dapper;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV2
    {
        #region 获取首页菜单的分类树信息
        /// <summary>
        /// 获取前台需要的分类树信息
        /// </summary>
        /// <returns></returns>
        public HashSet<CategoryModel> GetCategoryModels()
        {
            // Loads the categories from view_Store_Product_Category, ordered by SortCode, and
            // keeps them in redisCache for 120 minutes. GetSearchBaseTags, GetGoldTypes and
            // GetClassificationModels below follow the same steps with their own key, lock object
            // and view.
            try
            {
                string redisKey = "ToolWcfService_ZJDataInfo_GetCategoryModelList";
                // A cache hit returns without taking the lock, so once the data is loaded most
                // calls never block.
                var resultValue = redisCache.GetCache<HashSet<CategoryModel>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                // The lock only serialises threads in this process. The marker entry checked next
                // is what coordinates loaders that share the cache.
                lock(lockGetCategoryModels)
                {
                    string lockKey = redisKey + "_lockKey";
                    // A present marker means another loader wrote it within the last minute. This
                    // thread waits 100 ms and re-reads the cache once. If the data is still
                    // missing, it falls through and runs the query itself rather than waiting
                    // again.
                    if (redisCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        Thread.Sleep(100);
                        resultValue = redisCache.GetCache<HashSet<CategoryModel>>(redisKey);
                        if (resultValue != null)
                        {
                            return resultValue;
                        }
                    }
                    else
                    {
                        // The marker gets a one-minute expiry and is not removed after the load.
                        // For up to a minute, any caller that misses the cache pays the 100 ms
                        // wait first.
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var strSql = new StringBuilder();
                    strSql.Append(" select * from [dbo].view_Store_Product_Category a where 1=1 "+
                                  "Order by SortCode  ");
                    // ToHashSet collapses rows that CategoryModel treats as equal. An empty result
                    // is written to the cache like any other result.
                    var datas = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(strSql.ToString()).ToHashSet();
                    // Until the 120 minutes pass, every call returns this snapshot, so database
                    // changes appear only after it expires.
                    redisCache.WriteCache(datas, redisKey, DateTime.Now.AddMinutes(120));
                    return datas;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same cache-and-lock steps as GetCategoryModels, keyed on the SearchBaseTags key with
        /// lockGetSearchBaseTags; view_Search_BaseTags is read with no ordering.
        /// </summary>
        public HashSet<PlusTagItems> GetSearchBaseTags()
        {
            try
            {
                string redisKey = "ToolWcfService_ZJDataInfo_SearchBaseTags";
                HashSet<PlusTagItems> resultValue = redisCache.GetCache<HashSet<PlusTagItems>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock(lockGetSearchBaseTags)
                {
                    string lockKey = redisKey + "_lockKey";
                    if (redisCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        Thread.Sleep(100);
                        resultValue = redisCache.GetCache<HashSet<PlusTagItems>>(redisKey);
                        if (resultValue != null)
                        {
                            return resultValue;
                        }
                    }
                    else
                    {
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var strSql = new StringBuilder();
                    strSql.Append(" select * from [dbo].view_Search_BaseTags a where 1=1 ");
                    HashSet<PlusTagItems> datas = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<PlusTagItems>(strSql.ToString()).ToHashSet();
                    redisCache.WriteCache(datas, redisKey, DateTime.Now.AddMinutes(120));
                    return datas;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same cache-and-lock steps as GetCategoryModels, using lockGetGoldTypes and
        /// view_Store_Product_GoldType ordered by SortCode.
        /// </summary>
        public HashSet<GoldTypeEntity> GetGoldTypes()
        {

            try
            {
                string redisKey = "ToolWcfService_ZJDataInfo_SearchBaseGoldType";
                HashSet<GoldTypeEntity> resultValue = redisCache.GetCache<HashSet<GoldTypeEntity>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock(lockGetGoldTypes)
                {
                    string lockKey = redisKey + "_lockKey";
                    if (redisCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        Thread.Sleep(100);
                        resultValue = redisCache.GetCache<HashSet<GoldTypeEntity>>(redisKey);
                        if (resultValue != null)
                        {
                            return resultValue;
                        }
                    }
                    else
                    {
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var strSql = new StringBuilder();
                    strSql.Append(" select * from [dbo].view_Store_Product_GoldType a where 1=1 " +
                                  "  Order by a.SortCode  ");
                    HashSet<GoldTypeEntity> datas = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<GoldTypeEntity>(strSql.ToString()).ToHashSet();
                    redisCache.WriteCache(datas, redisKey, DateTime.Now.AddMinutes(120));
                    return datas;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Same cache-and-lock steps as GetCategoryModels, using lockGetClassificationModels and
        /// view_Store_Product_Classification ordered by SortCode.
        /// </summary>
        public HashSet<ClassificationModel> GetClassificationModels()
        {

            try
            {
                string redisKey = "ToolWcfService_ZJDataInfo_SearchBaseClassification";
                HashSet<ClassificationModel> resultValue = redisCache.GetCache<HashSet<ClassificationModel>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock(lockGetClassificationModels)
                {
                    string lockKey = redisKey + "_lockKey";
                    if (redisCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        Thread.Sleep(100);
                        resultValue = redisCache.GetCache<HashSet<ClassificationModel>>(redisKey);
                        if (resultValue != null)
                        {
                            return resultValue;
                        }
                    }
                    else
                    {
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var strSql = new StringBuilder();
                    strSql.Append(" select * from [dbo].view_Store_Product_Classification a where 1=1 " +
                                  " Order by a.SortCode  ");
                    HashSet<ClassificationModel> datas = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ClassificationModel>(strSql.ToString()).ToHashSet();
                    redisCache.WriteCache(datas, redisKey, DateTime.Now.AddMinutes(120));
                    return datas;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion



        #region 商品图册
        /// <summary>
        /// 获取商品图册
        /// </summary>
        public HashSet<ResProductAlbums> GetSearchProductAlbums()
        {
            // Uses webCache instead of redisCache for both the data and the marker, and keeps
            // albums for 30 minutes instead of 120. Otherwise the steps match GetCategoryModels.
            try
            {
                //缓存操作
                string redisKey = "ToolWcfService_ZJDataInfo_SearchProductAlbums";
                HashSet<ResProductAlbums> resultValue = webCache.GetCache<HashSet<ResProductAlbums>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock(lockGetSearchProductAlbums)
                {
                    //是否正在有其他线程进行第一次缓存加载
                    string lockKey = redisKey + "_lockKey";
                    if (webCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        //多线程自动休眠0.1秒（等待第一次加载并设置返回值） 
                        Thread.Sleep(100);
                        resultValue = webCache.GetCache<HashSet<ResProductAlbums>>(redisKey);
                        if (resultValue != null)
                        {
                            return resultValue;
                        }
                    }
                    else
                    {
                        webCache.WriteCache(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var strSql = new StringBuilder();
                    strSql.Append(" select * from [dbo].view_Search_ProductAlbums a where 1=1 ");
                    HashSet<ResProductAlbums> datas = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductAlbums>(strSql.ToString()).ToHashSet();
                    webCache.WriteCache(datas, redisKey, DateTime.Now.AddMinutes(30));
                    return datas;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 获取可前台显示的商品-供搜索式查询使用

        public HashSet<SearchProductMainModel> GetSearchProductMain()
        {
            // Two caches are involved here. webCache is read first; on a miss, redisCache holds
            // the marker and may also hold a copy of the product list.
            try
            {
                string redisKey = "ToolWcfService_ZJDataInfo_GetSearchProductMain";
                HashSet<SearchProductMainModel> resultValue = webCache.GetCache<HashSet<SearchProductMainModel>>(redisKey);
                if (resultValue != null)  
                {

                    return resultValue;
                }
                lock (lockGetSearchProductMain)
                {

                    string lockKey = redisKey + "_lockKey";
                    // With no marker, this thread first tries the copy in redisCache. If that copy
                    // exists, it is returned and also copied into webCache. If not, this thread
                    // claims the marker in redisCache and loads from the database.
                    if (redisCache.GetCache<string>(lockKey).IsEmpty())
                    {
                        resultValue = redisCache.GetCache<HashSet<SearchProductMainModel>>(redisKey);
                        if (resultValue != null)
                        {
                            // The copy runs on a started Task that is not awaited, so a call
                            // arriving right after may still miss webCache until the copy
                            // finishes.
                            new System.Threading.Tasks.Task(() =>
                            {
                                webCache.WriteCache(resultValue, redisKey, DateTime.Now.AddMinutes(30));
                            }).Start();
                            return resultValue;
                        }
                        redisCache.WriteCache(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    else
                    {
                        // When the marker is set, only webCache is re-read after 100 ms, because
                        // that is where the load below stores its result.
                        Thread.Sleep(100);
                        resultValue = webCache.GetCache<HashSet<SearchProductMainModel>>(redisKey);
                        if (resultValue != null)
                        {
                            return resultValue;
                        }
                    }
                    var strSql = new StringBuilder();
                    // TagsStr is one comma-joined label string per row. It has three parts: the
                    // buy category name from Product_BuyCategorys (one fixed BuyCategoryId gets a
                    // fixed label, and no match gives ''); a label chosen by PriceMechanismId for
                    // one CategoryItemId; and a label from ScmEnCode. If SelfScmCodes has entries,
                    // ScmEnCode is tested with IN against their TagId values joined by
                    // Str.GetWhereIds. If the list is empty, the test becomes ScmEnCode ='ZYC'.
                    // StrHelper.ToWhenSql(OwnScmCodes) supplies further WHEN branches before ELSE.
                    strSql.Append($@" select *,a.* ,(ISNULL(IIF(b.BuyCategoryId='6ee8d471-0f21-4f6d-b040-4a16bfca85bf','爆款',b.BuyCategoryName), '')+','+( CASE WHEN PriceMechanismId='F7CAD3EB-5ED5-4EF9-8EE0-E35C0252B48C' AND A.CategoryItemId='4BE3ACA4-2895-459F-9362-3B3F3508174A' THEN '镯扣含金量999,'
						         WHEN PriceMechanismId!='F7CAD3EB-5ED5-4EF9-8EE0-E35C0252B48C' AND A.CategoryItemId='4BE3ACA4-2895-459F-9362-3B3F3508174A' THEN '镯扣含金量900,'
						        ELSE '' END) 
	                    + (  CASE WHEN A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? $" in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "='ZYC'")} THEN '自有云仓' 
                                {StrHelper.ToWhenSql(OwnScmCodes)}
                                ELSE  '' END)) AS TagsStr 
                        from [dbo].view_Store_Search_ProductMain a
                        left join 	Product_BuyCategorys b (nolock) on a.PriceAddId = b.BuyCategoryId
                        where 1=1 ");

                    HashSet<SearchProductMainModel> datas = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<SearchProductMainModel>(strSql.ToString()).ToHashSet();
                    // The result goes only to webCache, for 30 minutes; this method never writes
                    // the product list to redisCache.
                    webCache.WriteCache(datas, redisKey, DateTime.Now.AddMinutes(30));
                    return datas;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region 获取商品
        /// <summary>
        /// 获取可售库存列表  数据来源：view_Store_Product_Stock    
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<StockEntity> GetProductStockList(ReqProductStockList data)
        {
            // Only rows with StatusMark=1 are returned, whatever filters are set. With every
            // filter empty, it returns all such unreserved rows, ordered by gold weight and then
            // barcode.
            var strSql = new StringBuilder();
            var dyParams = new DynamicParameters();
            strSql.Append(@" SELECT  [StockId] ,[RKReceiptId],[ProductId] ,[GoodsNo],[StatusMark], [GoldTypeId],SpecialPrice,SaleFeeType,SaleOtherFeeType,
                            ScmId,[Barcode],[InnerNumber] ,[SubtotalsA]  ,[SubtotalsB],[SizeStr] ,[MainStoneName], ExpansionMark,
                            [GoldTypeName] ,[CategoryName] ,[GoldLoss],[GoldWeight],[TotalGoldWeight],AccessoriesPrice,OtherPrice, 
                            [SaleFeePrice] ,[SaleOtherFeePrice],[Price],[SortCode],[CreateDate],[ModifyDate] FROM dbo.view_Store_Product_Stock t with(nolock)  where StatusMark=1 ");

            if (data.GoodsNo.IsNotEmpty())
            {
                strSql.Append(" AND GoodsNo=@GoodsNo ");
                dyParams.Add("@GoodsNo", data.GoodsNo);
            }

            if (data.GoldWeightStr.IsNotEmpty())
            {
                // GoldWeightStr is matched exactly against SubtotalsA, the same column listed by
                // PlusProductStockGoldWeightStrs, so a value taken from that list finds its rows
                // here.
                strSql.Append(" AND SubtotalsA=@GoldWeightStr ");
                dyParams.Add("@GoldWeightStr", data.GoldWeightStr);
            }

            if (data.SizeStr.IsNotEmpty())
            {
                // Unit markers are stripped before the LIKE. For example, "16#" becomes "%16%" and
                // "17cm" becomes "%17%". Because this is a contains match, "16" also matches
                // stored sizes such as "16.5".
                string sizeStr = data.SizeStr.Replace("#", "").Replace("cm", "").Replace("寸", "");
                strSql.Append(" AND SizeStr like @SizeStr ");
                dyParams.Add("@SizeStr", "%" + sizeStr + "%");
            }

            if (data.Barcodes.IsNotEmptyList())
            {
                // Dapper expands a list parameter after IN into one parameter per element; three
                // barcodes become (@Barcodes1,@Barcodes2,@Barcodes3).
                strSql.Append(" AND Barcode in @Barcodes ");
                dyParams.Add("@Barcodes", data.Barcodes);
            }
            // ISNULL treats a missing ReserveMark as 0, so rows with no mark are kept.
            strSql.Append($"  and  (  ISNULL(ReserveMark,0)=0  ) "); //要排除已经配货即系统预留的商品，否则掌柜端会显示已经配货出去的商品

            strSql.Append($" order by  GoldWeight asc,Barcode asc ");

            // Each dyParams.Add above pairs with the clause appended just before it, so parameter
            // names and clauses must stay in step.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<StockEntity>(strSql.ToString(), dyParams);
        }

        public IEnumerable<StockEntity> SearchProductStockList(ReqProductStockList data)
        {
            // Unlike GetProductStockList, this has no StatusMark, ReserveMark or ORDER BY clause
            // and selects only five columns. It finds stock rows in any state, and with no GoodsNo
            // and no barcodes it returns the whole view.
            var strSql = new StringBuilder();
            var dyParams = new DynamicParameters();

            strSql.Append(@" SELECT  [StockId] ,[RKReceiptId],[ProductId] ,[GoodsNo],[Barcode] FROM dbo.view_Store_Product_Stock t with(nolock)  where 1=1 ");

            if (data.GoodsNo.IsNotEmpty())
            {
                strSql.Append(" AND GoodsNo=@GoodsNo ");
                dyParams.Add("@GoodsNo", data.GoodsNo);
            }

            if (data.Barcodes.IsNotEmptyList())
            {
                // A single barcode uses plain equality, and a null element is sent as ''. Two or
                // more barcodes use Dapper's IN list expansion.
                if (data.Barcodes.Count == 1)
                {
                    strSql.Append(" AND Barcode =@Barcode ");
                    dyParams.Add("@Barcode", data.Barcodes[0] ?? "");
                }
                else
                {
                    strSql.Append(" AND Barcode in @Barcodes ");
                    dyParams.Add("@Barcodes", data.Barcodes);
                }
            }

            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<StockEntity>(strSql.ToString(), dyParams);
        }
        #endregion


        #region 获取商品可售的重量规格

        /// <summary>
        /// 获取指定商品的重量规格列表 
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<string> PlusProductStockGoldWeightStrs(ReqProductStockCondition data)
        {
            // Lists the distinct non-blank SubtotalsA values of sellable stock for one GoodsNo. A
            // null GoodsNo is sent as '', so it matches only rows whose GoodsNo equals ''.
            var strSql = new StringBuilder();
            var dyParams = new DynamicParameters();
            strSql.Append($@"  select distinct [SubtotalsA] from dbo.view_Store_Product_Stock with(nolock)  WHERE StatusMark=1 AND isnull(SubtotalsA,'')!='' ");
            strSql.Append(" AND GoodsNo=@GoodsNo ");
            dyParams.Add("@GoodsNo", data.GoodsNo ?? "");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<string>(strSql.ToString(), dyParams).Distinct();
        }


        /// <summary>
        /// 获取指定商品重量带数量明细
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ResStockGoldWeightModel> GetProductStockGoldWeights(ReqProductStockCondition data)
        {
            var strSql = new StringBuilder();
            var dyParams = new DynamicParameters();
            // Groups one GoodsNo's sellable stock by weight rounded up to a whole unit and by
            // SizeStr. Example: weights 3.2, 3.5 and 3.5 with the same size give CeilingWeight 4
            // and WeightQty 2, because COUNT(DISTINCT) counts distinct weights, not pieces. Rows
            // with zero or negative weight are skipped.
            strSql.Append($@" SELECT DISTINCT CEILING (GoldWeight) CeilingWeight,COUNT(DISTINCT GoldWeight) WeightQty,SizeStr FROM dbo.view_Store_Product_Stock with(nolock)  WHERE StatusMark=1  AND GoldWeight>0 AND GoodsNo=@GoodsNo
            GROUP BY CEILING(GoldWeight),SizeStr  ");
            dyParams.Add("@GoodsNo", data.GoodsNo ?? "");
            // The grouped SQL already yields one row per CeilingWeight and SizeStr pair. The
            // trailing Distinct relies on ResStockGoldWeightModel's equality.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResStockGoldWeightModel>(strSql.ToString(), dyParams).Distinct();
        }

        /// <summary>
        /// 获取商品的重量规格范围  缓存30分钟
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ResStockGoldWeightModel> GetProductStockGoldWeightList(ReqProductStockCondition data)
        {
            // Caches the ceiling-weight summary for every GoodsNo together under one fixed key.
            // The data lives in webCache for 30 minutes, while the marker lives in redisCache.
            try
            {
                string redisKey = "ToolWcfService_ZJDataInfo_ProductStockGoldWeight";
                List<ResStockGoldWeightModel> resultValue = webCache.GetCache<List<ResStockGoldWeightModel>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock(lockGetProductStockGoldWeight)
                {
                    string lockKey = redisKey + "_lockKey";
                    if (redisCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        Thread.Sleep(100);
                        resultValue = webCache.GetCache<List<ResStockGoldWeightModel>>(redisKey);
                        if (resultValue != null)
                        {

                            return resultValue;
                        }
                    }
                    else
                    {
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var strSql = new StringBuilder();
                    // Same grouping as GetProductStockGoldWeights, but keyed by GoodsNo instead of
                    // SizeStr. For example, goods with weights 2.1 and 2.8 yield one row with
                    // CeilingWeight 3 and WeightQty 2.
                    strSql.Append($@" SELECT DISTINCT GoodsNo,CEILING(GoldWeight) CeilingWeight,COUNT(DISTINCT GoldWeight) WeightQty FROM dbo.view_Store_Product_Stock with(nolock)  WHERE StatusMark=1  AND GoldWeight>0
                         GROUP BY GoodsNo,CEILING(GoldWeight)  
                         ORDER BY GoodsNo ");
                    HashSet<ResStockGoldWeightModel> datas = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResStockGoldWeightModel>(strSql.ToString()).ToHashSet();
                    webCache.WriteCache(datas, redisKey, DateTime.Now.AddMinutes(30));
                    return datas;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 获取可售商品的规格范围
        public IEnumerable<string> PlusProductStockSizeStrs(ReqProductStockCondition data)
        {
            var strSql = new StringBuilder();
            var dyParams = new DynamicParameters();
            // Only sizes of sellable stock that are not null, not '' and not '0' are listed, each
            // once.
            strSql.Append(@" select distinct [SizeStr] from dbo.view_Store_Product_Stock(nolock)  WHERE StatusMark=1  AND SizeStr is not null  AND SizeStr!=''  AND SizeStr!='0'  ");

            strSql.Append($" AND GoodsNo=@GoodsNo ");
            dyParams.Add("@GoodsNo", data.GoodsNo);

            // Rows are read as StockEntity and reduced to SizeStr, so the selected column name
            // must match that property.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<StockEntity>(strSql.ToString(), dyParams).Select(x => x.SizeStr);
        }
        #endregion

        #region 获取库存商品的铂金显示信息

        /// <summary>
        /// 获取可上架的商品库存铂金显示信息
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public IEnumerable<StockExpansionEntity> GetStockExpansionList(List<string> list)
        {
            // Returns the expansion rows for the given StockId values, highest SalePrice first.
            var strSql = new StringBuilder();
            var dyParams = new DynamicParameters();
            strSql.Append(@" select * from dbo.view_store_Product_StockExpansion with(nolock)  WHERE 1=1  ");
            // If IsNotEmpty is false for the list, the method returns null rather than an empty
            // sequence, so callers must handle null.
            if (list.IsNotEmpty())
            {
                strSql.Append(" AND StockId in @StockIds ");
                dyParams.Add("@StockIds", list);
                // Sorting happens in memory before Distinct, and Distinct's duplicate test is
                // StockExpansionEntity's equality.
                return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<StockExpansionEntity>(strSql.ToString(), dyParams).OrderByDescending(y => y.SalePrice).Distinct();
            }

            return null;
        }

        #endregion

        #region 门店商品收藏

        public List<CustomerCollectionEntity> GetCustomerCollections(string userId)
        {

            // Reads from the WSDataLink connection rather than ZJBaseDbRead. A null userId is sent
            // as '', so it matches only rows whose UserId equals ''.
            try
            {
                StringBuilder stb = new StringBuilder();
                var dyParams = new DynamicParameters();
                stb.Append(" SELECT  t.CustomerCollectionId, t.UserId, t.ProductId FROM Store_CustomerCollection t with (nolock) where 1=1 and UserId=@UserId ");
                dyParams.Add("@UserId", userId ?? "");
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<CustomerCollectionEntity>(stb.ToString(), dyParams).ToList();
            }
            catch (Exception)
            {

                // Any failure, including a connection error, yields an empty list. Callers then
                // see the same result as for a user with no collections.
                return new List<CustomerCollectionEntity>();
            }
        }
        #endregion

    }
}
