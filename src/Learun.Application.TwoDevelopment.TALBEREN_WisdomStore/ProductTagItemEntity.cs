/*
 * Pairs a tag with one of its items.
 */
namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 商品标签项
    /// </summary>
    public class ProductTagItemEntity
    {
        public string TagId { get; set; }
        public string TagItemId { get; set; }
    }
}
