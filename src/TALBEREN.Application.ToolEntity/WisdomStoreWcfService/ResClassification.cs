/*
 * Returns a classification id and name; ClassificationModel adds a sort code.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 商品品类(搜索结果)
    /// </summary>
    public class ResClassification
    {
        public string ClassificationId { get; set; }
        public string ClassificationName { get; set; }
    }
}
