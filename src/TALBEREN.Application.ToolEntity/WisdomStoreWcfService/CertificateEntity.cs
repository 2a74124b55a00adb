/*
 * Holds one certificate with its name and image URL, grouped under a category through
 * CertificateCategoryId.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 证书
    /// </summary>
    public class CertificateEntity
    {
        public string CertificateId { get; set; }
        public string CertificateCategoryId { get; set; }
        public string CertificateName { get; set; }
        public string ImgUrl { get; set; }
    }
}
