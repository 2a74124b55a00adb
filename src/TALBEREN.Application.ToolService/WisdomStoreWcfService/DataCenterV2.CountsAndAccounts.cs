/*
 * Builds SQL Server queries as text that count stock and styles of products in Product_ProductMain
 * or its store views, and that read customer PLUS pricing rows and shipping addresses, all through
 * the ZJBaseDbRead repository. The product queries start from a fixed select that keeps only
 * enabled, undeleted rows. They then hand the StringBuilder to StrHelper.GetV2SqlStr to append
 * search and price-mechanism conditions, and most of them append a not-in filter of SCM codes from
 * GetIgnoreScmConfig. Any group by comes last, after all conditions. In the methods that check
 * AppId, a value of 22 or 23 takes a separate branch that skips GetAllPriceMechanismDetails.
 */
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolService.Common;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.DataBase.Repository;
using Learun.Util;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Dapper;
using System.Text;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV2
    {
        #region 产品相关
        /// <summary>
        /// 查询产品信息数量
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int InlayProductListConditionNums(ReqInlayProductListCondition data)
        {
            // strSql and dp are built together and sent together, so any parameters that
            // StrHelper.GetV2SqlStr puts into dp must match placeholders it writes into strSql.
            StringBuilder strSql = new StringBuilder();
            DynamicParameters dp = new DynamicParameters();
            // The inner select keeps only enabled, undeleted, non-accessory rows with free stock;
            // for example StockNums 5 with LockStockNums 5 is dropped. It projects columns under
            // alias A so later appended conditions can name them, and the outer WHERE 1=1 lets
            // each appended condition begin with AND.
            strSql.Append($@" SELECT count(1) FROM  (  SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,ImgUrl AS CoverPicture,a.CreateDate,a.CostPrice,TopMark,case when DATEDIFF(day,a.CreateDate,getdate())<30 then 1 else 0 end as NewMark,FineMark, [ZhaiYao],A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory,a.Content
              ,   ( CASE WHEN[GoldTypeName] IS NULL THEN[Title]  ELSE [GoldTypeName] + ' ' + [Title] END) AS Title,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,MarketPrice,A.VideoUrl,ClassificationId,MainStoneMark,SpecialMark,A.GoodsParameters
              , SpecialPrice,StockShowModel
              , SaleOtherFeePrice ,  SaleFeePrice,ISNULL(A.SalePrice,0) SellPrice
              --,   case when SalePrice=0 or SalePrice is null then (case when GoldTypeId='d675aac6-b963-4a71-b7b2-1902d0025f88' then [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice])*0.755 else [MinWeight]*( select top 1 baseAU from [dbo].[Product_GoldPrice]) end) else SalePrice end as SellPrice 
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight,[AccessoryFeePrice],[OtherFeePrice],[SaleFeePriceUnit],[SaleOtherFeePriceUnit],(SaleFeePrice + SaleOtherFeePrice) AS SaleFeeSort,A.Tags,a.UnitName,a.BuyCategoryId
                FROM Product_ProductMain  A  WITH(NOLOCK)  
                WHERE 1=1 AND LockStockNums<A.StockNums  AND A.DeleteMark = 0 AND A.EnabledMark = 1 AND A.AccessoriesMark<>1  AND A.ScmEnCode NOT IN ('ZLFNQKJ') ) A  WHERE 1=1  ");
            // Starts as an empty list rather than null, so GetV2SqlStr receives a list even when
            // no tag ids are searched.
            var plusTagItems = new List<PlusTagItems>();

            #region 原
            // data and data.ProductSearch are dereferenced here without a null check, so callers
            // must supply both.
            if (data.ProductSearch.TagItemId != null && data.ProductSearch.TagItemId.Count > 0)
            {
                // ToList runs the tag lookup once, before the SQL is assembled.
                plusTagItems = GetGlobalTagItemList(data.ProductSearch, null).ToList();
            }
            #endregion

            #region 全球镶嵌后台优化

            // CustomerId may be null through the ?. operator; the result only feeds the
            // price-mechanism conditions appended next.
            var prMechanisms = GetAllPriceMechanismDetails(data?.CustomerId);

            #endregion

            // The first argument is empty because the search object is passed directly as the last
            // argument instead of as JSON.
            StrHelper.GetV2SqlStr("", strSql, dp, plusTagItems, prMechanisms, null,data.ProductSearch);

            #region 增加各产品API接口过滤指定产品SCM编码
            // A null or empty list appends nothing; otherwise codes X and Y produce "and
            // A.ScmEnCode not in('X','Y')".
            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
                strSql.Append($" and A.ScmEnCode not in('{string.Join("','", ignoreScmConfigs.Select(n => n.ScmEncode))}')");
            #endregion
            // FindObject returns the single count value and ToInt turns it into the int result.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString(), dp).ToInt();
        }

        /// <summary>
        /// 查询产品类目
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductCategorysModel> GetProductCategoryList(StoreBaseEntity data)
        {
            StringBuilder strSql = new StringBuilder();
            // Nums is the free stock sum times 1 when MainStoneMark is 1, else times 2.9; 10 units
            // with MainStoneMark 0 give 29. StyleNums counts rows. Four9ToThree9Mark is 1, 0 or 2
            // depending on gold type, category and whether ScmEnCode is among the SelfScmCodes tag
            // ids, or 'ZYC' when that list is empty. EXISTS drops products whose category has no
            // Product_Category row.
            strSql.Append(@$"  select isnull(SUM(A.[StockQuantity]),0)*(IIF(a.MainStoneMark=1,1,2.9)) as Nums,SUM(1) StyleNums ,a.CategoryId from (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,A.CategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	           ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? $@" in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? $@" not in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight ,a.BuyCategoryId
              FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 AND a.EnabledMark=1  AND A.DeleteMark = 0 AND LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ') ) a 
                where 1=1 AND EXISTS(SELECT 1 FROM dbo.Product_Category b WITH(NOLOCK) WHERE  b.CategoryId=A.CategoryId ) ");
            // For AppId 22 or 23 only the customer, main stone mark and Platform 2 are passed as
            // search JSON, and no price mechanisms are loaded.
            if (data.AppId.IsNotEmpty() && "22,23".Split(',').Contains(data.AppId))
            {
                StrHelper.GetV2SqlStr(new ProductSearch { CustomerId = data.CustomerId, MainStoneMark = data?.MainStoneMark, Platform = 2 }.ToJson(), strSql);
            }
            else
            {
                List<AllPriceMechanismModel> prMechanisms = GetAllPriceMechanismDetails(data?.CustomerId);
                // Here the whole StoreBaseEntity is serialized as the search JSON, together with
                // the customer's price mechanisms.
                StrHelper.GetV2SqlStr(data.ToJson(), strSql, null, null, prMechanisms);
            }

            // MainStoneMark is grouped because the IIF multiplier reads it, so one category can
            // return two rows, one per mark value.
            strSql.Append(@$"   group by A.CategoryId,A.MainStoneMark ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductCategorysModel>(strSql.ToString());
        }
        /// <summary>
        /// 查询产品类目
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductCategorysModel> GetProductCategoryItemList(StoreBaseEntity data)
        {
            StringBuilder strSql = new StringBuilder();
            // Same counting as the category list, but adds CategoryItemId to the output and
            // grouping so results are per category item.
            strSql.Append(@$"  select isnull(SUM(A.[StockQuantity]),0)*(IIF(a.MainStoneMark=1,1,2.9)) as Nums,SUM(1) StyleNums ,a.CategoryId ,a.CategoryItemId from (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,A.CategoryId,a.BuyCategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	            ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? $@" in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? $@" not in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
               ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight 
              FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 AND a.EnabledMark=1  AND A.DeleteMark = 0 AND LockStockNums<A.StockNums AND A.AccessoriesMark<>1 ) a 
                where 1=1 AND EXISTS(SELECT * FROM dbo.Product_Category b WITH(NOLOCK) WHERE  b.CategoryId=A.CategoryId ) ");
            // For AppId 22 or 23 the entity JSON is passed with no price mechanisms.
            if (data.AppId.IsNotEmpty() && "22,23".Split(',').Contains(data.AppId))
            {
                StrHelper.GetV2SqlStr(data.ToJson(), strSql);
            }
            else
            {
                #region 全球镶嵌后台优化

                var prMechanisms = GetAllPriceMechanismDetails(data?.CustomerId);

                #endregion

                StrHelper.GetV2SqlStr(data.ToJson(), strSql, null, null, prMechanisms);
            }

            #region 增加各产品API接口过滤指定产品SCM编码
            // Appended before the group by below, because a WHERE condition placed after GROUP BY
            // would not be valid SQL.
            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
                strSql.Append($" and A.ScmEnCode not in('{string.Join("','", ignoreScmConfigs.Select(n => n.ScmEncode))}')");
            #endregion

            // Each row is one category item and main stone mark pair, with Nums weighted by the
            // same 1 or 2.9 multiplier.
            strSql.Append(@$"   group by A.CategoryId  ,a.CategoryItemId,A.MainStoneMark");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductCategorysModel>(strSql.ToString());
        }


        /// <summary>
        /// 查询产品的数量
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<ProductNumsModel> GetProductStockNums(ProductSearch data, StoreBaseEntity baseEntity = null)
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters dp = new DynamicParameters();
            // The inner select and its WHERE are left open here; each branch below appends its own
            // filters and the closing ") a where 1=1". Rows are grouped per classification, buy
            // category (returned as PriceAddId), gold type, price mechanism, category item and
            // main stone mark.
            strSql.Append($@" select isnull(SUM(a.StockQuantity),0)*(IIF(a.MainStoneMark=1,1,2.9)) as Nums ,a.ClassificationId ,a.BuyCategoryId 'PriceAddId',a.GoldTypeId,a.PriceMechanismId,UPPER(CategoryItemId) CategoryItemId,MainStoneMark
                        FROM  (SELECT  a.ProductId,A.CategoryItemId,A.CategoryName,A.GoldTypeName,a.ClassificationName, GoodsNo,A.CategoryId,A.BuyCategoryId,[GoldTypeId],PriceMechanismId,A.PriceMechanismName,A.ProductPriceCategory ,a.SortCode,OrderCount,ScmEnCode,   ([StockNums]-LockStockNums)  AS StockQuantity , ProductIntId,ClassificationId,MainStoneMark,SpecialMark , SpecialPrice,StockShowModel
	                    ,(CASE WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.CategoryId!='29991ff3-24bf-44a5-b4f7-65891a474186'  AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? $@" in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "='ZYC'")})  THEN  1
				WHEN ( a.GoldTypeId ='93BA8AAC-5F13-4D3C-8E41-448189DE4F12' AND A.ScmEnCode {(SelfScmCodes.IsNotEmptyList() ? $@" not in ({Str.GetWhereIds(SelfScmCodes.Select(t => t.TagId))} ) " : "!='ZYC'")} ) THEN 0
				ELSE  2 END) Four9ToThree9Mark
                        ,[MinWeight] AS MinGoldWeight,[MaxWeight] AS MaxGoldWeight 
                        FROM dbo.Product_ProductMain a WITH(NOLOCK) WHERE 1=1 ");
            // baseEntity defaults to null, so the IsNotEmpty checks keep a missing entity on the
            // else branch.
            if (baseEntity.IsNotEmpty() && baseEntity.AppId.IsNotEmpty() && "22,23".Split(',').Contains(baseEntity.AppId))
            {
                // This branch omits the free-stock and accessory filters, so products with no free
                // stock are still grouped and add zero or less to Nums.
                strSql.Append(@$" AND a.EnabledMark=1 AND A.DeleteMark = 0 AND A.ScmEnCode NOT IN ('ZLFNQKJ')  ) a where 1=1 ");
                StrHelper.GetV2SqlStr(data.ToJson(), strSql, dp);
            }
            else
            {
                // The default branch keeps only non-accessory products with free stock, matching
                // the other count methods.
                strSql.Append(@$" AND a.EnabledMark=1 AND A.DeleteMark = 0 AND LockStockNums<A.StockNums AND A.AccessoriesMark<>1 AND A.ScmEnCode NOT IN ('ZLFNQKJ')  ) a where 1=1 ");

                #region 全球镶嵌后台优化

                var prMechanisms = GetAllPriceMechanismDetails(data?.CustomerId);

                #endregion

                StrHelper.GetV2SqlStr(data.ToJson(), strSql, dp, null, prMechanisms);
            }
            #region 增加各产品API接口过滤指定产品SCM编码
            // The ignore list is looked up by the ProductSearch's CustomerId, not by baseEntity.
            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
                strSql.Append($" and A.ScmEnCode not in('{string.Join("','", ignoreScmConfigs.Select(n => n.ScmEncode))}')");
            #endregion

            strSql.Append(@$" group by a.ClassificationId, a.BuyCategoryId,a.GoldTypeId, a.PriceMechanismId,CategoryItemId,a.MainStoneMark ");
            // dp carries any parameters GetV2SqlStr added for either branch.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ProductNumsModel>(strSql.ToString(), dp);
        }


        /// <summary>
        /// 针对全产品APPTags查询产品数量
        /// </summary>
        /// <returns></returns>
        public int GetProductTagsStockNums(StoreBaseEntity data)
        {
            StringBuilder strSql = new StringBuilder();
            // Both branches count only products linked to the one tag item named in the EXISTS
            // subquery, and multiply the free stock by 3, so 4 free units give 12.
            if (data.IsNotEmpty() && data.AppId.IsNotEmpty() && "22,23".Split(',').Contains(data.AppId))
            {
                // This branch reads Product_ProductMain directly and computes free stock as
                // StockNums minus LockStockNums.
                strSql.Append(@$"  select isnull(SUM(StockNums-LockStockNums),0)*3 as Nums  from dbo.Product_ProductMain a WITH(NOLOCK)  where 1=1  
                AND EXISTS( select  pta.ProductId from [dbo].[view_Store_Product_TagAlbums] pta
		            INNER JOIN [dbo].[view_Store_Product_TagItem] pti on pta.TagItemId = pti.TagItemId AND pti.TagItemId in ('fca8e846-ca65-4d90-86e8-14eea23b3a5a')
		            WHERE 1=1 AND a.ProductId=pta.ProductId) ");
                strSql.Append(@$" AND a.EnabledMark=1 AND A.DeleteMark = 0 AND A.ScmEnCode NOT IN ('ZLFNQKJ')    ");

                // No search JSON and no price mechanisms are passed for AppId 22 or 23.
                StrHelper.GetV2SqlStr("", strSql);
            }
            else
            {
                // The default branch reads view_Store_Search_ProductMain and sums its
                // StockQuantity column.
                strSql.Append(@$"  select isnull(SUM(a.StockQuantity),0)*3 as Nums  from dbo.view_Store_Search_ProductMain a WITH(NOLOCK)  where 1=1  
                AND EXISTS( select  pta.ProductId from [dbo].[view_Store_Product_TagAlbums] pta
		            INNER JOIN [dbo].[view_Store_Product_TagItem] pti on pta.TagItemId = pti.TagItemId AND pti.TagItemId in ('fca8e846-ca65-4d90-86e8-14eea23b3a5a')
		            WHERE 1=1 AND a.ProductId=pta.ProductId) ");

                #region 全球镶嵌后台优化

                var prMechanisms = GetAllPriceMechanismDetails(data?.CustomerId);

                #endregion

                StrHelper.GetV2SqlStr("", strSql, null, null, prMechanisms);
            }
            #region 增加各产品API接口过滤指定产品SCM编码
            var ignoreScmConfigs = GetIgnoreScmConfig(data?.CustomerId);
            if (ignoreScmConfigs?.Count > 0)
                strSql.Append($" and A.ScmEnCode not in('{string.Join("','", ignoreScmConfigs.Select(n => n.ScmEncode))}')");
            #endregion

            // The single summed value is converted to int.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString()).ToInt(); ;
        }

        /// <summary>
        /// 查询自动配套产品的数量
        /// </summary>
        /// <returns></returns>
        public int GetPeiTaoProductStockNums(StoreBaseEntity data)
        {
            StringBuilder strSql = new StringBuilder();
            // Sums StockQuantity from view_Store_ProductMain times 3, restricted to one category
            // on the next line.
            strSql.Append(@$" select isnull(SUM(a.StockQuantity),0)*3 as Nums  from [dbo].[view_Store_ProductMain] a where 1=1 ");
            strSql.Append(@$"   AND (a.CategoryId ='ba76a294-aac6-4355-89cb-59975b480dde' )  ");
            #region 全球镶嵌后台优化

            var prMechanisms = GetAllPriceMechanismDetails(data?.CustomerId);

            #endregion

            // Only Platform 2 is set in the search JSON; the customer's price mechanisms are still
            // applied.
            StrHelper.GetV2SqlStr(new ProductSearch { Platform = 2 }.ToJson(), strSql, null, null, prMechanisms);

            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString()).ToInt(); ;
        }

        /// <summary>
        /// 查询首饰盒的数量
        /// </summary>
        /// <returns></returns>
        public int GetShouChuangProductStockNums(StoreBaseEntity data)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@$" select isnull(SUM(a.StockQuantity),0)*3 as Nums  from [dbo].[view_Store_ProductMain] a where 1=1 ");
            // Restricts the count to two category items of a single gold type.
            strSql.Append(@$"  and CategoryItemId in ('3468aee7-05a6-4891-9981-3b368860edc7','b2bdd173-bd8d-4800-8a06-ad6c623790d8') and GoldTypeId='75a338f5-0cce-4815-bc13-137efe216164'  ");
            #region 全球镶嵌后台优化

            var prMechanisms = GetAllPriceMechanismDetails(data?.CustomerId);

            #endregion

            // Passes no search JSON, so only the price-mechanism conditions are added.
            StrHelper.GetV2SqlStr("", strSql, null, null, prMechanisms);

            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindObject(strSql.ToString()).ToInt(); ;
        }

        #endregion

        //获取用户PLUS定价
        public CustomerPlusEntity GetAccountPLUSInfoForUserId(string userId)
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters dParameter = new DynamicParameters();
            // The customer id is bound as a parameter rather than written into the SQL text.
            strSql.Append(" select *  from [dbo].[view_Store_Client_CustomerPlus] t where 1=1 and customerId=@userId ");
            dParameter.Add("@userId", userId);
            // FirstOrDefault returns null when the customer has no PLUS row.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CustomerPlusEntity>(strSql.ToString(), dParameter).FirstOrDefault();
        }

        //查询用户plus定价
        public List<CustomerPlusEntity> GetAccountPLUSInfoForUserIds(List<string> userIds)
        {
            StringBuilder strSql = new StringBuilder();
            // Str.GetWhereIds turns the id list into the text of the in list.
            strSql.Append($" select *  from [dbo].[view_Store_Client_CustomerPlus] t where 1=1 and customerId in ({Str.GetWhereIds(userIds)}) ");
            // ToList runs the query once so the caller gets a materialized list.
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<CustomerPlusEntity>(strSql.ToString()).ToList();
        }

        #region 收货地址列表 
        /// <summary>
        /// 查询收货地址列表 
        /// </summary>
        /// <param name="UserId">客户Id</param>
        /// <param name="DefaultMark">地址类型</param>
        /// <param name="CategoryId">1：零售、2：批发、3零售,批发</param>
        /// <returns></returns>
        public IEnumerable<ResCustomerShippingAddress> GetCusShippingAddressList(string UserId, int DefaultMark, int CategoryId = 1, string SearchString = "")
        {
            StringBuilder strSql = new StringBuilder();
            DynamicParameters dParameter = new DynamicParameters();
            // WHERE 1=1 lets each optional filter below begin with AND.
            strSql.Append(@" SELECT  CustomerShippingAddressId,CustomerId,Tags,AcceptName,AcceptProvince,AcceptCity,AcceptCounty
                            ,AcceptStreet,AcceptAddress,AcceptMobile,DefaultMark,SortCode,CategoryId,AcceptCodeNo,AcceptRealName,RealNameMark 
                             from[dbo].Client_CustomerShippingAddress with(nolock) where 1=1 ");
            // An empty UserId adds no customer filter, so addresses of all customers match.
            if (UserId.IsNotEmpty())
            {
                strSql.Append($" and CustomerId = @UserId ");
                dParameter.Add("@UserId", UserId);
            }
            // Only the value 1 filters to default addresses; any other value returns both kinds.
            if (DefaultMark == 1)
            {
                strSql.Append($" AND DefaultMark=1 ");
            }
            // CategoryId 0 turns the category filter off; the default of 1 keeps it on.
            if (CategoryId != 0)
            {
                strSql.Append($" AND CategoryId=@CategoryId ");
                dParameter.Add("@CategoryId", CategoryId);
            }
            if (SearchString.IsNotEmpty())
            {
                // One parameter is reused for every column, so a match in any listed field keeps
                // the address.
                strSql.Append($" AND ( AcceptName like @SearchString or AcceptMobile like @SearchString or  AcceptRealName like @SearchString  or  AcceptAddress like @SearchString  or  AcceptProvince  like @SearchString  or  AcceptCity  like @SearchString  or  AcceptCounty like @SearchString  ) ");
                // Wrapping in % makes a contains match; searching 138 binds %138%.
                dParameter.Add("@SearchString", "%" + SearchString + "%");
            }
            // Default addresses come first, then the most recently created.
            strSql.Append($" order by DefaultMark desc,createdate desc ");
            return new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<ResCustomerShippingAddress>(strSql.ToString(), dParameter);
        }
        #endregion
    }
}
