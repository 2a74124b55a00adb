/*
 * Carries a gold type's id, name and sort order.
 */
namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 商品成色
    /// </summary>
    public class GoldTypeEntity
    {
        public string GoldTypeId { get; set; }
        public string GoldTypeName { get; set; }
        public int? SortCode { get; set; }
    }
}
