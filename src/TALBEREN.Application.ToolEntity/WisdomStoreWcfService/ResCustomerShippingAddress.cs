/*
 * Returns one shipping address of a customer, split into province, city, county, street and
 * detail, with recipient name, phone, tags, default mark and sort order.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 会员收货地址
    /// </summary>
    public class ResCustomerShippingAddress
    {
        public string CustomerShippingAddressId { get; set; }
        public string CustomerId { get; set; }
        public string Tags { get; set; }
        public string AcceptName { get; set; }
        public string AcceptProvince { get; set; }
        public string AcceptCity { get; set; }
        public string AcceptCounty { get; set; }
        public string AcceptStreet { get; set; }
        public string AcceptAddress { get; set; }
        public string AcceptMobile { get; set; }
        /// <summary>
        /// Nullable; nothing in this type stops several addresses of one customer carrying the same
        /// mark.
        /// </summary>
        public int? DefaultMark { get; set; }
        public int? SortCode { get; set; }
        public int? CategoryId { get; set; }
        public string AcceptCodeNo { get; set; }
        public string AcceptRealName { get; set; }
        public int? RealNameMark { get; set; }
    }
}
