/*
 * Holds one interval row under a ClientAddPriceGoldId: start and end values, the value added in
 * that range, a label, note and sort order.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 定价机制区间（工费、配件费、倍率）
    /// </summary>
    public class PriceMechanismIntervalModel
    {
        public string ClientAddPriceGoldId { get; set; }
        /// <summary>1.工费 2.配件费 3.倍率</summary>
        public int? FeeCategoryId { get; set; }
        public int? FeeCategoryMode { get; set; }
        public string Nickname { get; set; }
        public decimal? StartValue { get; set; }
        public decimal? EndValue { get; set; }
        /// <summary>
        /// Nullable, so an interval without an added value reads as null, not zero.
        /// </summary>
        public decimal? AddValue { get; set; }
        public string Note { get; set; }
        public int? SortCode { get; set; }
    }
}
