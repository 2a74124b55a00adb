/*
 * Reports counts for one category item and main-stone mark; Nums and StyleNums are non-nullable
 * ints, so a missing count is zero.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 类别商品数量
    /// </summary>
    public class ProductCategorysModel
    {
        public string CategoryId { get; set; }
        public string CategoryItemId { get; set; }
        public int? MainStoneMark { get; set; }
        /// <summary>库存件数</summary>
        public int Nums { get; set; }
        /// <summary>款数</summary>
        public int StyleNums { get; set; }
    }
}
