/*
 * Lists the filter field keys whose names match the search-condition properties; members take
 * default integers from 0, so reordering them changes their values.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 筛选条件的字段（与搜索条件的属性同名）
    /// </summary>
    public enum WSearchKey
    {
        CategoryId,
        CategoryItemId,
        ClassificationId,
        GoldTypeItemId,
        TagItemId,
        StoneWeights,
        Colors,
        Claritys,
        StockSizes,
        GoldWeight,
        GoldWeightStart,
        GoldWeightEnd
    }
}
