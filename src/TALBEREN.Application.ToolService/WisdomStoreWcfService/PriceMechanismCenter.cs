/*
 * Reads and edits customer pricing schemes held in the "WSDataLink" database, with a static cache
 * in front of a few reads. A scheme (save row) owns main rows, one per category it covers. Each
 * main row owns golds rows for gold types, and each golds row owns fee interval rows. The write
 * methods build or tear down that tree top-down or bottom-up: GenerateAddPrice clones the
 * customer-'0' main rows and optionally a source scheme's golds and fees, and DeleteAddPriceSave
 * removes fees, golds, mains and then the save row. Read methods such as GetProductCategorys and
 * GetCategorySubset merge a customer's rows over customer-'0' rows and turn marks and modes into
 * display labels.
 */
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Base;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using Learun.Util.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    /// <summary>
    /// Holds no per-instance state; every query opens its own repository through a new
    /// RepositoryFactory. The only shared state is the static cache client.
    /// </summary>
    public class PriceMechanismCenter
    {

        /// <summary>
        /// Static, so one cache client serves every instance and every method that reads or writes
        /// cached lists.
        /// </summary>
        public static IStackCache redisCache;
        /// <summary>
        /// Creates the shared cache client on the first construction only; later constructions find
        /// it non-null and reuse it.
        /// </summary>
        public PriceMechanismCenter()
        {
            if (redisCache == null)
            {
                redisCache = CacheFactory.StackCaChe();
            }
        }


        /// <summary>
        /// 查询定价机制名称
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public async Task<IEnumerable<AddPriceSaveModel>> GetAddPriceSave(string customerId)
        {
            try
            {
                // Task.Run moves the blocking query onto a thread-pool thread; an exception from
                // the query surfaces when the task is awaited and is rethrown by the catch.
                return await Task.Run(() =>
                {
                    // The shared owners '0' and '1' are matched alongside the caller's id, so the
                    // list holds the shared enabled schemes plus the customer's own. A null
                    // customerId matches nothing in SQL IN, which leaves only the shared rows.
                    var sql = @"select * from TalberenZJ_ClientV2AddPriceSave with(nolock) where CustomerId in ('0','1',@customerId) and EnabledMark = 1";
                    return new RepositoryFactory().BaseRepository("WSDataLink").FindList<AddPriceSaveModel>(sql, new { customerId });
                });

            }
            catch (Exception e)
            {

                throw e;
            }

        }

        /// <summary>
        /// 查询货品分类列表
        /// </summary>
        /// <param name="addPriceSaveId">查询ID</param>
        /// <returns></returns>
        public IEnumerable<BuyCategoryModel> GetProductCategorys(string addPriceSaveId, bool four9ToThree9Mark = false)
        {
            try
            {
                // Returns one row per category that has a main row in this scheme. The OUTER APPLY
                // sums marks over that main row's golds rows, and gold_count counts golds rows per
                // category across customer-'0' system schemes. A mark comes out 1 only when its
                // sum equals that count: 3 system rows and 3 customer rows all marked 1 give 1,
                // while 2 of 3 give 0. With no golds rows the sums are null, so both marks are 0.
                // Categories with GoldTypeIdMark 1 get PriceAddMode 0.
                var sql = @"SELECT DISTINCT 
                            a.CustomerId,
                            a.PriceAddId,
                            t.CategoryId,
                            a.ClientAddPriceId,
                            t.PriceAddName AS BuyCategoryName,
                            t.CoverImage,
                            t.GoldTypeIdMark,
                            t.GoldTypeIds,
                            t.Note,
                            t.SortCode,
                            CASE 
                                WHEN t.GoldTypeIdMark = 1 THEN 0 
                                ELSE subquery.PriceAddMode
                            END AS PriceAddMode,
                            CASE 
                                WHEN subquery.UserDefinedMark = gold_count.total_golds THEN 1
                                ELSE  0
                            END AS UserDefinedMark,
                            CASE 
                                WHEN subquery.PriceNameMark = gold_count.total_golds THEN 1
                                ELSE 0
                            END AS PriceNameMark
                        FROM 
                            TalberenZJ_CommonV2PriceAdd t WITH (NOLOCK)
                        LEFT JOIN 
                            TalberenZJ_ClientV2AddPriceMain a WITH (NOLOCK) ON t.PriceAddId = a.PriceAddId
                        LEFT JOIN 
                            TalberenZJ_ClientV2AddPriceSave b WITH (NOLOCK) ON b.AddPriceSaveId = a.AddPriceSaveId
                        OUTER APPLY (
                            SELECT 
                                MAX(b.PriceAddMode) AS PriceAddMode,
                                SUM(b.UserDefinedMark) AS UserDefinedMark,
                                SUM(b.PriceNameMark) AS PriceNameMark,
                                COUNT(*) AS subquery_total_golds
                            FROM 
                                TalberenZJ_ClientV2AddPriceGolds b WITH (NOLOCK)
                            WHERE 
                                b.ClientAddPriceId = a.ClientAddPriceId
                            GROUP BY 
                                b.ClientAddPriceId
                        ) subquery
                        LEFT JOIN (
                            SELECT 
                                y.PriceAddId, 
                                COUNT(1) AS total_golds
                            FROM 
                                TalberenZJ_ClientV2AddPriceGolds x WITH (NOLOCK)
                            LEFT JOIN 
                                TalberenZJ_ClientV2AddPriceMain y WITH (NOLOCK) ON x.ClientAddPriceId = y.ClientAddPriceId
                            LEFT JOIN 
                                TalberenZJ_ClientV2AddPriceSave z WITH (NOLOCK) ON z.AddPriceSaveId = y.AddPriceSaveId
                            WHERE 
                                z.SystemMark = 1 AND z.CustomerId = '0'
                            GROUP BY 
                                y.PriceAddId
                        ) gold_count ON gold_count.PriceAddId = a.PriceAddId
                        WHERE 
                            a.AddPriceSaveId = @addPriceSaveId
                        ORDER BY 
                            t.SortCode";


                var categories = new RepositoryFactory().BaseRepository("WSDataLink").FindList<BuyCategoryModel>(sql, new { addPriceSaveId }).ToList();

                // Categories priced without the per-gold-type flag. Only their main-row ids feed
                // the next query, when the distinct id list is built.
                var entitys = categories.Where(n => n.GoldTypeIdMark != 1);

                // Fetches this scheme's golds rows for every category behind those main rows. Each
                // such category can then take a golds id in the loop.
                sql = @"select t.ClientAddPriceId,t.ClientAddPriceGoldId,t.PriceAddMode,a.PriceAddId,a.CustomerId from TalberenZJ_ClientV2AddPriceGolds  t with(nolock)
                    left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on a.ClientAddPriceId = t.ClientAddPriceId
                    left join TalberenZJ_ClientV2AddPriceSave b with(nolock) on b.AddPriceSaveId = a.AddPriceSaveId
                    where  a.PriceAddId in (
                    select DISTINCT PriceAddId from TalberenZJ_ClientV2AddPriceMain with(nolock) where ClientAddPriceId in @clientAddPriceIds
                    ) and a.AddPriceSaveId = @addPriceSaveId";

                //这个只是临时查询手动加价货品 
                var manualAddPriceGolds = new RepositoryFactory().BaseRepository("WSDataLink").FindList<ProductCategorysAddPriceGoldsModel>(sql, new { clientAddPriceIds = entitys.Select(n => n.ClientAddPriceId).Distinct().ToList(), addPriceSaveId });
                // Null when the id is empty or no save row exists. Every comparison below is "!=
                // 1", so null behaves like a non-system scheme.
                var systemMark = GetAddPriceSaveIsSystem(addPriceSaveId);
                //这里列表里看不一样
                var allGolds = GetAllAddPriceGoldsAndSystem(addPriceSaveId).WhereIF(four9ToThree9Mark, n => n.PriceAddId != "ab71decb-957c-472f-a16a-99bc3a07b641"
                ).WhereIF(four9ToThree9Mark, n => n.GoldTypeId != EnumGoldType.GoldTypeId9999).ToList();
                // allGolds joins this scheme's golds rows with the cached customer-'0' rows. When
                // four9ToThree9Mark is set, one fixed category and the 9999 gold type are filtered
                // out of both sets. The rows are then split by owner into customer and system
                // lists.
                var customerGolds = allGolds.Where(n => n.CustomerId != "0").ToList();
                var systemGolds = allGolds.Where(n => n.CustomerId == "0").ToList();

                // When the counts differ, the customer list is rebuilt to follow the system list
                // one row per system row. The key is category plus gold type, with null gold type
                // read as "". A matching customer row is used with null marks set to 0. A system
                // row with no customer match is kept with both marks forced to 0. For example, 5
                // system rows and 3 matches give 5 rows, 2 of them zeroed. Customer rows with no
                // system key are dropped. Duplicate customer keys make ToDictionary throw. Equal
                // counts skip all of this.
                if (customerGolds.Count != systemGolds.Count)
                {
                    // 创建字典加速查找
                    var dict = customerGolds.ToDictionary(n => new { n.PriceAddId, GoldTypeId = n.GoldTypeId ?? "" });

                    customerGolds = systemGolds.Select(item =>
                    {
                        if (dict.TryGetValue(new { item.PriceAddId, GoldTypeId = item.GoldTypeId ?? "" }, out var replace))
                        {
                            replace.PriceNameMark = replace.PriceNameMark ?? 0;
                            replace.UserDefinedMark = replace.UserDefinedMark ?? 0;
                            return replace;
                        }
                        else
                        {
                            item.PriceNameMark = 0;
                            item.UserDefinedMark = 0;
                            return item;
                        }
                    }).ToList();
                }


                // 后面的foreach是种复杂的业务规则
                foreach (var item in categories)
                {
                    // This category's rows from the merged list feed the all-marked test and the
                    // hidden and unset checks below.
                    var categoryGolds = customerGolds.Where(n => n.PriceAddId == item.PriceAddId).ToList();
                    // A category without the per-gold-type flag only takes the golds id of its
                    // first manual row, or null. Its marks stay as the SQL computed them.
                    if (item.GoldTypeIdMark != 1)
                    {
                        var manualAddPriceGold = manualAddPriceGolds.Where(n => n.PriceAddId == item.PriceAddId).FirstOrDefault();
                        item.ClientAddPriceGoldId = manualAddPriceGold?.ClientAddPriceGoldId;
                    }
                    else
                    {
                        // A per-gold-type category becomes user-defined when every row has
                        // UserDefinedMark 1: 4 rows summing to 4 qualify, 4 rows summing to 3 do
                        // not. An empty list sums to 0 and has count 0, so it also qualifies. Its
                        // mode 0 then gives "view settings", and in a non-system scheme the hidden
                        // check below turns it into "goods hidden" with mark 0.
                        if (categoryGolds.Count == categoryGolds.Sum(n => n.UserDefinedMark))
                        {
                            item.UserDefinedMark = 1;
                        }
                    }
                    if (item.UserDefinedMark == 1)
                    {
                        // The label follows the mode: 1 is per-gram markup, 2 is multiplier
                        // markup, 3 is mixed markup. Any other value, including the 0 forced on
                        // per-gold-type categories, shows "view settings".
                        switch (item.PriceAddMode)
                        {
                            case 1:
                                item.PriceAddName = "克重加价";
                                break;
                            case 2:
                                item.PriceAddName = "倍率加价";
                                break;

                            case 3:
                                item.PriceAddName = "混合加价";
                                break;
                            default:
                                item.PriceAddName = "查看设置";
                                break;

                        }
                        // Applies only to non-system schemes, null included. If no row of the
                        // category has PriceNameMark 1, the category is labelled hidden and loses
                        // its user-defined mark, so callers treat it as unset.
                        if (systemMark != 1)
                        {
                            if (!categoryGolds.Any(n => n.PriceNameMark == 1))
                            {
                                item.PriceAddName = "货品已隐藏";
                                item.UserDefinedMark = 0;
                            }
                        }

                    }
                    else
                    {
                        // The default label when not user-defined. It is refined only for
                        // per-gold-type categories whose mode is null or 0.
                        item.PriceAddName = "未设置";
                        if ((item.PriceAddMode ?? 0) == 0)
                        {
                            if (item.GoldTypeIdMark == 1)
                            {
                                // Only this path turns a null mode into 0. Categories on other
                                // paths keep whatever mode the SQL returned.
                                item.PriceAddMode = item.PriceAddMode ?? 0;
                                item.PriceAddName = "查看设置";
                                // For non-system schemes the checks run in order. No rows gives
                                // "not set". Otherwise, no PriceNameMark 1 gives "goods hidden",
                                // and then any row with UserDefinedMark 0 overrides that with "not
                                // set". A category that is both hidden and partly unset therefore
                                // ends as "not set". System schemes keep "view settings".
                                if (systemMark != 1)
                                {
                                    //查看是否添加复杂的金种
                                    if (categoryGolds.Count() == 0)
                                    {
                                        item.PriceAddName = "未设置";
                                    }
                                    else
                                    {
                                        // 判断是否不存在PriceNameMark等于1
                                        if (!categoryGolds.Any(n => n.PriceNameMark == 1))
                                        {
                                            item.PriceAddName = "货品已隐藏";
                                        }
                                        //判断是是否有咱没有添加的-木有加价过的
                                        if (categoryGolds.Any(n => n.UserDefinedMark == 0))
                                        {
                                            item.PriceAddName = "未设置";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Clears any remaining null so each returned category carries a numeric mark.
                    item.UserDefinedMark = item.UserDefinedMark ?? 0;
                }
                // Returns the same objects the query produced, with labels filled in, still in the
                // SQL's SortCode order.
                return categories;
            }
            catch (Exception e)
            {

                throw e;
            }


        }


        public IEnumerable<BuyCategoryModel> GetProductCategorysToC(string addPriceSaveId)
        {

            try
            {
                // Cached per scheme id for one hour. An empty cached list is treated as absent, so
                // a scheme with no categories is queried on every call.
                string key = "ToolWcfService_PriceMechanismCenter_GetProductCategorysToC:" + addPriceSaveId;
                var cache = redisCache.GetCache<List<BuyCategoryModel>>(key);

                if (cache != null && cache.Count > 0)
                {
                    return cache;
                }

                // Groups each category's main row with its golds rows. PriceNameMark is 1 when the
                // marks sum above 0, and 0 when they sum to 0 or the category has no golds rows
                // (SUM of nothing is null). No labels are derived here, unlike
                // GetProductCategorys.
                var sql = @"select DISTINCT 
                             CASE 
                                 WHEN SUM(c.PriceNameMark) > 0 THEN 1 
                                 ELSE 0 
                            END AS PriceNameMark,
                            a.CustomerId,a.PriceAddId,t.CategoryId,a.ClientAddPriceId,t.PriceAddName 'BuyCategoryName',t.CoverImage,t.GoldTypeIdMark,t.GoldTypeIds,t.Note,t.SortCode
                            from TalberenZJ_CommonV2PriceAdd t with(nolock)
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on t.PriceAddId = a.PriceAddId
                            left join TalberenZJ_ClientV2AddPriceSave b with(nolock) on b.AddPriceSaveId = a.AddPriceSaveId
                            left join TalberenZJ_ClientV2AddPriceGolds c with(nolock) on c.ClientAddPriceId = a.ClientAddPriceId
                            where a.AddPriceSaveId = @addPriceSaveId  
							group by a.CustomerId,a.PriceAddId,t.CategoryId,a.ClientAddPriceId,t.PriceAddName,t.CoverImage,t.GoldTypeIdMark,t.GoldTypeIds,t.Note,t.SortCode
							ORDER BY t.SortCode";
                var categories = new RepositoryFactory().BaseRepository("WSDataLink").FindList<BuyCategoryModel>(sql, new { addPriceSaveId }).ToList();

                // Written even when empty; the read check above then ignores that empty entry.
                redisCache.WriteCache(categories, key, DateTime.Now.AddHours(1));

                return categories;


            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// 系统价格机制-保存
        /// </summary>
        /// <param name="input"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public string GenerateAddPrice(GenerateAddPriceInput input, string customerId)
        {
            try
            {
                string addPriceSaveId = string.Empty;

                // 先添加定价机制名称
                ClientV2AddPriceSaveEntity addPriceSaveEntity = new ClientV2AddPriceSaveEntity();
                // The new scheme's id is read back after the insert and stamped on every cloned
                // row. ReferenceId records the source scheme, the link that
                // GetReferenceAddPriceSave follows, and it may be empty.
                addPriceSaveEntity.Create();
                addPriceSaveEntity.CustomerId = customerId;
                addPriceSaveEntity.SaveName = input.SaveName;
                addPriceSaveEntity.ReferenceId = input.AddPriceSaveId;
                new RepositoryFactory().BaseRepository("WSDataLink").Insert(addPriceSaveEntity);

                addPriceSaveId = addPriceSaveEntity.AddPriceSaveId;

                // Every customer-'0' main row, from all schemes of that owner, is re-owned to the
                // caller and the new scheme. Create() runs on each loaded row before the batch
                // insert.
                var sql = @"select * from TalberenZJ_ClientV2AddPriceMain with(nolock) where CustomerId ='0'";
                var mainList = new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientV2AddPriceMainEntity>(sql).ToList();
                foreach (var item in mainList)
                {
                    item.Create();
                    item.CustomerId = customerId;
                    item.AddPriceSaveId = addPriceSaveEntity.AddPriceSaveId;
                }

                new RepositoryFactory().BaseRepository("WSDataLink").Insert(mainList);


                // Golds and fees are copied only when a source scheme id is given. Otherwise the
                // new scheme ends with main rows and no golds or fee rows.
                if (input.AddPriceSaveId.IsNotEmpty())
                {
                    // The inner join keeps only main rows that have golds rows. Each row is tagged
                    // with its category so the copy can find its new parent.
                    sql = @"select a.PriceAddId,b.* from TalberenZJ_ClientV2AddPriceSave t  with(nolock)
                        left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on a.AddPriceSaveId = t.AddPriceSaveId
                        inner join TalberenZJ_ClientV2AddPriceGolds b with(nolock) on b.ClientAddPriceId = a.ClientAddPriceId
                        where t.AddPriceSaveId = @AddPriceSaveId";

                    var clientV2AddPriceGolds = new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientV2AddPriceGoldsModel>(sql, new { input.AddPriceSaveId });


                    List<ClientV2AddPriceGoldsEntity> entites = new List<ClientV2AddPriceGoldsEntity>();
                    foreach (var item in clientV2AddPriceGolds)
                    {
                        ClientV2AddPriceGoldsEntity entity = new ClientV2AddPriceGoldsEntity();
                        CommonMethod.Mapper(item, ref entity);

                        entity.Create();
                        // Each copy is re-parented to the new scheme's main row for the same
                        // category. If several cloned main rows share a category, the first one
                        // wins. If none matches, the copy gets a null parent.
                        entity.ClientAddPriceId = mainList.Where(t => t.PriceAddId == item.PriceAddId).FirstOrDefault()?.ClientAddPriceId;
                        entites.Add(entity);
                        // Writes the copy's id back onto the source model. The fee loop then maps
                        // a source category and gold type straight to the copied golds row.
                        item.ClientAddPriceGoldId = entity.ClientAddPriceGoldId;


                    }

                    new RepositoryFactory().BaseRepository("WSDataLink").Insert(entites);

                    // Fee rows of the source scheme, each tagged with category and gold type so it
                    // can find the golds copy made above.
                    sql = @"select a.PriceAddId,b.GoldTypeId,c.* from TalberenZJ_ClientV2AddPriceSave t  with(nolock)
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on a.AddPriceSaveId = t.AddPriceSaveId
                            left join TalberenZJ_ClientV2AddPriceGolds b with(nolock) on b.ClientAddPriceId = a.ClientAddPriceId
                            inner join TalberenZJ_ClientAddPriceFees c with(nolock) on c.ClientAddPriceGoldId = b.ClientAddPriceGoldId
                            where t.AddPriceSaveId = @AddPriceSaveId";
                    var fees = new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientAddPriceFeesModel>(sql, new { input.AddPriceSaveId });
                    var feeslist = new List<ClientAddPriceFeesEntity>();

                    foreach (var item in fees)
                    {
                        ClientAddPriceFeesEntity entity = new ClientAddPriceFeesEntity();
                        CommonMethod.Mapper(item, ref entity);
                        entity.Create();
                        // A fee on category P and gold type G is attached to the copy made from
                        // the source golds row for P and G. When no row matches both keys, the fee
                        // gets a null parent.
                        entity.ClientAddPriceGoldId = clientV2AddPriceGolds.Where(n => n.PriceAddId == item.PriceAddId && n.GoldTypeId == item.GoldTypeId)
                                       .FirstOrDefault()?.ClientAddPriceGoldId;


                        feeslist.Add(entity);
                    }

                    new RepositoryFactory().BaseRepository("WSDataLink").Insert(feeslist);
                }

                // The caller gets the new scheme's id, which every row inserted above references.
                return addPriceSaveId;
            }
            catch (Exception e)
            {

                throw e;
            }
        }
        /// <summary>
        /// 更新价格机制方案名
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool UpdateSaveName(UpdateSaveNameInput input)
        {
            try
            {
                // Loads by key, changes only SaveName, and writes the whole entity back. The
                // result is true when the update reports at least one affected row.
                var entity = new RepositoryFactory().BaseRepository("WSDataLink").FindEntity<ClientV2AddPriceSaveEntity>(input.AddPriceSaveId);

                entity.SaveName = input.SaveName;

                return new RepositoryFactory().BaseRepository("WSDataLink").Update(entity) > 0;
            }
            catch (Exception e)
            {

                throw e;
            }
        }
        /// <summary>
        /// 更新价格机制保存之前的还原
        /// </summary>
        /// <param name="addPriceSaveId"></param>
        public void DeleteAddPriceSave(string addPriceSaveId)
        {
            try
            {
                // Deletes children before parents: fees, then golds, then mains, then the save
                // row. Each subquery finds its ids through rows that are still present. In any
                // other order the main rows would be gone, and the fee and golds rows reached
                // through them would no longer match.
                var sql = @"delete from TalberenZJ_ClientAddPriceFees where
                            ClientAddPriceGoldId in (
                            select ClientAddPriceGoldId from TalberenZJ_ClientV2AddPriceGolds where
                            ClientAddPriceId in (select ClientAddPriceId from TalberenZJ_ClientV2AddPriceMain where AddPriceSaveId = @addPriceSaveId)
                            )";

                new RepositoryFactory().BaseRepository("WSDataLink").ExecuteBySql(sql, new { addPriceSaveId });

                sql = @"delete from TalberenZJ_ClientV2AddPriceGolds where
                        ClientAddPriceId in (select ClientAddPriceId from TalberenZJ_ClientV2AddPriceMain  where AddPriceSaveId = @addPriceSaveId)";

                new RepositoryFactory().BaseRepository("WSDataLink").ExecuteBySql(sql, new { addPriceSaveId });

                sql = @"delete from TalberenZJ_ClientV2AddPriceMain where AddPriceSaveId = @addPriceSaveId";

                new RepositoryFactory().BaseRepository("WSDataLink").ExecuteBySql(sql, new { addPriceSaveId });

                sql = @"delete from TalberenZJ_ClientV2AddPriceSave where AddPriceSaveId = @addPriceSaveId";
                new RepositoryFactory().BaseRepository("WSDataLink").ExecuteBySql(sql, new { addPriceSaveId });

            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// 猜你想购-货品分类选项列表
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public IEnumerable<CategorySubsetOutput> GetCategorySubset(CategorySubsetInput input)
        {
            try
            {
                // {0} is filled with a table alias. "t" returns the catalogue gold types of the
                // category, and "b" returns the scheme's saved golds rows under the same joins and
                // filters.
                var sql = @"select DISTINCT {0}.* from TalberenZJ_CommonV2GoldTypePriceAdd t with(nolock)
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on t.PriceAddId = a.PriceAddId
                            left join TalberenZJ_ClientV2AddPriceGolds b with(nolock) on a.ClientAddPriceId = b.ClientAddPriceId
                            where a.PriceAddId = @PriceAddId and a.AddPriceSaveId = @AddPriceSaveId";

                var goldTypes = new RepositoryFactory().BaseRepository("WSDataLink").FindList<CategorySubsetOutput>(sql.ToFormat("t"), new { input.PriceAddId, input.AddPriceSaveId });

                var clientGolds = new RepositoryFactory().BaseRepository("WSDataLink").FindList<CategorySubsetOutput>(sql.ToFormat("b"), new { input.PriceAddId, input.AddPriceSaveId });

                string ClientAddPriceId = string.Empty;

                // More catalogue types than saved rows means some types have never been saved. The
                // main row id is then looked up so those entries can still carry a
                // ClientAddPriceId for a later save. For example, 3 catalogue types against 2
                // saved rows trigger the lookup; 3 against 3 do not.
                if (goldTypes.Count() > clientGolds.Count())
                {
                    sql = @"select * from TalberenZJ_ClientV2AddPriceMain with(nolock) where PriceAddId = @PriceAddId and  AddPriceSaveId = @AddPriceSaveId";

                    var ClientAddPriceMain = new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientV2AddPriceMainEntity>(sql, new { input.PriceAddId, input.AddPriceSaveId }).FirstOrDefault();

                    ClientAddPriceId = ClientAddPriceMain?.ClientAddPriceId;
                }

                // Used only below, to read the saved PriceNameMark of user-defined entries.
                var allGolds = GetAllAddPriceGolds(input.AddPriceSaveId);

                foreach (var item in goldTypes)
                {
                    // Matched on gold type. A catalogue type with no saved row gets null golds id,
                    // mode, name and mark, and falls to the "not set" branch.
                    var clientGold = clientGolds.Where(n => n.GoldTypeId == item.GoldTypeId).FirstOrDefault();
                    item.ClientAddPriceGoldId = clientGold?.ClientAddPriceGoldId;
                    item.PriceAddMode = clientGold?.PriceAddMode;
                    item.PriceAddName = clientGold?.PriceAddName;
                    item.UserDefinedMark = clientGold?.UserDefinedMark;
                    // Unsaved types fall back to the main row id found above. That id stays empty
                    // when every type already had a saved row.
                    item.ClientAddPriceId = clientGold?.ClientAddPriceId ?? ClientAddPriceId;

                    if (item.UserDefinedMark == 1)
                    {

                        switch (item.PriceAddMode)
                        {
                            case 1:
                                item.PriceAddName = "克重加价";
                                break;
                            case 2:
                                item.PriceAddName = "倍率加价";
                                break;

                            case 3:
                                item.PriceAddName = "混合加价";
                                break;
                            default:
                                item.PriceAddName = "查看设置";
                                break;

                        }
                        // Looked up by golds id among all of the scheme's rows. A saved
                        // PriceNameMark of 0 or null relabels the entry as hidden and clears its
                        // user-defined mark.
                        var savedGold = allGolds.Where(n => n.ClientAddPriceGoldId == item.ClientAddPriceGoldId).FirstOrDefault();

                        if (savedGold.PriceNameMark == 0 || savedGold.PriceNameMark == null)
                        {
                            item.PriceAddName = "货品已隐藏";
                            item.UserDefinedMark = 0;
                        }
                    }
                    else
                    {
                        item.PriceAddName = "未设置";
                    }
                }

                // Sorted by the catalogue's SortCode rather than by query order.
                return goldTypes.OrderBy(n => n.SortCode);

            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// 定价机制
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public PriceMechanismOutput GetPriceMechanism(PriceMechanismInput input)
        {

            try
            {
                PriceMechanismOutput entity = new PriceMechanismOutput();
                var sql = @"select t.* from TalberenZJ_CommonV2GoldTypePriceAdd t with(nolock)
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on a.PriceAddId = t.PriceAddId
                            where a.ClientAddPriceId = @ClientAddPriceId";
                // Catalogue rows for the main row's category. With a gold type given, only that
                // type is kept; otherwise the first row is used. Its GoldTypePriceBase and
                // PriceAddId feed the output.
                var goldTypePriceAdd = new RepositoryFactory().BaseRepository("WSDataLink").FindList<CommonV2GoldTypePriceAddEntity>(sql, new { input.ClientAddPriceId }).WhereIF(input.GoldTypeId.IsNotEmpty(), n => n.GoldTypeId == input.GoldTypeId).FirstOrDefault();


                // A dynamic row with the category's CategoryId and the owning scheme id. Both stay
                // null when no main row matches.
                sql = @"select a.CategoryId,t.AddPriceSaveId from TalberenZJ_ClientV2AddPriceMain t with(nolock)
                            left join TalberenZJ_CommonV2PriceAdd a with(nolock)  on a.PriceAddId = t.PriceAddId
                            where ClientAddPriceId = @ClientAddPriceId";
                var addPriceMain = new RepositoryFactory().BaseRepository("WSDataLink").FindList<dynamic>(sql, new { input.ClientAddPriceId }).FirstOrDefault();

                entity.GoldTypePriceBase = goldTypePriceAdd?.GoldTypePriceBase;
                entity.CategoryId = addPriceMain?.CategoryId;
                entity.AddPriceSaveId = addPriceMain?.AddPriceSaveId;
                // With no saved golds id, the entry is new and the output is filled with defaults
                // for a first edit instead of being read from the database.
                if (input.ClientAddPriceGoldId.IsEmpty())
                {
                    entity.ClientAddPriceId = input.ClientAddPriceId;
                    entity.GoldTypeId = input.GoldTypeId;
                    // CategoryId 0 gives mode 1, and any other value gives mode 2.
                    entity.PriceAddMode = entity.CategoryId == 0 ? 1 : 2;//新款1、旧料2  添加老数据进来就是倍率加价、添加新数据进来老款
                    entity.GoldPriceCategory = 1;//克重收费模式（默认0.克重 1.固定）
                    entity.FeeCategoryMode = 3;//克工费模式（默认1.克重 2.件数 3.0.按克重手动设置 4.按克重克重统一设置）
                    entity.GoldPriceUnitA = 0;//克重收费模式为克重时，价格默认0
                    entity.GoldPriceUnitB = 0;//克重收费模式为固定时，价格默认0
                    entity.UserDefinedMark = 1;
                    entity.FeeOpenMark = 1;
                    entity.GoldPriceShopMark = 1;
                    entity.GoldWeightMark = 0;//0.件数、1.克重
                    entity.GoldWeightShopMark = 1;//商城开启克重查询字段默认开启为1
                    entity.GroupGoldWeight = (decimal)0.17;//默认克重
                    entity.PriceNameMark = 1;
                    // Empty lists rather than null, so callers can enumerate all four without
                    // checks.
                    entity.CostAccessoriesList = new List<PriceMechanismIntervalModel>();
                    entity.CostLaborList = new List<PriceMechanismIntervalModel>();
                    entity.CostRateList = new List<PriceMechanismIntervalModel>();
                    entity.CostGramWeightList = new List<GoldWeightModel>();
                }


                else
                {
                    // For an existing entry, the saved golds row is mapped onto the output, then
                    // its fee intervals are added.
                    var addPriceGold = GetClientV2AddPriceGolds(input.ClientAddPriceGoldId);
                    if (addPriceGold != null)
                    {
                        CommonMethod.Mapper(addPriceGold, ref entity);
                    }

                    // Fee rows are split by FeeCategoryId: 1 into CostLaborList, 2 into
                    // CostAccessoriesList, 3 into CostRateList. Each list is sorted by SortCode.
                    var entityList = GetPriceMechanismIntervalList(input.ClientAddPriceGoldId);


                    entity.CostLaborList = entityList?.Where(n => n.FeeCategoryId == 1).OrderBy(n => n.SortCode).ToList();

                    entity.CostAccessoriesList = entityList?.Where(n => n.FeeCategoryId == 2).OrderBy(n => n.SortCode).ToList();
                    entity.CostRateList = entityList?.Where(n => n.FeeCategoryId == 3).OrderBy(n => n.SortCode).ToList();
                    // The gram-weight list is stored as JSON text on the golds row and
                    // deserialized with Json.NET. When the row or the text is missing, this branch
                    // leaves the list unset.
                    if (!addPriceGold.IsEmpty() && addPriceGold.GoldWeightJson.IsNotEmpty())
                    {
                        entity.CostGramWeightList = JsonConvert.DeserializeObject<List<GoldWeightModel>>(addPriceGold.GoldWeightJson);
                    }



                }
                // The largest product fee for this category and gold type, or 0 when no catalogue
                // row or category id was found.
                entity.MaxWorkFee = (goldTypePriceAdd != null && !goldTypePriceAdd.PriceAddId.IsEmpty()) ? GetMaxFeeProduct(goldTypePriceAdd?.PriceAddId,input?.GoldTypeId) : 0;
                return entity;
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// 申请成本价
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public string UpdatePriceMechanism(ClientV2AddPriceGoldsEntity entity, List<PriceMechanismIntervalModel> input)
        {
            try
            {
                // Only intervals with an AddValue are kept. Blank rows sent by the caller are
                // dropped and never saved.
                List<ClientAddPriceFeesEntity> entities = new List<ClientAddPriceFeesEntity>();
                foreach (var item in input)
                {
                    ClientAddPriceFeesEntity feeEntity = new ClientAddPriceFeesEntity();
                    CommonMethod.Mapper(item, ref feeEntity);
                    if (feeEntity.AddValue != null)
                    {

                        entities.Add(feeEntity);
                    }
                }

                // An empty golds id means a first save. The row is created with
                // AccessoryCategoryMode 2 and inserted, and its new id is stamped on every fee
                // row.
                if (entity.ClientAddPriceGoldId.IsEmpty())
                {
                    entity.Create();
                    entity.AccessoryCategoryMode = 2;
                    new RepositoryFactory().BaseRepository("WSDataLink").Insert(entity);
                    foreach (var item in entities)
                    {
                        item.Create();
                        item.ClientAddPriceGoldId = entity.ClientAddPriceGoldId;

                    }
                }
                else
                {
                    // For an existing row, the row is updated, then its old fee rows are deleted
                    // before the new set is inserted. The fee set is replaced, not merged.
                    entity.Modify(entity.ClientAddPriceGoldId);

                    new RepositoryFactory().BaseRepository("WSDataLink").Update(entity);

                    foreach (var item in entities)
                    {
                        item.Create();
                        item.ClientAddPriceGoldId = entity.ClientAddPriceGoldId;
                    }

                    DeleteAddPriceFees(entity.ClientAddPriceGoldId);
                }

                // InsertAddPriceFees calls Create() on each row again before the batch insert.
                InsertAddPriceFees(entities);

                // Returns the golds id, new or existing, so the caller can reload the saved entry.
                return entity.ClientAddPriceGoldId;
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// 定价机制-查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ClientV2AddPriceGoldsEntity GetClientV2AddPriceGolds(string id)
        {
            try
            {
                // The first golds row with that id, or null when none exists.
                var sql = @"select * from TalberenZJ_ClientV2AddPriceGolds with(nolock) where ClientAddPriceGoldId = @id";
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientV2AddPriceGoldsEntity>(sql, new { id }).FirstOrDefault();
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// All golds rows under one main row, unordered.
        /// </summary>
        public IEnumerable<ClientV2AddPriceGoldsEntity> GetClientV2AddPriceGoldsList(string clientAddPriceId)
        {
            try
            {
                var sql = @"select * from TalberenZJ_ClientV2AddPriceGolds with(nolock) where ClientAddPriceId = @clientAddPriceId";
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientV2AddPriceGoldsEntity>(sql, new { clientAddPriceId });
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// 定价机制-附表
        /// </summary>
        /// <param name="clientAddPriceGoldId"></param>
        /// <returns></returns>
        public IEnumerable<PriceMechanismIntervalModel> GetPriceMechanismIntervalList(string clientAddPriceGoldId)
        {
            try
            {
                // Selects only the interval columns, ordered by SortCode. GetPriceMechanism and
                // RestoreDefault read the rows through this method.
                var sql = "select ClientAddPriceGoldId,FeeCategoryId,FeeCategoryMode,Nickname,StartValue,EndValue,AddValue,Note,SortCode from TalberenZJ_ClientAddPriceFees with(nolock) where ClientAddPriceGoldId  = @clientAddPriceGoldId order by SortCode";
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<PriceMechanismIntervalModel>(sql, new { clientAddPriceGoldId });
            }
            catch (Exception e)
            {

                throw e;
            }
        }


        /// <summary>
        /// 定价机制-添加附表
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool InsertAddPriceFees(List<ClientAddPriceFeesEntity> list)
        {
            try
            {
                // Create() runs on every row before the batch insert. The result is true when the
                // insert reports affected rows.
                foreach (var item in list)
                {
                    item.Create();
                }
                return new RepositoryFactory().BaseRepository("WSDataLink").Insert(list) > 0;
            }
            catch (Exception e)
            {

                throw e;
            }
        }


        /// <summary>
        /// 定价机制-删除附表
        /// </summary>
        /// <param name="clientAddPriceGoldId"></param>
        /// <returns></returns>
        public bool DeleteAddPriceFees(string clientAddPriceGoldId)
        {
            try
            {
                // Removes every fee row of one golds row and returns false when there were none.
                // UpdatePriceMechanism and RestoreDefault ignore that result.
                var sql = @"delete from TalberenZJ_ClientAddPriceFees where ClientAddPriceGoldId  = @clientAddPriceGoldId";
                return new RepositoryFactory().BaseRepository("WSDataLink").ExecuteBySql(sql, new { clientAddPriceGoldId }) > 0;
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// Applies a batch of golds rows: the first list is updated and the second inserted. An
        /// empty list skips its repository call entirely.
        /// </summary>
        public void UpdateGlobalGoldPrice(List<ClientV2AddPriceGoldsEntity> customerList, List<ClientV2AddPriceGoldsEntity> addList)
        {
            try
            {
                if (customerList.Count > 0)
                {
                    new RepositoryFactory().BaseRepository("WSDataLink").Update(customerList);
                }

                if (addList.Count > 0)
                {
                    new RepositoryFactory().BaseRepository("WSDataLink").Insert(addList);
                }
            }
            catch (Exception e)
            {

                throw e;
            }
        }


        /// <summary>
        /// 恢复默认
        /// </summary>
        /// <param name="input"></param>
        /// <param name="referenceEntity"></param>
        /// <returns></returns>
        public string RestoreDefault(RestoreDefaultInput input, ClientV2AddPriceSaveEntity referenceEntity)
        {
            try
            {
                // Loads the golds row being reset. If it does not exist, null is returned and
                // nothing is written.
                var sql = "select * from TalberenZJ_ClientV2AddPriceGolds t with(nolock) where t.ClientAddPriceGoldId = @ClientAddPriceGoldId";

                var clientV2AddPriceGolds = new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientV2AddPriceGoldsEntity>(sql, new { input.ClientAddPriceGoldId }).FirstOrDefault();
                if (clientV2AddPriceGolds == null)
                {
                    return null;
                }

                sql = "select * from TalberenZJ_ClientV2AddPriceMain t with(nolock) where t.ClientAddPriceId = @ClientAddPriceId";
                var clientV2AddPriceMain = new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientV2AddPriceMainEntity>(sql, new { clientV2AddPriceGolds.ClientAddPriceId }).FirstOrDefault();

                // Rows of the same category in the reference scheme. One of them is the template
                // the reset copies from.
                sql = @"select t.* from TalberenZJ_ClientV2AddPriceGolds t with(nolock) 
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on a.ClientAddPriceId = t.ClientAddPriceId
                            left join TalberenZJ_ClientV2AddPriceSave b with(nolock) on b.AddPriceSaveId = a.AddPriceSaveId
                            where b.AddPriceSaveId = @AddPriceSaveId
                            and a.PriceAddId = @PriceAddId";
                var clientV2AddPriceGoldsAll = new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientV2AddPriceGoldsEntity>(sql, new { referenceEntity.AddPriceSaveId, clientV2AddPriceMain.PriceAddId });

                ClientV2AddPriceGoldsEntity entity = new ClientV2AddPriceGoldsEntity();
                // With several reference rows, the one with the same gold type is used. With
                // exactly one, it is used whatever its gold type. If none is found, the method
                // returns null before any write.
                if (clientV2AddPriceGoldsAll.Count() > 1)
                {
                    entity = clientV2AddPriceGoldsAll.Where(n => n.GoldTypeId == clientV2AddPriceGolds.GoldTypeId).FirstOrDefault();
                }
                else
                {
                    entity = clientV2AddPriceGoldsAll.FirstOrDefault();
                }
                if (entity == null)
                {
                    return null;
                }

                // The ids are kept aside because CopyProperties overwrites every readable and
                // writable property with the reference's values, ids included. Restoring them
                // keeps the row's own identity and parent.
                var ClientAddPriceGoldId = clientV2AddPriceGolds?.ClientAddPriceGoldId;
                var ClientAddPriceId = clientV2AddPriceGolds?.ClientAddPriceId;

                CopyProperties(entity, clientV2AddPriceGolds);

                clientV2AddPriceGolds.ClientAddPriceGoldId = ClientAddPriceGoldId;
                clientV2AddPriceGolds.ClientAddPriceId = ClientAddPriceId;

                new RepositoryFactory().BaseRepository("WSDataLink").Update(clientV2AddPriceGolds);

                // Fee rows come from the reference golds row and are re-pointed to the reset row.
                // The reset row's old fees are deleted first, then the copies are inserted.
                var entityList = GetPriceMechanismIntervalList(entity.ClientAddPriceGoldId);

                List<ClientAddPriceFeesEntity> feesEntities = new List<ClientAddPriceFeesEntity>();

                foreach (var item in entityList)
                {
                    ClientAddPriceFeesEntity feeEntity = new ClientAddPriceFeesEntity();
                    CommonMethod.Mapper(item, ref feeEntity);
                    feeEntity.ClientAddPriceGoldId = ClientAddPriceGoldId;

                    feesEntities.Add(feeEntity);
                }

                DeleteAddPriceFees(ClientAddPriceGoldId);

                InsertAddPriceFees(feesEntities);

                return clientV2AddPriceGolds.ClientAddPriceGoldId;

            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// 匹配哪些人可以使用
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public PriceMechanismModeModel GetMode(string customerId, bool isCache = false)
        {
            try
            {
                // Both branches run the same lookup. The cached branch first tries a per-customer
                // key and stores its result for two minutes.
                if (isCache == false)
                {
                    PriceMechanismModeModel Output = new PriceMechanismModeModel();
                    // The fallback scheme id, used when the customer has no scheme or the stored
                    // one no longer exists.
                    var ShopGoldPriceV2SetId = "2F3562EB-D8C3-454F-8500-11C89A04634C";
                    var sql = "select * from Client_CustomerMain with(nolock) where CustomerId = @customerId";
                    Output = new RepositoryFactory().BaseRepository("WSDataLink").FindList<PriceMechanismModeModel>(sql, new { customerId }).FirstOrDefault();
                    if (Output == null)
                    {
                        return null;
                    }
                    // With no scheme on record, the fallback is enabled in the database. The
                    // output only takes the fallback through the coalesce below.
                    if (Output.ShopGoldPriceV2SetId.IsEmpty())
                    {
                        EnableMode(customerId, ShopGoldPriceV2SetId);
                    }
                    else
                    {
                        var AddPriceSaveEntity = GetAddPriceSaveById(Output.ShopGoldPriceV2SetId);
                        // A set mark other than 1 leaves the stored id as it is, without checking
                        // that the scheme exists. With mark 1 or no mark, a missing scheme row
                        // switches the customer to the fallback, both in the output and in the
                        // database.
                        if (!Output.ShopGoldPriceV2SetMark.IsEmpty() && (Output.ShopGoldPriceV2SetMark != 1))
                        {

                        }
                        else if (AddPriceSaveEntity.IsEmpty())
                        {
                            Output.ShopGoldPriceV2SetId = ShopGoldPriceV2SetId;
                            EnableMode(customerId, ShopGoldPriceV2SetId);
                        }
                    }

                    // Replaces a null id with the fallback; any other stored id is returned as is.
                    Output.ShopGoldPriceV2SetId = Output.ShopGoldPriceV2SetId ?? ShopGoldPriceV2SetId;
                    return Output;
                }
                else
                {
                    string keyName = "ToolWcfService_PriceMechanismCenter_GetMode:" + customerId;
                    // A cache hit skips the lookup and EnableMode. A change to the customer row
                    // can take up to two minutes to show here.
                    var cache = redisCache.GetCache<PriceMechanismModeModel>(keyName);
                    if (cache != null)
                    {
                        return cache;
                    }

                    PriceMechanismModeModel Output = new PriceMechanismModeModel();
                    var ShopGoldPriceV2SetId = "2F3562EB-D8C3-454F-8500-11C89A04634C";
                    var sql = "select * from Client_CustomerMain with(nolock) where CustomerId = @customerId";
                    Output = new RepositoryFactory().BaseRepository("WSDataLink").FindList<PriceMechanismModeModel>(sql, new { customerId }).FirstOrDefault();
                    if (Output == null)
                    {
                        return null;
                    }
                    if (Output.ShopGoldPriceV2SetId.IsEmpty())
                    {
                        EnableMode(customerId, ShopGoldPriceV2SetId);
                    }
                    else
                    {
                        var AddPriceSaveEntity = GetAddPriceSaveById(Output.ShopGoldPriceV2SetId);
                        if (!Output.ShopGoldPriceV2SetMark.IsEmpty() && (Output.ShopGoldPriceV2SetMark != 1))
                        {

                        }
                        else if (AddPriceSaveEntity.IsEmpty())
                        {
                            Output.ShopGoldPriceV2SetId = ShopGoldPriceV2SetId;
                            EnableMode(customerId, ShopGoldPriceV2SetId);
                        }
                    }

                    Output.ShopGoldPriceV2SetId = Output.ShopGoldPriceV2SetId ?? ShopGoldPriceV2SetId;
                    // Null results return earlier and are never cached, so an unknown customer is
                    // looked up on every call.
                    redisCache.WriteCache(Output, keyName, DateTime.Now.AddMinutes(2));
                    return Output;
                }
                
            }
            catch (Exception e)
            {

                throw e;
            }
        }


        /// <summary>
        /// 启用价格机制
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="addPriceSaveId"></param>
        /// <returns></returns>
        public bool EnableMode(string customerId, string addPriceSaveId)
        {
            try
            {
                var sql = "select * from Client_CustomerMain with(nolock) where CustomerId = @customerId";

                // Sets the customer's active scheme and a mark of 1. Returns false when the
                // customer row is missing or the update affects no rows.
                var entity = new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientCustomerMainEntity>(sql, new { customerId }).FirstOrDefault();
                if (entity.IsNotEmpty())
                {
                    entity.ShopGoldPriceV2SetId = addPriceSaveId;
                    entity.ShopGoldPriceV2SetMark = 1;
                    return new RepositoryFactory().BaseRepository("WSDataLink").Update(entity) > 0;
                }
                return false;
            }
            catch (Exception e)
            {

                throw e;
            }
        }
        /// <summary>
        /// 获取实时的金价
        /// </summary>
        /// <param name="addPriceSaveId"></param>
        /// <param name="priceAddIds"></param>
        /// <param name="isAll"></param>
        /// <returns></returns>
        public List<RealTimeGoldPriceOutput> GetRealTimeGoldPrice(string addPriceSaveId, List<string> priceAddIds, bool isAll = false)
        {

            try
            {
                // GoldPriceUnit is GoldPriceUnitA when GoldPriceCategory is 1, and GoldPriceUnitB
                // otherwise, null included. The category filter is spliced in as text only when
                // isAll is false; priceAddIds is bound as a parameter. The where clause needs a
                // matched save row, so the GoldTypeIdMark condition on that join also filters. For
                // per-gold-type categories, only catalogue rows with the saved row's gold type
                // remain.
                var sql = $@"select t.ClientAddPriceId,t.CustomerId, t.PriceAddId,t.PriceAddName,c.GoldTypePriceAddName,a.GoldTypeId,a.PriceNameMark,a.PriceAddMode,a.GoldPriceCategory,c.GoldTypePriceBase,c.SortCode,
CASE 
    WHEN a.GoldPriceCategory = 1 THEN a.GoldPriceUnitA 
    ELSE a.GoldPriceUnitB
END AS GoldPriceUnit
from TalberenZJ_ClientV2AddPriceMain t  with(nolock)
left join TalberenZJ_ClientV2AddPriceGolds a with(nolock) on a.ClientAddPriceId = t.ClientAddPriceId 
left join TalberenZJ_CommonV2PriceAdd b with(nolock) on b.PriceAddId = t.PriceAddId 
left join TalberenZJ_CommonV2GoldTypePriceAdd c with(nolock) on c.PriceAddId = t.PriceAddId 
left join TalberenZJ_ClientV2AddPriceSave d with(nolock) on d.AddPriceSaveId = t.AddPriceSaveId
and (( ISNULL(b.GoldTypeIdMark, 0)=0 ) or ( ISNULL(b.GoldTypeIdMark, 0)=1 and c.GoldTypeId = a.GoldTypeId))
where d.AddPriceSaveId = @addPriceSaveId  {(isAll == true ? "" : "and t.PriceAddId in @priceAddIds")}  
order by c.SortCode";
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<RealTimeGoldPriceOutput>(sql, new { addPriceSaveId, priceAddIds }).ToList();
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// 根据价格方案获取所有货品
        /// </summary>
        /// <param name="addPriceSaveId"></param>
        /// <returns></returns>
        public IEnumerable<AllPriceMechanismModel> GetAllAddPriceGolds(string addPriceSaveId)
        {
            try
            {
                // Every golds row of the scheme, with its category and owner. The catalogue join
                // adds GoldTypePriceBase and matches gold type only for per-gold-type categories.
                // For other categories, each golds row repeats once per catalogue row of its
                // category.
                var sql = @"select a.CustomerId,a.ClientAddPriceId,a.PriceAddId,c.GoldTypePriceBase ,t.* from TalberenZJ_ClientV2AddPriceGolds t with(nolock)
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on t.ClientAddPriceId = a.ClientAddPriceId
							left join TalberenZJ_CommonV2PriceAdd b with(nolock) on a.PriceAddId = b.PriceAddId
                            left join TalberenZJ_CommonV2GoldTypePriceAdd c with(nolock) on c.PriceAddId = a.PriceAddId 
                            and (( ISNULL(b.GoldTypeIdMark, 0)=0 ) or ( ISNULL(b.GoldTypeIdMark, 0)=1 and c.GoldTypeId = t.GoldTypeId))
                            where a.AddPriceSaveId = @addPriceSaveId";

                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<AllPriceMechanismModel>(sql, new { addPriceSaveId });
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// Combines this scheme's golds rows with all customer-'0' golds rows. The customer-'0' set
        /// is cached for two hours under one key shared by every scheme. Union drops duplicates
        /// using the model's own equality.
        /// </summary>
        public IEnumerable<AllPriceMechanismModel> GetAllAddPriceGoldsAndSystem(string addPriceSaveId)
        {
            try
            {
                string key = "ToolWcfService_PriceMechanismCenter_GetAllAddPriceGoldsAndSystem:0";
                var cache = redisCache.GetCache<List<AllPriceMechanismModel>>(key);

                // A missing or empty cached list triggers the query. The result is written back
                // even when empty.
                if(cache.IsEmpty()||cache?.Count==0)
                {
                    var sql = $@"select a.CustomerId,a.ClientAddPriceId,a.PriceAddId,c.GoldTypePriceBase ,t.* from TalberenZJ_ClientV2AddPriceGolds t with(nolock)
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on t.ClientAddPriceId = a.ClientAddPriceId
							left join TalberenZJ_CommonV2PriceAdd b with(nolock) on a.PriceAddId = b.PriceAddId
                            left join TalberenZJ_CommonV2GoldTypePriceAdd c with(nolock) on c.PriceAddId = a.PriceAddId 
                            and (( ISNULL(b.GoldTypeIdMark, 0)=0 ) or ( ISNULL(b.GoldTypeIdMark, 0)=1 and c.GoldTypeId = t.GoldTypeId))
                            where a.CustomerId = '0'";

                   

                    cache = new RepositoryFactory().BaseRepository("WSDataLink").FindList<AllPriceMechanismModel>(sql).ToList();

                    
                    redisCache.WriteCache(cache, key, DateTime.Now.AddHours(2));
                }

                return GetAllAddPriceGolds(addPriceSaveId).Union(cache);
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// 根据价格方案获取所有货品的附表
        /// </summary>
        /// <param name="addPriceSaveId"></param>
        /// <returns></returns>
        public IEnumerable<PriceMechanismIntervalModel> GetAllAddPriceFees(string addPriceSaveId)
        {

            try
            {
                // The left join to fees means a golds row with no fees still yields one row, with
                // all fee columns null.
                var sql = @"select b.ClientAddPriceGoldId,b.FeeCategoryId,b.FeeCategoryMode,b.Nickname,b.StartValue,b.EndValue,b.AddValue,b.Note
                            from TalberenZJ_ClientV2AddPriceGolds t with(nolock)
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on t.ClientAddPriceId = a.ClientAddPriceId
                            left join TalberenZJ_ClientAddPriceFees b with(nolock) on t.ClientAddPriceGoldId = b.ClientAddPriceGoldId
                            where a.AddPriceSaveId = @addPriceSaveId";

                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<PriceMechanismIntervalModel>(sql, new { addPriceSaveId });


            }
            catch (Exception e)
            {

                throw e;
            }
        }


        /// <summary>
        /// 根据方案ID查询实体
        /// </summary>
        /// <param name="addPriceSaveId"></param>
        /// <returns></returns>
        public ClientV2AddPriceSaveEntity GetAddPriceSaveById(string addPriceSaveId)
        {
            try
            {
                // An empty id returns null without a query; otherwise the save row is loaded by
                // key.
                if (addPriceSaveId.IsEmpty())
                {
                    return null;
                }
                else
                {
                    return new RepositoryFactory().BaseRepository("WSDataLink").FindEntity<ClientV2AddPriceSaveEntity>(addPriceSaveId);
                }
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// Reads SystemMark as text and converts it. An empty id or a missing row gives null, which
        /// GetProductCategorys treats as a non-system scheme.
        /// </summary>
        public int? GetAddPriceSaveIsSystem(string addPriceSaveId)
        {
            try
            {
                if (addPriceSaveId.IsEmpty())
                {
                    return null;
                }
                else
                {
                    var sql = "select SystemMark from TalberenZJ_ClientV2AddPriceSave with(nolock)  where AddPriceSaveId = @addPriceSaveId";
                    return new RepositoryFactory().BaseRepository("WSDataLink").FindList<string>(sql, new { addPriceSaveId }).FirstOrDefault()?.ToIntOrNull();
                }
            }
            catch (Exception e)
            {

                throw e;
            }
        }


        /// <summary>
        /// Follows ReferenceId from the given scheme to the scheme it was copied from in
        /// GenerateAddPrice. An unknown given id yields null, and a missing reference yields an
        /// entity whose fields come from an all-null row.
        /// </summary>
        public ClientV2AddPriceSaveEntity GetReferenceAddPriceSave(string addPriceSaveId)
        {
            try
            {
                var sql = @"select a.* from TalberenZJ_ClientV2AddPriceSave t with(nolock)
                            left join TalberenZJ_ClientV2AddPriceSave a with(nolock) on t.ReferenceId = a.AddPriceSaveId
                            where t.AddPriceSaveId = @addPriceSaveId";
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientV2AddPriceSaveEntity>(sql, new { addPriceSaveId }).FirstOrDefault();

            }
            catch (Exception e)
            {

                throw e;
            }
        }


        /// <summary>
        /// Counts the golds rows of a fixed reference scheme, optionally without two fixed
        /// categories and the 9999 gold type. The scheme is complete when it has at least as many
        /// rows. Only counts are compared: 40 reference rows against 40 saved rows return true even
        /// if the gold types differ.
        /// </summary>
        public bool IsCompleteSetup(string addPriceSaveId, bool four9ToThree9Mark)
        {
            try
            {

                var referenceGolds = GetAllAddPriceGolds("44D56AB5-9F3B-44E5-832B-8090FEDC4221").WhereIF(four9ToThree9Mark, n => n.PriceAddId != "3eeb217f-6024-4f9f-8fb7-1bdb46172c47"
                ).WhereIF(four9ToThree9Mark, n => n.PriceAddId != "d53bd4f9-04ca-441d-aaea-6e675f5eec3e"
                ).WhereIF(four9ToThree9Mark, n => n.GoldTypeId != EnumGoldType.GoldTypeId9999);

                var saveGolds = GetAllAddPriceGolds(addPriceSaveId);

                if (referenceGolds.Count() <= saveGolds.Count())
                {
                    return true;
                }
                else
                {
                    return false;
                }


            }
            catch (Exception e)
            {

                throw e;
            }
        }

        public decimal? GetMaxFeeProduct(string priceAddId,string goldTypeId)
        {
            try
            {
                // {0} takes filter text while the ids stay bound as parameters. The query reads
                // the largest SaleOtherFeePrice plus SaleFeePrice from the product view in the
                // read database, excluding one fixed category.
                var sql = @"SELECT MAX(SaleOtherFeePrice+SaleFeePrice) OtherFeePrice
                         from [dbo].[view_Store_ProductMain]  A  With(NoLock) WHERE 1=1     
                         {0}
                         AND A.CategoryId !='ba76a294-aac6-4355-89cb-59975b480dde' ";

                var filterSql = "and a.BuyCategoryId = @priceAddId";
                if(goldTypeId.IsNotEmpty())
                {
                    filterSql += " and a.GoldTypeId = @goldTypeId";
                }

                var result = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<string>(sql.ToFormat(filterSql), new { priceAddId, goldTypeId }).FirstOrDefault();
                if(result.IsNotEmpty())
                {
                    return result.ToDecimalOrNull();
                }
                // If the filtered maximum is null because no product matched, the query runs again
                // with no filter. For example, a category with no products gets the maximum over
                // all products.
                result = new RepositoryFactory().BaseRepository("ZJBaseDbRead").FindList<string>(sql.ToFormat("")).FirstOrDefault();
                return result.ToDecimalOrNull();

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Catalogue gold types and base prices for the category behind one main row, tagged with
        /// that main row's ids.
        /// </summary>
        public IEnumerable<CommonV2GoldsTypePriceModel> GetCommonV2GoldsTypePriceAdd(string clientAddPriceId)
        {
            try
            {
                var sql = @"select  a.ClientAddPriceId,a.PriceAddId,a.CustomerId,t.GoldTypeId,t.GoldTypePriceAddName,t.GoldTypePriceBase
                            from TalberenZJ_CommonV2GoldTypePriceAdd t with(nolock)
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on t.PriceAddId = a.PriceAddId
                            where a.ClientAddPriceId = @clientAddPriceId";

                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<CommonV2GoldsTypePriceModel>(sql, new { clientAddPriceId });
            }
            catch (Exception e)
            {

                throw e;
            }
        }


        /// <summary>
        /// All main rows of one scheme, unordered, as cloned by GenerateAddPrice.
        /// </summary>
        public IEnumerable<ClientV2AddPriceMainEntity> GetAddPriceMainList(string addPriceSaveId)
        {
            try
            {
                var sql = "select * from TalberenZJ_ClientV2AddPriceMain with(nolock) where AddPriceSaveId = @addPriceSaveId";
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ClientV2AddPriceMainEntity>(sql, new { addPriceSaveId });
            }
            catch (Exception e)
            {

                throw e;
            }
        }


        /// <summary>
        /// The whole buy-category table ordered by CategoryId then SortCode, with no customer
        /// filter.
        /// </summary>
        public IEnumerable<ProductBuyCategorysEntity> GetCommonV2PriceAddList()
        {
            try
            {
                var sql = "select * from TalberenZJ_ProductBuyCategorys with(nolock) order by  CategoryId,SortCode";
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ProductBuyCategorysEntity>(sql);
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// The category list as one customer sees it: the customer-'0' rows, minus categories the
        /// customer has hidden, with the customer's own version substituted where one exists.
        /// </summary>
        public IEnumerable<ProductBuyCategorysModel> GetCommonV2PriceAddList(string customerId)
        {
            try
            {
                var sql = @"select DISTINCT a.CustomerId,b.PriceNameMark,t.* from TalberenZJ_ProductBuyCategorys t with(nolock)
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on a.PriceAddId =t.BuyCategoryId 
                            left join TalberenZJ_ClientV2AddPriceGolds b with(nolock) on b.ClientAddPriceId = a.ClientAddPriceId 
                            where a.CustomerId = @customerId or a.CustomerId='0' 
                            order by  CategoryId,SortCode";
                var output = new RepositoryFactory().BaseRepository("WSDataLink").FindList<ProductBuyCategorysModel>(sql, new { customerId });
                // Customer rows collapse to one per category, with PriceNameMark the maximum over
                // its golds rows. A category is shown when any gold type is shown: marks 0, 1, 0
                // give 1, and 0, 0 give 0. With no golds rows the maximum is null.
                var customerCategories = output.Where(n => n.CustomerId == customerId).GroupBy(n => new { n.BuyCategoryId, n.BuyCategoryName, n.CategoryId, n.CoverImage, n.CustomerId, n.SortCode }).Select(n => new ProductBuyCategorysModel
                {
                    BuyCategoryId = n.Key.BuyCategoryId,
                    BuyCategoryName = n.Key.BuyCategoryName,
                    CategoryId = n.Key.CategoryId,
                    CoverImage = n.Key.CoverImage,
                    CustomerId = n.Key.CustomerId,
                    SortCode = n.Key.SortCode,
                    PriceNameMark = n.Max(m => m.PriceNameMark),
                });

                // Default rows are not grouped. A default category appears once per distinct
                // PriceNameMark among its golds rows, and each copy is replaced by the same
                // customer entry.
                var DefaultSource = output.Where(n => n.CustomerId == "0");
                // Only a mark of exactly 0 hides a category, so a null mark from a category with
                // no golds rows stays visible. ToDictionary below throws if grouping produced two
                // entries with the same BuyCategoryId, which happens when other grouped fields
                // differ within one category.
                List<string> hideIds = customerCategories.Where(n => n.PriceNameMark == 0).Select(n => n.BuyCategoryId).ToList();
                //创建dict
                var dict = customerCategories.ToDictionary(n => n.BuyCategoryId);

                //替换DefaultSource
                return DefaultSource.Where(n => !hideIds.Contains(n.BuyCategoryId)).Select(item =>
                {
                    //通过key快速查找
                    return dict.TryGetValue(item.BuyCategoryId, out var replace) ? replace : item;
                });
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// Filters by the given ids only when the list has entries. A null or empty list returns
        /// the whole table.
        /// </summary>
        public IEnumerable<ProductBuyCategorysEntity> GetCommonV2PriceAddList(List<string> priceAddIds)
        {
            try
            {
                var sql = $"select * from TalberenZJ_ProductBuyCategorys with(nolock) where 1=1  ";
                if (priceAddIds?.Count > 0)
                {
                    sql += " and BuyCategoryId in @priceAddIds";
                }

                sql += " order by  CategoryId,SortCode";

                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<ProductBuyCategorysEntity>(sql, new { priceAddIds });
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// 处理金种数据，转换金种类型
        /// </summary>
        /// <param name="goldDataList">原始金种数据</param>
        /// <returns>
        /// Item1: 需要更新的旧数据列表（GoldTypeId和ClientAddPriceGoldId已正确设置）
        /// Item2: 需要添加的新数据列表（GoldTypeId已设置为新类型）
        /// Item3: 是否进行了转换
        /// </returns>
        public static (List<ClientV2AddPriceGoldsEntity> updateList, List<ClientV2AddPriceGoldsEntity> addList, bool isConverted) ProcessGoldData(
            List<ClientV2AddPriceGoldsEntity> goldDataList)
        {
            // Works per main row: when the database shows at least two rows of the 999 and 9999
            // types, the GoldTypeId999 entry is copied onto a GoldTypeId9999 entry. Existing 9999
            // rows go to the update list and newly built ones to the add list. Nothing is written
            // here. isConverted is true when any group qualifies.
            bool isConverted = false;

            // 1. 先按 ClientAddPriceId 分组
            var groupedData = goldDataList
                .GroupBy(x => x.ClientAddPriceId)
                .ToDictionary(g => g.Key, g => g.ToList());

            // 2. 批量检查哪些组需要处理
            var clientAddPriceIds = groupedData.Keys.ToList();
            // One query covers all main rows. A group missing from the result counts as having no
            // such rows and is skipped.
            var checkList = GetIsGold999ForGold9999(clientAddPriceIds);

            // 3. 准备结果容器
            List<ClientV2AddPriceGoldsEntity> updateList = new List<ClientV2AddPriceGoldsEntity>();
            List<ClientV2AddPriceGoldsEntity> addList = new List<ClientV2AddPriceGoldsEntity>();

            // 4. 遍历分组数据
            foreach (var group in groupedData)
            {
                var groupGolds = group.Value;

                // 查找足金 (757a4843) 和 足金千白 (93ba8aac)
                var gold999 = groupGolds.FirstOrDefault(x => x.GoldTypeId == EnumGoldType.GoldTypeId999);
                var gold9999 = groupGolds.FirstOrDefault(x => x.GoldTypeId == EnumGoldType.GoldTypeId9999);

                // 检查是否需要转换
                if (gold999 != null)
                {
                    var check = checkList.Where(n => n.ClientAddPriceId == group.Key).FirstOrDefault();

                    // The count is rows of either fixed type under the main row. A count of 2
                    // converts and 1 does not, so two 999 rows alone also reach 2.
                    if (check?.Count >= 2)
                    {
                        isConverted = true;
                        bool shouldAdd = false;

                        // 足金千白数据不存在
                        if (gold9999 == null)
                        {
                            shouldAdd = true;
                            // A missing 9999 row is built new. Its id comes from Create() and is
                            // kept aside next, and every other value comes from the 999 row,
                            // ClientAddPriceId included.
                            gold9999 = new ClientV2AddPriceGoldsEntity();
                            gold9999.Create();
                            gold9999.GoldTypeId = EnumGoldType.GoldTypeId9999;
                        }

                        // Kept aside because CopyProperties overwrites the id and gold type with
                        // the 999 row's. Restoring them keeps the 9999 row distinct from its
                        // source.
                        string ClientAddPriceGoldId = gold9999.ClientAddPriceGoldId;
                        string GoldTypeId = gold9999.GoldTypeId;

                        CopyProperties(gold999, gold9999);

                        gold9999.ClientAddPriceGoldId = ClientAddPriceGoldId;
                        gold9999.GoldTypeId = GoldTypeId;

                        // 根据标志分类添加
                        if (shouldAdd)
                        {
                            // 新增数据
                            addList.Add(gold9999);
                        }
                        else
                        {
                            // 更新旧数据
                            updateList.Add(gold9999);
                        }


                    }
                }
            }


            // The caller decides whether to write the lists, for example through
            // UpdateGlobalGoldPrice.
            return (updateList, addList, isConverted);
        }

        /// <summary>
        /// 批量检查多个 ClientAddPriceId 是否存在足金迁移为足金千白的情况
        /// </summary>
        public static List<IsGold999ForGold9999Model> GetIsGold999ForGold9999(List<string> clientAddPriceIds)
        {
            try
            {
                // Counts golds rows per main row whose gold type is one of two fixed ids. Main
                // rows with no such rows are absent from the result.
                var sql = @"select  a.ClientAddPriceId, count(1) 'Count' from TalberenZJ_ClientV2AddPriceGolds t  with(nolock)
                            left join TalberenZJ_ClientV2AddPriceMain a with(nolock) on a.ClientAddPriceId = t.ClientAddPriceId
                            where a.ClientAddPriceId in @clientAddPriceIds 
                            and t.GoldTypeId in('757a4843-cb4e-4790-ad3e-df9bc762fce9','93ba8aac-5f13-4d3c-8e41-448189de4f12')
                            GROUP BY a.ClientAddPriceId";
                return new RepositoryFactory().BaseRepository("WSDataLink").FindList<IsGold999ForGold9999Model>(sql, new { clientAddPriceIds }).ToList();

            }
            catch (Exception e)
            {

                throw e;
            }
        }
        /// <summary>
        /// 复制对象的属性值从源对象到目标对象
        /// </summary>
        /// <param name="source">源对象</param>
        /// <param name="destination">目标对象</param>
        private static void CopyProperties(object source, object destination)
        {
            // 确保源对象和目标对象不为 null
            if (source == null || destination == null)
                throw new ArgumentNullException();

            // 使用反射获取所有公共属性
            var properties = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

            // 遍历源对象的所有属性
            foreach (var prop in properties)
            {
                // 仅处理可读和可写的属性
                if (prop.CanRead && prop.CanWrite)
                {
                    // 获取源对象的属性值
                    var value = prop.GetValue(source);

                    // 设置目标对象的属性值
                    prop.SetValue(destination, value);
                }
            }
        }
    }

  
}
