/*
 * Relates four string ids, price mechanism, gold type, classification and price-add, the same keys
 * ProductNumsModel and ResProductList carry.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 价格追加关系
    /// </summary>
    public class PriceAddRelationModel
    {
        public string PriceMechanismId { get; set; }
        public string GoldTypeId { get; set; }
        public string ClassificationId { get; set; }
        public string PriceAddId { get; set; }
    }
}
