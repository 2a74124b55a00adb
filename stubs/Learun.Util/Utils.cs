// Stand-in for Learun.Util.Utils: HTTP form post and Unix time.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Learun.Util
{
    public class Utils
    {
        /// <summary>POST 表单数据，返回响应文本；timeout 毫秒</summary>
        public static string HttpPost(string url, string data, Encoding encoding, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded;charset=" + encoding.WebName;
            request.Timeout = timeout;
            byte[] bytes = encoding.GetBytes(data ?? "");
            using (Stream stream = request.GetRequestStream())
                stream.Write(bytes, 0, bytes.Length);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                return reader.ReadToEnd();
        }

        /// <summary>时间转 Unix 时间戳（秒）</summary>
        public static int CDtoInt(DateTime time)
        {
            return (int)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
