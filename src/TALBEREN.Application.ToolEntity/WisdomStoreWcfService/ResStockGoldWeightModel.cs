/*
 * Groups stock of one goods number and size text by rounded-up gold weight, matching the GoodsNo
 * and SizeStr of ReqProductStockList.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 库存重量分组
    /// </summary>
    public class ResStockGoldWeightModel
    {
        public string GoodsNo { get; set; }
        /// <summary>向上取整的金重</summary>
        public decimal? CeilingWeight { get; set; }
        /// <summary>不同金重的数量</summary>
        public int? WeightQty { get; set; }
        public string SizeStr { get; set; }
    }
}
