/*
 * One selectable option as an id and display name, listed in
 * ProductListConditionModel.SelectdItems.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 筛选项
    /// </summary>
    public class SearchItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
