/*
 * Reads product catalogue data through the "ZJBaseDbRead" repository: global tags and tag items
 * (kept in a 60-minute Redis cache), the tag items found on products matching a search, a
 * product's image album, filtered product counts, and stock quantities grouped by category or
 * pricing attributes. Most methods start a SQL string with a fixed SELECT and pass it to
 * StrHelper.GetV2SqlStr or GetSqlStrV3, which append the search filters and their parameters in
 * place. The counting and grouping methods then add a per-customer supplier exclusion from
 * GetIgnoreScmConfig before running the query. Tag item rows from GetGlobalTagItemList and price
 * configs from GetAllPriceMechanismDetails are fetched first so the filter builder can use them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Dapper;
using SqlDbType = System.Data.SqlDbType;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV3
    {
        #region 首页
        /// <summary>
        /// 获取全局标签
        /// </summary>
        /// <param name="data">参数查询类</param>
        /// <param name="db">数据访问类</param>
        public IEnumerable<PlusTag> GetGlobalTagList(ProductSearch data, IRepository db = null)
        {
            // The key has no search-specific part and the data argument is never read, so every
            // caller shares one cached tag list.
            var redisKey = $"ToolWcfService_ZJDataInfo_GetGlobalTags_";
            var useCache = true;

            // useCache is fixed to true here, so the cache is always read before the query and
            // always written after it.
            if (useCache)
            {
                // A cache hit returns without touching the database, so tag changes appear only
                // after the 60-minute entry expires.
                var cacheVal = redisCache.GetCache<List<PlusTag>>(redisKey);

                if (cacheVal != null)
                    return cacheVal;
            }

            if (db == null)
            {
                // When the caller passes no repository, a new one is opened on the ZJBaseDbRead
                // connection.
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }

            #region Sql
            var strSql = new StringBuilder();
            strSql.Append(@" SELECT DISTINCT Tag.TagId,TagName from  dbo.View_Store_Product_Tag Tag  WHERE  1=1 ");

            #endregion
            // ToList gives a concrete list, which matches the List<PlusTag> type read back by
            // GetCache.
            var dataModel = db.FindList<PlusTag>(strSql.ToString()).ToList();
            if (useCache)
                redisCache.WriteCache(dataModel, redisKey, DateTime.Now.AddMinutes(60));

            return dataModel;
        }

        /// <summary>
        /// 获取列全局标签子项
        /// </summary>
        /// <param name="data">参数查询类</param>
        /// <param name="db">数据访问类</param>
        public IEnumerable<PlusTagItems> GetGlobalTagItemList(ProductSearch data, IRepository db = null)
        {
            // Only unfiltered requests are cached. When specific ids are asked for, the key gets
            // them joined by underscores (ids 3 and 7 give "..._GetGlobalTagItems_3_7"). useCache
            // is then set to false, so that key is still looked up but never written by this
            // method.
            var redisKey = $"ToolWcfService_ZJDataInfo_GetGlobalTagItems_";
            var useCache = true;
            //默认查询全部
            if (useCache)
            {
                if (data.IsNotEmpty() && data.TagItemId.IsNotEmptyList())
                {
                    redisKey += string.Join("_", data.TagItemId);
                    useCache = false;
                }

                var cacheVal = redisCache.GetCache<List<PlusTagItems>>(redisKey);

                if (cacheVal != null)
                    return cacheVal;
            }

            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }

            #region Sql
            var strSql = new StringBuilder();
            var parameters = new DynamicParameters();
            strSql.Append(@" select TagItemId,TagId,TagItemName from dbo.view_Store_Product_TagItem a where 1=1 ");

            // The same check repeats so the SQL filter agrees with the cache decision: with ids,
            // only those tag items are returned; without ids, all tag items are returned.
            if (data.IsNotEmpty() && data.TagItemId.IsNotEmptyList())
            {
                // Dapper expands a list parameter used with IN, so @TagItemIds becomes one
                // parameter per id in the list.
                strSql.Append(" AND a.TagItemId in @TagItemIds ");
                parameters.Add("TagItemIds", data.TagItemId);
            }
            #endregion
            var dataModel = db.FindList<PlusTagItems>(strSql.ToString(), parameters);

            if (useCache)
                redisCache.WriteCache(dataModel, redisKey, DateTime.Now.AddMinutes(60));

            return dataModel;
        }

        /// <summary>
        /// 获取列全局标签子项
        /// </summary>
        /// <param name="data">参数查询类</param>
        /// <param name="db">数据访问类</param>
        public IEnumerable<PlusTagItems> GetGlobalTagItemList(InlayProductSearch data, IRepository db = null)
        {
            // This overload works the same way for InlayProductSearch. It shares the key prefix
            // with the ProductSearch overload, so both read and write the same cache entry for the
            // unfiltered list.
            var redisKey = $"ToolWcfService_ZJDataInfo_GetGlobalTagItems_";
            var useCache = true;
            //默认查询全部
            if (useCache)
            {
                if (data.IsNotEmpty() && data.TagItemId.IsNotEmptyList())
                {
                    redisKey += string.Join("_", data.TagItemId);
                    useCache = false;
                }

                var cacheVal = redisCache.GetCache<List<PlusTagItems>>(redisKey);

                if (cacheVal != null)
                    return cacheVal;
            }

            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }

            #region Sql
            var strSql = new StringBuilder();
            var parameters = new DynamicParameters();
            strSql.Append(@" select TagItemId,TagId,TagItemName from dbo.view_Store_Product_TagItem a where 1=1 ");

            if (data.IsNotEmpty() && data.TagItemId.IsNotEmptyList())
            {
                strSql.Append(" AND a.TagItemId in @TagItemIds ");
                parameters.Add("TagItemIds", data.TagItemId);
            }
            #endregion
            var dataModel = db.FindList<PlusTagItems>(strSql.ToString(), parameters);

            if (useCache)
                redisCache.WriteCache(dataModel, redisKey, DateTime.Now.AddMinutes(60));

            return dataModel;
        }





        /// <summary>
        /// 获取全部
        /// </summary>
        public IEnumerable<string> GetTagItems(ProductSearch data, IRepository db = null)
        {
            //创建数据库访问对象
            if (db == null)
            {
                db = new RepositoryFactory().BaseRepository("ZJBaseDbRead");
            }


            var strSqlId = new StringBuilder();
            var parameters = new DynamicParameters();

            #region sql
            // The CTE temProduct collects the products that match the search. The WHERE conditions
            // are appended by GetV2SqlStr, and the CTE's closing parenthesis is added afterwards.
            strSqlId.Append(@" with temProduct as(select ProductId, GoldTypeId, a.CategoryId from dbo.view_Store_ProductMain A  WITH (NOLOCK) where 1=1  ");
            var TagItemIds = new List<PlusTagItems>();
            // Tag item details are looked up only when ids are given; otherwise an empty list is
            // passed to the filter builder.
            if (data.TagItemId.IsNotEmptyList())
            {
                // Because ids are passed, this lookup sets useCache to false, so its result is
                // never written to the cache.
                TagItemIds = GetGlobalTagItemList(data).ToList();
            }
            var priceConfigs = GetAllPriceMechanismDetails(data?.CustomerId);

            // The search is passed as JSON together with the builder and the parameter bag, so
            // conditions and their parameters are added to both in place.
            StrHelper.GetV2SqlStr(data.ToJson(), strSqlId, parameters, TagItemIds, priceConfigs ,null,null);
            // This closes the CTE and returns each tag item id that appears on at least one
            // product in temProduct.
            strSqlId.Append(@")
                SELECT DISTINCT t1.TagItemId FROM dbo.view_Store_Product_TagAlbums t1(NOLOCK) WHERE 1=1 AND EXISTS(SELECT t1.TagItemId FROM temProduct t WHERE t.ProductId=t1.ProductId) ");

            #endregion
            // Rows are read as PlusTagItems and reduced to their TagItemId values only.
            return db.FindList<PlusTagItems>(strSqlId.ToString(), parameters).Select(t => t.TagItemId);
        }


        /// <summary>
        /// 获取产品图集合
        /// </summary>
        public IEnumerable<ImageAlbumsEntity> GetProductImgList(string ProductId)
        {
            var strSql = new StringBuilder();
            var parameters = new DynamicParameters();
            strSql.Append(@"  select   ImageAlbumsId,ThumbPath,OriginalPath,SortCode,ProductId  from [dbo].view_Store_Product_ImageAlbums where  1=1  ");
            // With an empty ProductId no filter is added, and the query returns every album image.
            if (!ProductId.IsEmpty())
            {
                strSql.Append(" and ProductId = @ProductId ");
                parameters.Add("ProductId", ProductId);
            }
            // SortCode ascending sets the display order of a product's images.
            strSql.Append(" order by SortCode asc ");
            // The method opens its own repository; it has no parameter for a shared one.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ImageAlbumsEntity>(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 获取产品列表条件数量
        /// </summary>
        public int ProductListConditionNums(ReqProductListCondition data)
        {

            var strSql = new StringBuilder();
            var parameter = new DynamicParameters();

            #region newsql
            // COUNT(1) over the product view with the appended filters gives the number of
            // products matching the search.
            strSql.Append(@" SELECT COUNT(1) FROM dbo.view_Store_ProductMain A WITH (NOLOCK) WHERE 1=1  ");

            var TagItemIds = new List<PlusTagItems>();
            if (data.ProductSearch.TagItemId.IsNotEmptyList())
            {
                TagItemIds = GetGlobalTagItemList(data.ProductSearch).ToList();
            }
            var priceConfigs = GetAllPriceMechanismDetails(data?.CustomerId);

            // The filters are built from data.ProductSearch, while the price configs and the
            // supplier exclusion use data.CustomerId.
            StrHelper.GetV2SqlStr(data.ProductSearch.ToJson(), strSql, parameter, TagItemIds, priceConfigs ,null,null);
            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            // `?.Count > 0` is false for both a null list and an empty list, so in either case no
            // exclusion is added.
            if (ignoreScmConfigs?.Count > 0)
            {
                strSql.Append(" AND A.ScmEnCode NOT IN @IgnoreScmEncodes ");
                parameter.Add("IgnoreScmEncodes", ignoreScmConfigs.Select(n => n.ScmEncode).ToList());
            }
            #endregion
            // FindObject returns the single scalar from COUNT, which ToInt converts to the result.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString(), parameter).ToInt();

        }

        /// <summary>
        /// 镶嵌位列表，获取分页列表总数
        /// </summary>
        public int InlayProductListConditionNums(ReqInlayProductListCondition data)
        {

            var strSql = new StringBuilder();
            var parameter = new DynamicParameters();

            #region newsql
            // This count reads the Product_ProductMain table, not the view.
            strSql.Append(@" SELECT COUNT(1) FROM dbo.Product_ProductMain A WITH(NOLOCK)  WHERE 1=1  ");
            // The fixed conditions keep only products that are enabled and not deleted, have at
            // least one unlocked unit (LockStockNums < StockNums), are not accessories, and do not
            // come from the one excluded supplier code.
            strSql.Append($"\n AND A.EnabledMark = 1 AND A.DeleteMark = 0 AND A.LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode <>'ZLFNQKJ' ");

            var TagItemIds = new List<PlusTagItems>();
            if (data.ProductSearch.TagItemId.IsNotEmptyList())
            {
                TagItemIds = GetGlobalTagItemList(data.ProductSearch).ToList();
            }
            var priceConfigs = GetAllPriceMechanismDetails(data?.CustomerId);

            // The JSON argument is empty; the search is passed as a separate typed argument to
            // GetSqlStrV3 instead.
            StrHelper.GetSqlStrV3("", strSql, parameter, TagItemIds, priceConfigs,null, data.ProductSearch,null);
            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
            {
                strSql.Append(" AND A.ScmEnCode NOT IN @IgnoreScmEncodes ");
                parameter.Add("IgnoreScmEncodes", ignoreScmConfigs.Select(n => n.ScmEncode).ToList());
            }
            #endregion
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString(), parameter).ToInt();

        }
        #endregion


        public IEnumerable<ProductCategorysModel> GetProductCategoryList(StoreBaseEntity data)
        {
            var strSql = new StringBuilder();
            var parameters = new List<DbParameter>();
            var scmParameters = new DynamicParameters();
            strSql.Append(@" SELECT SUM(A.StockNums-A.LockStockNums) Nums,SUM(1) StyleNums,A.MainStoneMark,A.CategoryId FROM dbo.Product_ProductMain A WITH (NOLOCK) WHERE 1=1  ");
            // Apps 22 and 23 build their filter from a new ProductSearch holding only CustomerId,
            // MainStoneMark and Platform 2. That branch skips the fixed stock conditions and the
            // price configs.
            if (data.AppId.IsNotEmpty() && "22,23".Split(',').Contains(data.AppId))
            {
                // A null parameter bag is passed, so only scmParameters below reaches the query.
                StrHelper.GetSqlStrV3(new ProductSearch
                {
                    CustomerId = data.CustomerId,
                    MainStoneMark = data?.MainStoneMark,
                    Platform = 2
                }.ToJson(), strSql, null, null, null,null,null,null);
            }
            else
            {
                // Other apps get the fixed availability conditions, and the full entity is passed
                // to the filter builder along with the customer's price configs.
                strSql.Append($"\n AND A.EnabledMark = 1 AND A.DeleteMark = 0 AND A.LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode <>'ZLFNQKJ' ");
                var priceConfigs = GetAllPriceMechanismDetails(data?.CustomerId);
                StrHelper.GetSqlStrV3(data.ToJson(), strSql, null, null, priceConfigs,null,null,null);
            }
            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
            {
                strSql.Append(" AND A.ScmEnCode NOT IN @IgnoreScmEncodes ");
                scmParameters.Add("IgnoreScmEncodes", ignoreScmConfigs.Select(n => n.ScmEncode).ToList());
            }
            // One row is returned per MainStoneMark and CategoryId pair. Nums is the summed free
            // stock, and StyleNums counts the product rows through SUM(1).
            strSql.Append(" GROUP BY A.MainStoneMark,A.CategoryId ");
            var datares = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductCategorysModel>(strSql.ToString(), scmParameters)
                ;
            if (datares.IsNotEmptyList())
            {
                // Only CategoryId, StyleNums and Nums are copied. Nums is scaled by 1.0 when the
                // request's MainStoneMark is 1 and by 2.9 otherwise, so 10 free units become 29.0
                // before ToInt.
                return datares.Select(t => new ProductCategorysModel
                {
                    CategoryId = t.CategoryId,
                    StyleNums = t.StyleNums,
                    Nums = (t.Nums * (data.MainStoneMark == 1 ? 1.0 : 2.9)).ToInt()
                });
            }
            // An empty list is returned instead of null when the query finds no rows.
            return new List<ProductCategorysModel>();
        }

        public IEnumerable<ProductCategorysModel> GetProductCategoryItemList(StoreBaseEntity data)
        {
            var strSql = new StringBuilder();
            var parameters = new List<DbParameter>();
            var scmParameters = new DynamicParameters();
            // ISNULL turns a group whose StockQuantity values are all null into 0. The rows are
            // grouped by CategoryId and CategoryItemId.
            strSql.Append(@" SELECT ISNULL(SUM(A.StockQuantity),0) Nums,SUM(1) StyleNums,A.CategoryId,A.CategoryItemId FROM dbo.view_Store_ProductMain A WITH (NOLOCK) WHERE 1=1  ");
            // Both branches call GetV2SqlStr; price configs are passed only for apps other than 22
            // and 23.
            if (data.AppId.IsNotEmpty() && "22,23".Split(',').Contains(data.AppId))
            {
                StrHelper.GetV2SqlStr(data.ToJson(), strSql, null, null,null, null,null);
            }
            else
            {
                var priceConfigs = GetAllPriceMechanismDetails(data?.CustomerId);
                StrHelper.GetV2SqlStr(data.ToJson(), strSql, null, null, priceConfigs, null,null);
            }
            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
            {
                strSql.Append(" AND A.ScmEnCode NOT IN @IgnoreScmEncodes ");
                scmParameters.Add("IgnoreScmEncodes", ignoreScmConfigs.Select(n => n.ScmEncode).ToList());
            }
            strSql.Append(" GROUP BY A.CategoryId ,A.CategoryItemId");
            var datares = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductCategorysModel>(strSql.ToString(), scmParameters)
                ;
            if (datares.IsNotEmptyList())
            {
                // The same scaling as GetProductCategoryList applies: ×1.0 when MainStoneMark is
                // 1, ×2.9 otherwise.
                return datares.Select(t => new ProductCategorysModel
                {
                    CategoryId = t.CategoryId,
                    StyleNums = t.StyleNums,
                    CategoryItemId = t.CategoryItemId,
                    Nums = (t.Nums * (data.MainStoneMark == 1 ? 1.0 : 2.9)).ToInt()
                });
            }
            return new List<ProductCategorysModel>();
        }

        public IEnumerable<ProductNumsModel> GetProductStockNums(ProductSearch data, StoreBaseEntity baseEntity = null)
        {
            var strSql = new StringBuilder();
            var scmParameters = new DynamicParameters();
            // Free stock is summed for each pricing group. BuyCategoryId is returned as
            // PriceAddId, and CategoryItemId is upper-cased.
            strSql.Append(@" SELECT ISNULL(SUM(A.StockNums-A.LockStockNums),0) AS Nums ,A.BuyCategoryId AS PriceAddId ,A.ClassificationId,A.GoldTypeId,A.PriceMechanismId,UPPER(CategoryItemId) CategoryItemId,MainStoneMark
            FROM dbo.Product_ProductMain A WITH(NOLOCK) WHERE 1=1 ");
            strSql.Append($"\n AND A.EnabledMark = 1 AND A.DeleteMark = 0 AND A.ScmEnCode <>'ZLFNQKJ' ");

            // baseEntity is optional; when it is absent, or its AppId is not 22 or 23, the else
            // branch runs.
            if (baseEntity.IsNotEmpty() && baseEntity.AppId.IsNotEmpty() && "22,23".Split(',').Contains(baseEntity.AppId))
            {
                strSql.Append($"\nAND A.EnabledMark = 1 AND A.DeleteMark = 0 AND A.ScmEnCode <>'ZLFNQKJ' ");

                // For apps 22 and 23 there is no LockStockNums or AccessoriesMark condition and no
                // price configs, so fully locked products and accessories are still counted.
                StrHelper.GetSqlStrV3(data.ToJson(), strSql, scmParameters, null, null,null,null,null);
            }
            else
            {
                // Other callers count only non-accessory products with unlocked stock, filtered
                // with the customer's price configs.
                strSql.Append($"\nAND A.EnabledMark = 1 AND A.DeleteMark = 0 AND A.LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode <>'ZLFNQKJ' ");

                var priceConfigs = GetAllPriceMechanismDetails(data?.CustomerId);

                StrHelper.GetSqlStrV3(data.ToJson(), strSql, scmParameters, null, priceConfigs,null,null,null);
            }

            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
            {
                strSql.Append(" AND A.ScmEnCode NOT IN @IgnoreScmEncodes ");
                scmParameters.Add("IgnoreScmEncodes", ignoreScmConfigs.Select(n => n.ScmEncode).ToList());
            }
            // The GROUP BY lists every non-aggregated column in the SELECT, giving one row per
            // combination.
            strSql.Append(@" GROUP BY A.ClassificationId, A.BuyCategoryId,A.GoldTypeId, A.PriceMechanismId,CategoryItemId,A.MainStoneMark ");

            var datares = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductNumsModel>(strSql.ToString(), scmParameters);
            if (datares.IsNotEmptyList())
            {
                // The scale factor comes from the search's MainStoneMark, not from each row's
                // MainStoneMark, so all rows share one multiplier.
                return datares.Select(t => new ProductNumsModel()
                {
                    PriceAddId = t.PriceAddId,
                    ClassificationId = t.ClassificationId,
                    GoldTypeId = t.GoldTypeId,
                    PriceMechanismId = t.PriceMechanismId,
                    CategoryItemId = t.CategoryItemId,
                    MainStoneMark = t.MainStoneMark,
                    Nums = (t.Nums * (data.MainStoneMark == 1 ? 1.0 : 2.9)).ToInt()
                });
            }
            return new List<ProductNumsModel>();
        }
    }
}
