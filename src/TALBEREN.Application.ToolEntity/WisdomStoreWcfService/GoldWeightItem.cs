/*
 * Bounds one gold-weight range with two non-nullable decimals, so unset bounds are zero.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 店铺搜索设置的克重区间
    /// </summary>
    public class GoldWeightItem
    {
        public decimal StartGold { get; set; }
        public decimal EndGold { get; set; }
    }
}
