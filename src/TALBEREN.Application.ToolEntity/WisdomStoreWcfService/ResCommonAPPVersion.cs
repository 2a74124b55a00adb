/*
 * Returns an app version with its number, download URL and notes; UpdateMark is a non-nullable
 * int, so it is zero when not set.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// APP版本
    /// </summary>
    public class ResCommonAPPVersion
    {
        public string APPVersionId { get; set; }
        public string VersionNo { get; set; }
        public string DownloadUrl { get; set; }
        public string Content { get; set; }
        /// <summary>更新标识</summary>
        public int UpdateMark { get; set; }
    }
}
