/*
 * Extends ResProductList with a sellable stock count and two minimum fee prices, the same two that
 * ResProduct adds.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 镶嵌(秒发)商品列表
    /// </summary>
    public class ResInlayProductList : ResProductList
    {
        /// <summary>可售库存(StockNums-LockStockNums)</summary>
        public int? StockNums { get; set; }
        public decimal? MinSaleOtherFeePrice { get; set; }
        public decimal? MinSaleFeePrice { get; set; }
    }
}
