/*
 * Builds read-only SQL against the product, tag and customer tables and runs each query through
 * the ZJBaseDbRead repository, returning stock counts, customer PLUS rows and shipping addresses.
 * The stock methods share one pattern: a fixed SELECT over Product_ProductMain or a store view,
 * then filters appended by StrHelper.GetSqlStr. Those filters come either from a special AppId
 * 22/23 path or from the customer's GetShopSearchSetting entries narrowed to CategoryEnum.认证墙.
 * Some methods also exclude the GetIgnoreScmConfig codes. Every fragment goes into the same
 * StringBuilder, so GROUP BY must be appended last.
 */
using Dapper;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.DataBase.Repository;
using Learun.Util;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenter
    {
        /// <summary>
        /// Returns one row per CategoryId and MainStoneMark. Nums multiplies the summed
        /// StockQuantity by 1 when MainStoneMark is 1 and by 3 otherwise, so rows with 2 and 5
        /// available and MainStoneMark 0 give 21. StyleNums is SUM(1), the number of product rows.
        /// A category whose products mix MainStoneMark values comes back as more than one row.
        /// </summary>
        public IEnumerable<ProductCategorysModel> GetProductCategoryList(StoreBaseEntity data)
        {
            var strSql = new StringBuilder();
            // The inner query keeps enabled, undeleted, non-accessory products whose LockStockNums
            // is below StockNums, so each StockQuantity is positive. The EXISTS drops products
            // whose CategoryId is missing from Product_Category. In both CASE arms,
            // Four9ToThree9Mark uses an IN or NOT IN list of SelfScmCodes TagIds when that list is
            // non-empty, and otherwise a comparison with the literal code.
            strSql.Append($@"  
                        select isnull(SUM(A.[StockQuantity]),0)*(IIF(a.MainStoneMark=1,1,3)) as Nums,SUM(1) StyleNums ,a.CategoryId from (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	           ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " in (" + SelfScmCodes.Select(t => t.TagId).ToList().GetWhereIds() + " ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " not in (" + SelfScmCodes.Select(t => t.TagId).ToList().GetWhereIds() + " ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight 
              FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 AND a.EnabledMark=1  AND A.DeleteMark = 0 AND LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ') ) a 
                where 1=1 AND EXISTS(SELECT 1 FROM dbo.Product_Category b WITH(NOLOCK) WHERE  b.CategoryId=A.CategoryId ) ");
            // For AppId 22 or 23 the filter comes from a new ProductSearch holding only
            // CustomerId, MainStoneMark and Platform 2, so any other search fields in data are not
            // applied.
            if (data.AppId.IsNotEmpty() && "22,23".Split(',').Contains(data.AppId))
            {
                var searchModel = new ProductSearch()
                {
                    CustomerId = data?.CustomerId,
                    MainStoneMark = data?.MainStoneMark,
                    Platform = 2
                };
                StrHelper.GetSqlStr(searchModel.ToJson(), strSql, null);
            }
            else
            {
                // Other apps pass data itself to GetSqlStr, together with the customer's shop
                // search settings whose CategoryId equals CategoryEnum.认证墙.
                var settings = GetShopSearchSetting(new { data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
                StrHelper.GetSqlStr(data.ToJson(), strSql, null, searchSettings: settings);
            }
            // MainStoneMark has to be grouped because the IIF in the select list reads it outside
            // the SUM.
            strSql.Append("   group by A.CategoryId,A.MainStoneMark ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductCategorysModel>(strSql.ToString());
        }

        /// <summary>
        /// Same result shape as GetProductCategoryList, but split further by CategoryItemId. It
        /// differs in three ways: the inner query does not exclude ScmEnCode 'ZLFNQKJ', the AppId
        /// 22/23 branch passes data itself to GetSqlStr, and the customer's ignored SCM codes are
        /// excluded afterwards.
        /// </summary>
        public IEnumerable<ProductCategorysModel> GetProductCategoryItemList(StoreBaseEntity data)
        {
            var strSql = new StringBuilder();
            strSql.Append($@"  
                        select isnull(SUM(A.[StockQuantity]),0)*(IIF(a.MainStoneMark=1,1,3)) as Nums,SUM(1) StyleNums ,a.CategoryId ,a.CategoryItemId from (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " in (" + SelfScmCodes.Select(t => t.TagId).ToList().GetWhereIds() + " ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " not in (" + SelfScmCodes.Select(t => t.TagId).ToList().GetWhereIds() + " ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight 
              FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 AND a.EnabledMark=1  AND A.DeleteMark = 0 AND LockStockNums<A.StockNums AND A.AccessoriesMark<>1 ) a 
                where 1=1 AND EXISTS(SELECT * FROM dbo.Product_Category b WITH(NOLOCK) WHERE  b.CategoryId=A.CategoryId ) ");
            if (data.AppId.IsNotEmpty() && "22,23".Split(',').Contains(data.AppId))
            {

                StrHelper.GetSqlStr(data.ToJson(), strSql, null);
            }
            else
            {
                var settings = GetShopSearchSetting(new { data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
                StrHelper.GetSqlStr(data.ToJson(), strSql, null, searchSettings: settings);
            }

            // Each ScmEncode that GetIgnoreScmConfig returns for the customer is excluded; a null
            // or empty result appends nothing. The codes are quoted and joined, so codes X and Y
            // give not in('X','Y'). This runs after GetSqlStr and before GROUP BY so the condition
            // lands in the outer WHERE.
            var ignoreScmConfig = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfig?.Count > 0)
            {
                strSql.Append($" and A.ScmEnCode not in('{string.Join("','", ignoreScmConfig.Select(n => n.ScmEncode))}')");
            }
            strSql.Append("   group by A.CategoryId  ,a.CategoryItemId,A.MainStoneMark");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductCategorysModel>(strSql.ToString());
        }
        /// <summary>
        /// Returns Nums per ClassificationId, GoldTypeId, PriceMechanismId, upper-cased
        /// CategoryItemId and MainStoneMark, using the same 1-or-3 multiplier. It passes a
        /// DynamicParameters object to GetSqlStr and then to FindList, so parameters GetSqlStr adds
        /// reach the query. baseEntity only chooses the branch; the filters come from data.
        /// </summary>
        public IEnumerable<ProductNumsModel> GetProductStockNums(ProductSearch data, StoreBaseEntity baseEntity = null)
        {
            var strSql = new StringBuilder();
            var parameter = new DynamicParameters();
            // The SELECT stops inside the derived table after WHERE 1=1. Each branch then appends
            // its own inner conditions, closes the derived table a and opens the outer WHERE.
            strSql.Append($@" select isnull(SUM(a.StockQuantity),0)*(IIF(a.MainStoneMark=1,1,3)) as Nums ,a.ClassificationId ,a.GoldTypeId,a.PriceMechanismId,UPPER(CategoryItemId) CategoryItemId,MainStoneMark
                        FROM  (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	                    ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " in (" + SelfScmCodes.Select(t => t.TagId).ToList().GetWhereIds() + " ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? " not in (" + SelfScmCodes.Select(t => t.TagId).ToList().GetWhereIds() + " ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
                        ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight 
                        FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 ");
            if (baseEntity.IsNotEmpty() && baseEntity.AppId.IsNotEmpty() && "22,23".Split(',').Contains(baseEntity.AppId))
            {
                // This branch does not require LockStockNums below StockNums and does not drop
                // accessories. StockQuantity can therefore be zero or negative here, which lowers
                // Nums.
                strSql.Append(@" AND a.EnabledMark=1 AND A.DeleteMark = 0 AND A.ScmEnCode NOT IN ('ZLFNQKJ')  ) a where 1=1 ");
                StrHelper.GetSqlStr(data.ToJson(), strSql, parameter);
            }
            else
            {
                strSql.Append(" AND a.EnabledMark=1 AND A.DeleteMark = 0 AND LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ')  ) a where 1=1 ");
                // Search settings are looked up with data's CustomerId, not baseEntity's.
                var settings = GetShopSearchSetting(new { data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
                StrHelper.GetSqlStr(data.ToJson(), strSql, parameter, searchSettings: settings);
            }
            // Same ignored-SCM exclusion as in GetProductCategoryItemList, keyed on data's
            // CustomerId.
            var ignoreScmConfig = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfig?.Count > 0)
            {
                strSql.Append($" and A.ScmEnCode not in('{string.Join("','", ignoreScmConfig.Select(n => n.ScmEncode))}')");
            }
            // Grouping by MainStoneMark is required by the IIF multiplier. CategoryItemId is
            // grouped by its raw value while the select list shows it upper-cased.
            strSql.Append(" group by a.ClassificationId, a.GoldTypeId, a.PriceMechanismId,CategoryItemId,a.MainStoneMark ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductNumsModel>(strSql.ToString(), parameter);
        }
        /// <summary>
        /// 福袋商品库存数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int GetProductTagsStockNums(StoreBaseEntity data)
        {

            // Sums stock of products linked through view_Store_Product_TagAlbums to one fixed
            // TagItemId and always multiplies it by 3. The AppId 22/23 branch reads
            // Product_ProductMain and computes StockNums-LockStockNums itself, with no lock or
            // accessory condition. The other branch reads StockQuantity from
            // view_Store_Search_ProductMain. Both pass an empty string to GetSqlStr, so no search
            // fields from data are applied.
            var strSql = new StringBuilder();
            if (data.IsNotEmpty() && data.AppId.IsNotEmpty() && "22,23".Split(',').Contains(data.AppId))
            {
                strSql.Append(@"  select isnull(SUM(StockNums-LockStockNums),0)*3 as Nums  from dbo.Product_ProductMain a WITH(NOLOCK)  where 1=1  
                AND EXISTS( select  pta.ProductId from [dbo].[view_Store_Product_TagAlbums] pta
		            INNER JOIN [dbo].[view_Store_Product_TagItem] pti on pta.TagItemId = pti.TagItemId AND pti.TagItemId in ('fca8e846-ca65-4d90-86e8-14eea23b3a5a')
		            WHERE 1=1 AND a.ProductId=pta.ProductId) ");
                strSql.Append(@" AND a.EnabledMark=1 AND A.DeleteMark = 0 AND A.ScmEnCode NOT IN ('ZLFNQKJ')    ");
                // No search settings are passed here, unlike the other branch.
                StrHelper.GetSqlStr("", strSql, null);
            }
            else
            {
                strSql.Append($@"  select isnull(SUM(a.StockQuantity),0)*3 as Nums  from dbo.view_Store_Search_ProductMain a WITH(NOLOCK)  where 1=1  
                AND EXISTS( select  pta.ProductId from [dbo].[view_Store_Product_TagAlbums] pta
		            INNER JOIN [dbo].[view_Store_Product_TagItem] pti on pta.TagItemId = pti.TagItemId AND pti.TagItemId in ('fca8e846-ca65-4d90-86e8-14eea23b3a5a')
		            WHERE 1=1 AND a.ProductId=pta.ProductId) ");

                var settings = GetShopSearchSetting(new { data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
                StrHelper.GetSqlStr("", strSql, null, searchSettings: settings);
            }

            // The ignored-SCM exclusion applies to both branches because it is appended after the
            // if/else.
            var ignoreScmConfig = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfig?.Count > 0)
            {
                strSql.Append($" and A.ScmEnCode not in('{string.Join("','", ignoreScmConfig.Select(n => n.ScmEncode))}')");
            }
            // FindObject returns the single aggregate and ToInt converts it; isnull makes a query
            // with no matches return 0 instead of NULL.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString()).ToInt();

        }
        /// <summary>
        /// 匹配 商品实时库存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int GetPeiTaoProductStockNums(StoreBaseEntity data)
        {

            // Sums StockQuantity times 3 from view_Store_ProductMain for one fixed CategoryId.
            // data supplies only the CustomerId used for the search settings. GetSqlStr receives a
            // new ProductSearch with only Platform 2 set, and no ignored-SCM exclusion is applied.
            var strSql = new StringBuilder();
            strSql.Append($" select isnull(SUM(a.StockQuantity),0)*3 as Nums  from [dbo].[view_Store_ProductMain] a where 1=1 ");

            strSql.Append($"   AND (a.CategoryId ='ba76a294-aac6-4355-89cb-59975b480dde' )  ");
            var settings = GetShopSearchSetting(new { data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();

            StrHelper.GetSqlStr(new ProductSearch { Platform = 2 }.ToJson(), strSql, null, searchSettings: settings);
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString()).ToInt();

        }
        /// <summary>
        /// 首创 商品实时库存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int GetShouChuangProductStockNums(StoreBaseEntity data)
        {

            // Same shape as GetPeiTaoProductStockNums, but limited to two fixed CategoryItemIds
            // and one GoldTypeId. GetSqlStr receives an empty string instead of a ProductSearch.
            var strSql = new StringBuilder();
            strSql.Append($" select isnull(SUM(a.StockQuantity),0)*3 as Nums  from [dbo].[view_Store_ProductMain] a where 1=1 ");
            strSql.Append($"  and CategoryItemId in ('3468aee7-05a6-4891-9981-3b368860edc7','b2bdd173-bd8d-4800-8a06-ad6c623790d8') and GoldTypeId='75a338f5-0cce-4815-bc13-137efe216164'  ");
            var settings = GetShopSearchSetting(new { data?.CustomerId }.ToJson()).Where(t => t.CategoryId == (int)CategoryEnum.认证墙).ToList();
            StrHelper.GetSqlStr("", strSql, null, searchSettings: settings);
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString()).ToInt();

        }
        /// <summary>
        /// 获取会员PLUS值
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public CustomerPlusEntity GetAccountPLUSInfoForUserId(string userId)
        {
            // Returns the first matching row, or null when the customer has no row. userId is
            // bound as a parameter.
            var strSql = new StringBuilder();
            var dp = new DynamicParameters();
            strSql.Append(" select *  from [dbo].[view_Store_Client_CustomerPlus] t where 1=1 and customerId=@userId ");
            dp.Add("@userId", userId);
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CustomerPlusEntity>(strSql.ToString(), dp).FirstOrDefault();
        }
        /// <summary>
        /// 批量获取会员PLUS值
        /// </summary>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public List<CustomerPlusEntity> GetAccountPLUSInfoForUserIds(List<string> userIds)
        {
            var strSql = new StringBuilder();
            var dp = new DynamicParameters();
            // Dapper expands the list bound to @userIds into one parameter per element, so three
            // ids become three separate values in the IN list.
            strSql.Append(" select *  from [dbo].[view_Store_Client_CustomerPlus] t where 1=1 and customerId in @userIds ");
            dp.Add("@userIds", userIds);
            // ToList materialises every row; a customer with no row is simply absent from the
            // result.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CustomerPlusEntity>(strSql.ToString(), dp).ToList();
        }
        /// <summary>
        /// 获取会员收货地址列表
        /// </summary>
        /// <param name="UserId">人员Id,默认全部人员</param>
        /// <param name="DefaultMark">为1默认值，为0全部</param>
        /// <returns></returns>
        public IEnumerable<ResCustomerShippingAddress> GetCusShippingAddressList(string UserId, int DefaultMark, int CategoryId = 1, string SearchString = "")
        {
            // Each filter is optional. An empty UserId returns addresses of all customers, a
            // DefaultMark other than 1 ignores the default flag, and CategoryId 0 returns every
            // category. Because CategoryId defaults to 1, callers that pass only UserId and
            // DefaultMark get category 1 only.
            var strSql = new StringBuilder();
            var dp = new DynamicParameters();
            strSql.Append($@" SELECT  CustomerShippingAddressId,CustomerId,Tags,AcceptName,AcceptProvince,AcceptCity,AcceptCounty
                            ,AcceptStreet,AcceptAddress,AcceptMobile,DefaultMark,SortCode,CategoryId,AcceptCodeNo,AcceptRealName,RealNameMark 
                             from[dbo].Client_CustomerShippingAddress with(nolock) where 1=1 ");
            if (UserId.IsNotEmpty())
            {
                strSql.Append(" and CustomerId = @UserId ");
                dp.Add("@UserId", UserId);
            }
            if (DefaultMark == 1)
            {
                strSql.Append(" AND DefaultMark=1 ");
            }
            if (CategoryId != 0)
            {
                strSql.Append(" AND CategoryId=@CategoryId ");
                dp.Add("@CategoryId", CategoryId);
            }

            if (SearchString.IsNotEmpty())
            {
                strSql.Append($" AND ( AcceptName like @SearchString or AcceptMobile like @SearchString or  AcceptRealName like @SearchString  or  AcceptAddress like @SearchString  or  AcceptProvince  like @SearchString  or  AcceptCity  like @SearchString  or  AcceptCounty like @SearchString  ) ");
                // The search text is wrapped in % on both ends and matched against seven columns,
                // so 'Lin' becomes '%Lin%'. A % or _ inside the text keeps its LIKE meaning.
                dp.Add("@SearchString", "%" + SearchString + "%");
            }
            // Default addresses come first, then the newest by createdate.
            strSql.Append($" order by DefaultMark desc,createdate desc ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResCustomerShippingAddress>(strSql.ToString(), dp);
        }
    }
}
