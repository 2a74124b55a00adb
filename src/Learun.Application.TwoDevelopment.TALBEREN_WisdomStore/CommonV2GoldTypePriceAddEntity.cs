/*
 * Carries a gold type as configured under one wholesale price category, with its display names,
 * the base for the gold price, and a sort order.
 */
namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 成色特性(批价分类下的成色)
    /// </summary>
    public class CommonV2GoldTypePriceAddEntity
    {
        public string GoldTypePriceAddId { get; set; }
        public string PriceAddId { get; set; }
        public string GoldTypeId { get; set; }
        public string GoldTypeName { get; set; }
        public string GoldTypePriceAddName { get; set; }
        /// <summary>金价基数</summary>
        public decimal? GoldTypePriceBase { get; set; }
        public int? SortCode { get; set; }
    }
}
