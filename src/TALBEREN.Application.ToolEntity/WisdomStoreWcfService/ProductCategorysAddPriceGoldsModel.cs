/*
 * Links ClientAddPriceId and ClientAddPriceGoldId for one customer with a PriceAddId and a
 * nullable add mode that matches RealTimeGoldPriceOutput.PriceAddMode.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 批价分类下已加价的成色
    /// </summary>
    public class ProductCategorysAddPriceGoldsModel
    {
        public string ClientAddPriceId { get; set; }
        public string ClientAddPriceGoldId { get; set; }
        public int? PriceAddMode { get; set; }
        public string PriceAddId { get; set; }
        public string CustomerId { get; set; }
    }
}
