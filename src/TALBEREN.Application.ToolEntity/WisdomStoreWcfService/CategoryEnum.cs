namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 店铺摘要配置的类别（ShopSearchSetting.CategoryId）
    /// </summary>
    public enum CategoryEnum
    {
        /// <summary>橱窗展示的商品范围</summary>
        认证墙 = 3
    }
}
