using System.Collections.Generic;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 店铺摘要配置搜索条件
    /// </summary>
    public class ShopSearchSetting
    {
        public string PriceMechanismId { get; set; }
        /// <summary>
        /// 金种Id（金条计价时为品类子项Id）
        /// </summary>
        public string GoldTypeId { get; set; }
        /// <summary>
        /// 克重限制（1 排除 GoldWeightList 的区间）
        /// </summary>
        public int? GoldWeightMark { get; set; }
        public List<GoldWeightItem> GoldWeightList { get; set; }
        /// <summary>
        /// 价格追加（1 显示）
        /// </summary>
        public int? PriceAddMark { get; set; }
        public string CustomerShopSearchId { get; set; }
        /// <summary>客户Id（通用配置为空）</summary>
        public string CustomerId { get; set; }
        /// <summary>配置类别（3 橱窗展示的商品范围）</summary>
        public int? CategoryId { get; set; }
        public string PriceAddId { get; set; }
        /// <summary>最大克重（没有克重区间时的上限）</summary>
        public decimal? MaxGoldWeight { get; set; }
        /// <summary>克重区间（GoldWeightItem 的 JSON 数组）</summary>
        public string GoldWeightJson { get; set; }
    }
}
