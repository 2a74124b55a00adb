/*
 * Range bounds arrive as strings, and InputType is a string rather than the InputType enum.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 输入型筛选
    /// </summary>
    public class SearchValue
    {
        public string StartValue { get; set; }
        public string EndVallue { get; set; }
        public string InputType { get; set; }
    }
}
