/*
 * Drives each Logging initialiser against a real sink and inspects what it received: a text file
 * in the configured folder, frames caught by FrameListener over CodeSite TCP, a web-service file,
 * a secondary log whose level comes from ion.ini, an INSERT recorded by SqlServerStandInProcess,
 * and an event log entry. Tests set logging.Folder and logging.Level through AppSettings and clear
 * them in finally, so later tests start from defaults.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Evmeria.Framework.Diagnostics;
using Evmeria.Tests;
using Evmeria.Tests.CodeSiteLogging;
using Ralrevex.CodeSiteLogging;
using Xunit;

namespace Evmeria.Tests.Framework
{
    /// <summary>
    /// The shared AppSettings collection stops xUnit from running these tests in parallel with
    /// others that rewrite the same config file.
    /// </summary>
    [Collection("AppSettings")]
    public class LoggingTests
    {
        [Fact]
        public void InitialiseForExe_WithoutDispatcher_WritesTextFileInLoggingFolder()
        {
            string folder = TempFolder.Create();
            AppSettings.Set("logging.Folder", folder);
            AppSettings.Set("logging.Level", "2");
            bool enabled = Ralrevex.CodeSiteLogging.CodeSite.Enabled;
            // With CodeSite disabled, InitialiseForExe writes the text file instead; the previous
            // value is restored in finally.
            Ralrevex.CodeSiteLogging.CodeSite.Enabled = false;
            try
            {
                Logging.InitialiseForExe();
                Logging.LogWarning(this, "disk nearly full");
                Logging.LogInformation(this, "not at Warning");
            }
            finally
            {
                Ralrevex.CodeSiteLogging.CodeSite.Enabled = enabled;
                AppSettings.Set("logging.Folder", null);
                AppSettings.Set("logging.Level", null);
            }

            // The log file is named after the running host executable, taken from the first
            // command-line argument.
            string appName = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]);
            string[] lines = File.ReadAllLines(Path.Combine(folder, appName + ".log"));
            // Level 2 keeps Warning but drops Information, so exactly one tab-separated line is
            // expected.
            Assert.Single(lines);
            Assert.EndsWith("\tWarning\tdisk nearly full", lines[0]);
        }

        [Fact]
        public void InitialiseForExe_WithDispatcher_SendsThroughCodeSiteToNumberedLogFile()
        {
            string folder = TempFolder.Create();
            AppSettings.Set("logging.Folder", folder);
            AppSettings.Set("logging.Level", "2");
            bool enabled = CodeSite.Enabled;
            using (var dispatcher = new FrameListener())
            {
                // Points CodeSite at the local listener so every frame the logger sends is
                // captured.
                CodeSite.ConnectUsingTcp("127.0.0.1", dispatcher.Port);
                CodeSite.Enabled = true;
                try
                {
                    Logging.InitialiseForExe();
                    Logging.LogWarning(this, "disk nearly full");
                    Logging.LogInformation(this, "not at Warning");
                }
                finally
                {
                    // Teardown restores CodeSite's default connection and clears LogWriterList, so
                    // the CodeSite writer does not keep receiving messages from later tests.
                    CodeSite.UseCodeSiteManagerConnection();
                    CodeSite.Destination = null;
                    CodeSite.Enabled = enabled;
                    Logging.LogWriterList.Clear();
                    AppSettings.Set("logging.Folder", null);
                    AppSettings.Set("logging.Level", null);
                }

                string appName = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]);
                var frames = dispatcher.Frames;
                // The frame of type 91 is expected to carry the numbered file name
                // <appName>.0.csl; once types 91 and 92 are set aside, the only frame left must be
                // the Warning, so Information sent nothing.
                Assert.Contains(appName + ".0.csl", frames.Single(f => f["MsgType"] == "91")["MsgText"]);
                var message = frames.Single(f => f["MsgType"] != "91" && f["MsgType"] != "92");
                Assert.Equal("1", message["MsgType"]);
                Assert.Equal("disk nearly full", message["MsgText"]);
            }
        }

        [Fact]
        public void InitialiseForWebService_WritesMarkedLinesToNamedFile()
        {
            // The folder does not exist yet; reading Upload.log afterwards shows that
            // initialisation creates it.
            string folder = Path.Combine(TempFolder.Create(), "missing");
            AppSettings.Set("logging.Folder", folder);
            AppSettings.Set("logging.Level", "4");
            try
            {
                Logging.InitialiseForWebService("Upload");
                Logging.LogEnterMethod(this, "Open");
                Logging.LogVariable(this, "count", 5);
                Logging.LogExitMethod(this, "Open");
            }
            finally
            {
                AppSettings.Set("logging.Folder", null);
                AppSettings.Set("logging.Level", null);
            }

            string[] lines = File.ReadAllLines(Path.Combine(folder, "Upload.log"));
            // Level 4 admits method and variable markers; the first of the four lines is the base
            // directory that initialisation logs itself.
            Assert.Equal(4, lines.Length);
            Assert.EndsWith("\tVariable\tBase directory=" + AppDomain.CurrentDomain.SetupInformation.ApplicationBase, lines[0]);
            Assert.EndsWith("\tEnterMethod\t--> Open", lines[1]);
            Assert.EndsWith("\tVariable\tcount=5", lines[2]);
            Assert.EndsWith("\tExitMethod\t<-- Open", lines[3]);
        }

        [Fact]
        public void InitialiseSecondaryLogging_TakesLevelFromIonIniInWindir()
        {
            string windir = TempFolder.Create();
            string folder = TempFolder.Create();
            File.WriteAllText(Path.Combine(windir, "ion.ini"), "[Logging]\r\nsecondaryLoggingLevel=3\r\n");
            string oldWindir = Environment.GetEnvironmentVariable("windir");
            // windir is pointed at a temp folder so InitialiseSecondaryLogging reads this ion.ini,
            // whose level 3 passes Information but not Debug; the old value returns in finally.
            Environment.SetEnvironmentVariable("windir", windir);
            try
            {
                // Clearing writers left by earlier tests keeps their sinks from also receiving
                // these messages.
                Logging.LogWriterList.Clear();
                Logging.InitialiseSecondaryLogging("Ion", folder);
                Logging.LogInformation(this, "uploaded");
                Logging.LogDebug(this, "not at Information");
            }
            finally
            {
                Environment.SetEnvironmentVariable("windir", oldWindir);
            }

            string[] lines = File.ReadAllLines(Path.Combine(folder, "Ion.log"));
            Assert.Single(lines);
            Assert.EndsWith("\tInformation\tuploaded", lines[0]);
        }

        [Fact]
        public void InitialiseForSqlServer_InsertsRowWithParameters()
        {
            AppSettings.Set("logging.Level", "3");
            using (SqlServerStandInProcess server = new SqlServerStandInProcess())
            {
                try
                {
                    Logging.InitialiseForSqlServer("A2", server.ConnectionString);
                    // The apostrophe reaches the recorded statement unchanged because the text
                    // travels as the @Message parameter, not inside the SQL.
                    Logging.LogInformation(this, "it's uploaded");
                }
                finally
                {
                    AppSettings.Set("logging.Level", null);
                }

                string statement = Assert.Single(server.Statements);
                Assert.StartsWith("INSERT INTO dbo.Log (LoggedAt, MsgType, Message) VALUES (@LoggedAt, @MsgType, @Message)\t@LoggedAt=", statement);
                Assert.EndsWith("\t@MsgType=Information\t@Message=it's uploaded", statement);
            }
        }

        [Fact]
        public void InitialiseForService_WritesToEventLogUnderServiceName()
        {
            // A fresh source per run keeps entries from earlier runs out of the Single lookup
            // below.
            string source = "Evmeria.Tests.Logging." + Guid.NewGuid().ToString("N");
            Logging.InitialiseForService(source);
            Logging.LogFailureAudit(this, "login refused");

            // LogNameFromSourceName finds the log under which InitialiseForService registered the
            // source.
            EventLogEntry entry = new EventLog(EventLog.LogNameFromSourceName(source, ".")).Entries.Cast<EventLogEntry>()
                .Single(e => e.Source == source);
            Assert.Equal("login refused", entry.Message.Trim());
            Assert.Equal(EventLogEntryType.FailureAudit, entry.EntryType);
        }
    }
}
