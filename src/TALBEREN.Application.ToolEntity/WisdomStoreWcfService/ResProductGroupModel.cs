/*
 * Returns one grouping row, pairing each id with its name for category, category item, gold type,
 * classification, tag and tag item, plus a price-add id.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品分组（品类、分类、成色、金特色、标签）
    /// </summary>
    public class ResProductGroupModel
    {
        public string CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string CategoryItemId { get; set; }
        public string CategoryItemName { get; set; }
        public string GoldTypeId { get; set; }
        public string GoldTypeName { get; set; }
        public string ClassificationId { get; set; }
        public string ClassificationName { get; set; }
        /// <summary>
        /// Tag ids match PlusTag and PlusTagItems by name and type.
        /// </summary>
        public string TagId { get; set; }
        public string TagName { get; set; }
        public string TagItemId { get; set; }
        public string TagItemName { get; set; }
        /// <summary>批价分类(BuyCategoryId)</summary>
        public string PriceAddId { get; set; }
    }
}
