namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品库存尺寸（21尺寸 22主石 23净度 24颜色）
    /// </summary>
    public class ProductStockSizeEntity
    {
        public string ProductStockSizeId { get; set; }
        public string ProductId { get; set; }
        /// <summary>21尺寸 22主石 23净度 24颜色</summary>
        public int? CategoryId { get; set; }
        public decimal? ValueDec { get; set; }
        public string ValueStr { get; set; }
        public string StockName { get; set; }
    }
}
