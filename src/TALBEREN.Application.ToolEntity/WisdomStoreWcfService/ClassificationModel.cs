/*
 * Carries a classification id, name and optional sort code; ResClassification repeats the first
 * two.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品品类
    /// </summary>
    public class ClassificationModel
    {
        public string ClassificationId { get; set; }
        public string ClassificationName { get; set; }
        public int? SortCode { get; set; }
    }
}
