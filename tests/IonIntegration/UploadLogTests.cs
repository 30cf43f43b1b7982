/*
 * Checks that UploadLog.LogUpload, reading its connection string from the DailyLogConnectionString
 * setting, runs the A2_IonIntegration procedure with file name, length and practice code as
 * parameters.
 */
using Evmeria.A2.IonIntegration;
using Evmeria.Tests;
using Xunit;

namespace Evmeria.Tests.IonIntegration
{
    [Collection("AppSettings")]
    public class UploadLogTests
    {
        [Fact]
        public void LogUpload_ExecutesProcedureWithNameLengthAndPracticeCode()
        {
            using (SqlServerStandInProcess server = new SqlServerStandInProcess())
            {
                AppSettings.Set("DailyLogConnectionString", server.ConnectionString);

                // A length above 2 GB, which the Int64 parameter keeps intact.
                new UploadLog().LogUpload("upload.dat", 3000000000, "P42");

                // Comparing the whole array also checks that exactly one statement was sent.
                Assert.Equal(new[]
                {
                    "EXECUTE A2_IonIntegration @fileName, @fileLength, @practiceCode" +
                    "\t@fileName=upload.dat\t@fileLength=3000000000\t@practiceCode=P42"
                }, server.Statements);
            }
        }
    }
}
