/*
 * Exercises the A2 upload service end to end: a file is sent in blocks under a new braced GUID,
 * then posted, and the tests check where it lands in the dated store, whether it was decrypted,
 * and what the daily log, file log, event log and housekeeper make of it. Each test instance works
 * in its own temporary folder. Every setting written through Set is cleared again in Dispose,
 * because AppSettings is process-wide and shared with the other tests of the AppSettings
 * collection. The key pair is made at most once per process, and only when a test first asks for
 * the public key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using A2SecurityLib;
using Evmeria.A2.Server;
using Evmeria.Tests;
using RemObjects.SDK;
using RemObjects.SDK.Server;
using RemObjects.SDK.Types;
using Xunit;

namespace Evmeria.Tests.A2Server
{
    [Collection("AppSettings")]
    public class A2ServerTests : IDisposable
    {
        const string Token = "{3F2504E0-4F89-11D3-9A0C-0305E82C3301}";
        static readonly string KeyFolder = TempFolder.Create();
        /// <summary>
        /// A fresh name per process, so the private key written into App_Data cannot collide with a
        /// key file already there; the PrivateKey setting gets this bare file name, not a path.
        /// </summary>
        static readonly string KeyName = Guid.NewGuid().ToString("N") + ".xml";
        /// <summary>
        /// Reading Value is what writes both key files, so a test that needs the private key to
        /// exist must touch PublicKey.Value even if it never uses the public key path.
        /// </summary>
        static readonly Lazy<string> PublicKey = new Lazy<string>(() =>
        {
            // The private key goes where Utilities.PrivateKey looks: App_Data beside the program.
            string appData = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "App_Data")).FullName;
            string publicKey = Path.Combine(KeyFolder, "public.xml");
            A2SecurityClass.CreateKeyPair(Path.Combine(appData, KeyName), publicKey);
            return publicKey;
        });

        /// <summary>
        /// A new folder for each test, because xUnit builds a new instance of the class per test;
        /// Upload, Store and Logs all live under it.
        /// </summary>
        readonly string folder = TempFolder.Create();
        /// <summary>
        /// Every key given to Set, in order, so Dispose can null each one; a key set twice is
        /// simply nulled twice.
        /// </summary>
        readonly List<string> keys = new List<string>();
        readonly Evmeria_A2_Service service = new Evmeria_A2_Service();

        /// <summary>
        /// Only the Logs folder is created here; Upload and Store are left missing, which the
        /// housekeeper test depends on when it starts the worker before creating them.
        /// </summary>
        public A2ServerTests()
        {
            Set("Token", Token);
            Set("UploadFolderPath", Path.Combine(folder, "Upload"));
            Set("StoreFolderPath", Path.Combine(folder, "Store"));
            Set("LogFolderPath", Directory.CreateDirectory(Path.Combine(folder, "Logs")).FullName);
            Set("PrivateKey", KeyName);
            Set("Decrypt", "true");
            Set("UseDailyLog", "false");
            Set("FileLogLevel", "0");
            Set("CodeSiteLogLevel", "0");
        }

        public void Dispose()
        {
            foreach (string key in keys)
                AppSettings.Set(key, null);
            service.Dispose();
        }

        void Set(string key, string value)
        {
            keys.Add(key);
            AppSettings.Set(key, value);
        }

        static Binary Block(byte[] data, int offset, int count)
        {
            Binary buffer = new Binary();
            buffer.Write(data, offset, count);
            return buffer;
        }

        /// <summary>
        /// Sends data as consecutive blocks at offsets 0, blockSize, 2×blockSize…, the last one
        /// shorter: 100000 bytes in 32768-byte blocks go at 0, 32768, 65536 and 98304, the last
        /// carrying 1696 bytes.
        /// </summary>
        static string Send(IEvmeria_A2_Service to, byte[] data, int blockSize)
        {
            string fileId = Guid.NewGuid().ToString("B");
            for (int start = 0; start < data.Length; start += blockSize)
            {
                int count = Math.Min(blockSize, data.Length - start);
                to.SendFileBlock(Token, fileId, start, count, Block(data, start, count), out Result_SendFileBlock result, out string errMsg);
                Assert.Equal(Result_SendFileBlock.res_sfbSuccess, result);
            }
            return fileId;
        }

        /// <summary>
        /// Asserts only the result code and returns the path the file is expected at, without
        /// checking that it exists, so callers can also assert its absence.
        /// </summary>
        string Post(string fileId, string fileName)
        {
            service.PostFile(Token, fileId, "P01", fileName, new DateTime(2024, 3, 2), out Result_PostFile result, out string errMsg);
            Assert.Equal(Result_PostFile.res_pfSuccess, result);
            // For the fixed date 2024-03-02 and "report.csv" this gives
            // Store/2024/3/2/P01_report_1.csv: the month and day are not zero-padded, and the base
            // name gets "P01_" in front and "_1" before the extension.
            return Path.Combine(folder, "Store", "2024", "3", "2", "P01_" + Path.GetFileNameWithoutExtension(fileName) + "_1" + Path.GetExtension(fileName));
        }

        static byte[] Data(int length)
        {
            byte[] data = new byte[length];
            // Seeded with the length, so equal lengths always give equal bytes; BadRequests relies
            // on this when it builds several 3-byte blocks.
            new Random(length).NextBytes(data);
            return data;
        }

        [Fact]
        public void UploadInBlocksThenPost_LandsDecryptedInDatedStore_UploadGone()
        {
            byte[] plain = Data(100000);
            File.WriteAllBytes(Path.Combine(folder, "report.csv"), plain);
            A2SecurityClass.Encrypt(Path.Combine(folder, "report.csv"), Path.Combine(folder, "upload"), PublicKey.Value);
            // Port 0 lets the channel take a free port, which the client channel then reads back
            // from channel.Port.
            TcpServerChannel channel = new TcpServerChannel(0);
            channel.Activate();
            try
            {
                // Unlike the other tests, which call the service object directly, this one goes
                // through a real client proxy over TCP, so the block data is carried in serialized
                // binary messages.
                IEvmeria_A2_Service proxy = CoEvmeria_A2_Service.Create(new BinaryMessage(), new TcpClientChannel("localhost", channel.Port));
                string fileId = Send(proxy, File.ReadAllBytes(Path.Combine(folder, "upload")), 32768);
                proxy.PostFile(Token, fileId, "P01", "report.csv", new DateTime(2024, 3, 2), out Result_PostFile result, out string errMsg);

                Assert.Equal(Result_PostFile.res_pfSuccess, result);
                Assert.Equal(plain, File.ReadAllBytes(Path.Combine(folder, "Store", "2024", "3", "2", "P01_report_1.csv")));
                Assert.False(File.Exists(Path.Combine(folder, "Upload", fileId)));
            }
            finally
            {
                channel.Deactivate();
            }
        }

        [Fact]
        public void UploadNotDecryptable_StaysAndNoStoreFile()
        {
            string unused = PublicKey.Value;  // the key exists: the upload itself is not in the format
            string fileId = Send(service, Data(5000), 5000);

            // Post still asserts a success result, so a failed decryption is expected to show only
            // as the missing store file and the upload left in place.
            string storeFile = Post(fileId, "report.csv");

            Assert.False(File.Exists(storeFile));
            Assert.True(File.Exists(Path.Combine(folder, "Upload", fileId)));
        }

        [Fact]
        public void DecryptOff_MovesUploadAsIs()
        {
            Set("Decrypt", "false");
            byte[] data = Data(2500);

            // 2500 bytes in 1000-byte blocks arrive as 1000, 1000 and 500 bytes before the post.
            string storeFile = Post(Send(service, data, 1000), "report.csv");

            Assert.Equal(data, File.ReadAllBytes(storeFile));
        }

        [Fact]
        public void DailyLog_FileDailyLog_GetsLine()
        {
            Set("Decrypt", "false");
            Set("UseDailyLog", "true");
            Set("DailyLogImplementationClass", "Evmeria.A2.Information.FileDailyLog, Evmeria.A2.Information");

            string storeFile = Post(Send(service, Data(10), 10), "report.csv");

            DateTime now = DateTime.Now;
            // The daily log file is named year_month_day.log from the local date, without
            // zero-padding.
            string log = File.ReadAllText(Path.Combine(folder, "Logs", string.Format("{0}_{1}_{2}.log", now.Year, now.Month, now.Day)));
            Assert.EndsWith("," + storeFile + ",10 bytes, P01", log.Trim());
        }

        [Fact]
        public void DailyLog_HIIntegration_RunsCommandLine()
        {
            string output = Path.Combine(folder, "hi.txt");
            Set("Decrypt", "false");
            Set("UseDailyLog", "true");
            Set("DailyLogImplementationClass", "Evmeria.A2.HIIntegration.UploadLog, Evmeria.A2.HIIntegration");
            Set("DailyLogCommandLine", "/bin/sh");
            // With sh -c the first word after the script becomes $0, so $1, $2 and $3 are the
            // second to fourth placeholders; the expected line shows these filled with the store
            // path, the size 10 and P01.
            Set("DailyLogCommandLineArguments", "-c 'echo \"$1,$2,$3\" > " + output + "' {0} \"{1}\" {2} \"{3}\"");

            string storeFile = Post(Send(service, Data(10), 10), "report.csv");

            // Waits up to about 10 seconds, polling every 100 ms, until the file exists and ends
            // with echo's newline, so a half-written line is not read.
            for (int i = 0; i < 100 && !(File.Exists(output) && File.ReadAllText(output).EndsWith("\n")); i++)
                Thread.Sleep(100);
            Assert.Equal(storeFile + ",10,P01", File.ReadAllText(output).Trim());
        }

        [Fact]
        public void BadRequests_ReturnFailureCodes()
        {
            string fileId = Send(service, Data(3), 3);

            // Offset 3 is the correct append point after the first 3-byte block, so only the wrong
            // token can cause the failure.
            service.SendFileBlock("{00000000-0000-0000-0000-000000000001}", fileId, 3, 3, Block(Data(3), 0, 3), out Result_SendFileBlock wrongToken, out string errMsg);
            service.SendFileBlock(Token, "{this-is-not-a-guid-of-38-characters}", 0, 3, Block(Data(3), 0, 3), out Result_SendFileBlock notGuid, out errMsg);
            // Offset 4 leaves a one-byte gap after the 3 bytes already stored, which must come
            // back as an invalid block rather than a plain failure.
            service.SendFileBlock(Token, fileId, 4, 3, Block(Data(3), 0, 3), out Result_SendFileBlock pastEnd, out errMsg);
            service.PostFile("wrong", fileId, "P01", "report.csv", DateTime.Now, out Result_PostFile postWrongToken, out errMsg);

            Assert.Equal(Result_SendFileBlock.res_sfbFailure, wrongToken);
            Assert.Equal(Result_SendFileBlock.res_sfbFailure, notGuid);
            Assert.Equal(Result_SendFileBlock.res_sfbInvalidBlock, pastEnd);
            Assert.Equal(Result_PostFile.res_pfFailure, postWrongToken);

            Set("Token", null);  // no Token setting: no token is valid
            service.SendFileBlock("{00000000-0000-0000-0000-000000000000}", fileId, 3, 3, Block(Data(3), 0, 3), out Result_SendFileBlock noTokenSetting, out errMsg);
            Assert.Equal(Result_SendFileBlock.res_sfbFailure, noTokenSetting);
            // The upload still holds only its first 3 bytes, so none of the rejected blocks were
            // written.
            Assert.Equal(3, new FileInfo(Path.Combine(folder, "Upload", fileId)).Length);
        }

        [Fact]
        public void LargeUploadFailingOnItsThread_IsLogged()
        {
            Set("Decrypt", "false");
            // With a threshold of 1 byte, the 10-byte upload counts as large and is finished on
            // its own thread, as the test's name says, so the test has to poll for the outcome.
            Set("DecryptSizeThreshold", "1");
            Set("UseDailyLog", "true");
            Set("DailyLogImplementationClass", "Evmeria.A2.Missing.UploadLog, Evmeria.A2.Missing");
            Set("FileLogLevel", "1");

            string storeFile = Post(Send(service, Data(10), 10), "report.csv");

            string log = Path.Combine(folder, "Logs", "A2.log");
            for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains("Evmeria.A2.Missing")); i++)
                Thread.Sleep(100);
            // The daily-log class name must reach A2.log, while the store file still exists
            // regardless of that failure.
            Assert.Contains("Evmeria.A2.Missing", File.ReadAllText(log));
            Assert.True(File.Exists(storeFile));
        }

        [Fact]
        public void Housekeeper_StartedBeforeTheFolders_DeletesExpiredUploadOnly()
        {
            // An expiry of 1440 minutes and no sleep between passes; the expired file below is set
            // to 1441 minutes old, one minute over the limit, and the fresh one is brand new.
            Set("ExpiryDuration", "1440");
            Set("SleepDuration", "0");

            A2Housekeeper.StartWork();
            try
            {
                Thread.Sleep(500);  // passes fail while the folders are missing
                string upload = Directory.CreateDirectory(Path.Combine(folder, "Upload")).FullName;
                Directory.CreateDirectory(Path.Combine(folder, "Store"));
                string expired = Path.Combine(upload, "expired"), fresh = Path.Combine(upload, "fresh");
                File.WriteAllText(fresh, "x");
                File.WriteAllText(expired, "x");
                File.SetLastWriteTime(expired, DateTime.Now.AddMinutes(-1441));
                for (int i = 0; i < 100 && File.Exists(expired); i++)
                    Thread.Sleep(100);
                Assert.False(File.Exists(expired));
                Assert.True(File.Exists(fresh));
            }
            finally
            {
                // Stopped in finally so the worker thread never outlives the test and touches the
                // next test's folders.
                A2Housekeeper.StopWork();
            }
        }

        [Fact]
        public void Logging_FileAndEventLogFollowTheirLevels()
        {
            EventLogStore.CreateLog("Evmeria.A2.Service");
            // File log at level 3 and event log at level 1: the asserts expect Information and
            // Error lines in A2.log but no Debug, and only the Error in the event log.
            Set("FileLogLevel", "3");
            Set("CodeSiteLogLevel", "1");
            string wrongToken = Guid.NewGuid().ToString("B");

            string fileId = Send(service, Data(3), 3);
            service.SendFileBlock(wrongToken, fileId, 0, 3, Block(Data(3), 0, 3), out Result_SendFileBlock result, out string errMsg);

            string log = File.ReadAllText(Path.Combine(folder, "Logs", "A2.log"));
            Assert.Contains(",Information,Received file " + fileId + " block 0 to 3", log);
            Assert.Contains(",Error,Security failure " + wrongToken, log);
            Assert.DoesNotContain(",Debug,", log);
            List<EventLogEntry> entries = new EventLog("Evmeria.A2.Service").Entries.Cast<EventLogEntry>().ToList();
            Assert.Contains(entries, e => e.EntryType == EventLogEntryType.Error && e.Message == "Security failure " + wrongToken);
            // The Information line about the received block reaches A2.log but not the event log.
            Assert.DoesNotContain(entries, e => e.Message.Contains(fileId));
        }
    }
}
