/*
 * Returns the logged-in account: ids, names, avatar, the session token with its lifetime, and the
 * device as a ResMachineMain.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 客户端登录用户信息
    /// </summary>
    public class ResCustomerLogin
    {
        /// <summary>
        /// These five id and name fields match ResStoreAccountInfo by name and type, so Mapper
        /// copies all five between them.
        /// </summary>
        public string StoreCustomerId { get; set; }
        public string CustomerId { get; set; }
        public string LoginName { get; set; }
        public string UserName { get; set; }
        public string Nickname { get; set; }
        public string Avatar { get; set; }
        public string Token { get; set; }
        /// <summary>Token 有效时长（秒）</summary>
        public int ExpireTime { get; set; }
        /// <summary>设备</summary>
        public ResMachineMain Machine { get; set; }
    }
}
