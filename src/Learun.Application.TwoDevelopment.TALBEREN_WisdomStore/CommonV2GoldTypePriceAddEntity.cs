namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 成色特性(批价分类下的成色)
    /// </summary>
    public class CommonV2GoldTypePriceAddEntity
    {
        public string GoldTypePriceAddId { get; set; }
        public string PriceAddId { get; set; }
        public string GoldTypeId { get; set; }
        public string GoldTypeName { get; set; }
    }
}
