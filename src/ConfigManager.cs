using System.Configuration;
using System.Windows.Forms;


namespace LawSearchSystem.Core
{
    /// <summary>
    /// 用于对App.config文件进行操作的类
    /// </summary>
    public class ConfigManager
    {
        /// <summary>
        /// 自定义的key值，用于从配置文件中读取索引路径
        /// </summary>
        public static string GetIndexDirectory()
        {
            // Returns null when the key is absent from appSettings, as all of these getters do.
            return ConfigManager.GetValue("IndexDirectory");
        }

        public static string GetTestExtractFilePath()
        {
            return GetValue("ExtractFilePath");
        }

        public static string GetSourceFilePath()
        {
            return GetValue("SourceFilePath");
        }

        /// <summary>
        /// 中科院分词工具的数据库路径
        /// </summary>
        /// <returns></returns>
        public static string GetICTCLASDataPath()
        {
            // A trailing backslash is appended so callers can concatenate file names directly. If
            // the key is missing, the result is just "\".
            return GetValue("ICTCLAS") + @"\";
        }

        /// <summary>
        /// 通过key获取配置文件中的属性值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetValue(string key)
        {
            // Returns null when the key is not present.
            return ConfigurationSettings.AppSettings.Get(key);
        }

        /// <summary>
        /// 获取静态页的存储路径
        /// </summary>
        /// <returns></returns>
        public static string GetStaticHtmlPath()
        {
            return GetValue("StaticHtmlPath");
        }
        public static string GetContentPath()
        {
            return GetValue("Content");
        }
        /// <summary>
        /// 得到Html模板路径
        /// </summary>
        /// <returns></returns>
        public static string GetHtmlTemplatePath()
        {
            return GetValue("HtmlTemplatePath");
        }
        /// <summary>
        /// 得到Table表格模板路径
        /// </summary>
        /// <returns></returns>
        public static string GetTableTemplatePath()
        {
            return GetValue("TableTemplatePath");
        }

        /// <summary>
        /// 向配置文件保存key和value
        /// </summary>
        /// <param name="appKey"></param>
        /// <param name="appValue"></param>
        /// <param name="fileName"></param>
        public static void SaveAppConfig(string appKey, string appValue, string fileName)
        {
            // Writes the value to the config file first, then has the appSettings section read
            // again, since the loaded settings are read-only. On .NET Framework later GetValue
            // calls then see the new value when fileName is the program's own config file; Mono
            // keeps the values it read first.
            XmlHelp.SetValue(appKey, appValue, fileName);
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// 获得词库文件的存储路径
        /// </summary>
        /// <returns></returns>
        public static string GetHistoryPath()
        {
            return GetValue("historyPath");
        }
    }
}
