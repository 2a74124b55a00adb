/*
 * Carries one product image, with its thumbnail path, original path and sort order.
 */
namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 商品图集
    /// </summary>
    public class ImageAlbumsEntity
    {
        public string ImageAlbumsId { get; set; }
        public string ThumbPath { get; set; }
        public string OriginalPath { get; set; }
        public int? SortCode { get; set; }
        public string ProductId { get; set; }
    }
}
