// Stand-in for Learun.Util.Extensions (the framework's extension methods): only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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

        /// <summary>JSON转JObject（空时为空对象）</summary>
        public static JObject ToJObject(this string Json)
        {
            return Json == null ? JObject.Parse("{}") : JObject.Parse(Json.Replace("&nbsp;", ""));
        }

        /// <summary>是否为空（null 或空字符串）</summary>
        public static bool IsEmpty(this object value)
        {
            return value == null || string.IsNullOrEmpty(value.ToString());
        }

        /// <summary>转换为整型，失败时为 0</summary>
        public static int ToInt(this object data)
        {
            if (data == null) return 0;
            int result;
            if (int.TryParse(data.ToString(), out result)) return result;
            double d;
            return double.TryParse(data.ToString(), out d) ? (int)Math.Round(d) : 0;
        }

        /// <summary>是否不为空</summary>
        public static bool IsNotEmpty(this object value)
        {
            return !value.IsEmpty();
        }

        /// <summary>转换为可空整型，失败时为 null</summary>
        public static int? ToIntOrNull(this object data)
        {
            int result;
            return data != null && int.TryParse(data.ToString(), out result) ? result : (int?)null;
        }

        /// <summary>转换为可空 decimal，失败时为 null</summary>
        public static decimal? ToDecimalOrNull(this object data)
        {
            decimal result;
            return data != null && decimal.TryParse(data.ToString(), out result) ? result : (decimal?)null;
        }

        /// <summary>string.Format 的扩展写法</summary>
        public static string ToFormat(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>条件成立时才筛选</summary>
        public static IEnumerable<T> WhereIF<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
        {
            return condition ? source.Where(predicate) : source;
        }

        /// <summary>集合是否有元素</summary>
        public static bool IsNotEmptyList<T>(this IEnumerable<T> list)
        {
            return list != null && list.Any();
        }

        /// <summary>JSON转对象集合</summary>
        public static List<T> ToList<T>(this string Json)
        {
            return Json == null ? null : JsonConvert.DeserializeObject<List<T>>(Json);
        }

        /// <summary>转换为 decimal，失败时为 0</summary>
        public static decimal ToDecimal(this object data)
        {
            decimal result;
            return data != null && decimal.TryParse(data.ToString(), out result) ? result : 0;
        }

        /// <summary>转换为布尔值（"1"/"是"/"yes" 为真，"0"/"否"/"no" 为假，其余按 bool 解析）</summary>
        public static bool ToBool(this object data)
        {
            if (data == null) return false;
            switch (data.ToString().Trim().ToLower())
            {
                case "1": case "是": case "yes": return true;
                case "0": case "否": case "no": return false;
            }
            bool result;
            return bool.TryParse(data.ToString(), out result) && result;
        }

        /// <summary>转换为双精度数，失败时为 0</summary>
        public static double ToDouble(this object data)
        {
            if (data == null) return 0;
            double result;
            return double.TryParse(data.ToString(), out result) ? result : 0;
        }

        /// <summary>转换为日期，失败时为 DateTime.MinValue</summary>
        public static DateTime ToDate(this object data)
        {
            if (data == null) return DateTime.MinValue;
            DateTime result;
            return DateTime.TryParse(data.ToString(), out result) ? result : DateTime.MinValue;
        }
    }
}
