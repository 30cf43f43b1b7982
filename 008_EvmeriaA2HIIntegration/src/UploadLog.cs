/*
 * Logs each upload's inputs and then starts an external command. Its arguments come from a
 * configurable format filled with a new hex GUID, the escaped file name, the length and the
 * escaped practice code. The command and the format are both looked up from app settings each time
 * their properties are read.
 */
using System;
using System.Text;
using Evmeria.A2.Information;
using System.Diagnostics;

namespace Evmeria.A2.HIIntegration
{
    public class UploadLog : IUploadLogger
    {
        private string CommandLine
        {
            get
            {
                const string commandLine = "";

                return Configuration.GetAppSettingAsString("DailyLogCommandLine", commandLine);
            }
        }

        private string CommandLineArguments
        {
            get
            {
                // In the default format, placeholders 1 and 3 are wrapped in quotes, so those
                // values pass through EscapeArgument. The GUID and the number need no escaping.
                const string commandLineArguments = "{0} \"{1}\" {2} \"{3}\"";

                return Configuration.GetAppSettingAsString("DailyLogCommandLineArguments", commandLineArguments);
            }

        }

        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var builder = new StringBuilder(value.Length + 8);
            int backslashes = 0;

            // Backslashes are counted and held back until the next character shows whether they
            // must be doubled; for example a\"b becomes a\\\"b.
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (c == '"')
                {
                    builder.Append('\\', backslashes * 2 + 1);
                    builder.Append('"');
                }
                else
                {
                    builder.Append('\\', backslashes);
                    builder.Append(c);
                }

                backslashes = 0;
            }

            // Trailing backslashes are doubled because a closing quote follows the value; for
            // example dir\ becomes dir\\.
            builder.Append('\\', backslashes * 2);

            return builder.ToString();
        }

        public void LogUpload(string fileName, long fileLength, string practiceCode)
        {
            Logging.LogEnterMethod("HIIntegration.LogUpload", ToString());

            try
            {
                Logging.LogVariable("fileName", fileName);
                Logging.LogVariable("fileLength", fileLength.ToString());
                Logging.LogVariable("practiceCode", practiceCode);
                string args = string.Format(CommandLineArguments, Guid.NewGuid().ToString("N"), EscapeArgument(fileName), fileLength, EscapeArgument(practiceCode));

                Logging.LogInformation("Executing command line", ToString());
                Logging.LogVariable("commandLine", CommandLine);
                Logging.LogVariable("args", args);

                Process.Start(CommandLine, args)?.Dispose();

                Logging.LogInformation("Completed command line", ToString());
            }
            finally
            {
                // The exit is logged even when Process.Start throws, and the exception still propagates.
                Logging.LogExitMethod("HIIntegration.LogUpload", ToString());
            }
        }
    }
}
