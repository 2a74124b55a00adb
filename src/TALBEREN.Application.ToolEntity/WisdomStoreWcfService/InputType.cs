/*
 * Has one member, Double; SearchValue.InputType is a string rather than this enum.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 输入型筛选的值类型
    /// </summary>
    public enum InputType
    {
        Double
    }
}
