/*
 * Holds a tag id and name; PlusTagItems links its items back through TagId.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 标签
    /// </summary>
    public class PlusTag
    {
        public string TagId { get; set; }
        public string TagName { get; set; }
    }
}
