/*
 * Reads store accounts from the WSDataLink database. There is a lookup by expression, a filtered
 * list of login details and a paged list of account summaries. The two lists build their SQL the
 * same way. A fixed SELECT ending in WHERE 1=1 goes to Condition, which appends an AND clause and
 * a bound parameter for each filter present in the query JSON. Because both lists share Condition,
 * any filter added there applies to both.
 */
using Dapper;
using Learun.DataBase.Repository;
using Learun.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Text;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 门店账号
    /// </summary>
    public class CustomerMainBLL
    {
        /// <summary>
        /// A new repository per call. Nothing is cached between methods.
        /// </summary>
        private IRepository BaseRepository() => new RepositoryFactory().BaseRepository("WSDataLink");

        /// <summary>
        /// 通过条件获取实体
        /// </summary>
        public CustomerMainEntity GetEntityByField(Expression<Func<CustomerMainEntity, bool>> expression)
        {
            // FindEntity returns a single matching entity.
            return BaseRepository().FindEntity(expression);
        }

        /// <summary>
        /// 登录用户信息（条件：StoreCustomerId、CustomerId、LoginName）
        /// </summary>
        public IEnumerable<ResCustomerLogin> GetResCustomer(string queryJson)
        {
            var strSql = new StringBuilder();
            strSql.Append(@"SELECT t.StoreCustomerId, t.CustomerId, t.LoginName, t.UserName, t.Nickname, t.Avatar
                FROM dbo.Store_CustomerMain t WITH(NOLOCK) WHERE 1=1 ");
            // Condition both appends to strSql and returns the parameters, so it must run before
            // strSql.ToString() is taken.
            var dp = Condition(queryJson, strSql);
            return BaseRepository().FindList<ResCustomerLogin>(strSql.ToString(), dp);
        }

        /// <summary>
        /// 门店账号列表（分页，条件同上）
        /// </summary>
        public IEnumerable<ResStoreAccountInfo> GetStoreAccountList(string queryJson, Pagination pagination)
        {
            var strSql = new StringBuilder();
            strSql.Append(@"SELECT t.StoreCustomerId, t.CustomerId, t.LoginName, t.UserName, t.Nickname
                FROM dbo.Store_CustomerMain t WITH(NOLOCK) WHERE 1=1 ");
            var dp = Condition(queryJson, strSql);
            return BaseRepository().FindList<ResStoreAccountInfo>(strSql.ToString(), dp, pagination);
        }

        private static DynamicParameters Condition(string queryJson, StringBuilder strSql)
        {
            var queryParam = queryJson.ToJObject();
            var dp = new DynamicParameters(new { });
            foreach (var name in new[] { "StoreCustomerId", "CustomerId", "LoginName" })
            {
                if (!queryParam[name].IsEmpty())
                {
                    // Only names from the fixed array go into the SQL text. The values go in as
                    // string parameters.
                    strSql.Append(" AND t." + name + "=@" + name + " ");
                    dp.Add(name, queryParam[name].ToString(), DbType.String);
                }
            }
            return dp;
        }
    }
}
