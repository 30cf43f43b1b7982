/*
 * Defines the contract every log destination implements. It has one abstract method per message
 * kind, optional stream and system-status methods that do nothing unless overridden, and a
 * per-writer level. The writer does not filter on that level itself. Logging reads LoggingLevel
 * and calls a writer only when its level is at least the message's level.
 */
using Evmeria.Framework;
using System;
using System.IO;
using EventLog = System.Diagnostics.EventLog;
using EventLogEntryType = System.Diagnostics.EventLogEntryType;

namespace Evmeria.Framework.Diagnostics
{
    public abstract class LogWriter
    {
        public abstract void LogException(object sender, Exception ex);
        public abstract void LogFailureAudit(object sender, string msg);
        public abstract void LogSuccessAudit(object sender, string msg);
        public abstract void LogInformation(object sender, string msg);
        public abstract void LogWarning(object sender, string msg);
        public abstract void LogDebug(object sender, string msg);
        public abstract void LogEnterMethod(object sender, string msg);
        public abstract void LogExitMethod(object sender, string msg);
        public abstract void LogVariable(object sender, string variable, object value);


        /// <summary>
        /// Mutable through LoggingLevel, so a writer's threshold can change after the writer has
        /// joined Logging's list.
        /// </summary>
        private Logging.Level _lvl;

        public LogWriter(Logging.Level lvl)
        {
            _lvl = lvl;
        }

        public Logging.Level LoggingLevel
        {
            get
            {
                return _lvl;
            }
            set
            {
                _lvl = value;
            }
        }

        protected string LoggingMsgTypeToString(Logging.LoggingMsgType msgType)
        {
            return EnumHelper.ConvertToString(msgType);
        }

        protected Logging.LoggingMsgType StringToLoggingMsgType(string msgType)
        {
            // Converts the other way, from text to LoggingMsgType, passing Debug to
            // EnumHelper.ConvertToEnum together with the text.
            return EnumHelper.ConvertToEnum(Evmeria.Framework.Diagnostics.Logging.LoggingMsgType.Debug, msgType);
        }

        // optional ...
        public virtual void LogStreamAsHex(object sender, string msg, Stream strm)
        {
        }

        /// <summary>
        /// These stream and status hooks are empty by default, so a writer that does not override
        /// them, such as EventLogWriter, drops that output even when Logging calls it.
        /// </summary>
        public virtual void LogStreamAsText(object sender, string msg, Stream strm)
        {
        }

        public virtual void LogSystemStatus(object sender)
        {
        }
    }
}
