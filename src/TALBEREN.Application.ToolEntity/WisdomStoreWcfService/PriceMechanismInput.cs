/*
 * Queries pricing by three string ids; ClientAddPriceGoldId also keys PriceMechanismIntervalModel
 * and RestoreDefaultInput.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 定价机制查询
    /// </summary>
    public class PriceMechanismInput
    {
        public string ClientAddPriceId { get; set; }
        public string GoldTypeId { get; set; }
        public string ClientAddPriceGoldId { get; set; }
    }
}
