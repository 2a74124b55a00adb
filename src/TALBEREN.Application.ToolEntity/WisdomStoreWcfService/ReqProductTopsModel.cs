namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品榜单查询
    /// </summary>
    public class ReqProductTopsModel
    {
        /// <summary>榜单编码</summary>
        public string EnCode { get; set; }
    }
}
