using System;
using System.Configuration;
using System.IO;

namespace Evmeria.Tests
{
    /// <summary>Sets app settings of the test host's own config file, as a user edits a .config.</summary>
    public static class AppSettings
    {
        public static void Set(string key, string value)
        {
            var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove(key);
            if (value != null)
                config.AppSettings.Settings.Add(key, value);
            config.Save(ConfigurationSaveMode.Modified);
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
        }
    }

    /// <summary>A fresh folder under the system temp folder.</summary>
    public static class TempFolder
    {
        public static string Create()
        {
            string path = Path.Combine(Path.GetTempPath(), "evmeria-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
