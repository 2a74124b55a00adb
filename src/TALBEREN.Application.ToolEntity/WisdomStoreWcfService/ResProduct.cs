/*
 * Extends ResProductList with description content and the two minimum fee prices also found on
 * ResInlayProductList.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品详情
    /// </summary>
    public class ResProduct : ResProductList
    {
        public string Content { get; set; }
        public decimal? MinSaleOtherFeePrice { get; set; }
        public decimal? MinSaleFeePrice { get; set; }
    }
}
