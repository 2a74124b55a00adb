namespace TALBEREN.Application.ToolService.DriverManageService
{
    /// <summary>
    /// 顺丰接口业务数据
    /// </summary>
    public class PlaceApiResultData
    {
        /// <summary> 是否成功 </summary>
        public bool success { get; set; }
        /// <summary> 错误信息 </summary>
        public string errorMsg { get; set; }
    }
}
