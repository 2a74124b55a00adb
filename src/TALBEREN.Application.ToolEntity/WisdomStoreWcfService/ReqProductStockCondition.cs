/*
 * Carries only the goods number to look up stock for.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 成品库存条件
    /// </summary>
    public class ReqProductStockCondition
    {
        public string GoodsNo { get; set; }
    }
}
