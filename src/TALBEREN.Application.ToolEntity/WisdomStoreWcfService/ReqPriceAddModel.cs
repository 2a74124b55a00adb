/*
 * Carries only a PriceAddId string.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 批价分类请求
    /// </summary>
    public class ReqPriceAddModel
    {
        public string PriceAddId { get; set; }
    }
}
