/*
 * Returns the ids and names of a store login; ResCustomerLogin carries the same five fields plus
 * token and device.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 门店账号
    /// </summary>
    public class ResStoreAccountInfo
    {
        public string StoreCustomerId { get; set; }
        public string CustomerId { get; set; }
        public string LoginName { get; set; }
        public string UserName { get; set; }
        public string Nickname { get; set; }
    }
}
