/*
 * Maps one real-name verification record per customer onto the Client_CustomerRealUser table, with
 * personal identity fields and company license fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 客户实名认证
    /// </summary>
    [Table("Client_CustomerRealUser")]
    public class CustomerRealUserModel
    {
        /// <summary>
        /// Primary key, so a customer can hold only one row in this table.
        /// </summary>
        [Key]
        public string CustomerId { get; set; }
        public string UserRealName { get; set; }
        public string UserCode { get; set; }
        public string UserCodeAPictures { get; set; }
        /// <summary>1企业</summary>
        public int? UserCategoryId { get; set; }
        public int? LicenseCheckMark { get; set; }
        public string CompanyLicensePictures { get; set; }
        public string CompanyNo { get; set; }
        public string CompanyName { get; set; }
        /// <summary>识别出的姓名</summary>
        public string ExpandA { get; set; }
        public string ExpandTags { get; set; }
        /// <summary>
        /// Nullable, so rows saved without a creation time load as null.
        /// </summary>
        public DateTime? CreateDate { get; set; }
    }
}
