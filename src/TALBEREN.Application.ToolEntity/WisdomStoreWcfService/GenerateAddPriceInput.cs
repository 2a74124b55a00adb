/*
 * Names the new pricing scheme to generate and points at an existing scheme by id.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 生成价格机制方案
    /// </summary>
    public class GenerateAddPriceInput
    {
        public string SaveName { get; set; }
        /// <summary>参照的方案ID</summary>
        public string AddPriceSaveId { get; set; }
    }
}
