// Stands in for Learun.Util.Str (the Learun framework's string helpers).
using System.Collections.Generic;
using System.Linq;

namespace Learun.Util
{
    public static class Str
    {
        /// <summary>
        /// 拼接 SQL IN 条件的值：'a','b','c'
        /// </summary>
        public static string GetWhereIds(this IEnumerable<string> ids)
        {
            return string.Join(",", ids.Select(id => "'" + (id ?? "").Replace("'", "''") + "'"));
        }
    }
}
