/*
 * Holds one product's link to a certificate album, category and price entry, with an optional
 * price, a sub-name and a nullable gold mark.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 真品专柜商品
    /// </summary>
    public class CertificateAlbumsProductEntity
    {
        public string CertificateAlbumsId { get; set; }
        public string CertificateCategoryId { get; set; }
        public string CertificatePriceId { get; set; }
        public string ProductId { get; set; }
        public decimal? CertificatePrice { get; set; }
        public string CertificateSonName { get; set; }
        public int? GoldMark { get; set; }
    }
}
