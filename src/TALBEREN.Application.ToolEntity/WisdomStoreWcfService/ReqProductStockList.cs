/*
 * Queries finished-goods stock by goods number, gold weight text, size text and barcodes.
 */
using System.Collections.Generic;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 成品库存查询
    /// </summary>
    public class ReqProductStockList
    {
        public string GoodsNo { get; set; }
        /// <summary>金重（SubtotalsA）</summary>
        public string GoldWeightStr { get; set; }
        public string SizeStr { get; set; }
        /// <summary>
        /// A list, so several barcodes can be sent in one request.
        /// </summary>
        public List<string> Barcodes { get; set; }
    }
}
