/*
 * Holds one inlay line of a stock item, carrying the same StockId field as StockEntity, with
 * nullable weight, quantity and sale price.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 库存镶嵌数据
    /// </summary>
    public class StockExpansionEntity
    {
        public string StockExpansionId { get; set; }
        public string StockId { get; set; }
        public string StockName { get; set; }
        public decimal? Weight { get; set; }
        public int? Quantity { get; set; }
        public decimal? SalePrice { get; set; }
    }
}
