/*
 * Holds a single search keyword.
 */
namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// 查询条件（单个关键字）
    /// </summary>
    public class AccountSearch
    {
        public string SearchString { get; set; }
    }
}
