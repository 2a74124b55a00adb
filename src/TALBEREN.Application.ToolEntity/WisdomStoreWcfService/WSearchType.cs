namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 筛选条件的展示方式
    /// </summary>
    public enum WSearchType
    {
        /// <summary>选项</summary>
        Selectd,
        /// <summary>输入区间</summary>
        Input
    }
}
