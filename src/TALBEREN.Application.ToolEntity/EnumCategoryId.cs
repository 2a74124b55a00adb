namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// 商品类别Id
    /// </summary>
    public static class EnumCategoryId
    {
        /// <summary>
        /// 金条
        /// </summary>
        public const string GoldTypeIdJT = "29991ff3-24bf-44a5-b4f7-65891a474186";
    }
}
