/*
 * Same shape as GoldWeightItem, so CommonMethod.Mapper copies both bounds between the two types.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 价格机制的克重区间
    /// </summary>
    public class GoldWeightModel
    {
        public decimal StartGold { get; set; }
        public decimal EndGold { get; set; }
    }
}
