/*
 * Describes the device returned inside ResCustomerLogin: ids, code, name, device number, and a
 * nullable online mark and last auto-check time.
 */
using System;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 设备信息
    /// </summary>
    public class ResMachineMain
    {
        public string MachineId { get; set; }
        public string EnCode { get; set; }
        public string FullName { get; set; }
        public string DeviceNo { get; set; }
        public int? OnlineMark { get; set; }
        public DateTime? AutoCheckLastDate { get; set; }
    }
}
