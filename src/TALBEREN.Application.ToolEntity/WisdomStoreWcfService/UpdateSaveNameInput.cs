/*
 * Input that pairs an AddPriceSaveId with the new SaveName to store for that scheme.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 更新方案名称
    /// </summary>
    public class UpdateSaveNameInput
    {
        public string AddPriceSaveId { get; set; }
        public string SaveName { get; set; }
    }
}
