/*
 * Maps a link between a store account and a device, with an enabled flag and a creation time.
 * Create and Modify set the key before an insert or an update.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 门店账号与设备关联
    /// </summary>
    [Table("Store_CustomerMachineLink")]
    public class CustomerMachineLinkEntity
    {
        [Key]
        public string CustomerMachineLinkId { get; set; }
        public string StoreCustomerId { get; set; }
        public string MachineId { get; set; }
        public int? EnabledMark { get; set; }
        public DateTime? CreateDate { get; set; }

        /// <summary>新增调用</summary>
        public void Create()
        {
            // Overwrites any caller-set key with a new GUID and stamps local time.
            this.CustomerMachineLinkId = Guid.NewGuid().ToString();
            this.CreateDate = DateTime.Now;
        }
        /// <summary>编辑调用</summary>
        public void Modify(string keyValue)
        {
            // Sets only the key. CreateDate and EnabledMark keep whatever values the entity
            // already holds.
            this.CustomerMachineLinkId = keyValue;
        }
    }
}
