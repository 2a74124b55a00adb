/*
 * Holds one item of a tag, joined to PlusTag by TagId and named by TagItemName.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 标签项
    /// </summary>
    public class PlusTagItems
    {
        public string TagId { get; set; }
        public string TagItemId { get; set; }
        public string TagItemName { get; set; }
    }
}
