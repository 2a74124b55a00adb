/*
 * Returns one parameter name and value of a configuration group keyed by ConfigCode, with an
 * optional sort code.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 通用配置明细
    /// </summary>
    public class ResConfigDetailModel
    {
        public string ConfigDetailId { get; set; }
        public string ConfigCode { get; set; }
        public string ParameterName { get; set; }
        public string ParameterValue { get; set; }
        public int? SortCode { get; set; }
    }
}
