/*
 * Writes each message as one row of the Log table (sql/Log.sql) over System.Data.SqlClient: the
 * time, the message kind and the text, passed as parameters. The parameterless form uses the
 * in-process context connection of a CLR stored procedure. The level comes from the appSettings
 * key logging.Level, as for the other writers, with Error as its default.
 */
using System;
using System.Data.SqlClient;
using Evmeria.Framework.Configuration;

namespace Evmeria.Framework.Diagnostics
{
    /// <summary>
    /// Every Log* override picks one message type, adds a mark to the text where needed and hands
    /// it to Write; nothing is buffered, so each message opens its own connection and runs one
    /// INSERT.
    /// </summary>
    public class SqlServerLogWriter : LogWriter
    {
        /// <summary>
        /// Set once by the constructor and given to each new SqlConnection in Write.
        /// </summary>
        private string mConnectionString;

        /// <summary>
        /// A context connection can only be opened by code running inside the database server, so
        /// outside a CLR routine the first message throws on Open.
        /// </summary>
        public SqlServerLogWriter()
            : this("context connection=true")
        {
        }

        public SqlServerLogWriter(string connectionString)
            : base((Logging.Level)ConfigurationManager.AppSettingsAsInt32("logging.Level", (int)Logging.Level.Error))
        {
            mConnectionString = connectionString;
        }

        /// <summary>
        /// The using blocks close the connection and dispose the command even when ExecuteNonQuery
        /// throws; there is no catch, so a failed insert reaches the caller of the Log* method.
        /// </summary>
        private void Write(Logging.LoggingMsgType msgType, string msg)
        {
            using (SqlConnection conn = new SqlConnection(mConnectionString))
            using (SqlCommand cmd = new SqlCommand("INSERT INTO dbo.Log (LoggedAt, MsgType, Message) VALUES (@LoggedAt, @MsgType, @Message)", conn))
            {
                // Local time, taken before the connection is opened.
                cmd.Parameters.AddWithValue("@LoggedAt", DateTime.Now);
                cmd.Parameters.AddWithValue("@MsgType", LoggingMsgTypeToString(msgType));
                // A parameter whose value is null counts as not supplied and the INSERT fails, so
                // a null message is stored as SQL NULL instead.
                cmd.Parameters.AddWithValue("@Message", msg == null ? (object)DBNull.Value : msg);
                conn.Open();
                cmd.ExecuteNonQuery();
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
            // Example: variable "count" with value 3 gives "count=3"; a null value formats as
            // empty, giving "count=".
            Write(Logging.LoggingMsgType.Variable, String.Format("{0}={1}", variable, value));
        }
    }
}
