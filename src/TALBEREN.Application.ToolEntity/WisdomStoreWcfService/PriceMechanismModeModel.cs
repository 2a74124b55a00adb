/*
 * Records, per customer, which price scheme is set for display and a nullable mark beside it.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 客户启用的价格机制
    /// </summary>
    public class PriceMechanismModeModel
    {
        public string CustomerId { get; set; }
        /// <summary>展示分类的价格方案</summary>
        public string ShopGoldPriceV2SetId { get; set; }
        public int? ShopGoldPriceV2SetMark { get; set; }
    }
}
