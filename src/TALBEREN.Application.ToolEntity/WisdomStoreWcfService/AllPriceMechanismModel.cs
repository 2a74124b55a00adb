/*
 * Extends UpdatePriceMechanismInput with the customer id, the price add id and the gold type price
 * base.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 客户价格机制明细
    /// </summary>
    public class AllPriceMechanismModel : UpdatePriceMechanismInput
    {
        public string CustomerId { get; set; }
        /// <summary>
        /// 价格追加Id（商品的 BuyCategoryId）
        /// </summary>
        public string PriceAddId { get; set; }
        public decimal? GoldTypePriceBase { get; set; }
    }
}
