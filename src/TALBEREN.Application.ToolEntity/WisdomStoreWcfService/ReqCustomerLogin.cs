/*
 * Sends a login name and password with a device description of type ReqMachineEntity.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 客户端登录请求
    /// </summary>
    public class ReqCustomerLogin
    {
        public string LoginName { get; set; }
        public string LoginPassword { get; set; }
        /// <summary>设备信息</summary>
        public ReqMachineEntity ReqDevice { get; set; }
    }
}
