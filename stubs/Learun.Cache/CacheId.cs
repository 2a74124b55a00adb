// Stand-in for Learun.Cache.Base.CacheId: the Redis database numbers that the cache writes name.
namespace Learun.Cache.Base
{
    public class CacheId
    {
        /// <summary>扩展数据（客户端登录Token等）</summary>
        public const long Expand = 10;
    }
}
