/*
 * Returns one payment setting of a customer: its category, title and image, app and merchant
 * credentials, bank details, sort order and enabled mark.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 客户支付配置
    /// </summary>
    public class ResCustomerPayCategoryModel
    {
        public string CustomerShopPayCategoryId { get; set; }
        public string CustomerId { get; set; }
        public int? Category { get; set; }
        public string PayTitle { get; set; }
        public string PayImgUrl { get; set; }
        public string AppId { get; set; }
        public string MchId { get; set; }
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
        /// <summary>
        /// BankCategory, SortCode and EnabledMark are nullable, so absent values stay null.
        /// </summary>
        public int? BankCategory { get; set; }
        public string BankName { get; set; }
        public string BankNo { get; set; }
        public int? SortCode { get; set; }
        public int? EnabledMark { get; set; }
    }
}
