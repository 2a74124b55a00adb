// Stand-in for Learun.Cache.Base.ICache and IStackCache (Learun's Redis cache): the reads and writes the project calls.
using System;

namespace Learun.Cache.Base
{
    public interface ICache
    {
        T GetCache<T>(string cacheKey);
        /// <summary>Writes without expiry into Redis database dbId (one store here for every database).</summary>
        void Write<T>(string cacheKey, T value, long dbId = 0);
    }

    public interface IStackCache
    {
        T GetCache<T>(string cacheKey);
        void WriteCache<T>(T value, string cacheKey, DateTime expireTime);
    }
}
