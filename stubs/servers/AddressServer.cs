// Stand-in for the address API (GET /do?text=..., header Authorization: APPCODE ...), as OrderPrintService.GetRevisedAddress calls it.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;

namespace StandInServers
{
    /// <summary>
    /// Splits the text into person, phonenum (11 digits), province, city, county and detail; 401 without an APPCODE.
    /// </summary>
    public class AddressServer : StandInServer
    {
        static readonly Regex Place = new Regex(
            "^(?<province>.+?(省|自治区))?(?<city>.+?(自治州|市|盟|地区))?(?<county>.+?(区|县|旗|市))?(?<detail>.*)$");

        protected override string Answer(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            if (!(request.Headers["Authorization"] ?? "").StartsWith("APPCODE "))
            {
                response.StatusCode = 401;
                return "{\"message\":\"Invalid AppCode\"}";
            }
            string text = HttpUtility.ParseQueryString(request.Url.Query, Encoding.UTF8)["text"] ?? "";
            string phone = Regex.Match(text, @"1\d{10}").Value;
            string rest = phone == "" ? text : text.Replace(phone, " ");
            string person = "", address = "";
            foreach (string part in rest.Split(new[] { ' ', ',', '，' }, System.StringSplitOptions.RemoveEmptyEntries))
                if (address == "" && Regex.IsMatch(part, "(省|市|区|县|路|街|号)")) address = part;
                else if (person == "") person = part;
                else address += part;
            Match m = Place.Match(address);
            return JsonConvert.SerializeObject(new { person, phonenum = phone, province = m.Groups["province"].Value,
                city = m.Groups["city"].Value, county = m.Groups["county"].Value, detail = m.Groups["detail"].Value });
        }
    }
}
