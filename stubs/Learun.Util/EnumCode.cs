// Stand-in for Learun.Util.EnumCode: the result codes that the client interfaces answer.
namespace Learun.Util
{
    public enum EnumCode
    {
        /// <summary>成功</summary>
        Success = 200,
        /// <summary>登录信息错误</summary>
        LogOnInfoError = 401,
        /// <summary>设备与账号未关联</summary>
        NotRelated = 403,
        /// <summary>程序异常</summary>
        ThrowException = 500
    }
}
