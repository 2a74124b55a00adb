// Stands in for Learun.Util.Extensions (the Learun framework's conversion and check extensions).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Learun.Util
{
    public static partial class Extensions
    {
        /// <summary>
        /// 是否为空（null 或空字符串）
        /// </summary>
        public static bool IsEmpty(this object value)
        {
            return value == null || string.IsNullOrEmpty(value.ToString());
        }

        /// <summary>
        /// 是否不为空
        /// </summary>
        public static bool IsNotEmpty(this object value)
        {
            return !value.IsEmpty();
        }

        /// <summary>
        /// 集合是否有元素
        /// </summary>
        public static bool IsNotEmptyList<T>(this IEnumerable<T> list)
        {
            return list != null && list.Any();
        }

        /// <summary>
        /// 转换为布尔值（"1"/"是"/"yes" 为真，"0"/"否"/"no" 为假，其余按 bool 解析）
        /// </summary>
        public static bool ToBool(this object data)
        {
            if (data == null)
                return false;
            switch (data.ToString().Trim().ToLower())
            {
                case "1": case "是": case "yes": return true;
                case "0": case "否": case "no": return false;
            }
            return bool.TryParse(data.ToString(), out bool result) && result;
        }

        /// <summary>
        /// 转换为整数，失败为 0
        /// </summary>
        public static int ToInt(this object data)
        {
            if (data == null)
                return 0;
            if (int.TryParse(data.ToString(), out int result))
                return result;
            return double.TryParse(data.ToString(), out double d) ? (int)Math.Round(d) : 0;
        }

        /// <summary>
        /// 转换为双精度数，失败为 0
        /// </summary>
        public static double ToDouble(this object data)
        {
            if (data == null)
                return 0;
            return double.TryParse(data.ToString(), out double result) ? result : 0;
        }

        /// <summary>
        /// 转换为日期，失败为 DateTime.MinValue
        /// </summary>
        public static DateTime ToDate(this object data)
        {
            if (data == null)
                return DateTime.MinValue;
            return DateTime.TryParse(data.ToString(), out DateTime result) ? result : DateTime.MinValue;
        }

        /// <summary>
        /// 转换为 Json 字符串（日期格式 yyyy-MM-dd HH:mm:ss）
        /// </summary>
        public static string ToJson(this object obj)
        {
            return JsonConvert.SerializeObject(obj, new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd HH:mm:ss" });
        }
    }
}
