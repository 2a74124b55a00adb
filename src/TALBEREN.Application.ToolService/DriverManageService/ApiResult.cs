namespace TALBEREN.Application.ToolService.DriverManageService
{
    /// <summary>
    /// 顺丰接口公共响应
    /// </summary>
    public class ApiResult
    {
        /// <summary> 结果代码（A1000 成功，A1006 签名不正确） </summary>
        public string apiResultCode { get; set; }
        /// <summary> 错误信息 </summary>
        public string apiErrorMsg { get; set; }
        /// <summary> 业务数据（JSON） </summary>
        public string apiResultData { get; set; }
    }
}
