/*
 * Returns a promotion with title, image, nullable start and end dates and sort order; detail rows
 * join to it by ProductPromotionMainId.
 */
using System;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 促销活动
    /// </summary>
    public class ResProductPromotionMain
    {
        public string ProductPromotionMainId { get; set; }
        public string Title { get; set; }
        public string ImgUrl { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? SortCode { get; set; }
    }
}
