/*
 * Collects the filters for an inlay product search on top of StoreBaseEntity: id lists, free text,
 * gold weight and size ranges, stone weights and the gem attributes size, clarity and color. It
 * travels inside ReqInlayProductListCondition. Most members repeat ProductSearch by name and type,
 * so CommonMethod.Mapper copies them between the two.
 */
using System.Collections.Generic;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 镶嵌商品搜索条件
    /// </summary>
    public class InlayProductSearch : StoreBaseEntity
    {
        public List<string> PriceMechanismIds { get; set; }
        public List<string> PriceAddId { get; set; }
        public List<string> ProductTopId { get; set; }
        public string SearchString { get; set; }
        /// <summary>
        /// Nullable int here and in ProductSearch, so Mapper copies it across.
        /// </summary>
        public int? Four9ToThree9Mark { get; set; }
        public List<string> CategoryId { get; set; }
        public List<string> CategoryItemId { get; set; }
        public List<string> ClassificationId { get; set; }
        public List<string> GoldTypeItemId { get; set; }
        public string GoodsMark { get; set; }
        /// <summary>
        /// Both gold-weight bounds are nullable, so either can be sent without the other.
        /// </summary>
        public decimal? GoldWeightStart { get; set; }
        public decimal? GoldWeightEnd { get; set; }
        /// <summary>
        /// Size bounds are strings, unlike the decimal gold-weight bounds.
        /// </summary>
        public string SizeStrStart { get; set; }
        public string SizeStrEnd { get; set; }
        /// <summary>
        /// 主石重量（区间时取前两个）
        /// </summary>
        public List<decimal> StoneWeights { get; set; }
        /// <summary>
        /// Non-nullable, so a request that omits it gets false.
        /// </summary>
        public bool IsStoneWeightRange { get; set; }
        /// <summary>
        /// 手寸
        /// </summary>
        public List<string> StockSizes { get; set; }
        /// <summary>
        /// 净度
        /// </summary>
        public List<string> Claritys { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public List<string> Colors { get; set; }
        public List<string> TopEncode { get; set; }
        public List<string> ProductId { get; set; }
        public List<string> GoodsNos { get; set; }
        /// <summary>
        /// A single nullable int, unlike the string id lists around it.
        /// </summary>
        public int? ProductIntId { get; set; }
        public List<string> TagStrs { get; set; }
        /// <summary>属性标签项</summary>
        public List<string> TagItemId { get; set; }
        /// <summary>营销活动Id</summary>
        public string PromotionMainId { get; set; }
        /// <summary>不显示的筛选条件（WSearchKey）</summary>
        public List<string> HideKeys { get; set; }
    }
}
