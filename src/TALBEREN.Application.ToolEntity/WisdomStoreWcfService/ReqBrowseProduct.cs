namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 浏览记录查询
    /// </summary>
    public class ReqBrowseProduct
    {
        /// <summary>
        /// 1 店铺访客，2 微信访客
        /// </summary>
        public int? Category { get; set; }
        public string VisitorId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        /// <summary>
        /// 1 今天，2 近7天，3 近1月，4 近6月，5 近1年
        /// </summary>
        public int? DateType { get; set; }
    }
}
