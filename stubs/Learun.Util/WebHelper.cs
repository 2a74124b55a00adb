// Stand-in for Learun.Util.WebHelper: URL encoding.
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Learun.Util
{
    public class WebHelper
    {
        /// <summary>URL编码（UTF-8），isUpper 为 true 时 %xx 转大写</summary>
        public static string UrlEncode(string str, bool isUpper = false)
        {
            string encoded = HttpUtility.UrlEncode(str, Encoding.UTF8);
            return isUpper ? Regex.Replace(encoded, "%[0-9a-f]{2}", m => m.Value.ToUpperInvariant()) : encoded;
        }
    }
}
