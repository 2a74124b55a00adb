/*
 * Finds one client customer row in the WSDataLink database. It looks the row up by customer id, or
 * by customer code when no customer id is given.
 */
using System.Linq;
using Learun.DataBase.Repository;
using Learun.Util;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 客户主表
    /// </summary>
    public class ClientCustomerMainBLL
    {
        /// <summary>
        /// 用户信息:按客户ID,没有客户ID时按客户编码
        /// </summary>
        public ClientCustomerMainEntity GetAccountInfo(string CustomerId, string EnCode = null)
        {
            // A new repository is made on every call, so no connection state carries between
            // lookups.
            var db = new RepositoryFactory().BaseRepository("WSDataLink");
            // The two lookups are mutually exclusive. EnCode is used only when CustomerId fails
            // the IsEmpty check. FirstOrDefault returns null when no row matches and takes an
            // arbitrary first row when several do.
            if (CustomerId.IsEmpty())
            {
                return db.FindList<ClientCustomerMainEntity>(" SELECT * FROM dbo.Client_CustomerMain t WHERE t.EnCode=@EnCode ", new { EnCode }).FirstOrDefault();
            }
            return db.FindList<ClientCustomerMainEntity>(" SELECT * FROM dbo.Client_CustomerMain t WHERE t.CustomerId=@CustomerId ", new { CustomerId }).FirstOrDefault();
        }
    }
}
