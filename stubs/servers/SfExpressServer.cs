// Stand-in for SF Express's API (POST /std/service, EXP_RECE_SEARCH_ROUTES), as OrderPrintService.GetSFExpInfo calls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandInServers
{
    /// <summary>
    /// Checks msgDigest = Base64(MD5(UTF-8 of the URL-encoded msgData + timestamp + token, %XX upper case)) and answers A1006
    /// on a mismatch; else the routes of the waybill asked for (trackingNumber), if its phone's last 4 digits match strMobile.
    /// </summary>
    public class SfExpressServer : StandInServer
    {
        readonly string token;
        /// <summary>waybill number -> (last 4 digits of the phone, routes)</summary>
        public readonly Dictionary<string, (string Phone4, object[] Routes)> Waybills = new Dictionary<string, (string, object[])>();

        public SfExpressServer(string token) { this.token = token; }

        /// <summary>The service URL (setting SFApiUrl)</summary>
        public string ServiceUrl => Url + "/std/service";

        protected override string Answer(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            var form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
            string msgData = form["msgData"] ?? "";
            string signed = HttpUtility.UrlEncode(msgData + form["timestamp"] + token, Encoding.UTF8);
            signed = Regex.Replace(signed, "%[0-9a-f]{2}", m => m.Value.ToUpperInvariant());
            string digest = Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(signed)));
            if (digest != form["msgDigest"])
                return Result("A1006", "数字签名无效", null);
            if (form["serviceCode"] != "EXP_RECE_SEARCH_ROUTES")
                return Result("A1004", "无对应服务权限", null);

            var query = JObject.Parse(msgData);
            string number = (string)query["trackingNumber"];
            object data;
            if (!Waybills.TryGetValue(number, out var waybill))
                data = new { success = false, errorCode = "8152", errorMsg = "运单号不存在：" + number, msgData = (object)null };
            else if ((string)query["checkPhoneNo"] == "1" && (string)query["strMobile"] != waybill.Phone4)
                data = new { success = false, errorCode = "8153", errorMsg = "手机号后4位不正确", msgData = (object)null };
            else
                data = new { success = true, errorCode = "S0000", errorMsg = (string)null,
                    msgData = new { routeResps = new[] { new { mailNo = number, routes = waybill.Routes } } } };
            return Result("A1000", null, JsonConvert.SerializeObject(data));
        }

        static string Result(string code, string message, string data) =>
            JsonConvert.SerializeObject(new { apiResultCode = code, apiErrorMsg = message, apiResultData = data });
    }
}
