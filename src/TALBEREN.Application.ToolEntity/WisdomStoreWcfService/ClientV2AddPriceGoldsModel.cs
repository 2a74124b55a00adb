/*
 * Extends ClientV2AddPriceGoldsEntity with one extra string key, PriceAddId, carried alongside
 * each inherited row.
 */
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 方案下成色的加价设置（带批价分类）
    /// </summary>
    public class ClientV2AddPriceGoldsModel : ClientV2AddPriceGoldsEntity
    {
        public string PriceAddId { get; set; }
    }
}
