/*
 * Maps one store login account, a row of Store_CustomerMain, to its customer, login name,
 * encrypted password with its key, and display data.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 门店账号（客户端登录用户）
    /// </summary>
    [Table("Store_CustomerMain")]
    public class CustomerMainEntity
    {
        /// <summary>
        /// StoreCustomerId is the [Key] column, so the repository finds a row by key value on it,
        /// and Update matches the row on it.
        /// </summary>
        [Key]
        public string StoreCustomerId { get; set; }
        /// <summary>客户ID</summary>
        public string CustomerId { get; set; }
        /// <summary>登录名</summary>
        public string LoginName { get; set; }
        /// <summary>登录密码（加密后）</summary>
        public string LoginPassword { get; set; }
        /// <summary>密码秘钥</summary>
        public string PassKey { get; set; }
        /// <summary>姓名</summary>
        public string UserName { get; set; }
        /// <summary>昵称</summary>
        public string Nickname { get; set; }
        /// <summary>头像</summary>
        public string Avatar { get; set; }
    }
}
