/*
 * Wraps an InlayProductSearch with the CustomerId it runs for.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 镶嵌商品列表条件数量请求
    /// </summary>
    public class ReqInlayProductListCondition
    {
        public string CustomerId { get; set; }
        public InlayProductSearch ProductSearch { get; set; }
    }
}
