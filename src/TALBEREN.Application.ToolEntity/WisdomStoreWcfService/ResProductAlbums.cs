/*
 * Ties a product to one tag and tag item, the ids that PlusTag and PlusTagItems describe.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品属性标签相册
    /// </summary>
    public class ResProductAlbums
    {
        public string ProductId { get; set; }
        public string TagId { get; set; }
        public string TagItemId { get; set; }
    }
}
