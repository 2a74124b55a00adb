/*
 * Extends ClientAddPriceFeesEntity with two extra string keys, PriceAddId and GoldTypeId, returned
 * alongside each inherited row.
 */
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 方案下的区间（带批价分类与成色）
    /// </summary>
    public class ClientAddPriceFeesModel : ClientAddPriceFeesEntity
    {
        public string PriceAddId { get; set; }
        public string GoldTypeId { get; set; }
    }
}
