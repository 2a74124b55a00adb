/*
 * Carries one wholesale price category as it appears in a customer's scheme. It holds the
 * category's ids, name, cover image, gold type selection and sort order, plus the markup mode, its
 * name and the display flags.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 方案下的批价分类（货品分类列表）
    /// </summary>
    public class BuyCategoryModel
    {
        public string CustomerId { get; set; }
        public string PriceAddId { get; set; }
        public int? CategoryId { get; set; }
        /// <summary>
        /// ClientAddPriceId and ClientAddPriceGoldId share their names with the keys of
        /// ClientV2AddPriceMainEntity and ClientV2AddPriceGoldsEntity.
        /// </summary>
        public string ClientAddPriceId { get; set; }
        public string ClientAddPriceGoldId { get; set; }
        public string BuyCategoryName { get; set; }
        public string CoverImage { get; set; }
        public int? GoldTypeIdMark { get; set; }
        /// <summary>
        /// A single string. Nothing here defines how several ids are separated.
        /// </summary>
        public string GoldTypeIds { get; set; }
        public string Note { get; set; }
        public int? SortCode { get; set; }
        public int? PriceAddMode { get; set; }
        /// <summary>加价方式名称</summary>
        public string PriceAddName { get; set; }
        public int? UserDefinedMark { get; set; }
        public int? PriceNameMark { get; set; }
    }
}
