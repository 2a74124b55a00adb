namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 设备信息请求
    /// </summary>
    public class ReqMachineEntity
    {
        /// <summary>设备名称</summary>
        public string FullName { get; set; }
        /// <summary>设备号</summary>
        public string DeviceNo { get; set; }
    }
}
