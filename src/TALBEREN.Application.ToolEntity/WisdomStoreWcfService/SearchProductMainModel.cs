namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 搜索用成品主表
    /// </summary>
    public class SearchProductMainModel : ResProductList
    {
    }
}
