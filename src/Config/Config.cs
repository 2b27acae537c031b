using System.Collections.Generic;
using System.Configuration;

namespace Config
{
    /// <summary>
    /// The program's settings, read from the appSettings of its settings file
    /// (Dispatcher.exe.config, built from App.config).
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Settings by name: ftpHost (host:port), ftpLogin and ftpPassword.
        /// </summary>
        public static Dictionary<string, string> dctSettings = new Dictionary<string, string>();

        /// <summary>
        /// Fills dctSettings from the settings file.
        /// </summary>
        public static void ReadConfig()
        {
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
            {
                dctSettings[key] = ConfigurationManager.AppSettings[key];
            }
        }
    }
}
