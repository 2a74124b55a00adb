// Stand-in for Learun.Util.Extensions (the framework's extension methods): only the members the project calls.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Learun.Util
{
    public static partial class Extensions
    {
        /// <summary>对象转JSON</summary>
        public static string ToJson(this object obj)
        {
            return JsonConvert.SerializeObject(obj, new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd HH:mm:ss" });
        }

        /// <summary>JSON转对象</summary>
        public static T ToObject<T>(this string Json)
        {
            return Json == null ? default(T) : JsonConvert.DeserializeObject<T>(Json);
        }
    }
}
