/*
 * Reads connection strings, their provider names and appSettings values from web configuration.
 * When a virtual path is given, the configuration at that path is opened and searched first.
 * Connection lookups then fall back to the application's own configuration if nothing was found
 * there, but appSettings lookups do not fall back. Missing names give null.
 */
using System.Configuration;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 配置文件相关帮助类
    /// </summary>
    public class VelvetroConfigHelper
    {   
        /// <summary>
        /// 获取网站配置文件ConnectionStrings的数据库连接字符串
        /// <remarks>将尝试从根配置文件web.config获取</remarks>
        /// </summary>
        /// <param name="name">connectionString的name属性</param>
        /// <param name="path">配置文件路径</param>
        public static string GetConnectionString(string name, string path=null)
        {
            string returnStr = null; 
            // Each call with a path opens the configuration again, and nothing is cached.
            if (!string.IsNullOrEmpty(path))
            {
                System.Configuration.Configuration config = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(path);
                if (config.ConnectionStrings.ConnectionStrings[name] != null)
                {
                    returnStr = config.ConnectionStrings.ConnectionStrings[name].ConnectionString;
                } 
            }
            
            // This is also reached when the entry at path exists but has an empty connection
            // string, so an empty value is replaced by the root entry when one exists.
            if(string.IsNullOrEmpty(returnStr))
            {
                if (System.Web.Configuration.WebConfigurationManager.ConnectionStrings[name] != null)
                {
                    returnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings[name].ConnectionString;
                }
            }

            return returnStr;
        }

        /// <summary>
        /// 获取配置文件的第一个配置的数据库连接字符串或null
        /// </summary>
        public static string GetFirstOrDefaultConnectionString()
        {
            if (System.Web.Configuration.WebConfigurationManager.ConnectionStrings.Count > 0)
            {
                // Index 0 is the first entry of the collection as the configuration system merges
                // it, which can be an inherited entry rather than one declared in the
                // application's own file.
                return System.Web.Configuration.WebConfigurationManager.ConnectionStrings[0].ConnectionString;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取网站配置文件ConnectionStrings的数据库连接字符串的ProviderName
        /// <remarks>将尝试从根配置文件web.config获取</remarks>
        /// </summary>
        /// <param name="name">connectionString的name属性</param>
        /// <param name="path">配置文件路径</param>
        public static string GetProviderName(string name, string path = null)
        {
            string returnStr = null;
            if (!string.IsNullOrEmpty(path))
            {
                System.Configuration.Configuration config = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(path);
                if (config.ConnectionStrings.ConnectionStrings[name] != null)
                {
                    returnStr = config.ConnectionStrings.ConnectionStrings[name].ProviderName;
                }
            }

            // As in GetConnectionString, an empty provider name at path falls back to the root
            // entry, and a name missing in both places returns null.
            if (string.IsNullOrEmpty(returnStr))
            {
                if (System.Web.Configuration.WebConfigurationManager.ConnectionStrings[name] != null)
                {
                    returnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings[name].ProviderName;
                }
            }

            return returnStr;
        }

        /// <summary>
        /// 获取配置文件的第一个配置的数据库连接字符串的ProviderName或null
        /// </summary>
        public static string GetFirstOrDefaultProviderName()
        {
            if (System.Web.Configuration.WebConfigurationManager.ConnectionStrings.Count > 0)
            {
                return System.Web.Configuration.WebConfigurationManager.ConnectionStrings[0].ProviderName;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取配置文件appSettings节点下key的值
        /// </summary>
        /// <param name="key">网站配置文件appSettings节点下的key名</param>
        /// <param name="path">配置文件路径</param>
        public static string GetAppSettingValue(string key, string path = null)
        {
            string returnStr = null; 
            // Without a path, the value comes from ConfigurationManager.AppSettings, which returns
            // null for an unknown key.
            if (string.IsNullOrEmpty(path))
            {
                returnStr = System.Configuration.ConfigurationManager.AppSettings[key];
            }
            else
            {
                // With a path there is no fallback, so a key absent at that path gives null even
                // if the root configuration has it.
                System.Configuration.Configuration config = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(path);
                if (config.AppSettings.Settings[key] != null)
                {
                    returnStr = config.AppSettings.Settings[key].Value;
                }
            }
            return returnStr;
        }
    }
}
