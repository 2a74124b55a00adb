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
    }
}
