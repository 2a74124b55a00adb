namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 方案下的全部定价机制
    /// </summary>
    public class AllPriceMechanismModel : UpdatePriceMechanismInput
    {
        public string CustomerId { get; set; }
        public string PriceAddId { get; set; }
        public decimal? GoldTypePriceBase { get; set; }
    }
}
