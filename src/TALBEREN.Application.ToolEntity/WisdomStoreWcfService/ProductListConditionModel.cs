/*
 * Describes one filter block of a product list: title, search type and key, the chosen SearchItem
 * entries, a SearchValue range, and sort and refresh integers.
 */
using System.Collections.Generic;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品列表筛选条件
    /// </summary>
    public class ProductListConditionModel
    {
        public string Title { get; set; }
        public string SearchType { get; set; }
        public string SearchKey { get; set; }
        public List<SearchItem> SelectdItems { get; set; }
        public SearchValue InputItems { get; set; }
        public int Sort { get; set; }
        public int IsRefresh { get; set; }
    }
}
