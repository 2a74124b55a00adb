/*
 * Holds a stock count for one combination of price-add, classification, gold type, price
 * mechanism, category item and main-stone mark, so results can be grouped by them.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品库存数量
    /// </summary>
    public class ProductNumsModel
    {
        public int Nums { get; set; }
        public string PriceAddId { get; set; }
        public string ClassificationId { get; set; }
        public string GoldTypeId { get; set; }
        public string PriceMechanismId { get; set; }
        public string CategoryItemId { get; set; }
        public int? MainStoneMark { get; set; }
    }
}
