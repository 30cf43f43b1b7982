using System;
using System.Configuration;
using System.IO;
using System.Reflection;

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
            // Full: Mono's Modified mode does not save the removal of the last key.
            config.Save(ConfigurationSaveMode.Full);
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            // Mono's RefreshSection does nothing: its config system keeps the file it read first until its cache is dropped.
            object system = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);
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

namespace Evmeria.Tests
{
    /// <summary>Mono's local event log store, from MONO_EVENTLOG_TYPE=local:&lt;folder&gt;.</summary>
    public static class EventLogStore
    {
        public static string Folder
        {
            get
            {
                string type = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE") ?? "";
                if (!type.StartsWith("local:"))
                    throw new InvalidOperationException("Run the tests with MONO_EVENTLOG_TYPE=local:<folder>");
                return type.Substring("local:".Length);
            }
        }

        /// <summary>Creates a log's folder, as the installer does on Windows (Mono's store can't set an overflow policy).</summary>
        public static void CreateLog(string logName)
        {
            Directory.CreateDirectory(Path.Combine(Folder, logName));
        }
    }
}
