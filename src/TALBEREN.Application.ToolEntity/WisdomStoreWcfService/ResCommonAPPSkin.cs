/*
 * Returns one app skin with its name and image URL; ResCommonAPPSkinDetail rows join to it by
 * APPSkinId.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// APP皮肤
    /// </summary>
    public class ResCommonAPPSkin
    {
        public string APPSkinId { get; set; }
        public string FullName { get; set; }
        public string ImgUrl { get; set; }
    }
}
