// Stand-in for Learun.Cache.Factory.CacheFactory and its Redis store: an in-process cache with expiry. Values are kept
// as JSON, so that a read gives a copy, as from Redis.
using System;
using System.Runtime.Caching;
using Learun.Cache.Base;
using Newtonsoft.Json;

namespace Learun.Cache.Factory
{
    public class CacheFactory
    {
        private static readonly MemoryStore Shared = new MemoryStore(new MemoryCache("redis"));
        private static readonly MemoryStore Web = new MemoryStore(new MemoryCache("web"));

        public static ICache CaChe() => Shared;
        public static IStackCache StackCaChe() => Shared;
        public static IStackCache WebCache() => Web;
    }

    public class MemoryStore : ICache, IStackCache
    {
        private readonly MemoryCache store;

        public MemoryStore(MemoryCache store) { this.store = store; }

        public T GetCache<T>(string cacheKey)
        {
            var json = store.Get(cacheKey) as string;
            return json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        public void WriteCache<T>(T value, string cacheKey, DateTime expireTime)
        {
            store.Set(cacheKey, JsonConvert.SerializeObject(value), new DateTimeOffset(expireTime));
        }

        public void Write<T>(string cacheKey, T value, long dbId = 0)
        {
            store.Set(cacheKey, JsonConvert.SerializeObject(value), ObjectCache.InfiniteAbsoluteExpiration);
        }
    }
}
