/*
 * Holds only the id of an assigned app version.
 */
namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// APP版本指定（指定的版本）
    /// </summary>
    public class CommonAPPVersionLinkEntity
    {
        public string APPVersionId { get; set; }
    }
}
