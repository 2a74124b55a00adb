/*
 * Carries a product category with its parent id and sort order.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品类别
    /// </summary>
    public class CategoryModel
    {
        public string CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string ParentId { get; set; }
        public int? SortCode { get; set; }
    }
}
