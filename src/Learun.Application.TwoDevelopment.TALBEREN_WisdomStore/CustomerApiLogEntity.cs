namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 客户接口访问日志（浏览记录）
    /// </summary>
    public class CustomerApiLogEntity
    {
    }
}
