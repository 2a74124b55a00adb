/*
 * Reads product, category, classification, gold type, tag and account data from the "ZJBaseDbRead"
 * repository for a partial class DataCenterV3. Most query methods follow the same path: they build
 * SQL in a StringBuilder with Dapper DynamicParameters, load the customer's price mechanism
 * details, and pass the serialized ProductSearch to a StrHelper method that appends more
 * conditions. They then exclude the warehouse codes returned by GetIgnoreScmConfig. Account info
 * and the two category lists go through redisCache first, and both category methods share the
 * in-process lock lockGetCategoryModelList. The tag methods query nothing themselves; they filter
 * lists from other members of the class in memory.
 */
using Dapper;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV3
    {
        /// <summary>
        /// 获取产品详情
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ResProduct GetProductEntity(ProductSearch data=null)
        {
            // The query is assembled in order: the base SELECT ending in "WHERE 1=1", then fixed
            // filters, then the StrHelper conditions, then the warehouse exclusion. Each later
            // part starts with AND, so it relies on the parts before it already being in place.
            StringBuilder s = new StringBuilder();
            DynamicParameters paramPrt = new DynamicParameters();
            // StockQuantity is computed as StockNums minus LockStockNums, SaleFeeSort as
            // SaleFeePrice plus SaleOtherFeePrice, and a missing SalePrice comes back as 0.
            s.Append(@" SELECT ProductId,GoodsNo,Title,ImgUrl AS CoverPicture,VideoUrl
                ,MainStoneMark,TopMark,FineMark,SpecialMark
                ,BuyCategoryId AS PriceAddId,CategoryId,CategoryItemId,GoldTypeId,ClassificationId,PriceMechanismId
                ,BuyCategoryName,CategoryName,GoldTypeName,ClassificationName,PriceMechanismName,ProductPriceCategory
                ,ProductIntId,SortCode,OrderCount,CreateDate,ScmEnCode
                ,(StockNums-LockStockNums)  AS StockQuantity  --where
                ,GoodsParameters, ZhaiYao,A.Content
                ,MinWeight AS MinGoldWeight,MaxWeight AS MaxGoldWeight
                ,CostPrice,SpecialPrice,MarketPrice,StockShowModel
                ,SellPriceType,ProductFixedPriceMark
                ,SaleOtherFeePrice AS MinSaleOtherFeePrice,SaleFeePrice as MinSaleFeePrice,ISNULL(SalePrice,0) SellPrice
                ,AccessoryFeePrice,OtherFeePrice,SaleFeePriceUnit,SaleOtherFeePriceUnit,(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,UnitName
                ,ISNULL(Tags,'') TagAlbumsStr
            FROM dbo.Product_ProductMain A WITH(NOLOCK) WHERE 1=1 ");
            // The customer's price mechanism details are loaded before any filter is appended
            // because GetSqlStrV3 takes them as an argument.
            var customerList = GetAllPriceMechanismDetails(data?.CustomerId);
            // Keeps only rows that are enabled, not deleted, not accessories and not in the one
            // warehouse code named here, and whose locked stock is below total stock, so
            // StockQuantity is positive.
            s.Append(@"
AND A.EnabledMark = 1 AND A.DeleteMark = 0 AND A.LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode <>'ZLFNQKJ' "); //仓库过滤
            // GetSqlStrV3 writes its conditions into s and its values into paramPrt, so it must
            // run after the fixed WHERE clause and before the query is executed.
            StrHelper.GetSqlStrV3(data.ToJson(), s, paramPrt, null, customerList, null, null, null);//参数过滤
            var ingnoreScm = GetIgnoreScmConfig(data?.CustomerId);
            if (ingnoreScm?.Count > 0)
            {
                // Ignored warehouse codes are joined into quoted SQL literals rather than
                // parameters; for example, codes A and B produce " AND A.ScmEnCode NOT
                // IN('A','B')".
                s.Append($" AND A.ScmEnCode NOT IN('{string.Join("','", ingnoreScm.Select(n => n.ScmEncode))}')");
            }
            // Only the first returned row is used, and the query has no ORDER BY. When nothing
            // matches, the method returns null and skips the post-processing below.
            var resProduct = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProduct>(s.ToString(), paramPrt).FirstOrDefault();
            if (resProduct != null)
            {
                // NewMark is 1 when CreateDate falls within the last 30 days: a product created 10
                // days ago gets 1, and one created 31 days ago gets 0.
                resProduct.NewMark = resProduct.CreateDate.ToDate() > DateTime.Now.AddDays(-30) ? 1 : 0;//新品
                                                                                                        //显示品相名称,如18K丝白钻
                resProduct.Title = resProduct?.GoldTypeName + " " + resProduct.Title;
                // A product with MainStoneMark 1 is reported with SpecialMark 1 even if its stored
                // SpecialMark is 0; any other value collapses to 0.
                resProduct.SpecialMark = resProduct.MainStoneMark == 1 || resProduct.SpecialMark == 1 ? 1 : 0;

                // Three cases. A 9999 gold type that is not in the JT category and comes from a
                // warehouse in SelfScmCodeStrs gives 1. A 9999 gold type from a warehouse outside
                // SelfScmCodeStrs gives 0. Everything else gives 2, including every non-9999
                // product and a 9999 product in JT from a listed warehouse.
                resProduct.Four9ToThree9Mark = resProduct.GoldTypeId == EnumGoldType.GoldTypeId9999 && resProduct.CategoryId != EnumCategoryId.GoldTypeIdJT && SelfScmCodeStrs.Contains(resProduct.ScmEnCode) ? 1 : resProduct.GoldTypeId == EnumGoldType.GoldTypeId9999 && !SelfScmCodeStrs.Contains(resProduct.ScmEnCode) ? 0 : 2;//标识9999的商品如果是自己的仓库（1）否则（0）不是9999（）收起来（2）
                resProduct.TagsStr = StrHelper.GetProductTagStr(resProduct) + (SelfScmCodeStrs.Contains(resProduct.ScmEnCode) ? "自有云仓" : "");//标签
                //自有云仓
                if (OwnScmCodeStrs.Contains(resProduct.ScmEnCode))
                {
                    // Appends the TagName of the OwnScmCodes entry whose TagId equals this
                    // product's warehouse code.
                    resProduct.TagsStr += "," + OwnScmCodes.FirstOrDefault(t => t.TagId == resProduct.ScmEnCode).TagName;
                }
                // Tidies the joined tag string, for example "A,,B," becomes "A,B".
                resProduct.TagsStr = resProduct.TagsStr.Replace(",,", ",").TrimEnd(',');
            }
            return resProduct;
        }

        //获取最高的手工费额
        public  ResProduct GetMaxFeeProduct(ReqPriceAddModel data = null) {

            // Returns a single row whose OtherFeePrice holds the largest SaleOtherFeePrice plus
            // SaleFeePrice among the view rows that match the filter.
            StringBuilder s = new StringBuilder();
            DynamicParameters paramPrt = new DynamicParameters();
            s.Append(@"  SELECT MAX(SaleOtherFeePrice+SaleFeePrice) OtherFeePrice
                from [dbo].[view_Store_ProductMain]  A  With(NoLock) WHERE 1=1     ");
          var buyCategory = GetPriceAddRelationList("").FirstOrDefault(t => t.PriceAddId == data?.PriceAddId);
     

            // The search object carries only PriceAddId, so GetV2SqlStr filters on that id alone
            // and receives no customer price mechanism list.
            ProductSearch pd = new ProductSearch();
            pd.PriceAddId = new List<string>() { data?.PriceAddId };
            StrHelper.GetV2SqlStr(pd.ToJson(), s,  paramPrt, null);
           // MAX without GROUP BY always yields one row; when no product matches, that row's
           // OtherFeePrice is NULL.
           return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProduct>(s.ToString(), paramPrt).FirstOrDefault();

        }

        /// <summary>
        /// 用户信息
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        public ClientCustomerMainEntity GetAccountInfo(string CustomerId,string EnCode=null)
        {
            try
            {
                // The key uses CustomerId, or EnCode when CustomerId is empty, so both kinds of
                // lookup share one key prefix.
                string cachekey = $"ToolWcfService_ZJDataInfo_GetAccountInfo_:" + (CustomerId.IsEmpty() ? EnCode : CustomerId);
                // useCache is fixed to true, so both the cache read and the cache write below
                // always run.
                var useCache = true;
                if (useCache)
                {
                    var redisCacheValue = redisCache.GetCache<ClientCustomerMainEntity>(cachekey);
                    if (redisCacheValue != null)
                        return redisCacheValue;
                }
                // On a cache miss the account is loaded through ClientCustomerMainBLL using both
                // identifiers.
                var data =  new Learun.Application.TwoDevelopment.TALBEREN_WisdomStore.ClientCustomerMainBLL().GetAccountInfo(CustomerId, EnCode);
                if (useCache)
                    redisCache.WriteCache(data, cachekey, DateTime.Now.AddMinutes(30));
                return data;
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the original exception with its stack trace.
                throw;
            }
        }

        /// <summary>
        /// 获取商品类别
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CategoryModel> GetV2CategoryModelList()
        {
            try
            {
                // The cache is read outside the lock, so requests with a warm cache never wait on
                // it.
                string cachekey = $"ToolWcfService_ZJDataInfo_GetV2CategoryModelList";
                var redisCacheValue = redisCache.GetCache<List<CategoryModel>>(cachekey);
                if (redisCacheValue != null)
                    return redisCacheValue;
                // lockGetCategoryModelList is also taken by GetCategoryModelList, so a rebuild in
                // either method makes the other wait. A Redis marker key is added on top of the
                // in-process lock.
                lock (lockGetCategoryModelList)
                {
                    string lockKey = $"ToolWcfService_ZJDataInfo_GetV2CategoryModelList_lockKey";
                    // If the marker is present, the thread waits 100 ms and rereads the cache. If
                    // the cache is still empty, it falls through and queries the database anyway.
                    // If the marker is absent, the thread writes it with a one-minute expiry. The
                    // marker is never deleted here, so it only ends by expiring.
                    if (redisCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        Thread.Sleep(100);
                        redisCacheValue = redisCache.GetCache<List<CategoryModel>>(cachekey);
                        if (redisCacheValue != null)
                            return redisCacheValue;

                    }
                    else
                    {
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }

                    StringBuilder s = new StringBuilder();

                    // For the category ids listed, the stored SortCode is replaced by fixed values
                    // from '11' to '141'; all other categories keep their own SortCode. The query
                    // has no ORDER BY, so sorting is left to the caller.
                    s.Append(@" SELECT CategoryId,CategoryName,ParentId,CASE CategoryId 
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

                    var data = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(s.ToString());
                    // The result is cached for 210 minutes under a key separate from the one
                    // GetCategoryModelList uses.
                    redisCache.WriteCache(data, cachekey, DateTime.Now.AddMinutes(210));
                    return data;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 获取商品类别  已弃用
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CategoryModel> GetCategoryModelList()
        {
            try
            {
                // Follows the same cache, lock and marker steps as GetV2CategoryModelList, but
                // uses its own keys, sorts by SortCode in SQL, and caches for 120 minutes.
                string cachekey = $"ToolWcfService_ZJDataInfo_GetCategoryModelList";
                var redisCacheValue = redisCache.GetCache<List<CategoryModel>>(cachekey);
                if (redisCacheValue != null)
                    return redisCacheValue;
                lock (lockGetCategoryModelList)
                {
                    string lockKey = $"ToolWcfService_ZJDataInfo_GetCategoryModelList_lockKey";
                    if (redisCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        Thread.Sleep(100);
                        redisCacheValue = redisCache.GetCache<List<CategoryModel>>(cachekey);
                        if (redisCacheValue != null)
                            return redisCacheValue;

                    }
                    else
                    {
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    StringBuilder s = new StringBuilder();
                    s.Append(@" select * from [dbo].view_Store_Product_Category a where 1=1 Order by SortCode  ");
                    var data = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(s.ToString());
                    redisCache.WriteCache(data, cachekey, DateTime.Now.AddMinutes(120));
                    return data;
                }
                
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 获取商品品类
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ClassificationModel> GetClassificationModelList()
        {
            // Not cached, and has no filter, so every row of the classification view is returned
            // on each call.
            StringBuilder s = new StringBuilder();
            s.Append(@" SELECT * FROM [dbo].view_Store_Product_Classification ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ClassificationModel>(s.ToString());
        }


        /// <summary>
        /// 获取商品标签列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<TagItemEntity> GetTagItemList(List<string> data, IRepository db = null)
        {
            StringBuilder s = new StringBuilder();
            DynamicParameters paramPrt = new DynamicParameters();
            // Dapper expands the list parameter in "in @TagItemIds" into one parameter per
            // element.
            s.Append(" select * from dbo.view_Store_Product_TagItem where TagItemId in @TagItemIds");
            // A null input is replaced by an empty list, so Dapper still receives a list to
            // expand.
            paramPrt.Add("TagItemIds", data ?? new List<string>());


            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<TagItemEntity>(s.ToString(), paramPrt);
        }

        /// <summary>
        /// 获取商品成色
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<GoldTypeEntity> GetGoldTypeList(ProductSearch data)
        {
            // Returns the distinct gold types among the filtered products, each joined to its name
            // and sort code.
            StringBuilder s = new StringBuilder();
            DynamicParameters paramPrt = new DynamicParameters();
            s.Append(@" select distinct A.GoldTypeId,B.GoldTypeName,B.SortCode from dbo.view_Store_ProductMain A WITH (NOLOCK) inner join [dbo].[view_Store_Product_GoldType] b  WITH (NOLOCK) on A.GoldTypeId=b.GoldTypeId");
            // When GoodsMark is set, it is used as a promotion id: the product rows are
            // right-joined to the promotion details and restricted to that promotion. Otherwise
            // "where 1=1" is appended so the AND conditions that follow still form valid SQL.
            if (!data.GoodsMark.IsEmpty())
            {
                s.Append(@"  right join [dbo].view_Store_ProductPromotionDetail d WITH (NOLOCK) on a.productid=d.productid   ");
                s.Append("  where d.ProductPromotionMainId=@PromotionMainId");
                paramPrt.Add("PromotionMainId", data.GoodsMark);
            }
            else
            {
                s.Append(@"  where 1=1  ");
            }

            var customerList = GetAllPriceMechanismDetails(data?.CustomerId);
            // GetV2SqlStr receives the customer's price mechanism details and appends its
            // conditions after the WHERE written above.
            StrHelper.GetV2SqlStr(data.ToJson(), s, paramPrt, null, customerList);
            var ingnoreScm = GetIgnoreScmConfig(data?.CustomerId);
            if (ingnoreScm?.Count > 0)
            {
                s.Append($" and A.ScmEnCode not in('{string.Join("','", ingnoreScm.Select(n => n.ScmEncode))}')");
            }
            // B.SortCode is in the DISTINCT select list, which SQL Server requires when ordering a
            // DISTINCT query by it.
            s.Append(" Order by B.SortCode  ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<GoldTypeEntity>(s.ToString(), paramPrt);
        }


        /// <summary>
        /// 获取商品获取商品类别
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<CategoryModel> GetCategoryList(ProductSearch data)
        {
            // Has the same structure as GetGoldTypeList but groups by category instead of using
            // DISTINCT, giving one row per category of the matching products.
            StringBuilder s = new StringBuilder();
            DynamicParameters paramPrt = new DynamicParameters();


            s.Append(@" select A.CategoryId,B.CategoryName,B.SortCode from dbo.view_Store_ProductMain A  WITH (NOLOCK) inner join [dbo].[view_Store_Product_Category] b  WITH (NOLOCK) on A.CategoryId=b.CategoryId  ");
            if (!data.GoodsMark.IsEmpty())
            {
                s.Append(@"  right join [dbo].view_Store_ProductPromotionDetail d  WITH (NOLOCK)  on a.productid=d.productid   ");
                s.Append("  where d.ProductPromotionMainId=@PromotionMainId");
                paramPrt.Add("PromotionMainId", data.GoodsMark);
            }
            else
            {
                s.Append(@"  where 1=1  ");
            }

            var customerList = GetAllPriceMechanismDetails(data?.CustomerId);
            StrHelper.GetV2SqlStr(data.ToJson(), s, paramPrt, null, customerList);
            var ingnoreScm = GetIgnoreScmConfig(data?.CustomerId);
            if (ingnoreScm?.Count > 0)
            {
                s.Append($" and A.ScmEnCode not in('{string.Join("','", ingnoreScm.Select(n => n.ScmEncode))}')");
            }
            // The GROUP BY is appended after every filter because the StrHelper conditions and the
            // warehouse exclusion belong to the WHERE clause.
            s.Append(@"  group by  A.CategoryId ,B.CategoryName,B.SortCode  ");


            s.Append(" Order by B.SortCode  ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(s.ToString(), paramPrt);
        }

        /// <summary>
        /// 获取商品获取商品类别
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<CategoryModel> GetCategoryItemList(ProductSearch data)
        {
            StringBuilder s = new StringBuilder();
            DynamicParameters paramPrt = new DynamicParameters();


            // Groups products by their CategoryItemId instead of CategoryId and aliases it as
            // CategoryId, so the result fits the same CategoryModel.
            s.Append(@" SELECT A.CategoryItemId as CategoryId,B.CategoryName,B.SortCode 
                            FROM dbo.view_Store_ProductMain A WITH (NOLOCK) 
                            INNER JOIN [dbo].[view_Store_Product_Category] b  WITH (NOLOCK) on A.CategoryItemId=b.CategoryId ");
            if (!data.GoodsMark.IsEmpty())
            {
                s.Append(@"  RIGHT JOIN [dbo].view_Store_ProductPromotionDetail d  WITH (NOLOCK) on a.productid=d.productid   ");
                s.Append("  where d.ProductPromotionMainId=@PromotionMainId");
                paramPrt.Add("PromotionMainId", data.GoodsMark);
            }
            else
            {
                s.Append(@"  where 1=1  ");
            }

            var customerList = GetAllPriceMechanismDetails(data?.CustomerId);
            StrHelper.GetV2SqlStr(data.ToJson(), s, paramPrt, null, customerList);
            var ingnoreScm = GetIgnoreScmConfig(data?.CustomerId);
            if (ingnoreScm?.Count > 0)
            {
                s.Append($" and A.ScmEnCode not in('{string.Join("','", ingnoreScm.Select(n => n.ScmEncode))}')");
            }
            s.Append(@"  group by  A.CategoryItemId ,B.CategoryName,B.SortCode  ");


            s.Append(" Order by B.SortCode  ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(s.ToString(), paramPrt);
        }


        /// <summary>
        /// 获取所有品类
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ResClassification> GetResClassificationList(ProductSearch data)
        {
            StringBuilder s = new StringBuilder();
            DynamicParameters paramPrt = new DynamicParameters();
            // A CTE named temProduct wraps the filtered product rows; the WHERE conditions below
            // are appended inside its parentheses.
            s.Append(@" with temProduct as(select a.ProductId, GoldTypeId, a.CategoryId, ClassificationId,ClassificationName from dbo.view_Store_ProductMain A  WITH (NOLOCK)  ");

            if (!data.GoodsMark.IsEmpty())
            {
                s.Append(@"  right join [dbo].view_Store_ProductPromotionDetail d  WITH (NOLOCK) on a.productid=d.productid   ");
                s.Append("  where d.ProductPromotionMainId=@PromotionMainId");
                paramPrt.Add("PromotionMainId", data.GoodsMark);
            }
            else
            {
                s.Append(@"  where 1=1  ");
            }
            var customerList = GetAllPriceMechanismDetails(data?.CustomerId);
            StrHelper.GetV2SqlStr(data.ToJson(), s, paramPrt, null, customerList);
            var ingnoreScm = GetIgnoreScmConfig(data?.CustomerId);
            if (ingnoreScm?.Count > 0)
            {
                s.Append($" and A.ScmEnCode not in('{string.Join("','", ingnoreScm.Select(n => n.ScmEncode))}')");
            }
            // Closes the CTE and returns each distinct non-null classification found among the
            // filtered products.
            s.Append(@") select distinct  ClassificationId,ClassificationName from temProduct  WITH (NOLOCK) where ClassificationId is not null  ");


            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResClassification>(s.ToString(), paramPrt);
        }



        /// <summary>
        /// 获取所有商品标签组
        /// </summary>
        /// <param name="data"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public IEnumerable<PlusTag> GetTagsList(ProductSearch data, IRepository db = null)
        {
            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }
            // Calls the ProductSearch overload of GetTagItemList and keeps only the TagId of each
            // item.
            var tagItems = GetTagItemList(data).Select(t => t.TagId).ToList();
            // Keeps only the global tags that have at least one item among the filtered results.
            var list = GetGlobalTagList(data).Where(t => tagItems.Contains(t.TagId));

            // Distinct removes duplicates according to PlusTag's equality.
            return list.Distinct();
        }

        /// <summary>
        /// 获取标签名称列表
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
            // GetTagItems supplies the item ids used to filter the global tag item list.
            var tagItems = GetTagItems(data);

            var list = GetGlobalTagItemList(data).Where(t => tagItems.Contains(t.TagItemId));

            // ToList runs the filter now, so the result does not depend on any later change to the
            // source lists.
            return list.ToList();
        }




    }
}
