/*
 * Wraps two outside HTTP services: route queries against the SF express API and address parsing
 * through a configured address API. GetSFExpInfo builds a JSON payload and strips its whitespace
 * with JsonCompress. It signs payload, timestamp and the configured token with MD5ToBase64String,
 * joins the form fields in GetSFPostData, then posts and unwraps the ApiResult envelope.
 * GetRevisedAddress sends a GET with an APPCODE header and deserializes the reply, returning null
 * on a WebException. All members are static; the only shared state is the config value read at
 * type initialization and the process-wide certificate callback set for HTTPS hosts.
 */
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolService.DriverManageService;
using Learun.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace TALBEREN.Application.ToolService.ToolWcfService
{
    /// <summary>
    /// 物流单打印API集成服务类
    /// </summary>
    public class OrderPrintService
    {
        /// <summary> 顺丰接口 </summary>
        const string partnerID = "";


        /// <summary>
        /// Read once when the type is first initialized, so a later change to the setting is not
        /// seen until the AppDomain reloads.
        /// </summary>
        private static string workingAddress = Config.GetValue("workingAddress");

        /// <summary>
        /// 依照规则进行转换数据
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string MD5ToBase64String(string str)
        {
            // The digest is MD5 over the UTF-8 bytes, Base64-encoded: 16 hash bytes always give 24
            // characters ending in "==".
            MD5CryptoServiceProvider md5Csp = new MD5CryptoServiceProvider();
            string md5Str = Convert.ToBase64String(md5Csp.ComputeHash(Encoding.UTF8.GetBytes(str)));

            StringBuilder sb = new StringBuilder();

            using (StringReader sr = new StringReader(md5Str))
            {
                // Of the mapped characters only '+' can occur in standard Base64, so in practice
                // the output differs from plain Base64 only where '+' becomes "%2b", e.g. "ab+c=="
                // becomes "ab%2bc==".
                foreach (var item in md5Str)
                {
                    switch (item)
                    {
                        case '(':
                            sb.Append("%28");
                            break;
                        case ')':
                            sb.Append("%29");
                            break;
                        case ' ':
                            sb.Append("+");
                            break;
                        case '+':
                            sb.Append("%2b");
                            break;
                        case '*':
                            sb.Append(item);
                            break;
                        default:
                            sb.Append(item);
                            break;
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 依照规则进行转换数据
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string Base64ToString(string str)
        {
            StringBuilder sb = new StringBuilder();
            using (StringReader sr = new StringReader(str))
            {
                // Spaces are turned back into '+' before decoding, which restores Base64 text
                // whose pluses were read as spaces by form decoding; '(' and ')' become
                // "%28"/"%29".
                foreach (var item in str)
                {
                    switch (item)
                    {
                        case '(':
                            sb.Append("%28");
                            break;
                        case ')':
                            sb.Append("%29");
                            break;
                        case ' ':
                            sb.Append("+");
                            break;
                        case '+':
                            sb.Append(item);
                            break;
                        case '*':
                            sb.Append(item);
                            break;
                        default:
                            sb.Append(item);
                            break;
                    }
                }
            }

            // Convert.FromBase64String throws FormatException if the rebuilt text is not valid
            // Base64.
            return Encoding.UTF8.GetString(Convert.FromBase64String(sb.ToString()));
        }

        /// <summary>
        /// json压缩
        /// </summary>
        /// <param name="msgData"></param>
        /// <returns></returns>
        private static string JsonCompress(string msgData)
        {
            StringBuilder sb = new StringBuilder();
            using (StringReader sr = new StringReader(msgData))
            {
                // lastBuff holds the previous character so that an escaped quote (\") does not
                // toggle the in-string state.
                int buff = -1;
                int lastBuff = -1;
                bool inQuotes = false;
                while ((buff = sr.Read()) > -1)
                {
                    if (lastBuff != '\\' && buff == '\"')
                    {
                        if (!inQuotes)
                        {
                            inQuotes = true;
                        }
                        else
                        {
                            inQuotes = false;
                        }
                    }
                    // Whitespace is dropped only outside string literals, so { "a": "b c" }
                    // becomes {"a":"b c"}; the digest must be computed over exactly this compacted
                    // text.
                    if (!char.IsWhiteSpace((char)buff) || inQuotes)
                    {
                        sb.Append((char)buff);
                    }
                    lastBuff = buff;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 拼接顺丰接口请求参数
        /// </summary>
        /// <param name="serviceCode">服务代码</param>
        /// <param name="timeStamp">时间戳</param>
        /// <param name="msgDigest">数字签名</param>
        /// <param name="msgData">报文</param>
        /// <param name="nonce">为1时使用logisticID与nonce，否则使用顾客编码</param>
        /// <returns></returns>
        private static string GetSFPostData(string serviceCode, string timeStamp, string msgDigest, string msgData, int nonce = 0)
        {
            Dictionary<string, string> pairs = new Dictionary<string, string>();


            // With nonce 1 the form carries logisticID=SF and nonce=1; otherwise it carries the
            // configured partnerID instead.
            if (nonce == 1)
            {
                pairs["logisticID"] = "SF";
                pairs["nonce"] = string.Format("{0}", nonce);
            }
            else
            {
                pairs["partnerID"] = Config.GetValue("SFpartnerID");
            }

            // A fresh GUID without hyphens gives a 32-character hex request ID per call.
            pairs["requestID"] = Guid.NewGuid().ToString().Replace("-", "");
            pairs["serviceCode"] = serviceCode;
            pairs["timestamp"] = timeStamp;
            pairs["msgDigest"] = msgDigest;
            pairs["msgData"] = msgData;
            string postData = "";
            if (pairs != null && pairs.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                int i = 0;
                // Pairs are joined as key=value with '&' between them; values are appended as
                // given, with no URL encoding at this step.
                foreach (string key in pairs.Keys)
                {
                    if (i > 0)
                        sb.AppendFormat("&{0}={1}", key, pairs[key]);
                    else
                        sb.AppendFormat("{0}={1}", key, pairs[key]);
                    i++;
                }
                // The UTF-8 round trip returns the same text that was built.
                byte[] requestData = Encoding.UTF8.GetBytes(sb.ToString());
                postData = Encoding.UTF8.GetString(requestData);
            }
            return postData;
        }

        /// <summary>
        /// 获取顺丰快递轨迹信息
        /// </summary>
        /// <param name="SFNO">顺丰单号</param>
        /// <param name="PhoneNo4">手机号后4位</param>
        /// <returns>轨迹信息</returns>
        public static string GetSFExpInfo(string SFNO, string PhoneNo4)
        {
            string serviceCode = "EXP_RECE_SEARCH_ROUTES";

            // The payload is serialized and then compacted, and that compacted string is what both
            // the signature and the posted msgData use.
            string msgData = new
            {
                trackingType = "0",
                methodType = "1",//查询方式 0:运单号查询;1:订单号查询
                trackingNumber = SFNO ?? "",//运单号查询时支持多条件
                checkPhoneNo = "1", //校验手机号 0：不校验；1：校验
                strMobile = PhoneNo4//收、寄件⼈⼿机号后4位，参数 isChieldOrder 为 1 时校验
            }.ToJson();
            msgData = JsonCompress(msgData);

            string timeStamp = Utils.CDtoInt(DateTime.Now).ToString();
            // Signature input is msgData, then timestamp, then the SFSenderToken setting,
            // URL-encoded before hashing; changing the order or the encoding breaks verification
            // on the server.
            string msgDigest = MD5ToBase64String(WebHelper.UrlEncode(msgData + timeStamp + Config.GetValue("SFSenderToken"), true));

            string postData = GetSFPostData(serviceCode, timeStamp, msgDigest, msgData, 0);           
            // Falls back to the public endpoint when SFApiUrl is not configured; 6000 is the
            // timeout argument passed to Utils.HttpPost.
            ApiResult model = Utils.HttpPost(Config.GetValue("SFApiUrl") ?? "https://sfapi.sf-express.com/std/service", postData, Encoding.UTF8, 6000).ToObject<ApiResult>();
            // Failures come back as a string beginning "NG," and success as the raw apiResultData
            // JSON, so callers tell them apart by that prefix; A1006 gets an extra note that the
            // signature is wrong.
            if(model.apiResultCode != "A1000")
            {
                if (model.apiResultCode == "A1006") return "NG," + model.apiErrorMsg + "，签名不正确";
                return "NG," + model.apiErrorMsg;
            }
            
            // Even after A1000 the inner data can report success=false, which is also turned into
            // an "NG," result.
            PlaceApiResultData data = model.apiResultData.ToObject<PlaceApiResultData>();
            if (!data.success) return "NG," + data.errorMsg;
            return model.apiResultData;
        }

        /// <summary>
        /// 修订用户地址
        /// </summary>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public static ResConsumerAddressInfo GetRevisedAddress(string Msg)
        {

            // Msg is URL-encoded into the text query parameter and sent as GET {host}/do?text=...
            string host = Config.GetValue("AddressApiHost") ?? "https://addre.market.alicloudapi.com";
            string path = "/do";
            string method = "GET";
            string appcode = "YOUR_APPCODE";
            string querys = "text=" + WebHelper.UrlEncode(Msg);
            string bodys = "";
            string url = host + path;
            HttpWebRequest httpRequest = null;
            HttpWebResponse httpResponse = null;

            if (0 < querys.Length)
            {
                url = url + "?" + querys;
            }

            if (host.Contains("https://"))
            {
                // This callback is set on ServicePointManager, so it applies to every later HTTPS
                // request in the process, not only this one.
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                httpRequest = (HttpWebRequest)WebRequest.CreateDefault(new Uri(url));
            }
            else
            {
                httpRequest = (HttpWebRequest)WebRequest.Create(url);
            }
            httpRequest.Method = method;
            httpRequest.Headers.Add("Authorization", "APPCODE " + appcode);
            // bodys is empty here, so nothing is written to the request stream and the call stays
            // a plain GET.
            if (0 < bodys.Length)
            {
                byte[] data = Encoding.UTF8.GetBytes(bodys);
                using (Stream stream = httpRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            try
            {
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
            }
            catch (WebException ex)
            {
                // Any error response is closed and null is returned, so callers must handle null;
                // exceptions other than WebException propagate.
                ex.Response?.Close();
                return null;
            }

            Stream st = httpResponse.GetResponseStream();
            // The reply is read as UTF-8 and deserialized into ResConsumerAddressInfo.
            StreamReader reader = new StreamReader(st, Encoding.GetEncoding("utf-8"));
            string ResJson = reader.ReadToEnd();
            httpResponse.Close();

            return ResJson.ToObject<ResConsumerAddressInfo>();
        }

        /// <summary>
        /// Accepts the server certificate only when there are no SSL policy errors, the same
        /// outcome as the default validation.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) { return errors == SslPolicyErrors.None; }
    }
}
