using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Evmeria.Framework.Diagnostics;
using Evmeria.Framework.Encryption;
using Evmeria.Framework.Encryption.A2Preprocessor;
using Evmeria.Framework.Messaging;
using Evmeria.Framework.Text;
using Evmeria.Tests;
using Ralrevex.CodeSiteLogging;
using SQLSuiteEventLib;
using Xunit;

namespace Evmeria.Tests.Encryption
{
    /// <summary>
    /// The report host's call into 006. Its INI path C:\Program Files\SelvoTo\SQLSuite\PreProcessor.ini
    /// is, on this machine, relative to the working folder: Mono's File.Exists looks for that literal
    /// name there, the INI stand-in reads C:/Program Files/... (see README). Managed writes map the
    /// backslashes, so the literal name is made with libc's symlink.
    /// </summary>
    [Collection("AppSettings")]
    public class ReportPreprocessorTests
    {
        [DllImport("libc")]
        static extern int symlink(string target, string linkPath);

        [DllImport("libc")]
        static extern int unlink(string path);

        [Fact]
        public void ProcessFile_EncryptsCsvWithResourceSettingsAndWritesMapUnderIniMapFolder()
        {
            string run = TempFolder.Create();
            string iniTree = Path.Combine("C:", "Program Files", "SelvoTo", "SQLSuite", "PreProcessor.ini");
            string iniName = @"C:\Program Files\SelvoTo\SQLSuite\PreProcessor.ini";
            File.WriteAllText(Path.Combine(run, "run.ini"), "[rePPapfEncryption]\r\nmapFileBaseDir=" + Path.Combine(run, "maps") +
                "\\\r\nconfigPath=" + Path.Combine(run, "config.xml") + "\r\n");
            string input = Path.Combine(run, "report.csv");
            string output = Path.Combine(run, "report.out");
            File.WriteAllText(input, "Surname,Forename,Practice\nSmith,John,P42\n");
            Directory.CreateDirectory(Path.GetDirectoryName(iniTree));
            File.WriteAllText(iniTree, "[Redirect]\r\nLocation=" + Path.Combine(run, "run.ini") + "\r\n");
            // A CodeSite writer left in the shared list would send into the CodeSite tests' listener.
            bool codeSite = CodeSite.Enabled;
            CodeSite.Enabled = false;
            try
            {
                Assert.Equal(0, symlink(iniTree, iniName));
                IReportEventPreprocessor preprocessor = new rePPapfEncryption();
                preprocessor.ProcessFile(input, output, Guid.NewGuid().ToString());
                Assert.Throws<ArgumentNullException>(() => preprocessor.ProcessFile(input, null, Guid.NewGuid().ToString()));
            }
            finally
            {
                CodeSite.Enabled = codeSite;
                Logging.LogWriterList.Clear();
                unlink(iniName);
                Directory.Delete("C:", true);
            }

            // The key from the resource's settings; the salt there is empty, so the resource's IV is used.
            ResourceManager rm = new ResourceManager("Evmeria.Framework.Encryption.Resource.ResourceEnc",
                Assembly.Load("Evmeria.Framework.Encryption.Resource"));
            string key = ((apfEncryption)XmlSerializer.Deserialize(rm.GetString("repPapfEncryption"), typeof(apfEncryption))).Items[0].Key;
            string iv = rm.GetString("IV");
            string[] lines = File.ReadAllLines(output);
            string[] row = CsvParser.Split(lines[1]);
            Assert.Equal("Surname,Forename,Practice", lines[0]);
            Assert.Equal(new[] { "Smith", "John" }, row.Take(2).Select(f => EncryptTests.Decrypt(f, key, iv)));
            Assert.Equal("P42", row[2]);

            string[] map = File.ReadAllLines(Path.Combine(run, "maps", "repPapfEncryption.map"));
            Assert.Equal(new[] { "ciphertext,plaintext", row[0] + ",Smith", row[1] + ",John" }, map);
            string config = File.ReadAllText(Path.Combine(run, "config.xml"));
            Assert.Matches("<checkString>[0-9A-F]{32}</checkString>", config);
            Assert.DoesNotMatch("<key>|<salt", config);
        }
    }
}
