// Stand-in for Learun.Util.Md5Helper: MD5 of a text (UTF-8) as hex, 32 characters or the middle 16.
using System.Security.Cryptography;
using System.Text;

namespace Learun.Util
{
    public class Md5Helper
    {
        /// <summary>MD5加密，code 为 16 或 32 位</summary>
        public static string Encrypt(string str, int code)
        {
            StringBuilder hex = new StringBuilder();
            using (MD5 md5 = MD5.Create())
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(str)))
                    hex.Append(b.ToString("x2"));
            return code == 16 ? hex.ToString().Substring(8, 16) : hex.ToString();
        }
    }
}
