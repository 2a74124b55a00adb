/*
 * Links a user to a product they have saved to their collection.
 */
namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 我的收藏
    /// </summary>
    public class CustomerCollectionEntity
    {
        public string CustomerCollectionId { get; set; }
        public string UserId { get; set; }
        public string ProductId { get; set; }
    }
}
