/*
 * Appends each message to a text file as one line: the time, the message kind and the text,
 * separated by tabs. Method entry, method exit and variable messages take the same marks as in
 * EventLogWriter. The file's folder is created when it is missing.
 */
using System;
using System.IO;

namespace Evmeria.Framework.Diagnostics
{
    public class TextFileLogWriter : LogWriter
    {
        private string mPath;

        public TextFileLogWriter(string path, Logging.Level lvl)
            : base(lvl)
        {
            mPath = path;
        }

        private void Write(Logging.LoggingMsgType msgType, string msg)
        {
            lock (this)
            {
                // Backslashes become the platform's separator, so the folder is also found under Mono.
                string folder = Path.GetDirectoryName(mPath.Replace('\\', Path.DirectorySeparatorChar));
                if (folder.Length > 0 && !Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                File.AppendAllText(mPath, String.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}{3}", DateTime.Now, LoggingMsgTypeToString(msgType), msg, Environment.NewLine));
            }
        }

        public override void LogException(object sender, Exception ex)
        {
            Write(Logging.LoggingMsgType.Exception, ex.ToString());
        }

        public override void LogFailureAudit(object sender, string msg)
        {
            Write(Logging.LoggingMsgType.FailureAudit, msg);
        }

        public override void LogSuccessAudit(object sender, string msg)
        {
            Write(Logging.LoggingMsgType.SuccessAudit, msg);
        }

        public override void LogInformation(object sender, string msg)
        {
            Write(Logging.LoggingMsgType.Information, msg);
        }

        public override void LogWarning(object sender, string msg)
        {
            Write(Logging.LoggingMsgType.Warning, msg);
        }

        public override void LogDebug(object sender, string msg)
        {
            Write(Logging.LoggingMsgType.Debug, msg);
        }

        public override void LogEnterMethod(object sender, string msg)
        {
            Write(Logging.LoggingMsgType.EnterMethod, String.Format("--> {0}", msg));
        }

        public override void LogExitMethod(object sender, string msg)
        {
            Write(Logging.LoggingMsgType.ExitMethod, String.Format("<-- {0}", msg));
        }

        public override void LogVariable(object sender, string variable, object value)
        {
            Write(Logging.LoggingMsgType.Variable, String.Format("{0}={1}", variable, value));
        }
    }
}
