/*
 * Holds one certificate category with its name and four nullable integers; CertificateEntity and
 * CertificateAlbumsProductEntity point to it through CertificateCategoryId.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 证书分类
    /// </summary>
    public class CertificateCategoryEntity
    {
        public string CertificateCategoryId { get; set; }
        public string CategoryName { get; set; }
        public int? GoldMark { get; set; }
        public int? EnableMark { get; set; }
        public int? DeleteMark { get; set; }
        public int? SortCode { get; set; }
    }
}
