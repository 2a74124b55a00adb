/*
 * Links one product to a promotion by ProductPromotionMainId, the key of ResProductPromotionMain.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 促销活动商品
    /// </summary>
    public class ResProductPromotionDetail
    {
        public string ProductPromotionDetailId { get; set; }
        public string ProductPromotionMainId { get; set; }
        public string ProductId { get; set; }
    }
}
