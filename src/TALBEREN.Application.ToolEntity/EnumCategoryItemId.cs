namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// 品类子项Id
    /// </summary>
    public static class EnumCategoryItemId
    {
        /// <summary>
        /// 投资金条（大写，与 ToUpper() 后的值比较）
        /// </summary>
        public const string CategoryItemIdTZJT = "BCD9178E-BEBE-44F4-97FA-7C453D820297";
    }
}
