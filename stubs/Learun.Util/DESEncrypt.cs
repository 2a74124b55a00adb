// Stand-in for Learun.Util.DESEncrypt: DES (CBC) of a text with a key; key and IV are the first 8 characters of the
// key's upper-case MD5; the result is upper-case hex.
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Learun.Util
{
    public class DESEncrypt
    {
        /// <summary>加密数据</summary>
        public static string Encrypt(string Text, string sKey)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                byte[] key = Encoding.ASCII.GetBytes(Md5Helper.Encrypt(sKey, 32).ToUpper().Substring(0, 8));
                des.Key = key;
                des.IV = key;
                MemoryStream ms = new MemoryStream();
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] input = Encoding.UTF8.GetBytes(Text);
                    cs.Write(input, 0, input.Length);
                    cs.FlushFinalBlock();
                }
                StringBuilder ret = new StringBuilder();
                foreach (byte b in ms.ToArray()) ret.AppendFormat("{0:X2}", b);
                return ret.ToString();
            }
        }
    }
}
