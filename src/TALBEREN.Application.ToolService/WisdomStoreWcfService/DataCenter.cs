/*
 * Builds SQL Server product-list queries for a store front and runs them through Dapper-backed
 * repositories, plus a cached customer-account lookup. Each list method follows the same sequence.
 * It writes a nested SELECT into a StringBuilder with a DynamicParameters bag, loads the
 * customer's shop search settings filtered to one category, and hands both to StrHelper.GetSqlStr
 * so that filters land after "WHERE 1=1". It then closes with " ) t where Row = 1", which keeps
 * one row per product. GetAccountInfo stands apart as a read-through Redis cache over
 * ClientCustomerMainBLL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Dapper;
using Learun.Cache.Base;
using TALBEREN.Application.ToolService.Common;
using Learun.DataBase.Repository;
using Learun.Util;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;


namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    /// <summary>
    /// 数据中心
    /// </summary>
    public partial class DataCenter
    {
        /// <summary>
        /// 获取精品列表
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ResProductList> GetProductList(Pagination pagination, ProductSearch data)
        {
            // The SQL keeps an open outer SELECT, so every filter has to be appended before the
            // closing text is added.
            StringBuilder strSql = new StringBuilder();
            DynamicParameters parameter = new DynamicParameters();
            // The inner derived table computes several fields. NewMark is 1 for products created
            // within 30 days: 10 days old gives 1, 45 days gives 0. Title is prefixed with
            // GoldTypeName when that is not null. StockQuantity is StockNums minus LockStockNums,
            // for example 10 - 3 = 7, and the LockStockNums < StockNums filter keeps only positive
            // stock. TagsStr joins comma-terminated labels chosen by price mechanism, gold type,
            // category item, newness, the fine, top and special marks, and supply-chain code.
            // SelfScmCodes switches between an IN list of its TagIds and one fixed code.
            // Four9ToThree9Mark is 1, 0 or 2 as these conditions match.
            strSql.Append($@" SELECT * FROM( SELECT ROW_NUMBER() OVER(partition by   a.ProductId order by   a.ProductId asc)AS Row,  a.ProductId, GoodsNo, CoverPicture,a.CreateDate,TopMark,NewMark,FineMark, A.ZhaiYao,A.CategoryName,A.GoldTypeName,A.CategoryId,A.CategoryItemId,A.GoldTypeId,PriceMechanismId,Title,a.SortCode,OrderCount,ScmEnCode,  StockQuantity , ProductIntId,MarketPrice,MainStoneMark,SpecialMark, SpecialPrice,StockShowModel,   SaleOtherFeePrice,  SaleFeePrice,CostPrice, SellPrice, MinGoldWeight, MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],A.VideoUrl,[SaleOtherFeePriceUnit],  SaleFeeSort,TagAlbumsStr, TagsStr ,GoodsParameters,Four9ToThree9Mark
                from ( SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,ImgUrl AS CoverPicture,a.CreateDate,a.CostPrice,TopMark,case when DATEDIFF(day,a.CreateDate,getdate())<30 then 1 else 0 end as NewMark,FineMark, [ZhaiYao],A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory,a.Content
              ,   ( CASE WHEN[GoldTypeName] IS NULL THEN[Title]  ELSE [GoldTypeName] + ' ' + [Title] END) AS Title,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,MarketPrice,A.VideoUrl,ClassificationId,MainStoneMark,IIF(PriceMechanismId='7EAAE0CE-D9E4-46CD-9892-4259538BF252' or SpecialMark=1,1,0) SpecialMark,A.GoodsParameters
              , SpecialPrice,StockShowModel
              , SaleOtherFeePrice ,  SaleFeePrice,ISNULL(A.SalePrice,0) SellPrice
              --,   case when SalePrice=0 or SalePrice is null then (case when GoldTypeId='d675aac6-b963-4a71-b7b2-1902d0025f88' then [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice])*0.755 else [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice]) end) else SalePrice end as SellPrice 
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],[SaleOtherFeePriceUnit],(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,A.Tags,a.UnitName,isnull(a.Tags,'') TagAlbumsStr
               , (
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
	            + (  CASE WHEN (DATEDIFF(day,a.CreateDate,getdate())<30) THEN '新品,' ELSE '' END  + CASE FineMark WHEN 1 THEN '精品,'  ELSE '' END + CASE TopMark WHEN 1 THEN '热销,'  ELSE ''  END  )
	            + (  CASE SpecialMark WHEN 1 THEN '惠,'   ELSE  '' END)
	            + (  CASE WHEN A.ScmEnCode {(SelfScmCodes.IsNotEmptyList()? " in (" + SelfScmCodes.Select(t=>t.TagId).GetWhereIds() + " ) ": @"='ZYC'") } THEN '自有云仓' 
                        { StrHelper.ToWhenSql(OwnScmCodes) }
                        ELSE  '' END)) AS TagsStr 
	            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186' AND A.ScmEnCode {( SelfScmCodes.IsNotEmptyList() ? " in ("+SelfScmCodes.Select(t=>t.TagId).GetWhereIds() + " ) " : @"='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode { (SelfScmCodes.IsNotEmptyList() ? " not in (" + SelfScmCodes.Select(t=>t.TagId).GetWhereIds() + " ) " : @"!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
              FROM Product_ProductMain  A  WITH(NOLOCK)  
                WHERE 1=1  AND LockStockNums<A.StockNums  AND A.DeleteMark = 0 AND A.EnabledMark = 1 AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ')) a WHERE 1=1  ");

            //获取店铺设置
            var shopSearchSettingList = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
            //标签名称
            var tagItemList = new List<PlusTagItems>();
            // Global tag items are looked up only when the search names tag ids; otherwise an
            // empty list is passed on.
            if (data.TagItemId.IsNotEmptyList())
            {
                tagItemList = GetGlobalTagItemList(data,null).ToList();
            }
            // GetSqlStr receives the search as JSON together with the shared builder and parameter
            // bag, so any clauses and parameters it adds end up inside the open outer query.
            StrHelper.GetSqlStr(data.ToJson(), strSql, parameter, tagItemList, shopSearchSettingList);

            // The customer's ignored supply-chain codes become a quoted NOT IN list. For example,
            // codes X and Y give " and A.ScmEnCode not in('X','Y')". A null list or a count of 0
            // adds nothing.
            var ignoreScmConfigList = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigList?.Count > 0)
            {
                strSql.Append(@" and A.ScmEnCode not in('" + string.Join("','", ignoreScmConfigList.Select(n => n.ScmEncode)) + "')");
            }
            // ROW_NUMBER is partitioned by ProductId, so keeping Row = 1 returns at most one row
            // per product even if joins or filters produce duplicates.
            strSql.Append(" ) t where Row = 1 ");
            // Without a Pagination the repository returns the full unpaged list; with one, the
            // paged FindList overload is used on the same named read connection.
            if (pagination == null)
            {
                return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductList>(strSql.ToString(), parameter);
            }
            else
            {
                return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResProductList>(strSql.ToString(), parameter, pagination);
            }
        }

        /// <summary>
        /// 获取账户信息
        /// </summary>
        /// <returns></returns>
        public ClientCustomerMainEntity GetAccountInfo(string CustomerId, string EnCode = null)
        {
            try
            {
                // The key uses CustomerId, and uses EnCode only when CustomerId is empty. For
                // example, CustomerId "" and EnCode "A1" produce a key ending in ":A1", so lookups
                // by id and by code are cached under separate entries.
                var cacheKey = "ToolWcfService_ZJDataInfo_GetAccountInfo_:" + (CustomerId.IsEmpty() ? EnCode : CustomerId);
                bool isReaodCache = true;
                // The flag is set to true just above, so both the cache read and the write-back
                // below run.
                if (isReaodCache)
                {
                    // A cache hit returns immediately and skips the BLL query.
                    var model = redisCache.GetCache<ClientCustomerMainEntity>(cacheKey);
                    if (model != null)
                    {
                        return model;
                    }
                }
                var result = new ClientCustomerMainBLL().GetAccountInfo(CustomerId, EnCode);
                if (isReaodCache)
                {
                    // The entry is given an absolute expiry 30 minutes from now, so changes to the
                    // account can take up to that long to show.
                    redisCache.WriteCache<ClientCustomerMainEntity>(result, cacheKey, DateTime.Now.AddMinutes(30));
                }
                return result;

            }
            catch (Exception)
            {
                // The bare throw rethrows with the original stack trace, so callers see cache or
                // BLL failures unchanged.
                throw;
            }
        }

        /// <summary>
        /// 获取推荐列表
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ResProductList> GetProductTopList(Pagination pagination, ProductSearch data, ReqProductTopsModel reqProductTops)
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters parameter = new DynamicParameters();
            if (data.CustomerId.IsNotEmpty())
            {
                // The TopCustomerId parameter is registered only when a customer id is present.
                parameter.Add("TopCustomerId", data.CustomerId);
            }
            // The left join to product top details can produce several rows per product. The
            // partition keeps one of them, but its ordering is on ProductId itself, so which
            // detail row's CreateDate survives is left to the database.
            strSql.Append($@" SELECT * FROM( SELECT ROW_NUMBER() OVER(partition by   a.ProductId order by   a.ProductId asc)AS Row,  a.ProductId, GoodsNo, CoverPicture,TopMark,case when DATEDIFF(day,a.CreateDate,getdate())<30 then 1 else 0 end as NewMark,FineMark, A.ZhaiYao,A.CategoryId,A.GoldTypeId,PriceMechanismId,Title,a.SortCode,OrderCount,ScmEnCode,  StockQuantity , ProductIntId,MarketPrice,MainStoneMark,IIF(PriceMechanismId='7EAAE0CE-D9E4-46CD-9892-4259538BF252' or SpecialMark=1,1,0) SpecialMark, SpecialPrice,StockShowModel,   SaleOtherFeePrice,  SaleFeePrice,CostPrice, SellPrice, MinGoldWeight, MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],A.VideoUrl,[SaleOtherFeePriceUnit],  SaleFeeSort, TagsStr ,b.CreateDate 
                FROM [dbo].[view_Store_ProductMain]  A  With(NoLock)
                LEFT JOIN dbo.Store_ProductTopDetails b with(NOLOCK ) ON b.ProductId=a.ProductId --{ ((data.CustomerId.IsNotEmpty())?" and b.CustomerId=@TopCustomerId " : "")} ");
            // Alias c exists in the query only when a non-empty EnCode is supplied, so anything
            // that refers to c depends on this same condition holding.
            if (reqProductTops != null && reqProductTops.EnCode.IsNotEmpty())
            {
                strSql.Append($"\n left join dbo.Store_ProductTops c with(Nolock) on c.ProductTopId=b.ProductTopId and c.EnabledMark=1 ");
            }
            strSql.Append(@"
  WHERE 1=1  ");
            //获取店铺设置
            var shopSearchSettingList = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
            // reqProductTops is passed in the eighth argument slot, with null for the tag list and
            // the two slots between.
            StrHelper.GetSqlStr(data.ToJson(), strSql, parameter, null, shopSearchSettingList, null, null, reqProductTops);

            // This uses the same ignore rule as the product list, applied to the view's ScmEnCode.
            var ignoreScmConfigList = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigList?.Count > 0)
            {
                strSql.Append(@" and A.ScmEnCode not in('" + string.Join("','", ignoreScmConfigList.Select(n => n.ScmEncode)) + "')");
            }
            strSql.Append(" ) t where Row = 1 ");
            if (pagination == null)
            {
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResProductList>(strSql.ToString(), parameter);
            }
            else
            {
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResProductList>(strSql.ToString(), parameter, pagination);
            }
        }

        /// <summary>
        /// 获取浏览记录列表
        /// </summary>
        /// <param name="pagination"></param>
        /// <param name="data"></param>
        /// <param name="browseProduct"></param>
        /// <returns></returns>
        public IEnumerable<ResProductList> GetProductHistory(Pagination pagination, ProductSearch data, ReqBrowseProduct browseProduct = null)
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters parameter = new DynamicParameters();
            // LogCustomerId is registered only when a customer id exists, matching the join
            // condition built into the SQL text below.
            if (data.CustomerId.IsNotEmpty())
            {
                parameter.Add("LogCustomerId", data.CustomerId);
            }
            // API log rows are joined on KeyData = ProductId and restricted to the customer when
            // an id is given. Within each product they are numbered by log CreateDate descending,
            // so Row = 1 is the latest view. For example, views at 9:00 and 11:00 leave the 11:00
            // row with that CreateDate and CustomerId.
            strSql.Append($@" SELECT * FROM( SELECT ROW_NUMBER() OVER(partition by   a.ProductId order by   b.CreateDate desc)AS Row,  a.ProductId, GoodsNo, CoverPicture,TopMark,NewMark,FineMark, A.ZhaiYao,A.CategoryId,A.GoldTypeId,PriceMechanismId,Title,a.SortCode,OrderCount,ScmEnCode,  StockQuantity , ProductIntId,MarketPrice,MainStoneMark,IIF(PriceMechanismId='7EAAE0CE-D9E4-46CD-9892-4259538BF252' or SpecialMark=1,1,0) SpecialMark, SpecialPrice,StockShowModel,   SaleOtherFeePrice,  SaleFeePrice,CostPrice, SellPrice, MinGoldWeight, MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],A.VideoUrl,[SaleOtherFeePriceUnit],  SaleFeeSort, TagsStr ,b.CreateDate ,b.CustomerId
                FROM [dbo].[view_Store_ProductMain]  A  With(NoLock)
                LEFT JOIN dbo.Store_CustomerApiLog b(NOLOCK ) ON b.KeyData=a.ProductId { ((data.CustomerId.IsNotEmpty()) ? " and b.CustomerId=@LogCustomerId " : "")}
                WHERE 1=1  ");
            //获取店铺设置
            var shopSearchSettingList = GetShopSearchSetting(new { CustomerId = data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
            // browseProduct goes in the sixth argument slot, after a null tag list and the shop
            // settings.
            StrHelper.GetSqlStr(data.ToJson(), strSql, parameter, null, shopSearchSettingList, browseProduct);
            strSql.Append(" ) t where Row = 1 ");
            // Paging works the same way as in the other lists, but against the WSDataLink
            // connection.
            if (pagination == null)
            {
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResProductList>(strSql.ToString(), parameter);
            }
            else
            {
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ResProductList>(strSql.ToString(), parameter, pagination);
            }
        }
    }
}
