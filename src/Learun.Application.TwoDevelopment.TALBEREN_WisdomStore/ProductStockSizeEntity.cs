namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 商品库存规格(21手寸,22石重,23净度,24颜色)
    /// </summary>
    public class ProductStockSizeEntity
    {
        public string ProductStockSizeId { get; set; }
        public string ProductId { get; set; }
        public int? CategoryId { get; set; }
        public decimal? ValueDec { get; set; }
        public string ValueStr { get; set; }
    }
}
