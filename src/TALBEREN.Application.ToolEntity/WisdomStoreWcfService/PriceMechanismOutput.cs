/*
 * Returns a pricing mechanism: every field of UpdatePriceMechanismInput plus a base gold price, a
 * category, the scheme id and a top work fee.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 定价机制
    /// </summary>
    public class PriceMechanismOutput : UpdatePriceMechanismInput
    {
        public decimal? GoldTypePriceBase { get; set; }
        /// <summary>0.新款 1.旧料</summary>
        public int? CategoryId { get; set; }
        public string AddPriceSaveId { get; set; }
        /// <summary>最高工费</summary>
        public decimal? MaxWorkFee { get; set; }
    }
}
