/*
 * Gathers the filters for a product search on top of StoreBaseEntity and travels inside
 * ReqProductListCondition. Beyond the fields shared with InlayProductSearch it adds a platform
 * value, product ids to exclude and a minimum stock quantity, but has no gem-attribute lists,
 * stone-range flag or promotion id.
 */
using System.Collections.Generic;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品搜索条件
    /// </summary>
    public class ProductSearch : StoreBaseEntity
    {
        /// <summary>
        /// 平台（2 不排除隐藏分类）
        /// </summary>
        public int? Platform { get; set; }
        /// <summary>
        /// Id filters are string lists that may be null as well as empty.
        /// </summary>
        public List<string> PriceMechanismIds { get; set; }
        /// <summary>
        /// 价格追加Id（V2 BuyCategoryId）
        /// </summary>
        public List<string> PriceAddId { get; set; }
        public List<string> ProductTopId { get; set; }
        public string SearchString { get; set; }
        /// <summary>
        /// 足金千白按足金展示
        /// </summary>
        public int? Four9ToThree9Mark { get; set; }
        public List<string> CategoryId { get; set; }
        public List<string> CategoryItemId { get; set; }
        public List<string> ClassificationId { get; set; }
        public List<string> GoldTypeItemId { get; set; }
        public string GoodsMark { get; set; }
        /// <summary>
        /// Both bounds are nullable, so either can be sent without the other.
        /// </summary>
        public decimal? GoldWeightStart { get; set; }
        public decimal? GoldWeightEnd { get; set; }
        public string SizeStrStart { get; set; }
        public string SizeStrEnd { get; set; }
        /// <summary>
        /// Unlike InlayProductSearch, no flag here says whether these weights form a range.
        /// </summary>
        public List<decimal> StoneWeights { get; set; }
        public List<string> ProductId { get; set; }
        public List<string> NotProductId { get; set; }
        /// <summary>
        /// Nullable int, so a request can leave it unset.
        /// </summary>
        public int? MinStockQuantity { get; set; }
        public List<string> GoodsNos { get; set; }
        public int? ProductIntId { get; set; }
        public List<string> TagStrs { get; set; }
        public List<string> TagItemId { get; set; }
    }
}
