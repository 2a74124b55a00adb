using System.Collections.Generic;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 价格机制金种设置
    /// </summary>
    public class UpdatePriceMechanismInput
    {
        public string GoldTypeId { get; set; }
        /// <summary>
        /// 显示（1 显示）
        /// </summary>
        public int? PriceNameMark { get; set; }
        /// <summary>
        /// 克重限制（1 排除 CostGramWeightList 的区间）
        /// </summary>
        public int? GoldWeightMark { get; set; }
        public List<GoldWeightModel> CostGramWeightList { get; set; }
    }
}
