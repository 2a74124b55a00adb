namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// 金种Id（小写，店铺设置里的大写值用 ToUpper() 比较）
    /// </summary>
    public static class EnumGoldType
    {
        /// <summary>
        /// 足金 999
        /// </summary>
        public const string GoldTypeId999 = "757a4843-cb4e-4790-ad3e-df9bc762fce9";
        /// <summary>
        /// 足金千白 999.9
        /// </summary>
        public const string GoldTypeId9999 = "93ba8aac-5f13-4d3c-8e41-448189de4f12";
        /// <summary>
        /// 足金 999.99
        /// </summary>
        public const string GoldTypeId99999 = "60e752f4-5180-432a-a1a7-44f2d1971fcc";
        /// <summary>
        /// 铂金 PT950（值为其名称）
        /// </summary>
        public const string GoldTypeIdPT950 = "GoldTypeIdPT950";
        /// <summary>
        /// 成品商城（按价格机制 PriceMechanismCPSC 搜索；值为其名称）
        /// </summary>
        public const string GoldTypeIdSPSC = "GoldTypeIdSPSC";
    }
}
