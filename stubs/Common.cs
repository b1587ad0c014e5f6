// Stand-in for the maker's common library (Fenlalio.CommonLibrary.Common), which can't be had here.
namespace Fenlalio.CommonLibrary.Common
{
    using System;
    using System.Configuration;
    using System.IO;

    public enum ApplicationNamesEnum
    {
        Guaranting
    }

    public static class CommonSettings
    {
        /// <summary>
        /// The running application, from the ApplicationName setting.
        /// </summary>
        public static ApplicationNamesEnum ApplicationName
        {
            get { return (ApplicationNamesEnum)Enum.Parse(typeof(ApplicationNamesEnum), ConfigurationManager.AppSettings["ApplicationName"]); }
        }

        /// <summary>
        /// The folder that a setting names, relative to the program's own folder.
        /// </summary>
        public static string GetFolder(string settingName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings[settingName]);
        }
    }
}
