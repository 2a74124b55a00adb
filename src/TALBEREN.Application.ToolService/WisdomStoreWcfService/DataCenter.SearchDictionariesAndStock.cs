/*
 * Reads product reference lists, album and main-product rows, stock rows and a user's collection
 * rows from SQL views through Dapper-backed repositories, and caches most of the reference lists.
 * Each cached getter first reads its cache key without locking. On a miss it enters a per-method
 * lock and checks a companion "_lockKey" marker. If the marker is set, it waits 100 ms for another
 * caller's result; if not, it sets the marker and queries the database itself. Category, tag,
 * gold-type and classification lists go to redisCache for 120 minutes; albums, main products and
 * all-goods stock weights go to webCache for 30 minutes. The stock queries build their SQL and
 * DynamicParameters on every call and are not cached.
 */
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using System.Text;
using Newtonsoft.Json;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    /// <summary>
    /// 提供数据访问公共类
    /// </summary>
    public partial class DataCenter
    {
        #region 基础资料
        /// <summary>
        /// 获取产品分类
        /// </summary>
        /// <returns></returns>
        public HashSet<CategoryModel> GetCategoryModels()
        {
            // A cache hit returns at once without locking; only a miss enters the locked section
            // that either waits for a running load or starts one.
            try
            {
                var redisKey = "ToolWcfService_ZJDataInfo_GetCategoryModelList";
                var resultValue = redisCache.GetCache<HashSet<CategoryModel>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                // The lock statement only serializes threads that share lockGetCategoryModels. The
                // "_lockKey" marker in redisCache is what tells other callers reading the same
                // cache that a load is already in progress.
                lock (lockGetCategoryModels)
                {
                    var lockKey = redisKey + "_lockKey";
                    // When the marker exists, this caller sleeps 100 ms and rereads once. If the
                    // data is still missing, it falls through and runs the query as well, so a
                    // slow load can be executed by more than one caller.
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
                        //写入锁
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    // The marker is not removed once the load finishes; it only lapses after its
                    // one-minute expiry. Until then, later misses take the sleep-and-reread path
                    // first.
                    var sb = new StringBuilder();
                    sb.Append(" select * from [dbo].view_Store_Product_Category a where 1=1 Order by SortCode  ");
                    var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
                    // ToHashSet drops rows that are equal under CategoryModel's equality. HashSet
                    // enumeration order is not guaranteed, so the SortCode ordering of the query
                    // may not survive in the returned set.
                    var result = repD.FindList<CategoryModel>(sb.ToString()).ToHashSet();
                    redisCache.WriteCache(result, redisKey, DateTime.Now.AddMinutes(120));//120
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the rows of view_Search_BaseTags, cached in redisCache for 120 minutes with the
        /// same marker-and-lock scheme as GetCategoryModels, using its own lock object and key. The
        /// query has no ORDER BY.
        /// </summary>
        public HashSet<PlusTagItems> GetSearchBaseTags()
        {
            try
            {
                var redisKey = "ToolWcfService_ZJDataInfo_SearchBaseTags";
                var resultValue = redisCache.GetCache<HashSet<PlusTagItems>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock (lockGetSearchBaseTags)
                {
                    var lockKey = redisKey + "_lockKey";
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
                        //写入锁
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var sb = new StringBuilder();
                    sb.Append(" select * from [dbo].view_Search_BaseTags a where 1=1 ");
                    var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
                    var result = repD.FindList<PlusTagItems>(sb.ToString()).ToHashSet();
                    redisCache.WriteCache(result, redisKey, DateTime.Now.AddMinutes(120));//120
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns gold types from view_Store_Product_GoldType, queried in SortCode order and
        /// cached in redisCache for 120 minutes under the shared marker-and-lock scheme.
        /// </summary>
        public HashSet<GoldTypeEntity> GetGoldTypes()
        {
            try
            {
                var redisKey = "ToolWcfService_ZJDataInfo_SearchBaseGoldType";
                var resultValue = redisCache.GetCache<HashSet<GoldTypeEntity>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock (lockGetGoldTypes)
                {
                    var lockKey = redisKey + "_lockKey";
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
                        //写入锁
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var sb = new StringBuilder();
                    sb.Append(" select * from [dbo].view_Store_Product_GoldType a where 1=1   Order by a.SortCode  ");
                    var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
                    var result = repD.FindList<GoldTypeEntity>(sb.ToString()).ToHashSet();
                    redisCache.WriteCache(result, redisKey, DateTime.Now.AddMinutes(120));//120
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns classifications from view_Store_Product_Classification, queried in SortCode
        /// order and cached in redisCache for 120 minutes with the same scheme, using
        /// lockGetClassificationModels and its own key.
        /// </summary>
        public HashSet<ClassificationModel> GetClassificationModels()
        {
            try
            {
                var redisKey = "ToolWcfService_ZJDataInfo_SearchBaseClassification";
                var resultValue = redisCache.GetCache<HashSet<ClassificationModel>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock (lockGetClassificationModels)
                {
                    var lockKey = redisKey + "_lockKey";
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
                        //写入锁
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var sb = new StringBuilder();
                    sb.Append(" select * from [dbo].view_Store_Product_Classification a where 1=1  Order by a.SortCode  ");
                    var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
                    var result = repD.FindList<ClassificationModel>(sb.ToString()).ToHashSet();
                    redisCache.WriteCache(result, redisKey, DateTime.Now.AddMinutes(120));//120
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 相册
        /// <summary>
        /// Unlike the basic lookups, albums keep both the data and the "_lockKey" marker in
        /// webCache, and expire after 30 minutes instead of 120.
        /// </summary>
        public HashSet<ResProductAlbums> GetSearchProductAlbums()
        {
            try
            {
                var redisKey = "ToolWcfService_ZJDataInfo_SearchProductAlbums";
                var resultValue = webCache.GetCache<HashSet<ResProductAlbums>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock (lockGetSearchProductAlbums)
                {
                    var lockKey = redisKey + "_lockKey";
                    if (webCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        Thread.Sleep(100);
                        resultValue = webCache.GetCache<HashSet<ResProductAlbums>>(redisKey);
                        if (resultValue != null)
                        {
                            return resultValue;
                        }
                    }
                    else
                    {
                        //写入锁
                        webCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var sb = new StringBuilder();
                    sb.Append(" select * from [dbo].view_Search_ProductAlbums a where 1=1 ");
                    var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
                    var result = repD.FindList<ResProductAlbums>(sb.ToString()).ToHashSet();
                    webCache.WriteCache(result, redisKey, DateTime.Now.AddMinutes(30));
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 成品主表
        /// <summary>
        /// 成品主表
        /// </summary>
        /// <returns></returns>
        public HashSet<SearchProductMainModel> GetSearchProductMain()
        {
            // This getter combines the two caches. webCache is checked first; inside the lock,
            // redisCache is consulted both for the marker and for a prepared copy of the data
            // stored under the same key.
            try
            {
                var redisKey = "ToolWcfService_ZJDataInfo_GetSearchProductMain";
                var resultValue = webCache.GetCache<HashSet<SearchProductMainModel>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock (lockGetSearchProductMain)
                {
                    var lockKey = redisKey + "_lockKey";
                    // With no marker set, a prepared redisCache copy is returned at once and
                    // copied into webCache for 30 minutes, so later calls hit the fast path. The
                    // marker is only written when no prepared copy exists and a database load
                    // follows.
                    if (redisCache.GetCache<string>(lockKey).IsEmpty())
                    {
                        //预备缓存
                        resultValue = redisCache.GetCache<HashSet<SearchProductMainModel>>(redisKey);
                        if (resultValue != null)
                        {
                            // The task captures resultValue and is not awaited. The caller
                            // therefore returns before webCache is filled, and an exception inside
                            // the task does not reach this method's catch block.
                            new Task(() => {
                                webCache.WriteCache(resultValue, redisKey, DateTime.Now.AddMinutes(30));
                            }).Start();
                            return resultValue;
                        }
                        //写入锁
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    else
                    {
                        // With the marker set, another caller is loading and will store its result
                        // in webCache, so this caller waits 100 ms and rereads there. If the data
                        // is still absent, it queries too.
                        Thread.Sleep(100);
                        resultValue = webCache.GetCache<HashSet<SearchProductMainModel>>(redisKey);
                        if (resultValue != null)
                        {
                            return resultValue;
                        }
                    }
                    // The final CASE is assembled in C#. When SelfScmCodes is non-empty, ScmEnCode
                    // is tested against its TagId values joined by GetWhereIds; otherwise it is
                    // compared to 'ZYC'. The text from OwnScmCodes.ToWhenSql() sits between that
                    // first WHEN branch and ELSE, so it must be further WHEN ... THEN clauses or
                    // empty for the SQL to parse.
                    var sb = new StringBuilder();
                    // TagsStr is one string per row, built by adding several CASE expressions.
                    // Each yields a comma-terminated label or an empty string, so the labels
                    // simply accumulate. Example: a row that hits the '18K,' branch and whose
                    // ScmEnCode is a self code gets '18K,自有云仓'. The last CASE adds no trailing
                    // comma.
                    sb.Append(@" select *, ( 
                        ( CASE PriceMechanismId WHEN 'EE989A11-ECEF-4876-A0C9-313E1832278C' THEN '5G,'  
                            WHEN 'CE59E4CF-11C6-4D26-92D6-26011D216480' THEN '3D,'
                            WHEN 'F7CAD3EB-5ED5-4EF9-8EE0-E35C0252B48C' THEN '5D,'
                            WHEN '1530CF85-E418-446A-B09F-353936CB6ECA' THEN '18K,'
                            WHEN '18B484A2-C8EE-4626-9154-116D462EEE09' THEN '铂金,'
                            WHEN '77CA26DE-FE1B-4A1C-BD0D-2EEBD097FAF2' THEN '足铂999,'
                            WHEN 'A73521E7-3150-4AD2-AE38-D6B247EE909A' THEN '古法,'
                            WHEN 'DB5BF82E-4FDC-4138-B7E0-F56615E2C5D4' THEN '金镶玉,'
                            WHEN '26F78CCB-E75E-4197-944B-10F12CD886E8' THEN '螺钿,'
                            WHEN '63A884F0-4B89-41B4-BD1F-340421189241' THEN '成品配饰,'
                            WHEN '8BE597CB-27BF-40CF-A124-732611E13CD5' THEN '钻石镶嵌,'
                            WHEN '7EAAE0CE-D9E4-46CD-9892-4259538BF252' THEN '特价大钻,'
                            WHEN '476FF4C6-0648-4B90-8AA7-908467E52DE7' THEN '黄金镶嵌,'
                            WHEN 'B9DF5060-D03E-41CF-B67E-78073F104FB9' THEN '铂金镶嵌,'
                            WHEN '17750178-FDE5-4330-B322-C39A2CC05550' THEN 'IP,'
                            WHEN 'AB597757-F45D-40BA-8F96-B89EA1283CB2' THEN '爆,' ELSE '' END)
                        + ( CASE WHEN PriceMechanismId='3DB23018-1FC3-4D43-AF94-5B8B6068B0E6' AND GoldTypeId='757a4843-cb4e-4790-ad3e-df9bc762fce9' THEN '999,' ELSE '' END)
                        + ( CASE WHEN PriceMechanismId='3DB23018-1FC3-4D43-AF94-5B8B6068B0E6' AND GoldTypeId='93ba8aac-5f13-4d3c-8e41-448189de4f12' THEN '999.9,' ELSE '' END)
                        + ( CASE WHEN PriceMechanismId='3DB23018-1FC3-4D43-AF94-5B8B6068B0E6' AND GoldTypeId='60e752f4-5180-432a-a1a7-44f2d1971fcc' THEN '999.99,' ELSE '' END)
                        + ( CASE WHEN PriceMechanismId='ECA2076F-C2EE-4BC5-8BA9-5CEC3D8817C7' AND CategoryItemId='bcd9178e-bebe-44f4-97fa-7c453d820297' THEN '投资金条,'
                                 WHEN PriceMechanismId='ECA2076F-C2EE-4BC5-8BA9-5CEC3D8817C7' AND CategoryItemId!='bcd9178e-bebe-44f4-97fa-7c453d820297' THEN '工艺金条,' 
                                ELSE '' END)
				        + ( CASE WHEN PriceMechanismId='F7CAD3EB-5ED5-4EF9-8EE0-E35C0252B48C' AND A.CategoryItemId='4BE3ACA4-2895-459F-9362-3B3F3508174A' THEN '镯扣含金量999,'
						         WHEN PriceMechanismId!='F7CAD3EB-5ED5-4EF9-8EE0-E35C0252B48C' AND A.CategoryItemId='4BE3ACA4-2895-459F-9362-3B3F3508174A' THEN '镯扣含金量900,'
						        ELSE '' END)
	                    + (  CASE WHEN A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? " in (" + SelfScmCodes.Select(t => t.TagId).GetWhereIds() + " ) " : "='ZYC'") + @" THEN '自有云仓' 
                                " + OwnScmCodes.ToWhenSql() + @"
                                ELSE  '' END)) AS TagsStr 
                        from [dbo].view_Store_Search_ProductMain a where 1=1 ");
                    // The loaded result is written only to webCache for 30 minutes; the redisCache
                    // copy read in the locked section is never written by this method.
                    var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
                    var result = repD.FindList<SearchProductMainModel>(sb.ToString()).ToHashSet();
                    webCache.WriteCache(result, redisKey, DateTime.Now.AddMinutes(30));
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 成品库存--获取库存数据
        /// <summary>
        /// 成品库存--获取库存数据
        /// </summary>
        /// <returns></returns>
        public IEnumerable<StockEntity> GetProductStockList(ReqProductStockList data)
        {
            // Builds a query over rows with StatusMark=1 that are not reserved. Each filter is
            // added only when its request field is non-empty, so an empty request returns every
            // such row, ordered by GoldWeight and then Barcode.
            var dp = new DynamicParameters();
            var sb = new StringBuilder();
            sb.Append(@" SELECT  [StockId] ,[RKReceiptId],[ProductId] ,[GoodsNo],[StatusMark], [GoldTypeId],SpecialPrice,SaleFeeType,SaleOtherFeeType,
                            ScmId,[Barcode],[InnerNumber] ,[SubtotalsA]  ,[SubtotalsB],[SizeStr] ,[MainStoneName], ExpansionMark,
                            [GoldTypeName] ,[CategoryName] ,[GoldLoss],[GoldWeight],[TotalGoldWeight],AccessoriesPrice,OtherPrice, 
                            [SaleFeePrice] ,[SaleOtherFeePrice],[Price],[SortCode],[CreateDate],[ModifyDate] FROM dbo.view_Store_Product_Stock t with(nolock)  where StatusMark=1 ");
            if (data.GoodsNo.IsNotEmpty())
            {
                sb.Append(" AND GoodsNo=@GoodsNo ");
                dp.Add("@GoodsNo", data.GoodsNo);
            }
            if (data.GoldWeightStr.IsNotEmpty())
            {
                // GoldWeightStr is matched exactly against SubtotalsA, the column
                // PlusProductStockGoldWeightStrs lists, so a value taken from that method can be
                // passed back here.
                sb.Append(" AND SubtotalsA=@GoldWeightStr ");
                dp.Add("@GoldWeightStr", data.GoldWeightStr);
            }
            if (data.SizeStr.IsNotEmpty())
            {
                // Size units are stripped before a contains match. "17#" becomes "17" and the
                // pattern "%17%", which also matches stored sizes such as "17.5" or "117".
                var strValues = data.SizeStr.Replace("#", "").Replace("cm", "").Replace("寸", "");
                sb.Append(" AND SizeStr like @SizeStr ");
                dp.Add("@SizeStr", "%" + strValues + "%");
            }
            if (data.Barcodes.IsNotEmptyList())
            {
                // Dapper expands the list parameter into a parenthesised list of numbered
                // parameters, which is why the SQL writes no parentheses around @Barcodes.
                sb.Append(" AND Barcode in @Barcodes ");
                dp.Add("@Barcodes", data.Barcodes);
            }
            // ISNULL treats a NULL ReserveMark as 0, so rows with no reservation value are kept
            // alongside rows explicitly set to 0.
            sb.Append("  and  (  ISNULL(ReserveMark,0)=0  ) ");
            sb.Append(" order by  GoldWeight asc,Barcode asc ");
            var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            return repD.FindList<StockEntity>(sb.ToString(), dp);
        }

        /// <summary>
        /// 用于检测库存中存在不存在
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<StockEntity> SearchProductStockList(ReqProductStockList data)
        {
            // Existence check. Unlike GetProductStockList, this query does not filter on
            // StatusMark or ReserveMark, so rows in any status are found. With neither GoodsNo nor
            // Barcodes set, every row of the view is returned.
            var dp = new DynamicParameters();
            var sb = new StringBuilder();
            sb.Append(@" SELECT  [StockId] ,[RKReceiptId],[ProductId] ,[GoodsNo],[Barcode] FROM dbo.view_Store_Product_Stock t with(nolock)  where 1=1 ");
            if (data.GoodsNo.IsNotEmpty())
            {
                sb.Append(" AND GoodsNo=@GoodsNo ");
                dp.Add("@GoodsNo", data.GoodsNo);
            }
            if (data.Barcodes.IsNotEmptyList() )
            {
                // A single barcode is bound as a scalar equality; two or more barcodes go through
                // Dapper's list expansion.
                if (data.Barcodes.Count==1)
                {
                    sb.Append(" AND Barcode =@Barcode ");
                    dp.Add("@Barcode", data.Barcodes[0]);
                }
                else
                {
                    sb.Append(" AND Barcode in @Barcodes ");
                    dp.Add("@Barcodes", data.Barcodes);
                }
            }
            var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            return repD.FindList<StockEntity>(sb.ToString(), dp);
        }

        /// <summary>
        /// Lists the distinct non-empty SubtotalsA values of rows with StatusMark=1 for one
        /// GoodsNo. A null GoodsNo is bound as "" and so only matches rows whose GoodsNo is empty.
        /// </summary>
        public IEnumerable<string> PlusProductStockGoldWeightStrs(ReqProductStockCondition data)
        {
            var dp = new DynamicParameters();
            var sb = new StringBuilder();
            sb.Append("  select distinct [SubtotalsA] from dbo.view_Store_Product_Stock with(nolock)  WHERE StatusMark=1 AND isnull(SubtotalsA,'')!='' ");
            sb.Append(" AND GoodsNo=@GoodsNo ");
            dp.Add("@GoodsNo", data.GoodsNo ?? "");
            var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            return repD.FindList<string>(sb.ToString(), dp).Distinct();
        }
        #endregion

        #region 成品库存--获取库存重量列表
        /// <summary>
        /// 成品库存--获取库存重量列表--指定GoodsNo
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ResStockGoldWeightModel> GetProductStockGoldWeights(ReqProductStockCondition data)
        {
            // Groups the StatusMark=1 rows of one GoodsNo by weight rounded up and by size;
            // WeightQty counts the distinct weights in each bucket. Example: weights 3.2, 3.5 and
            // 3.5 of one size give CeilingWeight 4 and WeightQty 2.
            var dp = new DynamicParameters();
            var sb = new StringBuilder();
            sb.Append(@" SELECT DISTINCT CEILING (GoldWeight) CeilingWeight,COUNT(DISTINCT GoldWeight) WeightQty,SizeStr FROM dbo.view_Store_Product_Stock with(nolock)  WHERE StatusMark=1 AND GoodsNo=@GoodsNo
            GROUP BY CEILING(GoldWeight),SizeStr  ");
            dp.Add("@GoodsNo", data.GoodsNo ?? "");
            var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            return repD.FindList<ResStockGoldWeightModel>(sb.ToString(), dp).Distinct();
        }

        /// <summary>
        /// 成品库存--获取库存重量列表--所有
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ResStockGoldWeightModel> GetProductStockGoldWeightList(ReqProductStockCondition data)
        {
            // Applies the same rounding across all goods numbers, without size, and only for
            // GoldWeight > 0. The cache key contains no request values, so one webCache entry
            // serves every caller for 30 minutes.
            try
            {
                var redisKey = "ToolWcfService_ZJDataInfo_ProductStockGoldWeight";
                var resultValue = webCache.GetCache<List<ResStockGoldWeightModel>>(redisKey);
                if (resultValue != null)
                {
                    return resultValue;
                }
                lock (lockGetProductStockGoldWeight)
                {
                    var lockKey = redisKey + "_lockKey";
                    // Here the data lives in webCache but the marker lives in redisCache, as on
                    // the loading path of GetSearchProductMain.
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
                        //写入锁
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    var sb = new StringBuilder();
                    sb.Append(@" SELECT DISTINCT GoodsNo,CEILING(GoldWeight) CeilingWeight,COUNT(DISTINCT GoldWeight) WeightQty FROM dbo.view_Store_Product_Stock with(nolock)  WHERE StatusMark=1  AND GoldWeight>0
                         GROUP BY GoodsNo,CEILING(GoldWeight)  
                         ORDER BY GoodsNo ");
                    var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
                    var result = repD.FindList<ResStockGoldWeightModel>(sb.ToString()).ToHashSet();
                    webCache.WriteCache(result, redisKey, DateTime.Now.AddMinutes(30));
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the distinct sizes of rows with StatusMark=1 for one GoodsNo, excluding NULL, ''
        /// and '0'. Rows are mapped into StockEntity only so SizeStr can be picked out. Unlike the
        /// weight methods, GoodsNo is bound as given, with no "" substitute for null.
        /// </summary>
        public IEnumerable<string> PlusProductStockSizeStrs(ReqProductStockCondition data)
        {
            var dp = new DynamicParameters();
            var sb = new StringBuilder();
            sb.Append(@" select distinct [SizeStr] from dbo.view_Store_Product_Stock(nolock)  WHERE StatusMark=1  AND SizeStr is not null  AND SizeStr!=''  AND SizeStr!='0'  ");
            sb.Append(" AND GoodsNo=@GoodsNo ");
            dp.Add("@GoodsNo", data.GoodsNo);
            var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            return repD.FindList<StockEntity>(sb.ToString(), dp).Select(x => { return x.SizeStr; });
        }
        #endregion

        #region 库存--库存表镶嵌数据

        /// <summary>
        /// Returns inlay rows for the given StockIds, ordered by SalePrice descending. The ids are
        /// inlined into the IN list by GetWhereIds rather than bound through dp, which stays empty.
        /// When list.IsNotEmpty() is false the method returns null rather than an empty sequence,
        /// so callers must check for null.
        /// </summary>
        public IEnumerable<StockExpansionEntity> GetStockExpansionList(List<string> list)
        {
            var dp = new DynamicParameters();
            var sb = new StringBuilder();
            sb.Append(" select * from dbo.view_store_Product_StockExpansion with(nolock)  WHERE 1=1  ");
            if (list.IsNotEmpty())
            {
                sb.Append(" AND StockId in (" + list.GetWhereIds() + ") ");
                var repD = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
                return repD.FindList<StockExpansionEntity>(sb.ToString(), dp).OrderByDescending(y => y.SalePrice).Distinct();
            }
            return null;
        }
        #endregion

        #region 我的收藏
        /// <summary>
        /// 返回我的收藏数据,读取失败返回空集合
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<CustomerCollectionEntity> GetCustomerCollections(string userId)
        {
            // Reads a user's collection rows through the "WSDataLink" connection rather than
            // "ZJBaseDbRead". A null userId is bound as "". Any exception yields an empty list, so
            // a read failure looks the same as a user with no collections.
            try
            {
                var dp = new DynamicParameters();
                var sb = new StringBuilder();
                sb.Append(@" SELECT  t.CustomerCollectionId, t.UserId, t.ProductId FROM Store_CustomerCollection t with (nolock) where 1=1 and UserId=@UserId ");
                dp.Add("@UserId", userId ?? "");
                var repD = new RepositoryFactory().BaseRepository("WSDataLink");
                return repD.FindList<CustomerCollectionEntity>(sb.ToString(), dp).ToList();
            }
            catch (Exception)
            {
                return new List<CustomerCollectionEntity>();
            }
        }
        #endregion
    }
}
