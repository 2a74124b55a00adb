/*
 * Carries a tag item with its parent tag and its name.
 */
namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 商品标签子项
    /// </summary>
    public class TagItemEntity
    {
        public string TagItemId { get; set; }
        public string TagId { get; set; }
        public string TagItemName { get; set; }
    }
}
