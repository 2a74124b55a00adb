/*
 * Runs read-only SQL against the "ZJBaseDbRead" repository for products, category lists,
 * classifications, tag items and gold types. The product, gold-type and category queries share one
 * pattern. A base SELECT is built in a StringBuilder with Dapper DynamicParameters.
 * StrHelper.GetSqlStr then appends filters from the JSON-serialized search and the customer's
 * certification-wall shop settings, and finally the SCM codes returned by GetIgnoreScmConfig are
 * excluded. The two category-model lists are cached in redisCache behind the shared process lock
 * lockGetCategoryModelList and a Redis marker key, which limits concurrent rebuilds.
 */
using Dapper;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenter
    {
        #region 获取有效的产品
        /// <summary>
        /// Returns the first row of the filtered product query, or null when nothing matches. An
        /// inner derived table computes stock, title, tag text and marks. The outer SELECT renames
        /// a few columns, for example SaleFeePrice becomes MinSaleFeePrice. The nullable argument
        /// is only null-checked where CustomerId is read.
        /// </summary>
        public ResProduct GetProductEntity(ProductSearch data = null)
        {
            StringBuilder sb = new StringBuilder();
            var param = new DynamicParameters();
            if (SelfScmCodes.IsNotEmptyList())
            {
                // The parameter is added only for a non-empty list, and Dapper expands it into an
                // IN list. The SQL text later switches between "in @SelfScmCodes" and the literal
                // ='ZYC' using the same test, so the text and the parameter must change together.
                param.Add("SelfScmCodes", SelfScmCodes.Select(t => t.TagId).ToList());
            }
            sb.AppendLine("   SELECT  StockQuantity,[ProductId],[GoodsNo],[ZhaiYao],ProductIntId, SpecialMark,CategoryId,CategoryName,CategoryItemId,				");
            sb.AppendLine("	                Title,[GoldTypeId],GoldTypeName,PriceMechanismId, SellPrice,MarketPrice,ClassificationId,ScmEnCode,[AccessoryFeePrice],[OtherFeePrice],  				");
            sb.AppendLine("	                [NewMark],[FineMark],MainStoneMark,StockShowModel, VideoUrl,SpecialPrice,  				");
            sb.AppendLine("	                [OrderCount], CoverPicture, MinGoldWeight,  MaxGoldWeight,[SaleOtherFeePrice] as MinSaleOtherFeePrice 				");
            sb.AppendLine("	                ,[SaleFeePrice] as MinSaleFeePrice , [CreateDate] ,[SaleFeePriceUnit],[SaleOtherFeePriceUnit],UnitName,TagAlbumsStr,TagsStr,Four9ToThree9Mark  FROM (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,ImgUrl AS CoverPicture,a.CreateDate,a.CostPrice,TopMark,NewMark,FineMark, [ZhaiYao],A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory,a.Content");
            // Title is prefixed with the gold type name when there is one, so GoldTypeName 'X' and
            // Title 'Ring' give 'X Ring'. StockQuantity is StockNums minus LockStockNums.
            // SpecialMark is reported as 1 either for the listed price mechanism or when it is
            // already 1.
            sb.AppendLine("              ,   ( CASE WHEN[GoldTypeName] IS NULL THEN[Title]  ELSE [GoldTypeName] + ' ' + [Title] END) AS Title,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,MarketPrice,A.VideoUrl,ClassificationId,MainStoneMark,IIF(PriceMechanismId='7EAAE0CE-D9E4-46CD-9892-4259538BF252' or SpecialMark=1,1,0) SpecialMark,A.GoodsParameters");
            sb.AppendLine("              , SpecialPrice,StockShowModel");
            sb.AppendLine("              , SaleOtherFeePrice ,  SaleFeePrice,ISNULL(A.SalePrice,0) SellPrice");
            // A SQL line comment reaches only to the end of its line, so AppendLine is what keeps
            // this disabled column from swallowing the text that follows.
            sb.AppendLine("              --,   case when SalePrice=0 or SalePrice is null then (case when GoldTypeId='d675aac6-b963-4a71-b7b2-1902d0025f88' then [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice])*0.755 else [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice]) end) else SalePrice end as SellPrice ");
            // SaleFeeSort is the sum of the two sale fees. TagAlbumsStr is Tags with NULL turned
            // into an empty string.
            sb.AppendLine("               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],[SaleOtherFeePriceUnit],(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,A.Tags,a.UnitName,isnull(a.Tags,'') TagAlbumsStr");
            sb.AppendLine("               , ( ");
            // TagsStr concatenates comma-terminated labels in this order: the price mechanism
            // label, purity labels for certain mechanism and gold type pairs, bar labels by
            // category item, then new, fine, hot and special flags, then the warehouse label.
            // Every CASE ends in ELSE '', so a missing match adds nothing and never turns the
            // whole string NULL. Example: an unlisted mechanism with FineMark=1, created 40 days
            // ago, yields '精品,'.
            sb.AppendLine("                    ( CASE PriceMechanismId WHEN 'EE989A11-ECEF-4876-A0C9-313E1832278C' THEN '5G,'  ");
            sb.AppendLine("                        WHEN 'CE59E4CF-11C6-4D26-92D6-26011D216480' THEN '3D,'");
            sb.AppendLine("                        WHEN 'F7CAD3EB-5ED5-4EF9-8EE0-E35C0252B48C' THEN '5D,'");
            sb.AppendLine("                        WHEN '1530CF85-E418-446A-B09F-353936CB6ECA' THEN '18K,'");
            sb.AppendLine("                        WHEN '18B484A2-C8EE-4626-9154-116D462EEE09' THEN '铂金,'");
            sb.AppendLine("                        WHEN '77CA26DE-FE1B-4A1C-BD0D-2EEBD097FAF2' THEN '足铂999,'");
            sb.AppendLine("                        WHEN 'A73521E7-3150-4AD2-AE38-D6B247EE909A' THEN '古法,'");
            sb.AppendLine("                        WHEN 'DB5BF82E-4FDC-4138-B7E0-F56615E2C5D4' THEN '金镶玉,'");
            sb.AppendLine("                        WHEN '26F78CCB-E75E-4197-944B-10F12CD886E8' THEN '螺钿,'");
            sb.AppendLine("                        WHEN '63A884F0-4B89-41B4-BD1F-340421189241' THEN '成品配饰,'");
            sb.AppendLine("                        WHEN '8BE597CB-27BF-40CF-A124-732611E13CD5' THEN '钻石镶嵌,'");
            sb.AppendLine("                        WHEN '7EAAE0CE-D9E4-46CD-9892-4259538BF252' THEN '特价大钻,'");
            sb.AppendLine("                        WHEN '476FF4C6-0648-4B90-8AA7-908467E52DE7' THEN '黄金镶嵌,'");
            sb.AppendLine("                        WHEN 'B9DF5060-D03E-41CF-B67E-78073F104FB9' THEN '铂金镶嵌,'");
            sb.AppendLine("                        WHEN '17750178-FDE5-4330-B322-C39A2CC05550' THEN 'IP,'");
            sb.AppendLine("                        WHEN 'AB597757-F45D-40BA-8F96-B89EA1283CB2' THEN '爆,' ELSE '' END)");
            sb.AppendLine("                    + ( CASE WHEN PriceMechanismId='3DB23018-1FC3-4D43-AF94-5B8B6068B0E6' AND GoldTypeId='757a4843-cb4e-4790-ad3e-df9bc762fce9' THEN '999,' ELSE '' END)");
            sb.AppendLine("                    + ( CASE WHEN PriceMechanismId='3DB23018-1FC3-4D43-AF94-5B8B6068B0E6' AND GoldTypeId='93ba8aac-5f13-4d3c-8e41-448189de4f12' THEN '999.9,' ELSE '' END)");
            sb.AppendLine("                    + ( CASE WHEN PriceMechanismId='3DB23018-1FC3-4D43-AF94-5B8B6068B0E6' AND GoldTypeId='60e752f4-5180-432a-a1a7-44f2d1971fcc' THEN '999.99,' ELSE '' END)");
            sb.AppendLine("                    + ( CASE WHEN PriceMechanismId='ECA2076F-C2EE-4BC5-8BA9-5CEC3D8817C7' AND CategoryItemId='bcd9178e-bebe-44f4-97fa-7c453d820297' THEN '投资金条,'");
            sb.AppendLine("                             WHEN PriceMechanismId='ECA2076F-C2EE-4BC5-8BA9-5CEC3D8817C7' AND CategoryItemId!='bcd9178e-bebe-44f4-97fa-7c453d820297' THEN '工艺金条,' ");
            sb.AppendLine("                            ELSE '' END)");
            // '新品,' is added when fewer than 30 days separate CreateDate from now, so an item
            // created 10 days ago gets it and one created 30 days ago does not.
            sb.AppendLine("	            + (  CASE WHEN (DATEDIFF(day,a.CreateDate,getdate())<30) THEN '新品,' ELSE '' END  + CASE FineMark WHEN 1 THEN '精品,'  ELSE '' END + CASE TopMark WHEN 1 THEN '热销,'  ELSE ''  END  )");
            sb.AppendLine("	            + (  CASE SpecialMark WHEN 1 THEN '惠,'   ELSE  '' END)");
            // Whatever StrHelper.ToWhenSql(OwnScmCodes) returns is placed between this THEN and
            // ELSE. It must therefore be extra WHEN ... THEN clauses or empty text for the SQL to
            // parse.
            sb.AppendLine("	            + (  CASE WHEN A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? " in @SelfScmCodes " : "='ZYC'") + " THEN '自有云仓' ");
            sb.AppendLine("                        " + StrHelper.ToWhenSql(OwnScmCodes) + "");
            sb.AppendLine("                        ELSE  '' END)) AS TagsStr ");
            // Four9ToThree9Mark is 1 for the listed gold type when the category differs from the
            // listed one and the SCM code is self-owned. It is 0 for that gold type with a
            // non-self SCM code, and 2 otherwise. Example: the listed gold type in the excluded
            // category with a self-owned code fails both WHEN branches and gives 2.
            sb.AppendLine("	            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186' AND A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? " in @SelfScmCodes " : "='ZYC'") + ")  THEN  1");
            sb.AppendLine("				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? " not in @SelfScmCodes " : "!='ZYC'") + " ) THEN 0");
            sb.AppendLine("				ELSE  2 END) Four9ToThree9Mark");
            sb.AppendLine("              FROM Product_ProductMain  A  WITH(NOLOCK) ");
            sb.AppendLine("                --LEFT JOIN [dbo].[Activity_ProductPromotionDetail] d WITH(NOLOCK)  ON a.productid=d.productid   ");
            // Append, not AppendLine, leaves the statement open after the outer "where 1=1". Every
            // filter appended later can then start with " and" whether or not another filter came
            // first.
            sb.Append("                WHERE 1=1  AND LockStockNums<A.StockNums  AND A.DeleteMark = 0 AND A.EnabledMark = 1 AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ') ) a where 1=1  ");
            // Only shop search settings whose CategoryId is the certification-wall enum value are
            // passed on to the filter builder.
            var shopSetting = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
            // The search object is handed over as JSON together with the builder and parameter
            // bag, so filters and their parameters land in the same sb and param.
            StrHelper.GetSqlStr(data.ToJson(), sb, param, null, shopSetting);

            // The excluded SCM codes for this customer are applied after the StrHelper filters and
            // before the query runs.
            var ignoreScmconfigList = GetIgnoreScmConfig(data?.CustomerId);

            // A null list gives a null Count, and the comparison is then false, so no NOT IN
            // clause is added.
            if (ignoreScmconfigList?.Count > 0)
            {
                sb.Append(" and A.ScmEnCode not in @IgnoreScmEnCodes");
                param.Add("IgnoreScmEnCodes", ignoreScmconfigList.Select(n => n.ScmEncode).ToList());
            }

            // FirstOrDefault turns an empty result into null for the caller.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProduct>(sb.ToString(), param).FirstOrDefault();
        }

        /// <summary>
        /// Returns a single ResProduct whose OtherFeePrice carries the largest
        /// SaleOtherFeePrice+SaleFeePrice among products filtered by the matching price-add
        /// relation. An aggregate with no GROUP BY always yields one row, with a NULL value when no
        /// product matches.
        /// </summary>
        public ResProduct GetMaxFeeProduct(ReqPriceAddModel data = null)
        {
            StringBuilder sb = new StringBuilder();
            var param = new DynamicParameters();
            sb.Append(@"  SELECT MAX(SaleOtherFeePrice+SaleFeePrice) OtherFeePrice
                from [dbo].[view_Store_ProductMain]  A  With(NoLock) WHERE 1=1     ");
            // The relation is looked up by data?.PriceAddId among all relations. When none
            // matches, FirstOrDefault passes null to GetSqlStr.
            var priceAddRelationModel = GetPriceAddRelationList("").FirstOrDefault(t => t.PriceAddId == data?.PriceAddId);
            StrHelper.GetSqlStr("", sb, param, null, null, null, priceAddRelationModel);
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProduct>(sb.ToString(), param).FirstOrDefault();
        }
        #endregion

        #region 获取产品分类
        /// <summary>
        /// Cache-aside read of the category list with fixed sort codes. A cache hit returns at
        /// once. On a miss, the thread takes the process lock shared with GetCategoryModelList. If
        /// another process has set the Redis marker, the thread waits 100 ms and re-reads; if the
        /// cache is still empty, it queries anyway. Otherwise it sets the marker for one minute and
        /// queries. The marker is only written here and lapses on its one-minute expiry.
        /// </summary>
        public IEnumerable<CategoryModel> GetV2CategoryModelList()
        {
            try
            {
                string cacheKey = "ToolWcfService_ZJDataInfo_GetV2CategoryModelList";
                var list = redisCache.GetCache<List<CategoryModel>>(cacheKey);
                if (list != null)
                {
                    return list;
                }
                lock (lockGetCategoryModelList)
                {
                    string lockKey = "ToolWcfService_ZJDataInfo_GetV2CategoryModelList_lockKey";
                    if (redisCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        Thread.Sleep(100);
                        list = redisCache.GetCache<List<CategoryModel>>(cacheKey);
                        if (list != null)
                        {
                            return list;
                        }
                    }
                    else
                    {
                        // The marker's value is its own key. Only its non-emptiness is checked
                        // above.
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    StringBuilder sb = new StringBuilder();
                    // Listed categories get fixed SortCode strings ('11', '21' and onward in steps
                    // of ten), and all others keep their own SortCode. This query has no ORDER BY,
                    // unlike GetCategoryModelList.
                    sb.Append($@" SELECT CategoryId,CategoryName,ParentId,CASE CategoryId 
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
                    var cateList = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(sb.ToString());
                    // 3.5 * 60 gives a cache lifetime of 210 minutes.
                    redisCache.WriteCache(cateList, cacheKey, DateTime.Now.AddMinutes(3.5 * 60));

                    return cateList;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same cache, lock and marker flow as GetV2CategoryModelList, with its own keys. Full view
        /// rows are ordered by SortCode. Because the process lock is shared, a rebuild of either
        /// list waits for the other.
        /// </summary>
        public IEnumerable<CategoryModel> GetCategoryModelList()
        {
            try
            {
                string cacheKey = "ToolWcfService_ZJDataInfo_GetCategoryModelList";
                var list = redisCache.GetCache<List<CategoryModel>>(cacheKey);
                if (list!=null)
                {
                    return list;
                }
                lock (lockGetCategoryModelList)
                {
                    string lockKey = "ToolWcfService_ZJDataInfo_GetCategoryModelList_lockKey";
                    if (redisCache.GetCache<string>(lockKey).IsNotEmpty())
                    {
                        Thread.Sleep(100);
                        list = redisCache.GetCache<List<CategoryModel>>(cacheKey);
                        if (list != null)
                        {
                            return list;
                        }
                    }
                    else
                    {
                        redisCache.WriteCache<string>(lockKey, lockKey, DateTime.Now.AddMinutes(1));
                    }
                    StringBuilder sb = new StringBuilder();
                    sb.Append(" select * from [dbo].view_Store_Product_Category a where 1=1 Order by SortCode  ");
                    var cateList= new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(sb.ToString());
                  
                    // 2 * 60 gives a cache lifetime of 120 minutes.
                    redisCache.WriteCache(cateList, cacheKey, DateTime.Now.AddMinutes(2 * 60));
                    return cateList;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 获取产品分类      
        /// <summary>
        /// Reads every classification row on each call, with no cache or filter.
        /// </summary>
        public IEnumerable<ClassificationModel> GetClassificationModelList()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT * FROM [dbo].view_Store_Product_Classification ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ClassificationModel>(sb.ToString());
        }
        #endregion
        #region 获取TagSize    
        /// <summary>
        /// Looks up tag items by id with a Dapper-expanded IN list. The repository is always
        /// created from "ZJBaseDbRead".
        /// </summary>
        public IEnumerable<TagItemEntity> GetTagItemList(List<string> data, IRepository db = null)
        {
            StringBuilder sb = new StringBuilder();
            var param = new DynamicParameters();
            sb.Append(" select * from [dbo].[view_Store_Product_TagItem] where TagItemId in @TagItemIds");
            // A null argument becomes an empty list, so the IN parameter is always a list.
            param.Add("TagItemIds", data ?? new List<string>());
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<TagItemEntity>(sb.ToString(), param);
        }
        #endregion

        #region 获取金色分类    
        /// <summary>
        /// Returns the distinct gold types among products that pass the shared filters, ordered by
        /// the gold type's SortCode. SortCode is in the DISTINCT column list, which lets ORDER BY
        /// use it.
        /// </summary>
        public IEnumerable<GoldTypeEntity> GetGoldTypeList(ProductSearch data)
        {
            StringBuilder sb = new StringBuilder();
            var param = new DynamicParameters();
            sb.Append(" select distinct A.GoldTypeId,B.GoldTypeName,B.SortCode from [dbo].[view_Store_ProductMain] A WITH (NOLOCK) inner join [dbo].[view_Store_Product_GoldType] b  WITH (NOLOCK) on A.GoldTypeId=b.GoldTypeId");
            // With a GoodsMark, products are joined to promotion details and limited to that
            // promotion id. The WHERE is then opened by that condition rather than by 1=1. Either
            // way, later filters can start with " and".
            if (!data.GoodsMark.IsEmpty())
            {
                sb.Append("  right join [dbo].view_Store_ProductPromotionDetail d WITH (NOLOCK) on a.productid=d.productid   ");
                sb.Append("  where d.ProductPromotionMainId=@PromotionMainIdFilter");
                param.Add("PromotionMainIdFilter", data.GoodsMark);
            }
            else
            {
                sb.Append("  where 1=1  ");
            }
            // Same certification-wall settings, StrHelper filters and SCM exclusion as
            // GetProductEntity. Here the filters apply to view_Store_ProductMain rows aliased A.
            var shopSetting = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
            StrHelper.GetSqlStr(data.ToJson(), sb, param, null, shopSetting);

            var ignoreScmconfigList = GetIgnoreScmConfig(data?.CustomerId);

            if (ignoreScmconfigList?.Count > 0)
            {
                sb.Append(" and A.ScmEnCode not in @IgnoreScmEnCodes");
                param.Add("IgnoreScmEnCodes", ignoreScmconfigList.Select(n => n.ScmEncode).ToList());
            }

            // ORDER BY goes last, after every WHERE condition has been appended.
            sb.Append(" Order by B.SortCode  ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<GoldTypeEntity>(sb.ToString(), param);
        }
        #endregion

        #region 获取产品分类    
        /// <summary>
        /// Returns the categories of products that pass the shared filters, with one row per
        /// category through GROUP BY, ordered by SortCode.
        /// </summary>
        public IEnumerable<CategoryModel> GetCategoryList(ProductSearch data)
        {
            StringBuilder sb = new StringBuilder();
            var param = new DynamicParameters();
            sb.Append(" select A.CategoryId,B.CategoryName,B.SortCode from [dbo].[view_Store_ProductMain] A  WITH (NOLOCK) inner join [dbo].[view_Store_Product_Category] b  WITH (NOLOCK) on A.CategoryId=b.CategoryId  ");
            // Promotion restriction identical to GetGoldTypeList, keyed by GoodsMark.
            if (!data.GoodsMark.IsEmpty())
            {
                sb.Append("  right join [dbo].view_Store_ProductPromotionDetail d  WITH (NOLOCK)  on a.productid=d.productid   ");
                sb.Append("  where d.ProductPromotionMainId=@PromotionMainIdFilter");
                param.Add("PromotionMainIdFilter", data.GoodsMark);
            }
            else
            {
                sb.Append("  where 1=1  ");
            }
            // Filter pipeline shared with GetProductEntity and GetGoldTypeList.
            var shopSetting = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
            StrHelper.GetSqlStr(data.ToJson(), sb, param, null, shopSetting);

            var ignoreScmconfigList = GetIgnoreScmConfig(data?.CustomerId);

            if (ignoreScmconfigList?.Count > 0)
            {
                sb.Append(" and A.ScmEnCode not in @IgnoreScmEnCodes");
                param.Add("IgnoreScmEnCodes", ignoreScmconfigList.Select(n => n.ScmEncode).ToList());
            }

            // GROUP BY and ORDER BY are appended only after all filters, because SQL requires
            // WHERE conditions to come before them.
            sb.Append("  group by  A.CategoryId ,B.CategoryName,B.SortCode  ");
            sb.Append(" Order by B.SortCode  ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CategoryModel>(sb.ToString(), param);
        }
        #endregion
    }
}
