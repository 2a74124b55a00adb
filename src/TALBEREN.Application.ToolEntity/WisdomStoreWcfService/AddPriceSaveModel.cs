/*
 * Carries a price mechanism scheme with its owner, name, reference scheme and system and enabled
 * flags.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 价格机制方案
    /// </summary>
    public class AddPriceSaveModel
    {
        public string AddPriceSaveId { get; set; }
        public string CustomerId { get; set; }
        public string SaveName { get; set; }
        public string ReferenceId { get; set; }
        public int? SystemMark { get; set; }
        public int? EnabledMark { get; set; }
    }
}
