/*
 * Carries one gold type option under a wholesale price category. It holds the gold type's name,
 * the linked category and gold rows, the markup mode with its name, and the flags and sort order.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 批价分类下的成色选项
    /// </summary>
    public class CategorySubsetOutput
    {
        public string GoldTypeId { get; set; }
        public string GoldTypePriceAddName { get; set; }
        public string ClientAddPriceId { get; set; }
        public string ClientAddPriceGoldId { get; set; }
        public int? PriceAddMode { get; set; }
        public string PriceAddName { get; set; }
        public int? UserDefinedMark { get; set; }
        public int? SortCode { get; set; }
    }
}
