/*
 * Maps one wholesale price category inside a client's price mechanism scheme. Each row links a
 * customer and a scheme id to a category id and a display name. Create fills the key and the
 * creation time before an insert.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 客户价格机制方案下的批价分类
    /// </summary>
    [Table("TalberenZJ_ClientV2AddPriceMain")]
    public class ClientV2AddPriceMainEntity
    {
        [Key]
        public string ClientAddPriceId { get; set; }
        /// <summary>
        /// The scheme is referenced by AddPriceSaveId, which has the same name as the key of
        /// ClientV2AddPriceSaveEntity.
        /// </summary>
        public string CustomerId { get; set; }
        /// <summary>方案ID</summary>
        public string AddPriceSaveId { get; set; }
        /// <summary>批价分类ID</summary>
        public string PriceAddId { get; set; }
        public string PriceAddName { get; set; }
        public DateTime? CreateDate { get; set; }

        /// <summary>新增调用</summary>
        public void Create()
        {
            // Overwrites any key already set with a new GUID and stamps the local time.
            this.ClientAddPriceId = Guid.NewGuid().ToString();
            this.CreateDate = DateTime.Now;
        }
    }
}
