/*
 * Identifies the gold setting to reset by its ClientAddPriceGoldId.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 恢复默认
    /// </summary>
    public class RestoreDefaultInput
    {
        public string ClientAddPriceGoldId { get; set; }
    }
}
