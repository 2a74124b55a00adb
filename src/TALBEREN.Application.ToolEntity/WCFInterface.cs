/*
 * Holds service helpers. One creates a client token, one builds the cache key for a token, and one
 * turns a relative image path into a full address using the V1ImgUrl setting.
 */
using System;
using Learun.Util;

namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// WCF接口公共方法
    /// </summary>
    public class WCFInterface
    {
        /// <summary>生成Token</summary>
        public static string CreateToken()
        {
            // The "N" format gives 32 hexadecimal digits without hyphens.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>Token的缓存键</summary>
        public static string CacheTokenName(string token)
        {
            // The token is appended after a fixed prefix, so the same token always maps to the
            // same cache key.
            return "WisdomStore_ClientToken_" + token;
        }

        /// <summary>图片完整地址：相对路径前加图片服务器地址（设置 V1ImgUrl）</summary>
        public static string GetV1ImgUrl(string path)
        {
            // An empty path comes back unchanged, or as "" when it is null. Any path starting with
            // "http" in any case is returned as it is.
            if (path.IsEmpty() || path.StartsWith("http", StringComparison.OrdinalIgnoreCase)) return path ?? "";
            // The base is joined with no separator added. Without a V1ImgUrl setting, the path
            // comes back unchanged.
            return (Config.GetValue("V1ImgUrl") ?? "") + path;
        }
    }
}
