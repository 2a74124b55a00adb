/*
 * Returns one real-time gold price row for a customer's price category and gold type, with names,
 * display and mode marks, a base price, sort order and a unit gold price.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 实时金价
    /// </summary>
    public class RealTimeGoldPriceOutput
    {
        /// <summary>
        /// All six fields of CommonV2GoldsTypePriceModel appear here with the same names and types,
        /// so Mapper from that model fills them all.
        /// </summary>
        public string ClientAddPriceId { get; set; }
        public string CustomerId { get; set; }
        public string PriceAddId { get; set; }
        public string PriceAddName { get; set; }
        public string GoldTypePriceAddName { get; set; }
        public string GoldTypeId { get; set; }
        public int? PriceNameMark { get; set; }
        public int? PriceAddMode { get; set; }
        public int? GoldPriceCategory { get; set; }
        public decimal? GoldTypePriceBase { get; set; }
        public int? SortCode { get; set; }
        /// <summary>克价（固定或克重）</summary>
        public decimal? GoldPriceUnit { get; set; }
    }
}
