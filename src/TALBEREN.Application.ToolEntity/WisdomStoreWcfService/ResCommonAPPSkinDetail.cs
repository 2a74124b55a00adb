/*
 * Returns one image of a skin, tied to ResCommonAPPSkin by APPSkinId and told apart by EnCode.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// APP皮肤明细（各位置的图片）
    /// </summary>
    public class ResCommonAPPSkinDetail
    {
        public string APPSkinDetailId { get; set; }
        public string APPSkinId { get; set; }
        public string EnCode { get; set; }
        public string ImgUrl { get; set; }
    }
}
