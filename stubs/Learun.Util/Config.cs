// Stand-in for Learun.Util.Config: settings from the .config file's appSettings, else an environment variable of the same name.
using System;
using System.Configuration;

namespace Learun.Util
{
    public class Config
    {
        /// <summary>读取配置项（appSettings，其次同名环境变量），都没有时为 null</summary>
        public static string GetValue(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? Environment.GetEnvironmentVariable(key);
        }
    }
}
