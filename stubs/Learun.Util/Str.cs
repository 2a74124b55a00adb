// Stand-in for Learun.Util.Str: text helpers.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Learun.Util
{
    public class Str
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

        /// <summary>Id 集合转 SQL 的 IN 列表：'a','b'（值由调用方转义）</summary>
        public static string GetWhereIds(IEnumerable<string> ids)
        {
            return "'" + string.Join("','", ids) + "'";
        }
    }
}
