/*
 * Returns one product row for lists: identity and media, display marks, category, gold type,
 * classification and price-mechanism ids with names, stock and weight range, cost, special, market
 * and sale prices with fee units, and tag strings. ResProduct and ResInlayProductList extend it
 * with fields for detail and inlay views.
 */
using System;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品列表
    /// </summary>
    public class ResProductList
    {
        public string ProductId { get; set; }
        public string GoodsNo { get; set; }
        public string Title { get; set; }
        public string CoverPicture { get; set; }
        public string VideoUrl { get; set; }
        /// <summary>
        /// The marks are nullable ints, so a product without a value keeps null rather than zero.
        /// </summary>
        public int? MainStoneMark { get; set; }
        public int? TopMark { get; set; }
        public int? FineMark { get; set; }
        public int? NewMark { get; set; }
        public int? SpecialMark { get; set; }
        /// <summary>批价分类(BuyCategoryId)</summary>
        public string PriceAddId { get; set; }
        /// <summary>
        /// Each id here except CategoryItemId has a matching name property below; PriceAddId pairs
        /// with BuyCategoryName.
        /// </summary>
        public string CategoryId { get; set; }
        public string CategoryItemId { get; set; }
        public string GoldTypeId { get; set; }
        public string ClassificationId { get; set; }
        public string PriceMechanismId { get; set; }
        public string BuyCategoryName { get; set; }
        public string CategoryName { get; set; }
        public string GoldTypeName { get; set; }
        public string ClassificationName { get; set; }
        public string PriceMechanismName { get; set; }
        public int? ProductPriceCategory { get; set; }
        /// <summary>
        /// Matches the nullable int filter of the same name on ProductSearch and
        /// InlayProductSearch.
        /// </summary>
        public int? ProductIntId { get; set; }
        public int? SortCode { get; set; }
        public int? OrderCount { get; set; }
        /// <summary>
        /// Nullable, so rows without a creation time keep null.
        /// </summary>
        public DateTime? CreateDate { get; set; }
        public string ScmEnCode { get; set; }
        public int? StockQuantity { get; set; }
        public string GoodsParameters { get; set; }
        public string ZhaiYao { get; set; }
        /// <summary>
        /// Both range ends are nullable, so a row can carry one without the other.
        /// </summary>
        public decimal? MinGoldWeight { get; set; }
        public decimal? MaxGoldWeight { get; set; }
        public decimal? CostPrice { get; set; }
        public decimal? SpecialPrice { get; set; }
        public decimal? MarketPrice { get; set; }
        public int? StockShowModel { get; set; }
        public int? SellPriceType { get; set; }
        public int? ProductFixedPriceMark { get; set; }
        public decimal? SaleOtherFeePrice { get; set; }
        public decimal? SaleFeePrice { get; set; }
        public decimal? SellPrice { get; set; }
        public decimal? AccessoryFeePrice { get; set; }
        public decimal? OtherFeePrice { get; set; }
        /// <summary>
        /// The fee units are nullable ints kept beside the amounts SaleFeePrice and
        /// SaleOtherFeePrice.
        /// </summary>
        public int? SaleFeePriceUnit { get; set; }
        public int? SaleOtherFeePriceUnit { get; set; }
        /// <summary>
        /// Decimal, unlike the int SortCode.
        /// </summary>
        public decimal? SaleFeeSort { get; set; }
        public string UnitName { get; set; }
        /// <summary>标签(商品的Tags)</summary>
        public string TagAlbumsStr { get; set; }
        /// <summary>展示标签:批价分类,新品,精品,热销,惠,自有云仓</summary>
        public string TagsStr { get; set; }
        /// <summary>9999的商品: 自有云仓1, 否则0; 不是9999: 2</summary>
        public int? Four9ToThree9Mark { get; set; }
    }
}
