/*
 * Maps the client customer table, keyed by CustomerId. Its fields hold the customer code, the
 * store flag, and the price scheme used for showing categories together with that scheme's enable
 * flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 客户主表
    /// </summary>
    [Table("Client_CustomerMain")]
    public class ClientCustomerMainEntity
    {
        /// <summary>
        /// This is the column that ClientCustomerMainBLL.GetAccountInfo matches first.
        /// </summary>
        [Key]
        public string CustomerId { get; set; }
        /// <summary>客户编码</summary>
        public string EnCode { get; set; }
        /// <summary>门店标识</summary>
        public int? StoreMark { get; set; }
        /// <summary>展示分类的价格方案</summary>
        public string ShopGoldPriceV2SetId { get; set; }
        /// <summary>价格方案启用标识</summary>
        public int? ShopGoldPriceV2SetMark { get; set; }
    }
}
