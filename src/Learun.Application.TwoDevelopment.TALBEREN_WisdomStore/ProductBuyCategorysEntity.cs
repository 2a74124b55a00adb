/*
 * Carries a wholesale price category with its name, its new-style or old-material type, a cover
 * image and a sort order.
 */
namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 批价分类（货品购买分类）
    /// </summary>
    public class ProductBuyCategorysEntity
    {
        public string BuyCategoryId { get; set; }
        public string BuyCategoryName { get; set; }
        /// <summary>0.新款 1.旧料</summary>
        public int? CategoryId { get; set; }
        public string CoverImage { get; set; }
        public int? SortCode { get; set; }
    }
}
