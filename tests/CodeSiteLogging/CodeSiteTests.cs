/*
 * Tests the CodeSite logging front end by what reaches a fake dispatcher: message type and content
 * codes, text, details, type names, category colours and the dispatch ID that ties messages to
 * their registered destination, plus the event log for LogWarning. The test class's constructor
 * points CodeSite at a fresh destination and at the listener's port, and Dispose puts the shared
 * settings back. FrameListener accepts connections on background threads, checks each frame's
 * signature, parses the packet into a field dictionary under a lock and answers with its Reply
 * value. Frames hands out a copy, so each test reads a snapshot taken after its sends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ralrevex.CodeSiteLogging;
using Xunit;

namespace Evmeria.Tests.CodeSiteLogging
{
    /// <summary>
    /// Each test sends through the static CodeSite front over TCP to a loopback listener that reads
    /// the dispatcher frames (signature, length, UTF-8 packet; 4-byte reply) and keeps their fields.
    /// CodeSite's settings are process-wide, so these run in one collection with the other tests
    /// that change them.
    /// </summary>
    [Collection("AppSettings")]
    public class CodeSiteTests : IDisposable
    {
        /// <summary>
        /// A new listener per test, since xUnit makes a new instance of this class for each test,
        /// so Frames holds only the current test's frames and the first one is always the
        /// registration.
        /// </summary>
        readonly FrameListener dispatcher = new FrameListener();
        readonly CodeSiteDestination destination = new CodeSiteDestination();
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the Enabled value
        /// from before the test switches it on, and Dispose restores it.
        /// </summary>
        readonly bool wasEnabled = CodeSite.Enabled;

        public CodeSiteTests()
        {
            // Only the log-file clause is active, so the registration text is just the File
            // clause, which the first test checks against the temp path.
            destination.LogFile.Active = true;
            destination.LogFile.FilePath = Path.GetTempPath();
            destination.LogFile.FileName = "codesite-test.log";
            CodeSite.Destination = destination;
            CodeSite.Category = "";
            CodeSite.CategoryBackColor = Color.White;
            CodeSite.CategoryForeColor = Color.Black;
            CodeSite.ConnectUsingTcp("127.0.0.1", dispatcher.Port);
            CodeSite.Enabled = true;
        }

        public void Dispose()
        {
            // Switches the connection back to the manager and clears the destination and category,
            // so the next test in the collection starts from the defaults.
            CodeSite.UseCodeSiteManagerConnection();
            CodeSite.Destination = null;
            CodeSite.Category = "";
            CodeSite.Enabled = wasEnabled;
            dispatcher.Dispose();
        }

        /// <summary>
        /// Enumerable.Last throws on an empty list, so tests call this only after a send that
        /// should reach the listener.
        /// </summary>
        Dictionary<string, string> Last()
        {
            return dispatcher.Frames.Last();
        }

        [Fact]
        public void Send_RegistersTheDestinationOnceThenSendsInfoTextUnderItsDispatchID()
        {
            CodeSite.Send("first");
            CodeSite.Send("second");

            var frames = dispatcher.Frames;
            // Two sends give three frames: one registration (type 91) and then the two messages,
            // both carrying the DispatchID that registration used.
            Assert.Equal(3, frames.Count);
            Assert.Equal("91", frames[0]["MsgType"]);
            Assert.Equal(destination.ToString(), frames[0]["MsgText"]);
            Assert.StartsWith("File[Path=" + Path.GetTempPath(), frames[0]["MsgText"]);
            var msg = frames[2];
            Assert.Equal("0", msg["MsgType"]);
            Assert.Equal("7", msg["MsgContent"]);
            Assert.Equal("second", msg["MsgText"]);
            Assert.Equal(frames[0]["DispatchID"], msg["DispatchID"]);
            Assert.Equal(frames[1]["DispatchID"], msg["DispatchID"]);
            Assert.Equal(Process.GetCurrentProcess().Id.ToString(), msg["ProcessID"]);
            Assert.Equal(CodeSiteManager.AppName, msg["AppName"]);
            Assert.Equal(Environment.MachineName, msg["ComputerName"]);
            Assert.Equal(Thread.CurrentThread.Name ?? Thread.CurrentThread.ManagedThreadId.ToString(), msg["ThreadName"]);
            string[] stamp = msg["TimeStamp"].Split('.');
            // TimeStamp is "days.milliseconds", with day 1 being 1 January of year 1: "1.500"
            // gives 0001-01-01 00:00:00.500; the check allows one minute either side of now.
            DateTime sent = new DateTime(1, 1, 1).AddDays(int.Parse(stamp[0]) - 1).AddMilliseconds(int.Parse(stamp[1]));
            Assert.InRange(sent, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void CopyDataConnection_ReachesTheDispatcherThroughItsWindow()
        {
            string port = Environment.GetEnvironmentVariable("CODESITE_DISPATCHER_PORT");
            // Points the copy-data path at this listener for the duration of the send; the finally
            // block puts back the old value, and a null old value removes the variable again.
            Environment.SetEnvironmentVariable("CODESITE_DISPATCHER_PORT", dispatcher.Port.ToString());
            try
            {
                CodeSite.ConnectUsingCopyData();
                CodeSite.Send("through the window");
            }
            finally
            {
                Environment.SetEnvironmentVariable("CODESITE_DISPATCHER_PORT", port);
            }

            Assert.Equal("91", dispatcher.Frames[0]["MsgType"]);
            Assert.Equal("through the window", Last()["MsgText"]);
        }

        [Fact]
        public void SendError_SendsTypeError()
        {
            CodeSite.SendError("failed {0}", 3);

            Assert.Equal("2", Last()["MsgType"]);
            Assert.Equal("failed 3", Last()["MsgText"]);
        }

        [Fact]
        public void SendValues_SendNameEqualsValue()
        {
            CodeSite.Send("Count", 42);
            Assert.Equal("Count = 42", Last()["MsgText"]);
            CodeSite.Send("Name", "abc");
            Assert.Equal("Name = 'abc'", Last()["MsgText"]);
            CodeSite.Send("Done", true);
            Assert.Equal("Done = True", Last()["MsgText"]);
            // The extra true asks for hexadecimal, so 255 comes out as "$FF".
            CodeSite.Send("Mask", 255u, true);
            Assert.Equal("Mask = $FF", Last()["MsgText"]);
        }

        [Fact]
        public void EnterAndExitMethod_SendTypes9And10WithClassAndResult()
        {
            CodeSite.EnterMethod("Run");
            Assert.Equal("9", Last()["MsgType"]);
            Assert.Equal("Run", Last()["MsgText"]);

            // Passing this puts the class name in front of the method name and into TypeName, and
            // the result follows after " = ".
            CodeSite.ExitMethod(this, "Run", 5);
            Assert.Equal("10", Last()["MsgType"]);
            Assert.Equal("CodeSiteTests.Run = 5", Last()["MsgText"]);
            Assert.Equal("CodeSiteTests", Last()["TypeName"]);
        }

        [Fact]
        public void SendException_SendsType37WithMessageTypeAndStackInDetails()
        {
            Exception caught;
            try { throw new InvalidOperationException("bad state", new IOException("disk")); }
            catch (Exception e) { caught = e; }

            CodeSite.SendException("Upload", caught);

            var msg = Last();
            Assert.Equal("37", msg["MsgType"]);
            Assert.Equal("Upload: bad state", msg["MsgText"]);
            Assert.Equal("InvalidOperationException", msg["TypeName"]);
            Assert.StartsWith("bad state\n\nInvalidOperationException in", msg["Details"]);
            Assert.Contains("Stack Trace:\n", msg["Details"]);
            Assert.Contains("SendException_SendsType37WithMessageTypeAndStackInDetails", msg["Details"]);
            Assert.Contains("Inner Exception:\n System.IO.IOException: disk", msg["Details"]);
        }

        [Fact]
        public void Category_IsSentWithItsColoursAsBlueGreenRed()
        {
            CodeSite.Category = "Uploads";
            CodeSite.CategoryBackColor = Color.FromArgb(0x11, 0x22, 0x33);
            CodeSite.CategoryForeColor = Color.Red;

            CodeSite.Send("x");

            Assert.Equal("Uploads", Last()["Category"]);
            // Colours go in blue-green-red order: red 0x11, green 0x22, blue 0x33 gives 0x332211,
            // which is 3351057; pure red gives 255.
            Assert.Equal((0x33 << 16 | 0x22 << 8 | 0x11).ToString(), Last()["CategoryColor"]);
            Assert.Equal("255", Last()["CategoryFontColor"]);
        }

        [Fact]
        public void Sending_SeesTheMessageAndCancelStopsIt()
        {
            string seen = null;
            CodeSiteSendingEventHandler cancel = (s, e) => { seen = e.MsgData.MsgText; e.Cancel = true; };
            CodeSite.Sending += cancel;
            try { CodeSite.SendWarning("secret"); }
            finally { CodeSite.Sending -= cancel; }

            Assert.Equal("secret", seen);
            // Not even a registration frame arrives, so a cancelled message does not cause the
            // destination to be registered.
            Assert.Empty(dispatcher.Frames);
        }

        [Fact]
        public void Disabled_SendsNothing()
        {
            CodeSite.Enabled = false;

            CodeSite.Send("x");
            CodeSite.SendException(new Exception("y"));

            Assert.Empty(dispatcher.Frames);
        }

        [Fact]
        public void SystemStatus_SendsSystemInfoStackTraceAndMemoryStatus()
        {
            CodeSite.SendSystemInfo();
            CodeSite.SendStackTrace("Stack trace");
            CodeSite.SendMemoryStatus();

            // Skip(1) drops the registration frame; the next three are system info (content 33),
            // stack trace (36) and memory status (20), in the order they were sent.
            var frames = dispatcher.Frames.Skip(1).ToList();
            Assert.Equal("33", frames[0]["MsgContent"]);
            Assert.Contains("Computer Name=" + Environment.MachineName + "\n", frames[0]["Details"]);
            Assert.Equal("36", frames[1]["MsgContent"]);
            // The trace starts at the caller: the logging classes' own frames are left out.
            Assert.StartsWith(GetType().FullName + ".SystemStatus_", frames[1]["Details"]);
            Assert.Equal("20", frames[2]["MsgContent"]);
            Assert.Matches(@"^Memory Load=\d+%\nTotal Physical Memory=[\d,.\s]+\n", frames[2]["Details"]);
        }

        [Fact]
        public void SendStreamAsHex_SendsAHexViewAndLeavesThePosition()
        {
            var strm = new MemoryStream(Encoding.ASCII.GetBytes("ABCDEFGHIJ\n"));

            CodeSite.SendStreamAsHex("data", strm);

            Assert.Equal(0, strm.Position);
            // Eight bytes per line with an eight-digit hex offset; the ASCII column shows the
            // newline byte 0A as a dot, and the shorter last line is padded so the bar lines up.
            Assert.Equal("00000000: 41 42 43 44 45 46 47 48  | ABCDEFGH\n" +
                         "00000008: 49 4A 0A                 | IJ.\n", Last()["Details"]);
        }

        [Fact]
        public void WriteAndCheckPoint_SendScratchPadLineAndNumberedCheckPoint()
        {
            CodeSite.Category = "Jobs";
            CodeSite.Write("progress", "Files", 3);
            Assert.Equal("14", Last()["MsgType"]);
            Assert.Equal("progress@Files = 3", Last()["MsgText"]);

            // After a reset, two check points give number 2, with the current category put in
            // front of the text.
            CodeSite.ResetCheckPoint();
            CodeSite.AddCheckPoint();
            CodeSite.AddCheckPoint();
            Assert.Equal("3", Last()["MsgType"]);
            Assert.Equal("Jobs: Check Point #2", Last()["MsgText"]);
        }

        [Fact]
        public void LogWarning_WritesToTheEventLogUnderAppAndCategory()
        {
            // A random category gives a new source name, so Single finds only the entry this run
            // wrote.
            CodeSite.Category = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string source = CodeSiteManager.AppName + ":" + CodeSite.Category;

            CodeSite.LogWarning("disk nearly full", 7);

            var log = new EventLog(EventLog.LogNameFromSourceName(source, "."));
            var entry = log.Entries.Cast<EventLogEntry>().Single(e => e.Source == source);
            Assert.Equal("disk nearly full", entry.Message);
            Assert.Equal(EventLogEntryType.Warning, entry.EntryType);
            Assert.Equal(7, entry.InstanceId);
        }

        // Destinations, their registration, and message text.

        [Fact]
        public void NewDestination_UnregistersTheOldIDAndRegistersANewOne()
        {
            CodeSite.Send("before");
            string oldID = Last()["DispatchID"];
            var other = new CodeSiteDestination();
            other.Viewer.Active = true;
            CodeSite.Destination = other;

            CodeSite.Send("after");

            // After the registration and "before" frames, a new destination first unregisters the
            // old ID (92), then registers the viewer clause (91), and the next message carries the
            // new ID.
            var frames = dispatcher.Frames.Skip(2).ToList();
            Assert.Equal(new[] { "92", "91", "0" }, frames.Select(f => f["MsgType"]));
            Assert.Equal(oldID, frames[0]["DispatchID"]);
            Assert.Equal("Viewer", frames[1]["MsgText"]);
            Assert.NotEqual(oldID, frames[2]["DispatchID"]);
            Assert.Equal(frames[1]["DispatchID"], frames[2]["DispatchID"]);
        }

        [Fact]
        public void HttpDestination_RegistersTheAliasTheUserSet()
        {
            destination.HTTP.Active = true;
            destination.HTTP.URL = "http://logs.example/codesite";
            destination.HTTP.Alias = "Uploads";

            CodeSite.Send("x");

            Assert.EndsWith(",HTTP[URL=http://logs.example/codesite;Alias=Uploads]", dispatcher.Frames[0]["MsgText"]);
            // Sending must not change the alias the user set on the HTTP clause.
            Assert.Equal("Uploads", destination.HTTP.Alias);
        }

        [Fact]
        public void Clone_KeepsEveryClauseAndTheCode()
        {
            destination.TCP.Active = true;
            destination.TCP.RemoteDestinationString = "LogFile";
            destination.UDP.Active = true;
            destination.UDP.RemoteDestinationString = "";
            destination.Alias.Active = true;
            destination.Alias.Name = "Main";
            destination.Additional = "Extra";

            var copy = (CodeSiteDestination)destination.Clone();

            Assert.Equal(destination.ToString(), copy.ToString());
            Assert.Equal(destination.DestinationCode, copy.DestinationCode);
        }

        [Fact]
        public void RefusedRegistration_SendsNoMessageAndSwitchesCodeSiteOff()
        {
            // A reply of 0 from the listener refuses the registration.
            dispatcher.Reply = 0;

            CodeSite.Send("lost");

            // Only the registration frame arrives, and CodeSite switches itself off; Dispose turns
            // Enabled back to its earlier value.
            Assert.Equal(new[] { "91" }, dispatcher.Frames.Select(f => f["MsgType"]));
            Assert.False(CodeSite.Enabled);
        }

        [Fact]
        public void TextWithQuotesBarsAndLineBreaks_ArrivesUnchanged()
        {
            // Quotes, bars, a field-like "MsgType=2|" and CR LF inside the text must survive the
            // packet's quoting and come back unchanged from Parse.
            string text = "say \"hi\" | MsgType=2|\r\nnext";

            CodeSite.SendNote(text);

            Assert.Equal("8", Last()["MsgType"]);
            Assert.Equal(text, Last()["MsgText"]);
        }

        [Fact]
        public void BadFormatArguments_SendAnErrorNamingTheFormat()
        {
            // "{1}" refers to a second argument that was not given, so the formatting fails and an
            // error message naming the format string is sent instead.
            CodeSite.SendFmtMsg("{1}", "only one");

            Assert.Equal("2", Last()["MsgType"]);
            Assert.Equal("SendFmtMsg Error: Invalid Format Arguments - {1}", Last()["MsgText"]);
        }

        [Fact]
        public void NullObject_SendsAnErrorInsteadOfProperties()
        {
            CodeSite.Send("Upload", (object)null);
            Assert.Equal("2", Last()["MsgType"]);
            // A null object gives an error message; a real object sends each public property as
            // "Name=value" on its own line in Details, with content code 4.
            Assert.Equal("Send Data Error:  Upload: Object is nil", Last()["MsgText"]);

            CodeSite.Send("Upload", (object)new Upload { Name = "x.dat", Size = 12 });
            Assert.Equal("4", Last()["MsgContent"]);
            Assert.Equal("Name=x.dat\nSize=12\n", Last()["Details"]);
            Assert.Equal("Upload", Last()["TypeName"]);
        }
    }

    /// <summary>
    /// Gives the object-sending test a class with two simple public properties.
    /// </summary>
    public class Upload
    {
        public string Name { get; set; }
        public int Size { get; set; }
    }

    /// <summary>Reads dispatcher frames on a loopback port and answers each with Reply.</summary>
    sealed class FrameListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free loopback port; Port reads the chosen one after
        /// Start.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly List<Dictionary<string, string>> frames = new List<Dictionary<string, string>>();
        /// <summary>
        /// Volatile because serving threads read it for every frame while the test thread may
        /// change it.
        /// </summary>
        public volatile int Reply = 1;

        public FrameListener()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public List<Dictionary<string, string>> Frames
        {
            // Returns a copy made under the same lock the serving threads use, so callers can
            // enumerate it while frames keep arriving.
            get { lock (frames) return frames.ToList(); }
        }

        /// <summary>
        /// Each connection gets its own background thread, so a test process is never held open by
        /// them; the loop ends when Stop makes AcceptTcpClient throw.
        /// </summary>
        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                byte[] header;
                // Each frame is an 8-byte header, a big-endian 0x7F000004 signature and then a
                // big-endian byte count, followed by that many bytes of UTF-8 packet; each frame
                // is answered with Reply as 4 big-endian bytes.
                while ((header = ReadBytes(stream, 8)) != null)
                {
                    Assert.Equal(0x7F000004, ToInt(header, 0));
                    string packet = Encoding.UTF8.GetString(ReadBytes(stream, ToInt(header, 4)));
                    lock (frames) frames.Add(Parse(packet));
                    int reply = Reply;
                    stream.Write(new[] { (byte)(reply >> 24), (byte)(reply >> 16), (byte)(reply >> 8), (byte)reply }, 0, 4);
                }
            }
        }

        static int ToInt(byte[] b, int i)
        {
            // Big-endian: bytes 7F 00 00 04 give 0x7F000004.
            return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        }

        /// <summary>
        /// Returns null when the connection ends or fails, also partway through a read, which ends
        /// Serve's loop.
        /// </summary>
        static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n;
                try { n = stream.Read(buffer, read, count - read); }
                catch (IOException) { return null; }
                if (n == 0)
                    return null;
                read += n;
            }
            return buffer;
        }

        /// <summary>"&lt;BOM&gt;Name=value|"Name=quoted ""text"""|...&lt;EOM&gt;" into name/value pairs.</summary>
        static Dictionary<string, string> Parse(string packet)
        {
            Assert.StartsWith("<BOM>", packet);
            Assert.EndsWith("<EOM>", packet);
            var fields = new Dictionary<string, string>();
            var field = new StringBuilder();
            bool quoted = false;
            // Drops the five characters of "<BOM>" at the front and of "<EOM>" at the end, 10 in
            // all.
            foreach (char c in packet.Substring(5, packet.Length - 10))
            {
                // A doubled quote inside quoted text toggles twice and leaves the state quoted, so
                // bars inside it do not split the field.
                if (c == '"')
                    quoted = !quoted;
                if (c == '|' && !quoted)
                {
                    string f = field.ToString();
                    // A quoted field loses its outer quotes and each "" becomes ":
                    // "\"MsgText=a|b\"" becomes MsgText=a|b.
                    if (f.StartsWith("\""))
                        f = f.Substring(1, f.Length - 2).Replace("\"\"", "\"");
                    // Splits on the first '=' only, so a value may contain '='; a later field with
                    // the same name overwrites the earlier one, and a last field with no '|' after
                    // it is not stored.
                    int eq = f.IndexOf('=');
                    fields[f.Substring(0, eq)] = f.Substring(eq + 1);
                    field.Clear();
                }
                else
                    field.Append(c);
            }
            return fields;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
