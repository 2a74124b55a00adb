/*
 * Filters promotions by free text and by a promotion main id, both optional strings.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 促销活动查询
    /// </summary>
    public class ReqProductPromotionModel
    {
        public string SearchString { get; set; }
        public string ProductPromotionMainId { get; set; }
    }
}
