/*
 * Carries one supplier code that a customer has chosen to ignore for the time being.
 */
namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 客户临时忽略的供应商
    /// </summary>
    public class CustomIgnoreScmConfigEntity
    {
        public string CustomIgnoreScmConfigId { get; set; }
        public string CustomerId { get; set; }
        public string ScmEncode { get; set; }
    }
}
