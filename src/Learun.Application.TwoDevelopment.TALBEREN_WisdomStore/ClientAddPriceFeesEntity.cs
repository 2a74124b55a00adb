/*
 * Maps one row of the fee ranges table in a client price mechanism. A category value picks labour
 * fee, accessory fee or multiplier, and a start and end value bound the range that the added value
 * applies to. Create fills the key and creation time before an insert.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 客户价格机制附表：工费、配件费、倍率的区间
    /// </summary>
    [Table("TalberenZJ_ClientAddPriceFees")]
    public class ClientAddPriceFeesEntity
    {
        [Key]
        public string ClientAddPriceFeeId { get; set; }
        /// <summary>
        /// Has the same name as the key of ClientV2AddPriceGoldsEntity.
        /// </summary>
        public string ClientAddPriceGoldId { get; set; }
        /// <summary>1.工费 2.配件费 3.倍率</summary>
        public int? FeeCategoryId { get; set; }
        public int? FeeCategoryMode { get; set; }
        public string Nickname { get; set; }
        /// <summary>
        /// StartValue and EndValue are the two ends of the range. AddValue is the amount tied to
        /// that range.
        /// </summary>
        public decimal? StartValue { get; set; }
        public decimal? EndValue { get; set; }
        public decimal? AddValue { get; set; }
        public string Note { get; set; }
        public int? SortCode { get; set; }
        public DateTime? CreateDate { get; set; }

        /// <summary>新增调用</summary>
        public void Create()
        {
            // A new GUID in the default hyphenated 36-character form, and local server time.
            this.ClientAddPriceFeeId = Guid.NewGuid().ToString();
            this.CreateDate = DateTime.Now;
        }
    }
}
