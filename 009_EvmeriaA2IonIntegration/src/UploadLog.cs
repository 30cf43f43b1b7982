/*
 * Records one upload per call by running a stored procedure with the file name, length and
 * practice code over a new SQL Server connection. The connection string is read from settings on
 * every call, and the connection is always closed in a finally block.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Evmeria.A2.Information;

namespace Evmeria.A2.IonIntegration
{
    public class UploadLog : IUploadLogger
    {
        public void LogUpload(string fileName, long fileLength, string practiceCode)
        {
            IDbConnection connection = GetConnection();
            // Opening happens before the try, so a failed open leaves nothing to close.
            connection.Open();
            try
            {
                IDbCommand comm = connection.CreateCommand();
                comm.CommandText = "EXECUTE A2_IonIntegration @fileName, @fileLength, @practiceCode";
                IDbDataParameter parameter = comm.CreateParameter();
                parameter.ParameterName = "fileName";
                parameter.DbType = DbType.String;
                parameter.Value = fileName;
                comm.Parameters.Add(parameter);
                parameter = comm.CreateParameter();
                parameter.ParameterName = "fileLength";
                // Int64 keeps file lengths above 2 GB intact.
                parameter.DbType = DbType.Int64;
                parameter.Value = fileLength;
                comm.Parameters.Add(parameter);
                parameter = comm.CreateParameter();
                parameter.ParameterName = "practiceCode";
                parameter.DbType = DbType.String;
                parameter.Value = practiceCode;
                comm.Parameters.Add(parameter);
                comm.ExecuteNonQuery();
            }
            finally
            {
                // Runs even when ExecuteNonQuery throws.
                connection.Close();
            }
        }
        private IDbConnection GetConnection()
        {
            return new SqlConnection(ConnectionString);
        }
        private string ConnectionString
        {
            get
            {
                // Falls back to an empty string when the setting is absent, so the later Open
                // fails.
                return Configuration.GetAppSettingAsString("DailyLogConnectionString", "");
            }
        }
    }
}
