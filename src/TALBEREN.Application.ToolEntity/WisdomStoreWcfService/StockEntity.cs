/*
 * Carries one finished-goods stock record as a plain property bag with no behaviour. Identifiers
 * and names are strings, while flags, prices, weights and dates are nullable, so a value that was
 * not supplied stays null instead of becoming zero or the minimum date.
 */
using System;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 成品库存
    /// </summary>
    public class StockEntity
    {
        /// <summary>
        /// A string key; StockExpansionEntity carries a StockId field of the same name and type.
        /// </summary>
        public string StockId { get; set; }
        public string RKReceiptId { get; set; }
        public string ProductId { get; set; }
        public string GoodsNo { get; set; }
        public int? StatusMark { get; set; }
        public string GoldTypeId { get; set; }
        public decimal? SpecialPrice { get; set; }
        public int? SaleFeeType { get; set; }
        public int? SaleOtherFeeType { get; set; }
        public string ScmId { get; set; }
        public string Barcode { get; set; }
        public string InnerNumber { get; set; }
        public string SubtotalsA { get; set; }
        public string SubtotalsB { get; set; }
        public string SizeStr { get; set; }
        public string MainStoneName { get; set; }
        public int? ExpansionMark { get; set; }
        public string GoldTypeName { get; set; }
        public string CategoryName { get; set; }
        public decimal? GoldLoss { get; set; }
        public decimal? GoldWeight { get; set; }
        public decimal? TotalGoldWeight { get; set; }
        public decimal? AccessoriesPrice { get; set; }
        public decimal? OtherPrice { get; set; }
        public decimal? SaleFeePrice { get; set; }
        public decimal? SaleOtherFeePrice { get; set; }
        /// <summary>
        /// Price sits beside the separate accessory, other and fee amounts, and nothing here adds
        /// them together, so any total is worked out by the caller.
        /// </summary>
        public decimal? Price { get; set; }
        public int? SortCode { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }
    }
}
