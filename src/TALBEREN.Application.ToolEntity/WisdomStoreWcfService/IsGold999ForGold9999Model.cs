/*
 * Pairs a ClientAddPriceId with a non-nullable Count, which is zero when no value is set.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 批价分类下足金、足金千白的条数
    /// </summary>
    public class IsGold999ForGold9999Model
    {
        public string ClientAddPriceId { get; set; }
        public int Count { get; set; }
    }
}
