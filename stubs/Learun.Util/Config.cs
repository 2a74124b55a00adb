// Stands in for Learun.Util.Config (the Learun framework's reader of appSettings).
using System;
using System.Configuration;

namespace Learun.Util
{
    public static class Config
    {
        /// <summary>
        /// 读取 appSettings 配置项；没有时读同名环境变量，都没有时为空字符串
        /// </summary>
        public static string GetValue(string key)
        {
            return (ConfigurationManager.AppSettings[key] ?? Environment.GetEnvironmentVariable(key) ?? "").Trim();
        }
    }
}
