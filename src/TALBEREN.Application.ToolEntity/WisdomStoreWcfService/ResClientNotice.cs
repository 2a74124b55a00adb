/*
 * Returns one client notice with its title, content and an optional creation time.
 */
using System;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 客户端公告
    /// </summary>
    public class ResClientNotice
    {
        public string ClientNoticeId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
