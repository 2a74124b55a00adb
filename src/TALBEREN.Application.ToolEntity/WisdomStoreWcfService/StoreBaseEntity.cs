namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 店铺请求基础参数
    /// </summary>
    public class StoreBaseEntity
    {
        /// <summary>
        /// 客户Id
        /// </summary>
        public string CustomerId { get; set; }
        /// <summary>
        /// 主石标识（1 镶嵌主石商品，2 不限）
        /// </summary>
        public int? MainStoneMark { get; set; }
        /// <summary>
        /// 应用Id（22、23 不按店铺配置）
        /// </summary>
        public string AppId { get; set; }
    }
}
