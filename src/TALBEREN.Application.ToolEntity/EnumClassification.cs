namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// 商品分类Id（除 AUZZ 外，值为其名称）
    /// </summary>
    public static class EnumClassification
    {
        /// <summary>
        /// 足金
        /// </summary>
        public const string AU999 = "AU999";
        /// <summary>
        /// 3D 硬金
        /// </summary>
        public const string AU3D = "AU3D";
        /// <summary>
        /// 古法
        /// </summary>
        public const string AUGF = "AUGF";
        /// <summary>
        /// 5G
        /// </summary>
        public const string AU5G = "AU5G";
        /// <summary>
        /// 金镶玉
        /// </summary>
        public const string AUJXY = "AUJXY";
        /// <summary>
        /// 铂金 PT950
        /// </summary>
        public const string PT950 = "PT950";
        /// <summary>
        /// 750 粉色（搜索时展开为四个 750 分类）
        /// </summary>
        public const string AU750Fense = "AU750Fense";
        /// <summary>
        /// 未选中时搜索排除的分类
        /// </summary>
        public const string AUZZ = "6af9811e-6b11-4f1e-b654-b5a72d548f03";
    }
}
