/*
 * Builds and runs read-only SQL queries for the partial DataCenter class. One query lists inlay
 * products with a computed title, available stock, a tag text and a three-way purity mark; two
 * others return stock size rows in categories 21 to 24 for products that are enabled and not
 * deleted. Each method assembles SQL text in a StringBuilder and Dapper DynamicParameters
 * together, so every appended clause that names a parameter must have a matching dp.Add before the
 * query runs. The product list and the typed stock-size query both go through StrHelper.GetSqlStr
 * and the customer's ignored supply chain codes, and all three read from the "ZJBaseDbRead"
 * repository.
 */
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenter
    {
        /// <summary>
        /// 获取镶嵌作品列表
        /// </summary>
        public IEnumerable<ResInlayProductList> GetInlayProductList(Pagination pagination, InlayProductSearch data)
        {
            // sb collects the SQL and dp the values it names. Both are handed on to
            // StrHelper.GetSqlStr, which may append to each, so they must stay paired.
            StringBuilder sb = new StringBuilder();
            DynamicParameters dp = new DynamicParameters();
            // The outer select reads a derived table aliased a, and the trailing "where 1=1" lets
            // later filters start with AND. StockNums is returned as StockNums minus
            // LockStockNums, and rows are kept only when LockStockNums is below StockNums, so the
            // value is always positive. NewMark is 1 for rows created less than 30 days ago. Title
            // gets the gold type name and a space in front when that name is not null. SellPrice
            // is 0 when SalePrice is null.
            sb.Append($@"  SELECT  StockNums,[ProductId],[GoodsNo],[ZhaiYao],ProductIntId, SpecialMark,CategoryId,CategoryName,CategoryItemId,
	                Title,[GoldTypeId],GoldTypeName,PriceMechanismId, SellPrice,MarketPrice,ClassificationId,ScmEnCode,[AccessoryFeePrice],[OtherFeePrice],  				
	                [NewMark],[FineMark],MainStoneMark,StockShowModel, VideoUrl,SpecialPrice,a.SortCode	,
	                [OrderCount], CoverPicture, MinGoldWeight,  MaxGoldWeight,[SaleOtherFeePrice] as MinSaleOtherFeePrice 				
	                ,[SaleFeePrice] as MinSaleFeePrice , [CreateDate] ,[SaleFeePriceUnit],[SaleOtherFeePriceUnit],TagAlbumsStr,TagsStr,Four9ToThree9Mark  FROM (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,ImgUrl AS CoverPicture,a.CreateDate,a.CostPrice,TopMark,case when DATEDIFF(day,a.CreateDate,getdate())<30 then 1 else 0 end as NewMark,FineMark, [ZhaiYao],A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory,a.Content
              ,   ( CASE WHEN[GoldTypeName] IS NULL THEN[Title]  ELSE [GoldTypeName] + ' ' + [Title] END) AS Title,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockNums , ProductIntId,MarketPrice,A.VideoUrl,ClassificationId,MainStoneMark,IIF(PriceMechanismId='7EAAE0CE-D9E4-46CD-9892-4259538BF252' or SpecialMark=1,1,0) SpecialMark,A.GoodsParameters
              , SpecialPrice,StockShowModel
              , SaleOtherFeePrice ,  SaleFeePrice,ISNULL(A.SalePrice,0) SellPrice
              --,   case when SalePrice=0 or SalePrice is null then (case when GoldTypeId='d675aac6-b963-4a71-b7b2-1902d0025f88' then [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice])*0.755 else [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice]) end) else SalePrice end as SellPrice 
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],[SaleOtherFeePriceUnit],(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,A.Tags,a.UnitName,isnull(a.Tags,'') TagAlbumsStr
               , ( ( CASE PriceMechanismId WHEN 'EE989A11-ECEF-4876-A0C9-313E1832278C' THEN '5G,' ELSE  '' END)
	            + (   CASE PriceMechanismId WHEN 'CE59E4CF-11C6-4D26-92D6-26011D216480' THEN '3D,' ELSE  '' END)
	            + (  CASE PriceMechanismId WHEN '17750178-FDE5-4330-B322-C39A2CC05550' THEN 'IP,' ELSE '' END)
	            + (  CASE PriceMechanismId WHEN '1530CF85-E418-446A-B09F-353936CB6ECA' THEN '18K,' ELSE '' END)
	            + (  CASE PriceMechanismId WHEN '18B484A2-C8EE-4626-9154-116D462EEE09' THEN '铂金,' ELSE '' END)
	            + (  CASE PriceMechanismId WHEN 'A73521E7-3150-4AD2-AE38-D6B247EE909A' THEN '古法,' ELSE '' END)
	            + (  CASE WHEN PriceMechanismId='AB597757-F45D-40BA-8F96-B89EA1283CB2' THEN '爆,' ELSE '' END)
	            + (  CASE WHEN PriceMechanismId='8BE597CB-27BF-40CF-A124-732611E13CD5' THEN '钻石镶嵌,' ELSE '' END)
	            + (  CASE WHEN PriceMechanismId='B9DF5060-D03E-41CF-B67E-78073F104FB9' THEN '铂金镶嵌,' ELSE '' END)
	            + (  CASE WHEN PriceMechanismId='7EAAE0CE-D9E4-46CD-9892-4259538BF252' THEN '特价大钻,' ELSE '' END)
	            + (  CASE WHEN PriceMechanismId='3DB23018-1FC3-4D43-AF94-5B8B6068B0E6' AND GoldTypeId='757a4843-cb4e-4790-ad3e-df9bc762fce9' THEN '999,' ELSE '' END)
	            + (  CASE WHEN PriceMechanismId='3DB23018-1FC3-4D43-AF94-5B8B6068B0E6' AND GoldTypeId='93ba8aac-5f13-4d3c-8e41-448189de4f12' THEN '999.9,' ELSE '' END)
	            + (  CASE WHEN PriceMechanismId='3DB23018-1FC3-4D43-AF94-5B8B6068B0E6' AND GoldTypeId='60e752f4-5180-432a-a1a7-44f2d1971fcc' THEN '999.99,' ELSE '' END)
	            + (  CASE PriceMechanismId WHEN 'F7CAD3EB-5ED5-4EF9-8EE0-E35C0252B48C' THEN '5D,' ELSE '' END)
	            + (  CASE WHEN PriceMechanismId='ECA2076F-C2EE-4BC5-8BA9-5CEC3D8817C7' AND  CategoryItemId='bcd9178e-bebe-44f4-97fa-7c453d820297' THEN '投资金条,'
			              WHEN PriceMechanismId='ECA2076F-C2EE-4BC5-8BA9-5CEC3D8817C7' AND  CategoryItemId!='bcd9178e-bebe-44f4-97fa-7c453d820297' THEN '工艺金条,'
			              ELSE '' END)
	            + (  CASE WHEN (DATEDIFF(day,a.CreateDate,getdate())<30) THEN '新品,' ELSE '' END  + CASE FineMark WHEN 1 THEN '精品,'  ELSE '' END + CASE TopMark WHEN 1 THEN '热销,'  ELSE ''  END  )
	            + (  CASE SpecialMark WHEN 1 THEN '惠,'   ELSE  '' END)
	            + (  CASE WHEN A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " in (" + SelfScmCodes.Select(t => { return t.TagId; }).ToList().GetWhereIds() + " ) " : "='ZYC'")} THEN '自有云仓' 
                        {DataCenter.OwnScmCodes.ToWhenSql()}
                        ELSE  '' END)) AS TagsStr 
	            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " in (" + SelfScmCodes.Select(t => { return t.TagId; }).ToList().GetWhereIds() + " ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " not in (" + SelfScmCodes.Select(t => { return t.TagId; }).ToList().GetWhereIds() + " ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
              FROM Product_ProductMain  A  WITH(NOLOCK) 
              --LEFT JOIN [dbo].[Activity_ProductPromotionDetail] d WITH(NOLOCK)  ON a.productid=d.productid   
               WHERE 1=1  AND LockStockNums<A.StockNums  AND A.DeleteMark = 0 AND A.EnabledMark = 1 AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ')
                ) a where 1=1   ");
            // Only the customer's search settings in the 认证墙 category are passed on as filters.
            // data must be non-null, because the tag check below reads data.TagItemId without a
            // null guard.
            List<ShopSearchSetting> searchSettings = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
            List<PlusTagItems> plusTagItems = new List<PlusTagItems>();
            // Global tag items are looked up only when tag ids were given; otherwise GetSqlStr
            // receives an empty list.
            if (data.TagItemId != null && data.TagItemId.Count > 0)
            {
                plusTagItems = GetGlobalTagItemList(data).ToList();
            }
            // GetSqlStr appends its filters after the outer "where 1=1", so they constrain the
            // derived table's columns through alias a.
            StrHelper.GetSqlStr("", sb, dp, Tags: plusTagItems, searchSettings: searchSettings, inlayProductSearch: data);
            List<CustomIgnoreScmConfigEntity> ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
            {
                // The clause is added only when at least one ignored code exists. Dapper expands
                // the list bound to @IgnoreScmCodes into the IN list.
                sb.Append(" and A.ScmEnCode not in @IgnoreScmCodes");
                dp.Add("@IgnoreScmCodes", ignoreScmConfigs.Select(n => n.ScmEncode).ToList());
            }
            // Without pagination every matching row is returned. Otherwise the repository's paging
            // overload applies the Pagination settings.
            if (pagination == null)
            {
                return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResInlayProductList>(sb.ToString(), dp);
            }
            else
            {
                return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResInlayProductList>(sb.ToString(), dp, pagination);
            }
        }
        /// <summary>
        /// Reads filters from a JSON string and builds one select per category (21 to 24). It joins
        /// them with UNION ALL inside derived table x and then narrows x by product id.
        /// </summary>
        public IEnumerable<ProductStockSizeEntity> GetProductStockSizes(string queryJson)
        {
            var queryParam = queryJson.ToJObject();
            var sb = new StringBuilder();
            var dp = new DynamicParameters();
            List<string> sqlList = new List<string>();

            // A missing or empty StockSizes array returns every category 21 row. For example,
            // {"StockSizes":[16,17]} gives category 21 rows with ValueDec 16 or 17, plus all rows
            // of categories 22, 23 and 24.
            List<JToken> StockSizes = (queryParam["StockSizes"] ?? new JArray()).ToList();
            if (StockSizes.Count > 0)
            {
                // Every branch joins Product_ProductMain so that only enabled, non-deleted
                // products contribute rows.
                sqlList.Add($@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=21 AND a.ValueDec IN @StockSizeValues ");
                // Array items are turned into strings with ToString before binding, for this
                // category and the three below.
                dp.Add("@StockSizeValues", StockSizes.Select(s => s.ToString()).ToList());
            }
            else
            {
                sqlList.Add($@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=21");
            }

            // Category 22 is filtered on ValueDec in the same way, and is unfiltered when
            // StoneWeights is absent or empty.
            List<JToken> StoneWeights = (queryParam["StoneWeights"] ?? new JArray()).ToList();
            if (StoneWeights.Count > 0)
            {
                sqlList.Add($@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=22 AND ValueDec IN @StoneWeightValues ");
                dp.Add("@StoneWeightValues", StoneWeights.Select(s => s.ToString()).ToList());
            }
            else
            {
                sqlList.Add($@"SELECT  a.*
                        FROM    Product_ProductStockSize a
                                INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
                        WHERE   b.DeleteMark = 0
                                AND b.EnabledMark = 1 AND a.CategoryId=22");
            }

            // Categories 23 and 24 compare ValueStr rather than ValueDec.
            List<JToken> Claritys = (queryParam["Claritys"] ?? new JArray()).ToList();
            if (Claritys.Count > 0)
            {
                sqlList.Add($@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=23 AND ValueStr IN @ClarityValues ");
                dp.Add("@ClarityValues", Claritys.Select(s => s.ToString()).ToList());
            }
            else
            {
                sqlList.Add($@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=23");
            }
            // Colors filters category 24 on ValueStr and falls back to all category 24 rows when
            // absent or empty.
            List<JToken> Colors = (queryParam["Colors"] ?? new JArray()).ToList();
            if (Colors.Count > 0)
            {
                sqlList.Add($@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=24 AND ValueStr IN @ColorValues ");
                dp.Add("@ColorValues", Colors.Select(s => s.ToString()).ToList());
            }
            else
            {
                sqlList.Add($@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1 AND a.CategoryId=24");
            }

            // Wrapping the union in x lets the ProductId clauses below apply to every category at
            // once through x.ProductId.
            if (sqlList.Count > 0)
            {
                sb.Append("SELECT * FROM( " + string.Join("\r\nUNION ALL\r\n", sqlList) + ") x WHERE 1=1 ");
            }
            else
            {
                sb.Append($@"SELECT  a.*
FROM    Product_ProductStockSize a
        INNER JOIN dbo.Product_ProductMain b ON a.ProductId = b.ProductId
WHERE   b.DeleteMark = 0
        AND b.EnabledMark = 1");
            }

            // Filters on a single product id when the ProductId key has a value.
            if (!queryParam["ProductId"].IsEmpty())
            {
                sb.Append(" AND x.ProductId = @ProductId ");
                dp.Add("@ProductId", queryParam["ProductId"].ToString());
            }

            // ProductIds is enumerated as a JSON array and bound as a list, so Dapper expands it
            // into the IN clause.
            if (!queryParam["ProductIds"].IsEmpty())
            {
                List<JToken> ProductIds = queryParam["ProductIds"].ToList();
                sb.Append(" AND x.ProductId In @ProductIdValues ");
                dp.Add("@ProductIdValues", ProductIds.Select(s => s.ToString()).ToList());
            }

            // ToList runs the query here, so the caller gets results that are already loaded.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductStockSizeEntity>(sb.ToString(), dp).ToList();
        }

        /// <summary>
        /// Takes the same filters as typed lists and joins stock size rows t to a derived table of
        /// available products. It keeps rows matching any one of four category conditions grouped
        /// with OR, and then applies the shared tag and ignored supply chain filters.
        /// </summary>
        public IEnumerable<ProductStockSizeEntity> GetProductStockSizes(InlayProductSearch data)
        {
            StringBuilder sb = new StringBuilder();
            DynamicParameters dp = new DynamicParameters();

            // The derived table exposes the product columns that GetSqlStr's filters and the
            // A.ScmEnCode clause refer to. Its ISNULL treats a null DeleteMark as not deleted, and
            // it keeps only products whose LockStockNums is below StockNums.
            sb.Append($@" SELECT t.*
                    FROM Product_ProductStockSize t with(nolock)
                    INNER JOIN (SELECT  a.ProductId,a.GoodsNo,A.CategoryItemId,A.CategoryItemName,A.CategoryName,A.GoldTypeName,a.ClassificationName,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	                    ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " in (" + SelfScmCodes.Select(t => { return t.TagId; }).ToList().GetWhereIds() + " ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " not in (" + SelfScmCodes.Select(t => { return t.TagId; }).ToList().GetWhereIds() + " ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
                            ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight
							,a.Title,a.ZhaiYao,Tags
                    FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 AND a.EnabledMark=1 AND ISNULL(A.DeleteMark,0) = 0 AND A.AccessoriesMark<>1 AND LockStockNums<A.StockNums AND A.ScmEnCode NOT IN ('ZLFNQKJ')) a ON a.ProductId = t.ProductId ");
            // The WHERE sits after the join, so the category group and later filters apply to the
            // joined rows.
            sb.Append("\n where 1=1 ");

            StringBuilder stone = new StringBuilder();
            stone.Append("\n AND ( \n");
            // isOrFlag is false for the first category only, so that condition gets no leading OR.
            // It is set true afterwards and never reset.
            bool isOrFlag = false;

            if (data.StockSizes.IsNotEmptyList())
            {
                // Empty or null StockSizes leaves category 21 unfiltered. For example, StockSizes
                // [16] with the other lists empty gives "(t.CategoryId=21 AND t.ValueDec IN
                // @StockSizeValues) OR (t.CategoryId=22) OR (t.CategoryId=23) OR
                // (t.CategoryId=24)".
                stone.Append($@"  {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=21 AND t.ValueDec IN @StockSizeValues)");
                dp.Add("@StockSizeValues", data.StockSizes);
            }
            else
            {
                stone.Append($" {(isOrFlag ? "\n\t OR" : "")}    (t.CategoryId=21) ");
            }
            // Every condition after the first is prefixed with OR from here on.
            isOrFlag = true;

            if (data.StoneWeights.IsNotEmptyList())
            {
                stone.Append($@"  {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=22 AND t.ValueDec IN @StoneWeightValues)");
                dp.Add("@StoneWeightValues", data.StoneWeights);
            }
            else
            {
                stone.Append($" {(isOrFlag ? "\n\t OR" : "")}    (t.CategoryId=22) ");
            }

            // Claritys and Colors match on ValueStr for categories 23 and 24.
            if (data.Claritys.IsNotEmptyList())
            {
                stone.Append($@"  {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=23 AND t.ValueStr IN @ClarityValues)");
                dp.Add("@ClarityValues", data.Claritys);
            }
            else
            {
                stone.Append($" {(isOrFlag ? "\n\t OR" : "")}    (t.CategoryId=23) ");
            }
            if (data.Colors.IsNotEmptyList())
            {
                stone.Append($@"  {(isOrFlag ? "\n\t OR" : "")} (t.CategoryId=24 AND t.ValueStr IN @ColorValues)");
                dp.Add("@ColorValues", data.Colors);
            }
            else
            {
                stone.Append($" {(isOrFlag ? "\n\t OR" : "")}    (t.CategoryId=24) ");
            }
            // The group is closed before GetSqlStr runs, so its filters are ANDed outside the OR
            // group and not inside one branch.
            stone.Append("\n ) ");

            sb.Append(stone);

            List<PlusTagItems> plusTagItems = new List<PlusTagItems>();
            if (data.TagItemId != null && data.TagItemId.Count > 0)
            {
                plusTagItems = GetGlobalTagItemList(data).ToList();

            }

            // No search settings are passed here, unlike in the product list query, so only tag
            // and search-object filters are added.
            StrHelper.GetSqlStr("", sb, dp, Tags: plusTagItems, inlayProductSearch: data);
            List<CustomIgnoreScmConfigEntity> ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
            {
                sb.Append(" and A.ScmEnCode not in @IgnoreScmCodes");
                dp.Add("@IgnoreScmCodes", ignoreScmConfigs.Select(n => n.ScmEncode).ToList());
            }

            // Runs against the read repository and loads the rows with ToList before returning
            // them.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductStockSizeEntity>(sb.ToString(), dp).ToList();
        }
    }
}
