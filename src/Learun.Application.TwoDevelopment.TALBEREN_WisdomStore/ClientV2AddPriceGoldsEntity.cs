/*
 * Maps the per-gold-type markup settings under one wholesale price category of a client price
 * mechanism. Each row ties a gold type to a parent category row. It holds the markup mode,
 * gram-based or fixed charging, fee and accessory modes, weight limits and a JSON list of weight
 * ranges. Create and Modify are the two ways the key and the timestamps get set. Create gives a
 * fresh key and a creation time. Modify puts the caller's key in place and stamps the modification
 * time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 客户价格机制：批价分类下一个成色的加价设置
    /// </summary>
    [Table("TalberenZJ_ClientV2AddPriceGolds")]
    public class ClientV2AddPriceGoldsEntity
    {
        [Key]
        public string ClientAddPriceGoldId { get; set; }
        /// <summary>
        /// Has the same name as the key of ClientV2AddPriceMainEntity.
        /// </summary>
        public string ClientAddPriceId { get; set; }
        /// <summary>成色ID</summary>
        public string GoldTypeId { get; set; }
        /// <summary>加价方式（1.克重加价 2.倍率加价 3.混合加价）</summary>
        public int? PriceAddMode { get; set; }
        /// <summary>克重收费模式（0.克重 1.固定）</summary>
        public int? GoldPriceCategory { get; set; }
        public decimal? GoldPriceUnitA { get; set; }
        public decimal? GoldPriceUnitB { get; set; }
        /// <summary>克工费模式</summary>
        public int? FeeCategoryMode { get; set; }
        /// <summary>配件费模式</summary>
        public int? AccessoryCategoryMode { get; set; }
        public int? UserDefinedMark { get; set; }
        public int? FeeOpenMark { get; set; }
        public int? GoldPriceShopMark { get; set; }
        /// <summary>克重限制（0.件数；1.克重，排除 CostGramWeightList 的区间）</summary>
        public int? GoldWeightMark { get; set; }
        public int? GoldWeightShopMark { get; set; }
        public decimal? GroupGoldWeight { get; set; }
        /// <summary>克重区间（JSON）</summary>
        public string GoldWeightJson { get; set; }
        /// <summary>显示（1 显示）</summary>
        public int? PriceNameMark { get; set; }
        /// <summary>
        /// CreateDate is set only by Create, and ModifyDate only by Modify.
        /// </summary>
        public DateTime? CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }

        /// <summary>新增调用</summary>
        public void Create()
        {
            // Generates the key here, so a key the caller set beforehand is overwritten.
            this.ClientAddPriceGoldId = Guid.NewGuid().ToString();
            this.CreateDate = DateTime.Now;
        }
        /// <summary>编辑调用</summary>
        public void Modify(string keyValue)
        {
            // Overwrites the key with keyValue, so an update targets the row named by the caller
            // and not whatever key the object held.
            this.ClientAddPriceGoldId = keyValue;
            this.ModifyDate = DateTime.Now;
        }
    }
}
