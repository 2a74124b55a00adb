/*
 * Holds the logged-in client user: the ids, the login and display names, the avatar, and the time
 * when the login stops being valid.
 */
using System;

namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// 客户端登录用户
    /// </summary>
    public class ClientEntity
    {
        public string UserId { get; set; }
        public string CustomerId { get; set; }
        public string LoginName { get; set; }
        public string UserName { get; set; }
        public string Nickname { get; set; }
        public string Avatar { get; set; }
        /// <summary>登录失效时间</summary>
        public DateTime ExpireTime { get; set; }
    }
}
