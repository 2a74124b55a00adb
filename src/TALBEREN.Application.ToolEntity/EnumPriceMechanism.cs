namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// 价格机制Id（值取自商品标签 TagsStr 的 CASE 语句）
    /// </summary>
    public static class EnumPriceMechanism
    {
        /// <summary>
        /// 足金（金种 999、999.9、999.99）
        /// </summary>
        public const string AUPriceMechanism = "3DB23018-1FC3-4D43-AF94-5B8B6068B0E6";
        /// <summary>
        /// 金条计价（投资金条、工艺金条）
        /// </summary>
        public const string PriceMechanismJTJJ = "ECA2076F-C2EE-4BC5-8BA9-5CEC3D8817C7";
        /// <summary>
        /// 古法
        /// </summary>
        public const string PriceMechanismGF = "A73521E7-3150-4AD2-AE38-D6B247EE909A";
        /// <summary>
        /// 3D
        /// </summary>
        public const string PriceMechanism3D = "CE59E4CF-11C6-4D26-92D6-26011D216480";
        /// <summary>
        /// 5D
        /// </summary>
        public const string PriceMechanism5D = "F7CAD3EB-5ED5-4EF9-8EE0-E35C0252B48C";
        /// <summary>
        /// 5G
        /// </summary>
        public const string PriceMechanism5G = "EE989A11-ECEF-4876-A0C9-313E1832278C";
        /// <summary>
        /// 金镶玉
        /// </summary>
        public const string PriceMechanismJXY = "DB5BF82E-4FDC-4138-B7E0-F56615E2C5D4";
        /// <summary>
        /// 钻石镶嵌
        /// </summary>
        public const string PriceMechanismZSXQ = "8BE597CB-27BF-40CF-A124-732611E13CD5";
        /// <summary>
        /// 特价大钻
        /// </summary>
        public const string PriceMechanismTJDZ = "7EAAE0CE-D9E4-46CD-9892-4259538BF252";
        /// <summary>
        /// 黄金镶嵌
        /// </summary>
        public const string PriceMechanismHJXQ = "476FF4C6-0648-4B90-8AA7-908467E52DE7";
        /// <summary>
        /// 按件计价（值为其名称）
        /// </summary>
        public const string PriceMechanismUnit = "PriceMechanismUnit";
        /// <summary>
        /// 成品商城（金种 GoldTypeIdSPSC 对应的价格机制；值为其名称）
        /// </summary>
        public const string PriceMechanismCPSC = "PriceMechanismCPSC";
    }
}
