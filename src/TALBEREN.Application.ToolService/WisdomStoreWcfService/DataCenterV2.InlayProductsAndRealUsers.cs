/*
 * Builds and runs read-only catalogue queries on the "ZJBaseDbRead" repository with Dapper
 * parameters: a filtered product list with computed tag text, the stock-size rows of four
 * attribute categories (21 to 24) filtered from either a JSON query or a search object, and
 * real-name user records filtered by JSON flags. Each query method builds SQL text in a
 * StringBuilder and adds parameters beside it. Where used, StrHelper.GetV2SqlStr then receives
 * both for shared filters, and supplier codes from GetIgnoreScmConfig are excluded last.
 * SelfScmCodes decides whether self-owned supplier tests use an IN list or one fixed code.
 * Price-mechanism lists go through a Redis cache with a per-customer key and a one-hour expiry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dapper;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.DataBase.Repository;
using Learun.Util;
using Learun.Util.Common;
using Newtonsoft.Json;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolService.Common;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV2
    {
        #region 获取镶嵌商品列表

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="pagination"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ResInlayProductList> GetInlayProductList(Pagination pagination, InlayProductSearch data)
        {
            // The text and the parameters are built in step, so every @name appended to sql must
            // also be added to dynamicParam before the query runs.
            StringBuilder sql = new StringBuilder();
            var dynamicParam = new Dapper.DynamicParameters();
            // The inner query keeps enabled, undeleted, non-accessory products whose locked stock
            // is below total stock, minus one supplier code, and it returns StockNums net of
            // locked stock. NewMark is 1 when CreateDate is under 30 days old. TagsStr joins
            // comma-ended labels from the buy category, the new, fine and top marks, the special
            // mark, and a supplier label chosen through SelfScmCodes or
            // StrHelper.ToWhenSql(OwnScmCodes). The outer "where 1=1" lets later filters begin
            // with AND.
            sql.Append(@"  SELECT  StockNums,[ProductId],[GoodsNo],[ZhaiYao],ProductIntId, SpecialMark,CategoryId,CategoryName,CategoryItemId,
	                Title,[GoldTypeId],GoldTypeName,PriceMechanismId, SellPrice,MarketPrice,ClassificationId,ScmEnCode,[AccessoryFeePrice],[OtherFeePrice],  				
	                [NewMark],[FineMark],MainStoneMark,StockShowModel, VideoUrl,SpecialPrice,a.SortCode	,
	                [OrderCount], CoverPicture, MinGoldWeight,  MaxGoldWeight,[SaleOtherFeePrice] as MinSaleOtherFeePrice 				
	                ,[SaleFeePrice] as MinSaleFeePrice , [CreateDate] ,[SaleFeePriceUnit],[SaleOtherFeePriceUnit],TagAlbumsStr,TagsStr,Four9ToThree9Mark,a.SellPriceType,a.ProductFixedPriceMark,a.BuyCategoryId 'PriceAddId'  FROM (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,ImgUrl AS CoverPicture,a.CreateDate,a.CostPrice,TopMark,case when DATEDIFF(day,a.CreateDate,getdate())<30 then 1 else 0 end as NewMark,FineMark, [ZhaiYao],A.CategoryId,[GoldTypeId],a.BuyCategoryId,PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory,a.Content
              ,   ( CASE WHEN[GoldTypeName] IS NULL THEN[Title]  ELSE [GoldTypeName] + ' ' + [Title] END) AS Title,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockNums , ProductIntId,MarketPrice,A.VideoUrl,ClassificationId,MainStoneMark,IIF(MainStoneMark=1 or SpecialMark=1,1,0) SpecialMark,A.GoodsParameters
              , SpecialPrice,StockShowModel
              , SaleOtherFeePrice ,  SaleFeePrice,ISNULL(A.SalePrice,0) SellPrice
              --,   case when SalePrice=0 or SalePrice is null then (case when GoldTypeId='d675aac6-b963-4a71-b7b2-1902d0025f88' then [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice])*0.755 else [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice]) end) else SalePrice end as SellPrice 
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],[SaleOtherFeePriceUnit],(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,A.Tags,a.UnitName,isnull(a.Tags,'') TagAlbumsStr
               , (  IIF(a.BuyCategoryId='6ee8d471-0f21-4f6d-b040-4a16bfca85bf','爆款',b.BuyCategoryName)+','
	            + (  CASE WHEN (DATEDIFF(day,a.CreateDate,getdate())<30) THEN '新品,' ELSE '' END  + CASE FineMark WHEN 1 THEN '精品,'  ELSE '' END + CASE TopMark WHEN 1 THEN '热销,'  ELSE ''  END  )
	            + (  CASE SpecialMark WHEN 1 THEN '惠,'   ELSE  '' END)
	            + (  CASE WHEN A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? $" in ({SelfScmCodes.Select(t => t.TagId).GetWhereIds()} ) " : "='ZYC'") + @" THEN '自有云仓' 
                        " + StrHelper.ToWhenSql(OwnScmCodes) + @"
                        ELSE  '' END)) AS TagsStr 
	            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? $" in ({SelfScmCodes.Select(t => t.TagId).GetWhereIds()} ) " : "='ZYC'") + @")  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? $" not in ({SelfScmCodes.Select(t => t.TagId).GetWhereIds()} ) " : "!='ZYC'") + @" ) THEN 0
				ELSE  2 END) Four9ToThree9Mark,a.SellPriceType,a.ProductFixedPriceMark
              FROM Product_ProductMain  A  WITH(NOLOCK) 
              --LEFT JOIN [dbo].[Activity_ProductPromotionDetail] d WITH(NOLOCK)  ON a.productid=d.productid   
			  LEFT JOIN dbo.Product_BuyCategorys b WITH(NOLOCK) ON b.BuyCategoryId=a.BuyCategoryId
               WHERE 1=1  AND LockStockNums<A.StockNums  AND A.DeleteMark = 0 AND A.EnabledMark = 1 AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ')
                ) a where 1=1   ");
            // The customer's price-mechanism details are looked up once and only handed to
            // GetV2SqlStr; a null CustomerId is passed on as null.
            var customPriceList = GetAllPriceMechanismDetails(data?.CustomerId);
            List<PlusTagItems> plusTagItems = new List<PlusTagItems>();
            // Global tag items are fetched only when tag item ids were supplied; otherwise an
            // empty list goes to GetV2SqlStr.
            if (data.TagItemId != null && data.TagItemId.Count > 0)
            {
                plusTagItems = GetGlobalTagItemList(data).ToList();
            }

            // The shared V2 filters get this same builder and parameter set, so they sit on the
            // outer query whose alias is a.
            StrHelper.GetV2SqlStr("", sql, dynamicParam, plusTagItems, customPriceList, null, data);
            // The ignore clause is appended after the shared filters; Dapper expands the list
            // parameter into an IN list, and A matches the alias a because SQL Server names are
            // case-insensitive by default.
            var ignoreScmConfigList = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigList?.Count > 0)
            {
                sql.Append(" and A.ScmEnCode not in @IgnoreScmCodes");
                dynamicParam.Add("@IgnoreScmCodes", ignoreScmConfigList.Select(n => n.ScmEncode).ToList());
            }
            // With no pagination every matching row is returned; otherwise the repository's paged
            // overload of FindList is used.
            if (pagination == null)
            {
                return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResInlayProductList>(sql.ToString(), dynamicParam);
            }
            else
            {
                return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResInlayProductList>(sql.ToString(), dynamicParam, pagination);
            }
        }
        #endregion

        /// <summary>
        /// 使用中
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        public IEnumerable<ProductStockSizeEntity> GetProductStockSizes(string queryJson)
        {
            var queryParam = queryJson.ToJObject();
            var sql = new StringBuilder();
            var dynamicParam = new Dapper.DynamicParameters();
            var whereSqls = new List<string>();
            // Each of the four categories adds one SELECT: rows with the given values when its
            // JSON array has items, otherwise every row of that category. Categories 21 and 22
            // compare ValueDec, and 23 and 24 compare ValueStr.
            var StockSizes = queryParam["StockSizes"].ToList();
            if (StockSizes.Count > 0)
            {
                whereSqls.Add(@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=21 AND a.ValueDec IN @StockSizeValues ");
                // JSON values are turned into strings before binding, so numbers such as 10 are
                // sent as "10".
                dynamicParam.Add("@StockSizeValues", StockSizes.Select(s => s.ToString()).ToList());
            }
            else
            {
                whereSqls.Add(@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=21");
            }
            // Stone weights are category 22 and, like stock sizes, are matched on ValueDec.
            var StoneWeights = queryParam["StoneWeights"].ToList();
            if (StoneWeights.Count > 0)
            {
                whereSqls.Add(@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=22 AND ValueDec IN @StoneWeightValues ");
                dynamicParam.Add("@StoneWeightValues", StoneWeights.Select(s => s.ToString()).ToList());
            }
            else
            {
                whereSqls.Add(@"SELECT  a.*
                        FROM    Product_ProductStockSize a
                                INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
                        WHERE   b.DeleteMark = 0
                                AND b.EnabledMark = 1 AND a.CategoryId=22");
            }
            // Clarity values are category 23 and are matched on the text column ValueStr.
            var claritys = queryParam["Claritys"].ToList();
            if (claritys.Count > 0)
            {
                whereSqls.Add(@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=23 AND ValueStr IN @ClarityValues ");
                dynamicParam.Add("@ClarityValues", claritys.Select(s => s.ToString()).ToList());
            }
            else
            {
                whereSqls.Add($@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=23");
            }
            // Colour values are category 24 and are also matched on ValueStr.
            var colors = queryParam["Colors"].ToList();
            if (colors.Count > 0)
            {
                whereSqls.Add(@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=24 AND ValueStr IN @ColorValues ");
                dynamicParam.Add("@ColorValues", colors.Select(s => s.ToString()).ToList());
            }
            else
            {
                whereSqls.Add($@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=24");
            }
            if (whereSqls.Count > 0)
            {
                // The four SELECTs are joined with UNION ALL into the derived table x, which the
                // ProductId filters below name. For example, StockSizes [10,12] with the other
                // arrays empty returns category 21 rows of 10 or 12 plus every row of categories
                // 22, 23 and 24.
                sql.Append($"SELECT * FROM( {string.Join("\r\nUNION ALL\r\n", whereSqls)}) x WHERE 1=1 ");
            }
            else
            {
                sql.Append(@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1");
            }
            // A single ProductId and a ProductIds list may both be given; each is ANDed on, so
            // together they narrow the result.
            if (!queryParam["ProductId"].IsEmpty())
            {
                sql.Append(" AND x.ProductId = @ProductId ");
                dynamicParam.Add("@ProductId", queryParam["ProductId"].ToString());
            }
            if (!queryParam["ProductIds"].IsEmpty())
            {
                var productIds = queryParam["ProductIds"].ToList();
                sql.Append(" AND x.ProductId In @ProductIds ");
                dynamicParam.Add("@ProductIds", productIds.Select(s => s.ToString()).ToList());
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductStockSizeEntity>(sql.ToString(), dynamicParam).ToList();
        }

        /// <summary>
        /// 使用中
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ProductStockSizeEntity> GetProductStockSizes(InlayProductSearch data)
        {
            StringBuilder sql = new StringBuilder();
            var dynamicParam = new Dapper.DynamicParameters();
            // Stock-size rows t are joined to a subquery a of enabled, non-accessory, in-stock
            // products, with a null DeleteMark counted as 0. Filters from GetV2SqlStr and the
            // ignore clause can therefore refer to alias a.
            sql.Append($@" SELECT t.*
                    FROM Product_ProductStockSize t with(nolock)
                    INNER JOIN (SELECT  a.ProductId,a.GoodsNo,A.CategoryItemId,A.CategoryItemName,A.CategoryName,A.GoldTypeName,a.ClassificationName,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	                    ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? $" in ({SelfScmCodes.Select(t => t.TagId).GetWhereIds()} ) " : "='ZYC'") + @")  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode " + (SelfScmCodes.IsNotEmptyList() ? $" not in ({SelfScmCodes.Select(t => t.TagId).GetWhereIds()} ) " : "!='ZYC'") + @" ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
                            ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight
							,a.Title,a.ZhaiYao,Tags,a.BuyCategoryId
                    FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 AND a.EnabledMark=1 AND ISNULL(A.DeleteMark,0) = 0 AND A.AccessoriesMark<>1 AND LockStockNums<A.StockNums AND A.ScmEnCode NOT IN ('ZLFNQKJ')) a ON a.ProductId = t.ProductId ");
            // The category conditions are gathered in sb and put in one bracket, so their ORs
            // cannot escape past the surrounding ANDs.
            sql.Append("\n where 1=1 ");
            StringBuilder sb = new StringBuilder();
            sb.Append("\n AND ( \n");
            // isOrFlag is false only for the first condition, so no OR comes before it; once set
            // true, each later condition gets a leading OR. The result reads like "AND (
            // (t.CategoryId=21 AND t.ValueDec IN @StockSizeValues) OR (t.CategoryId=22) OR
            // (t.CategoryId=23) OR (t.CategoryId=24) )".
            var isOrFlag = false;

            if (data.StockSizes.IsNotEmptyList())
            {
                sb.Append($"  {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=21 AND t.ValueDec IN @StockSizeValues)");
                // Here the search object's lists are bound as they are, not turned into strings as
                // in the JSON overload.
                dynamicParam.Add("@StockSizeValues", data.StockSizes);
            }
            else
            {
                sb.Append($" {(isOrFlag ? "\n\t OR" : "")}    (t.CategoryId=21) ");
            }
            isOrFlag = true;
            if (data.StoneWeights.IsNotEmptyList())
            {
                sb.Append($"  {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=22 AND t.ValueDec IN @StoneWeightValues)");
                dynamicParam.Add("@StoneWeightValues", data.StoneWeights);
            }
            else
            {
                sb.Append($" {(isOrFlag ? "\n\t OR" : "")}    (t.CategoryId=22) ");
            }
            if (data.Claritys.IsNotEmptyList())
            {
                sb.Append($"  {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=23 AND t.ValueStr IN @ClarityValues)");
                dynamicParam.Add("@ClarityValues", data.Claritys);
            }
            else
            {
                sb.Append($" {(isOrFlag ? "\n\t OR" : "")}    (t.CategoryId=23) ");
            }
            if (data.Colors.IsNotEmptyList())
            {
                sb.Append($"  {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=24 AND t.ValueStr IN @ColorValues)");
                dynamicParam.Add("@ColorValues", data.Colors);
            }
            else
            {
                sb.Append($" {(isOrFlag ? "\n\t OR" : "")}    (t.CategoryId=24) ");
            }

            sb.Append("\n ) ");
            sql.Append(sb);
            var plusTagItems = new List<PlusTagItems>();
            if (data.TagItemId != null && data.TagItemId.Count > 0)
            {
                plusTagItems = GetGlobalTagItemList(data).ToList();
            }
            // Unlike the product list, no price-mechanism details are passed here, only the tag
            // items and the search object.
            StrHelper.GetV2SqlStr("", sql, dynamicParam, plusTagItems, null, null, data);
            var ignoreScmConfigList = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigList?.Count > 0)
            {
                sql.Append(" and A.ScmEnCode not in @IgnoreScmCodes");
                dynamicParam.Add("@IgnoreScmCodes", ignoreScmConfigList.Select(n => n.ScmEncode).ToList());
            }
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductStockSizeEntity>(sql.ToString(), dynamicParam).ToList();
        }

        /// <summary>
        /// 获取实名审核用户列表
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        public IEnumerable<CustomerRealUserModel> GetRalUserList(string queryJson)
        {
            var whereSql = "";
            var dynamicParam = new Dapper.DynamicParameters();
            // With an empty queryJson no filter is added, and every record comes back ordered by
            // CreateDate.
            if (!queryJson.IsEmpty())
            {
                var queryParam = queryJson.ToJObject();
                //请求参数需为“1”
                if (!queryParam["StoreMark"].IsEmpty() && queryParam["StoreMark"].ToString() == "1")
                {
                    // Keeps users whose customer has StoreMark=1 and whose UserRealName differs
                    // from ExpandA. The explicit IS NULL tests are needed because != with a null
                    // side is never true in SQL.
                    whereSql += $@" AND EXISTS( SELECT 1 FROM dbo.Client_CustomerMain a WHERE 1=1 AND a.CustomerId=r.CustomerId AND a.StoreMark=1)
                                        AND ( r.UserRealName!=r.ExpandA OR UserRealName IS NULL OR ExpandA IS NULL )";
                }
                if (queryParam["CustomerIds"].IsNotEmpty())
                {
                    // The value is split on commas as it stands, so "a,b" binds the two ids "a"
                    // and "b"; spaces after the commas are kept.
                    var CustomerIds = queryParam["CustomerIds"].ToString().Split(',').ToList();
                    whereSql += " AND  r.CustomerId in @CustomerIds";
                    dynamicParam.Add("@CustomerIds", CustomerIds);
                }
                //复审标志（只在复审列表查询的标志）
                if (!queryParam["CompanyCardFlag"].IsEmpty() && queryParam["CompanyCardFlag"].ToString() == "1")
                {
                    // Recheck list: UserCategoryId 1 with LicenseCheckMark 2, where either a
                    // licence picture exists but company number, company name or ExpandA is blank,
                    // or an ID picture exists but real name or ID code is blank. ISNULL(...,'')
                    // counts a null as blank.
                    whereSql += " and [UserCategoryId]=1 and [LicenseCheckMark]=2 and ((LicenseCheckMark=2 and isnull(CompanyLicensePictures,'')<>'' and (ISNULL(CompanyNo,'')='' OR ISNULL(CompanyName,'')='' OR ISNULL(ExpandA,'')='')) or (isnull(UserCodeAPictures,'')<>'' and (ISNULL(UserRealName,'')='' OR ISNULL(UserCode,'')='')))  ";
                    // Customers with any record whose ExpandTags contains the fixed marker text
                    // are also left out, whichever record it is.
                    whereSql += " and not exists( select 1 from Client_CustomerRealUser u where [ExpandTags] like '%自动识别0606%' and u.customerid = r.customerid ) ";
                }
            }
            // The rows are put into a HashSet, so whether equal records merge depends on the
            // equality of CustomerRealUserModel.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CustomerRealUserModel>($"select  * from Client_CustomerRealUser r where 1=1 {whereSql} order by CreateDate asc ", dynamicParam).ToHashSet();
        }


        /// <summary>
        /// 保存实名审核用户
        /// </summary>
        /// <param name="realUserModel"></param>
        public void SaveRalUserModel(CustomerRealUserModel realUserModel)
        {
            // The whole model is written through the repository's Update, with nothing read back
            // or checked here.
            new RepositoryFactory().BaseRepository("ZJBaseDbReadc").Update(realUserModel);
        }

        //协同3.0_门店黄金采购模式，老设置获取费率信息接口（查询）
        public List<AllPriceMechanismList> GetAllPriceMechanismList(string customerId)
        {
            // Any exception from the cache, the price centre or the mapping reaches the caller.
            try
            {
                // The key has the customer id as its suffix, so a null id gives a key ending in
                // the colon.
                string cacheKey = "ToolWcfService_PriceMechanismUtil_GetAllPriceMechanismList_:" + customerId;

                var cacheResult = redisCache.GetCache<List<AllPriceMechanismList>>(cacheKey);
                // A cached empty list counts as a miss, so a customer with no price sets is looked
                // up again and rewritten on each call.
                if (cacheResult != null && cacheResult.Count > 0)
                {
                    return cacheResult;
                }

                var priceMechanismList = new List<AllPriceMechanismList>();

                var priceCenter = new PriceMechanismCenter();
                var priceMechanismModel = priceCenter.GetMode(customerId);
                // The customer's mode gives the V2 gold price set id, which is null when GetMode
                // returns null, and that id selects the price sets.
                var shopV2SetId = priceMechanismModel?.ShopGoldPriceV2SetId;
                var setList = priceCenter.GetAllAddPriceGolds(shopV2SetId).ToList();
                foreach (var item in setList)
                {
                    var details = new AllPriceMechanismList();
                    // Each set is copied into a new AllPriceMechanismList. Its gold weight JSON is
                    // then read into CostGramWeightList, left null when the JSON is null, and the
                    // list is tagged with the customer id.
                    CommonMethod.Mapper<AllPriceMechanismList, AllPriceMechanismModel>(item, ref details);
                    details.CostGramWeightList = item.GoldWeightJson?.ToObject<List<GoldWeightModel>>();
                    details.CustomerId = customerId;
                    priceMechanismList.Add(details);
                }

                // The list is cached for one hour from local time, so price-set changes may take
                // up to an hour to appear.
                redisCache.WriteCache(priceMechanismList, cacheKey, DateTime.Now.AddHours(1));

                return priceMechanismList;
            }
            catch (Exception e)
            {

                throw e;
            }
        }
    }
}
