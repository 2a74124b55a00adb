/*
 * Extends ProductBuyCategorysEntity with a CustomerId and a nullable PriceNameMark, the same mark
 * RealTimeGoldPriceOutput carries.
 */
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 批价分类（带客户与显示标识）
    /// </summary>
    public class ProductBuyCategorysModel : ProductBuyCategorysEntity
    {
        public string CustomerId { get; set; }
        public int? PriceNameMark { get; set; }
    }
}
