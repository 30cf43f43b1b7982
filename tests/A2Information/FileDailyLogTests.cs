using System;
using System.IO;
using Evmeria.A2.Information;
using Evmeria.Tests;
using Xunit;

namespace Evmeria.Tests.A2Information
{
    [Collection("AppSettings")]
    public class FileDailyLogTests
    {
        [Fact]
        public void LogUpload_AppendsLineToTodaysFileInLogFolder()
        {
            string folder = TempFolder.Create();
            AppSettings.Set("LogFolderPath", folder);

            new FileDailyLog().LogUpload("upload.dat", 1234, "P42");

            DateTime now = DateTime.Now;
            string file = Path.Combine(folder, string.Format("{0}_{1}_{2}.log", now.Year, now.Month, now.Day));
            string line = File.ReadAllText(file).Trim();
            Assert.EndsWith(",upload.dat,1234 bytes, P42", line);
        }
    }
}
