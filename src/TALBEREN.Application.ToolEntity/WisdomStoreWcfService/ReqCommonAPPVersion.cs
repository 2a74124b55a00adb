namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// APP版本请求
    /// </summary>
    public class ReqCommonAPPVersion
    {
        /// <summary>当前版本号</summary>
        public string VersionNo { get; set; }
    }
}
