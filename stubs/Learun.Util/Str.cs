// Stand-in for Learun.Util.Str: text helpers.
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Learun.Util
{
    public static class Str
    {
        /// <summary>生成6位随机编码（大写字母和数字）</summary>
        public static string GenUnique6Text()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            byte[] bytes = new byte[6];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            char[] text = new char[6];
            for (int i = 0; i < 6; i++) text[i] = chars[bytes[i] % chars.Length];
            return new string(text);
        }

        /// <summary>拼接 SQL IN 条件的值：'a','b','c'</summary>
        public static string GetWhereIds(this IEnumerable<string> ids)
        {
            return string.Join(",", ids.Select(id => "'" + (id ?? "").Replace("'", "''") + "'"));
        }
    }
}
