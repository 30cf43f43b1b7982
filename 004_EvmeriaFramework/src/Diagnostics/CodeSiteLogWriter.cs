/*
 * Sends log messages to CodeSite, which this writer configures as a process-wide static. The
 * constructors set its category and, when given a path, a destination that writes to both the live
 * viewer and a log file. Before every send, CheckLogFilePath moves to another file once the
 * current one reaches 50 MB. It picks among up to ten numbered files derived from the base path
 * and deletes the least recently written one when all are full. Because CodeSite is static,
 * separate instances share and overwrite one category and destination.
 */
using System;
using System.IO;
using CodeSite = Ralrevex.CodeSiteLogging.CodeSite;
using Ralrevex.CodeSiteLogging;

namespace Evmeria.Framework.Diagnostics
{
    public class CodeSiteLogWriter : LogWriter
    {
        public static bool DispatcherEnabled
        {
            // Logging reads this before any writer exists, to choose CodeSite over a text file.
            get { return CodeSite.Enabled; }
        }

        /// <summary>
        /// Stores no base path and leaves CodeSite's destination as it already is.
        /// </summary>
        public CodeSiteLogWriter(string category, Logging.Level lvl) : base(lvl)
        {
            CodeSite.Category = category;
        }

        string mBasePath;
        public CodeSiteLogWriter(string category, string path, Logging.Level lvl) : base(lvl)
        {
            mBasePath = path;
            CodeSite.Category = category;
            // Starts in the first numbered slot that has room, so a restart appends to a partly
            // filled file.
            CodeSite.Destination = GetDestination(GetNextLogFilePath());
        }

        private CodeSiteDestination GetDestination(string path)
        {
            CodeSiteDestination destination = new CodeSiteDestination();
            destination.LogFile.Active = true;
            destination.LogFile.FileName = Path.GetFileName(path);
            destination.LogFile.FilePath = Path.GetDirectoryName(path);
            destination.Viewer.Active = true;
            return destination;
        }

        const int cMaxFiles = 10;
        /// <summary>
        /// cMaxFiles gives slots .0 to .9; cMaxLength is 52,428,800 bytes.
        /// </summary>
        const int cMaxLength = 50 * 1024 * 1024;

        private void CheckLogFilePath()
        {
            // Here's the name of the current log file:
            string filePath = CodeSite.Destination.LogFile.FilePath + "\\" + CodeSite.Destination.LogFile.FileName;
            // Runs before each message, so a file can end slightly above the limit by the last
            // message written. A file not yet created is left alone.
            if (File.Exists(filePath))
            {
                FileInfo f = new FileInfo(filePath);
                if (f.Length >= cMaxLength)
                {
                    CodeSite.Destination = GetDestination(GetNextLogFilePath());
                }
            }
            //http://forums.winplanet.com/software-development/385942-secrets-creating-csl-file.html
        }

        private string GetNextLogFilePath()
        {
            return GetNextLogFilePath(mBasePath, cMaxFiles, cMaxLength);
        }

        public static string GetNextLogFilePath(string basePath, int maxFiles, int maxLength)
        {
            string result = string.Empty;
            int index = 0;
            // try to find the first log file with spare capacity ..
            for (index = 0; index < maxFiles; index++)
            {
                // For example, base path logs\app.csl and index 3 give logs\app.3.csl; the
                // unnumbered base name itself is never written.
                result = Path.GetDirectoryName(basePath) + @"\" + Path.GetFileNameWithoutExtension(basePath) + "." + index + Path.GetExtension(basePath);
                FileInfo fi = new FileInfo(result);
                // Slots are tried in index order, and the first one that is missing or under
                // maxLength wins, so slot 0 is reused whenever it has room.
                if (fi.Exists)
                {
                    // check size,
                    if (fi.Length < maxLength)
                    {
                        return result;
                    }
                }
                else
                {
                    return result;
                }
            }
            // clean out the oldest file .. 
            // initialise with the 0 file.
            string candidateForDelete = Path.GetDirectoryName(basePath) + @"\" + Path.GetFileNameWithoutExtension(basePath) + ".0" + Path.GetExtension(basePath);
            // Reached only when every slot exists and is full. The oldest last-write time wins,
            // and ties keep the lower index.
            for (index = 1; index < maxFiles; index++)
            {
                result = Path.GetDirectoryName(basePath) + @"\" + Path.GetFileNameWithoutExtension(basePath) + "." + index + Path.GetExtension(basePath);
                if (File.GetLastWriteTime(result) < File.GetLastWriteTime(candidateForDelete))
                {
                    candidateForDelete = result;
                }
            }
            // Deleting the file empties the slot, so the new destination starts a fresh file under
            // the same name.
            File.Delete(candidateForDelete);
            return candidateForDelete;
        }

        public override void LogException(object sender, Exception ex)
        {
            // Every send begins with the size check, so rotation happens between messages, never
            // during one.
            CheckLogFilePath();
            CodeSite.SendException(ex);
        }

        public override void LogFailureAudit(object sender, string msg)
        {
            CheckLogFilePath();
            CodeSite.SendError(msg);
        }

        public override void LogInformation(object sender, string msg)
        {
            CheckLogFilePath();
            CodeSite.Send(CodeSiteMsgType.Info, msg);
        }

        public override void LogSuccessAudit(object sender, string msg)
        {
            CheckLogFilePath();
            // Success audits and debug messages both use a plain Send, so the viewer shows them
            // alike; only LogInformation marks its message as Info.
            CodeSite.Send(msg);
        }

        public override void LogWarning(object sender, string msg)
        {
            CheckLogFilePath();
            CodeSite.SendWarning(msg);
        }

        public override void LogDebug(object sender, string msg)
        {
            CheckLogFilePath();
            CodeSite.Send(msg);
        }

        public override void LogEnterMethod(object sender, string msg)
        {
            CheckLogFilePath();
            CodeSite.EnterMethod(msg);
        }

        public override void LogExitMethod(object sender, string msg)
        {
            CheckLogFilePath();
            CodeSite.ExitMethod(msg);
        }

        public override void LogVariable(object sender, string variable, object value)
        {
            CheckLogFilePath();
            // Convert.ToString turns a null value into an empty string.
            CodeSite.Send(variable, Convert.ToString(value));
        }

        public override void LogStreamAsHex(object sender, string msg, Stream strm)
        {
            CheckLogFilePath();
            CodeSite.SendStreamAsHex(msg, strm);
        }

        public override void LogStreamAsText(object sender, string msg, Stream strm)
        {
            CheckLogFilePath();
            CodeSite.SendStreamAsText(msg, strm);
        }

        public override void LogSystemStatus(object sender)
        {
            CheckLogFilePath();
            // The status goes out as three separate messages: system information, a stack trace
            // and memory status.
            CodeSite.SendSystemInfo();
            CodeSite.SendStackTrace("Stack trace");
            CodeSite.SendMemoryStatus();
        }
    }
}
