/*
 * Routes every log call to one static list of writers, each with its own level. The Initialise
 * methods choose destinations for a kind of host: CodeSite or a text file for executables, the
 * event log for services, a text file for web services, and SQL Server for CLR procedures or a
 * given connection string. Each of these clears the list first. Levels, categories and folders
 * come from the appSettings keys logging.Level, logging.Category and logging.Folder. Each Log
 * method has a default message level, and a writer at Warning, for example, receives errors and
 * warnings but not information or debug.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Evmeria.Framework;
using EventLog = System.Diagnostics.EventLog;
using EventLogEntryType = System.Diagnostics.EventLogEntryType;  
using Evmeria.Framework.Configuration;

namespace Evmeria.Framework.Diagnostics
{
    /// <summary>
    /// Logging is a static class that can be used as a simple, 
    /// central repository for all or your logging needs.
    /// </summary>
    public class Logging
    {
        #region Sub-classes
        /// <summary>
        /// Not used for filtering, which relies only on Level; LogWriter converts these values to
        /// and from text.
        /// </summary>
        public enum LoggingMsgType
        {
            Exception = 0,
            FailureAudit = 1,
            Information = 2,
            SuccessAudit = 3,
            Warning = 4,
            Debug = 5,
            EnterMethod = 6,
            ExitMethod = 7,
            Variable = 8
        }

        /// <summary>
        /// Filtering compares these numbers, and a higher value is more verbose. A writer at None
        /// therefore receives only messages a caller logs explicitly at Level.None.
        /// </summary>
        public enum Level
        {
            None = 0,
            Error = 1,
            Warning = 2,
            Information = 3,
            Debug = 4
        }
        #endregion

        #region Initialisation

        /// <summary>
        /// Created on first access and shared by every Log method; the Initialise methods replace
        /// its contents.
        /// </summary>
        private static List<LogWriter> _writers;

        public static List<LogWriter> LogWriterList
        {
            get
            {
                if (_writers == null)
                {
                    _writers = new List<LogWriter>();
                }
                return _writers;
            }
        }

        /// <summary>
        /// For example, writers at Error and Debug give Debug, and an empty list gives None.
        /// </summary>
        public static Level HighestLoggingLevel
        {
            get
            {
                Level result = Level.None;
                foreach (LogWriter w in LogWriterList)
                {
                    if (w.LoggingLevel > result)
                    {
                        result = w.LoggingLevel;
                    }
                }
                return result;
            }
        }

        public static void InitialiseForExe()
        {
            // The first command-line argument is the program path. Its name without extension
            // becomes the log name, its folder becomes the default log folder, and the category is
            // left empty.
            string appPath = Environment.GetCommandLineArgs()[0];
            string appName = Path.GetFileNameWithoutExtension(appPath);
            string defaultLogFolder = Path.GetDirectoryName(Path.GetFullPath(appPath));
            Initialise(appName, string.Empty, defaultLogFolder);
        }

        public static void InitialiseForService(string name)
        {
            LogWriterList.Clear();
            // Services log only to the event log, with name as the event source.
            Level lvl = IntToLoggingLevel(ConfigurationManager.AppSettingsAsInt32("logging.Level", (int)Level.Error));
            LogWriterList.Add(new EventLogWriter(name, lvl));
        }

        [Obsolete("Replace with InitialiseForWebService(String name)")]
        public static void InitialiseForWebService()
        {
            string appName = @"Evmeria web-services";
            // Logs go to App_Data under the application base folder.
            string defaultLogFolder =AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"App_Data\";
            Initialise(appName, string.Empty, defaultLogFolder);
        }

        public static void InitialiseForWebService(string name)
        {
            string defaultLogFolder = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"App_Data\";
            // name serves as both the log file name and the category.
            InitialiseWithTextFile(name, name, defaultLogFolder);
            // Logged at Debug, so it appears only when logging.Level is 4.
            LogVariable(null,"Base directory",AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
        }

        public static void InitialiseForCLRStoredProc(string name)
        {
            LogWriterList.Clear();
            LogWriterList.Add(new SqlServerLogWriter());
        }

        public static void InitialiseForSqlServer(string name, string connectionString)
        {
            LogWriterList.Clear();
            LogWriterList.Add(new SqlServerLogWriter(connectionString) );
        }

        private static void Initialise(string appName, string defaultCategory, string defaultLogFolder)
        {
            // The destination is chosen once, from CodeSite.Enabled at initialisation; a later
            // change to that flag has no effect.
            if (CodeSiteLogWriter.DispatcherEnabled)
            {
                InitialiseWithCodeSite(appName, defaultCategory, defaultLogFolder);
            }
            else
            {
                InitialiseWithTextFile(appName, defaultCategory, defaultLogFolder);
            }
        }

        public static void InitialiseSecondaryLogging(string appName, string defaultLogFolder)
        {
            // The level file is an INI file in the folder named by the windir environment
            // variable.
            string logLevelFilePath = string.Format("{0}\\{1}", Environment.GetEnvironmentVariable("windir"), "ion.ini");
            Logging.Level lvl;
            try
            {
                IniFile logLevelFile = new IniFile(logLevelFilePath);
                // A missing key reads as "0", giving None. Non-numeric text makes Convert.ToInt32
                // throw FormatException, which this catch does not handle.
                lvl = IntToLoggingLevel(Convert.ToInt32(logLevelFile.IniReadValue("Logging", "secondaryLoggingLevel", "0")));
            }
            catch (FileNotFoundException)
            {
                lvl = Level.None;
            }
            // Adds without clearing, so call this after the primary Initialise method, whose Clear
            // would otherwise remove this writer.
            LogWriterList.Add(new TextFileLogWriter(string.Format(@"{0}\{1}.log", defaultLogFolder, appName), lvl));
        }

        private static void InitialiseWithCodeSite(string appName, string defaultCategory, string defaultLogFolder)
        {
            LogWriterList.Clear();
            Level lvl = IntToLoggingLevel(ConfigurationManager.AppSettingsAsInt32("logging.Level", (int)Level.Error));
            string cat = ConfigurationManager.AppSettings("logging.Category", defaultCategory);
            string folder = ConfigurationManager.AppSettings("logging.Folder", defaultLogFolder);
            // For example, folder logs and appName app give the base path logs\app.csl, whose
            // files are app.0.csl to app.9.csl.
            LogWriterList.Add(new CodeSiteLogWriter(cat, string.Format(@"{0}\{1}.csl", folder, appName), lvl));
        }

        private static void InitialiseWithTextFile(string appName, string defaultCategory, string defaultLogFolder)
        {
            LogWriterList.Clear();
            Level lvl = IntToLoggingLevel(ConfigurationManager.AppSettingsAsInt32("logging.Level", (int)Level.Error));
            string cat = ConfigurationManager.AppSettings("logging.Category", defaultCategory);
            string folder = ConfigurationManager.AppSettings("logging.Folder", defaultLogFolder);
            // For example, folder logs and appName app give logs\app.log.
            LogWriterList.Add(new TextFileLogWriter(string.Format(@"{0}\{1}.log", folder, appName), lvl));
        }

        private static Level IntToLoggingLevel(int level)
        {
            // Values 0 to 4 map to themselves. Anything else, including negative numbers, gives
            // Error, the same as the configured default.
            switch (level)
            {
                case (int)Level.None:
                    return Level.None;
                case (int)Level.Error:
                    return Level.Error;
                case (int)Level.Warning:
                    return Level.Warning;
                case (int)Level.Information:
                    return Level.Information;
                case (int)Level.Debug:
                    return Level.Debug;
                default:
                    return Level.Error;
            }
        }
        #endregion

        #region Logging methods
        public static void LogException(object sender, Exception ex)
        {
            LogException(sender, ex, Level.Error);
        }

        public static void LogException(object sender, Exception ex, Level lvl)
        {
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= lvl)
                {
                    lw.LogException(sender, ex);
                    // Only an Error-level exception adds a system-status block between enter and
                    // exit markers. CodeSite then sends system, stack and memory information,
                    // while EventLogWriter writes just the two marker entries.
                    if (lvl == Level.Error)
                    {
                        lw.LogEnterMethod(sender, "System status");
                        lw.LogSystemStatus(sender);
                        lw.LogExitMethod(sender, "System status");
                    }
                }
            }
        }

        public static void LogFailureAudit(object sender, string msg)
        {
            LogFailureAudit(sender, msg, Level.Error);
        }

        public static void LogFailureAudit(object sender, string msg, Level lvl)
        {
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= lvl)
                {
                    lw.LogFailureAudit(sender, msg);
                }
            }
        }

        public static void LogInformation(object sender, string msg)
        {
            LogInformation(sender, msg, Level.Information);
        }

        public static void LogInformation(object sender, string msg, Level lvl)
        {
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= lvl)
                {
                    lw.LogInformation(sender, msg);
                }
            }
        }

        public static void LogSuccessAudit(object sender, string msg)
        {
            // Success audits default to Information, whereas failure audits default to Error.
            LogSuccessAudit(sender, msg, Level.Information);
        }

        public static void LogSuccessAudit(object sender, string msg, Level lvl)
        {
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= lvl)
                {
                    lw.LogSuccessAudit(sender, msg);
                }
            }
        }

        public static void LogWarning(object sender, string msg)
        {
            LogWarning(sender, msg, Level.Warning);
        }

        public static void LogWarning(object sender, string msg, Level lvl)
        {
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= lvl)
                {
                    lw.LogWarning(sender, msg);
                }
            }
        }

        public static void LogDebug(object sender, string msg)
        {
            LogDebug(sender, msg, Level.Debug);
        }

        public static void LogDebug(object sender, string msg, Level lvl)
        {
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= lvl)
                {
                    lw.LogDebug(sender, msg);
                }
            }
        }

        public static void LogEnterMethod(object sender, string msg)
        {
            LogEnterMethod(sender, msg, Level.Debug);
        }

        public static void LogEnterMethod(object sender, string msg, Level lvl)
        {
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= lvl)
                {
                    lw.LogEnterMethod(sender, msg);
                }
            }
        }

        public static void LogExitMethod(object sender, string msg)
        {
            LogExitMethod(sender, msg, Level.Debug);
        }

        public static void LogExitMethod(object sender, string msg, Level lvl)
        {
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= lvl)
                {
                    lw.LogExitMethod(sender, msg);
                }
            }
        }

        public static void LogVariable(object sender, string variable, object value)
        {
            LogVariable(sender, variable, value, Level.Debug);
        }

        public static void LogVariable(object sender, string variable, object value, Level lvl)
        {
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= lvl)
                {
                    lw.LogVariable(sender, variable, value);
                }
            }
        }

        public static void LogStreamAsHex(object sender, string msg, Stream strm)
        {
            // The stream methods take no level and always require a writer at Debug; the same
            // stream is handed to each qualifying writer in turn.
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= Level.Debug)
                {
                    lw.LogStreamAsHex(sender, msg, strm);
                }
            }
        }

        public static void LogStreamAsText(object sender, string msg, Stream strm)
        {
            foreach (LogWriter lw in LogWriterList)
            {
                if (lw.LoggingLevel >= Level.Debug)
                {
                    lw.LogStreamAsText(sender, msg, strm);
                }
            }
        }
        #endregion
    }
}
