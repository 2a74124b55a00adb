// Stand-in for Learun.Cache.Base.ICache and IStackCache (Learun's Redis cache): the reads and writes the project calls.
using System;

namespace Learun.Cache.Base
{
    public interface ICache
    {
        T GetCache<T>(string cacheKey);
        void WriteCache<T>(T value, string cacheKey, DateTime expireTime);
    }

    public interface IStackCache
    {
        T GetCache<T>(string cacheKey);
        void WriteCache<T>(T value, string cacheKey, DateTime expireTime);
    }
}
