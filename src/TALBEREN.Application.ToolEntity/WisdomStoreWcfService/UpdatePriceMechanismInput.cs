using System.Collections.Generic;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 价格机制金种设置（一个成色的加价设置与其区间）
    /// </summary>
    public class UpdatePriceMechanismInput : ClientV2AddPriceGoldsEntity
    {
        /// <summary>工费区间</summary>
        public List<PriceMechanismIntervalModel> CostLaborList { get; set; }
        /// <summary>配件费区间</summary>
        public List<PriceMechanismIntervalModel> CostAccessoriesList { get; set; }
        /// <summary>倍率区间</summary>
        public List<PriceMechanismIntervalModel> CostRateList { get; set; }
        /// <summary>克重区间</summary>
        public List<GoldWeightModel> CostGramWeightList { get; set; }
    }
}
