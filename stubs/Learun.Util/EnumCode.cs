// Stand-in for Learun.Util.EnumCode: the result codes that the client interfaces answer; Success is the default value.
namespace Learun.Util
{
    public enum EnumCode
    {
        /// <summary>成功</summary>
        Success,
        /// <summary>登录信息错误</summary>
        LogOnInfoError,
        /// <summary>设备与账号未关联</summary>
        NotRelated,
        /// <summary>程序异常</summary>
        ThrowException
    }
}
