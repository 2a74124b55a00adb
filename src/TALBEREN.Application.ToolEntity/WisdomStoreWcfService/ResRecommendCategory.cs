/*
 * Returns one recommended entry with channel, name, image, link, sort order and enabled mark;
 * ProductTopId shares its name with the search filters.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 首页推荐类目
    /// </summary>
    public class ResRecommendCategory
    {
        public string ProductTopId { get; set; }
        public string ChannelId { get; set; }
        public string FullName { get; set; }
        public string ImgUrl { get; set; }
        public string LinkUrl { get; set; }
        public int? SortCode { get; set; }
        public int? EnabledMark { get; set; }
    }
}
