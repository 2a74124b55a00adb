/*
 * Holds a price add id and a scheme id.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 猜你想购-货品分类选项
    /// </summary>
    public class CategorySubsetInput
    {
        public string PriceAddId { get; set; }
        public string AddPriceSaveId { get; set; }
    }
}
