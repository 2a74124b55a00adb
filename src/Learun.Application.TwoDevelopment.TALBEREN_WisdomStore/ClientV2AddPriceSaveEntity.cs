/*
 * Maps a client price mechanism scheme. A scheme belongs either to one customer or to the system,
 * and can point to another scheme it is based on. Create gives a new scheme a fresh key, a
 * creation time and the enabled flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 客户价格机制方案
    /// </summary>
    [Table("TalberenZJ_ClientV2AddPriceSave")]
    public class ClientV2AddPriceSaveEntity
    {
        /// <summary>
        /// GUID text set by Create.
        /// </summary>
        [Key]
        public string AddPriceSaveId { get; set; }
        /// <summary>客户ID（0.系统方案）</summary>
        public string CustomerId { get; set; }
        /// <summary>方案名称</summary>
        public string SaveName { get; set; }
        /// <summary>参照的方案ID</summary>
        public string ReferenceId { get; set; }
        /// <summary>系统方案标识</summary>
        public int? SystemMark { get; set; }
        /// <summary>
        /// Only Create sets this here, and it sets it to 1.
        /// </summary>
        public int? EnabledMark { get; set; }
        public DateTime? CreateDate { get; set; }

        /// <summary>新增调用</summary>
        public void Create()
        {
            this.AddPriceSaveId = Guid.NewGuid().ToString();
            this.CreateDate = DateTime.Now;
            // A new scheme therefore starts enabled, without the caller having to set the flag.
            this.EnabledMark = 1;
        }
    }
}
