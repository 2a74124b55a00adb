/*
 * Wraps a ProductSearch with the CustomerId it runs for; the inlay variant is
 * ReqInlayProductListCondition.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品列表条件数量请求
    /// </summary>
    public class ReqProductListCondition
    {
        public string CustomerId { get; set; }
        public ProductSearch ProductSearch { get; set; }
    }
}
