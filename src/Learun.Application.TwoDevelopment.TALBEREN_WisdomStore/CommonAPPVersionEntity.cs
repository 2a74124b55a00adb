/*
 * Maps an app version row holding a version number, a download address, release notes, an enabled
 * flag and a creation time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// APP版本
    /// </summary>
    [Table("Store_CommonAPPVersion")]
    public class CommonAPPVersionEntity
    {
        /// <summary>
        /// Primary key of the version row.
        /// </summary>
        [Key]
        public string APPVersionId { get; set; }
        /// <summary>版本号</summary>
        public string VersionNo { get; set; }
        /// <summary>下载地址</summary>
        public string DownloadUrl { get; set; }
        /// <summary>更新内容</summary>
        public string Content { get; set; }
        public int? EnabledMark { get; set; }
        /// <summary>
        /// CommonAPPVersionBLL.GetTopOneEntity sorts on this field to pick the newest version.
        /// </summary>
        public DateTime? CreateDate { get; set; }
    }
}
