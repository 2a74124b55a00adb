namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// 修订后的用户地址
    /// </summary>
    public class ResConsumerAddressInfo
    {
        /// <summary> 收件人 </summary>
        public string person { get; set; }
        /// <summary> 手机号 </summary>
        public string phonenum { get; set; }
        /// <summary> 省 </summary>
        public string province { get; set; }
        /// <summary> 市 </summary>
        public string city { get; set; }
        /// <summary> 区/县 </summary>
        public string county { get; set; }
        /// <summary> 详细地址 </summary>
        public string detail { get; set; }
    }
}
