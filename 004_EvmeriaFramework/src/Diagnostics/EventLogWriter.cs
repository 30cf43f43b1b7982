/*
 * Writes each message as one entry in the Windows event log, using the category given at
 * construction as the event source and mapping the message kind to an entry type. Method entry,
 * method exit and variable messages become prefixed Information entries. Debug text is also
 * written as Information, so the entry type cannot tell these apart.
 */
using System;
using EventLog = System.Diagnostics.EventLog;
using EventLogEntryType = System.Diagnostics.EventLogEntryType; 

namespace Evmeria.Framework.Diagnostics
{
    public class EventLogWriter : LogWriter
    {
        /// <summary>
        /// The static WriteEntry uses this as the source name and tries to register the source if
        /// it is missing, which needs administrative rights.
        /// </summary>
        private string mCategory;

        public EventLogWriter(string category, Logging.Level lvl)
            : base(lvl)
        {
            mCategory = category;
        }

        public override void LogException(object sender, Exception ex)
        {
            // ex.ToString includes the stack trace and any inner exceptions in the entry text.
            EventLog.WriteEntry(mCategory, ex.ToString(), EventLogEntryType.Error);
        }

        public override void LogFailureAudit(object sender, string msg)
        {
            EventLog.WriteEntry(mCategory, msg, EventLogEntryType.FailureAudit);
        }

        public override void LogInformation(object sender, string msg)
        {
            EventLog.WriteEntry(mCategory, msg, EventLogEntryType.Information);
        }

        public override void LogSuccessAudit(object sender, string msg)
        {
            EventLog.WriteEntry(mCategory, msg, EventLogEntryType.SuccessAudit);
        }

        public override void LogWarning(object sender, string msg)
        {
            EventLog.WriteEntry(mCategory, msg, EventLogEntryType.Warning);
        }

        public override void LogDebug(object sender, string msg)
        {
            EventLog.WriteEntry(mCategory, msg, EventLogEntryType.Information);
        }

        public override void LogEnterMethod(object sender, string msg)
        {
            // For example, "Open" becomes an Information entry reading "--> Open".
            LogInformation(sender, String.Format("--> {0}", msg));
        }

        public override void LogExitMethod(object sender, string msg)
        {
            LogInformation(sender, String.Format("<-- {0}", msg));
        }

        public override void LogVariable(object sender, string variable, object value)
        {
            // For example, variable "count" with value 5 gives "count=5", and a null value leaves
            // the right side empty.
            LogInformation(sender, String.Format("{0}={1}", variable, value));
        }
    }
}
