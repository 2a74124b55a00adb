/*
 * Holds one gold-type row with its four keys, a display name and an optional base price.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 批价分类下的成色与金价基数
    /// </summary>
    public class CommonV2GoldsTypePriceModel
    {
        public string ClientAddPriceId { get; set; }
        public string PriceAddId { get; set; }
        public string CustomerId { get; set; }
        public string GoldTypeId { get; set; }
        public string GoldTypePriceAddName { get; set; }
        /// <summary>
        /// Nullable, so a missing base price stays null rather than becoming zero.
        /// </summary>
        public decimal? GoldTypePriceBase { get; set; }
    }
}
