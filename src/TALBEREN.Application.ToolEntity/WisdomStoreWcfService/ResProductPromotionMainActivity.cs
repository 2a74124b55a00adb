/*
 * Has the fields of ResProductPromotionMain except SortCode, so Mapper copies all five from it;
 * both dates are nullable.
 */
using System;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 活动表单活动
    /// </summary>
    public class ResProductPromotionMainActivity
    {
        public string ProductPromotionMainId { get; set; }
        public string Title { get; set; }
        public string ImgUrl { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
