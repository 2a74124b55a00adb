/*
 * Maps a device row holding its code, name, device number, online flag, enabled flag and last
 * self-check time. Create and Modify set the key before an insert or an update. Only Modify stamps
 * a date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 设备
    /// </summary>
    [Table("Store_MachineMain")]
    public class MachineMainEntity
    {
        /// <summary>
        /// GUID text set by Create, or the caller's key when Modify is used.
        /// </summary>
        [Key]
        public string MachineId { get; set; }
        /// <summary>设备编码</summary>
        public string EnCode { get; set; }
        /// <summary>设备名称</summary>
        public string FullName { get; set; }
        /// <summary>设备号</summary>
        public string DeviceNo { get; set; }
        /// <summary>在线标识</summary>
        public int? OnlineMark { get; set; }
        public int? EnabledMark { get; set; }
        /// <summary>最后自检时间</summary>
        public DateTime? AutoCheckLastDate { get; set; }
        public DateTime? ModifyDate { get; set; }

        /// <summary>新增调用</summary>
        public void Create()
        {
            // Sets only a new GUID key. No timestamp is set on create.
            this.MachineId = Guid.NewGuid().ToString();
        }
        /// <summary>编辑调用</summary>
        public void Modify(string keyValue)
        {
            this.MachineId = keyValue;
            // Besides the key, stamps ModifyDate with local time.
            this.ModifyDate = DateTime.Now;
        }
    }
}
