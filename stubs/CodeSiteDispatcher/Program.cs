/*
 * Stand-in for the CodeSite log dispatcher, the program that Ralrevex.CodeSiteLogging (012) sends
 * its messages to. Usage: CodeSiteDispatcher.exe [port]; it listens on 127.0.0.1, port 3434
 * (CodeSiteManager.DefaultTcpPort) unless another is given.
 * It reads the frames of CodeSiteTcpConnection, and of the user32 stand-in's WM_COPYDATA, which
 * sends the same: signature 0x7F000004, byte count, UTF-8 packet "<BOM>Name=value|...<EOM>", the
 * integers big-endian. Each frame is answered with the 4-byte reply 1 (0 when handling it failed).
 * A RegisterDispatchID message (91) keeps its MsgText as the destination of its DispatchID, for
 * every connection, until UnregisterDispatchID (92). Any other message becomes one line
 * (type, time, category, text, details; tab-separated, line breaks shown as \n) that is appended to
 * the file that the destination's File[Path=...] names (its folder is created; MaxSize, MaxParts
 * and LogByDate are not applied) and printed when the destination includes Viewer or the
 * DispatchID is unknown. Run it with MONO_IOMAP=all, as paths arrive with backslashes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CodeSiteDispatcher
{
    static class Program
    {
        const int PacketSignature = 0x7F000004;
        const string RegisterDispatchID = "91", UnregisterDispatchID = "92";

        static readonly Dictionary<string, string> TypeNames = new Dictionary<string, string>
        {
            { "0", "Info" }, { "1", "Warning" }, { "2", "Error" }, { "3", "CheckPoint" }, { "8", "Note" },
            { "9", "EnterMethod" }, { "10", "ExitMethod" }, { "11", "Separator" }, { "12", "InactiveSeparator" },
            { "13", "Clear" }, { "14", "ScratchPad" }, { "23", "Reminder" }, { "24", "Level1" }, { "25", "Level2" },
            { "26", "Level3" }, { "27", "Level4" }, { "28", "Level5" }, { "29", "Level6" }, { "30", "Level7" },
            { "37", "Exception" }, { "39", "ResetSeparator" }, { "40", "AppStartSeparator" },
            { "42", "CollapsedMethod" }, { "43", "ExitMethodCollapse" },
        };

        /// <summary>Destination text registered for each dispatch ID.</summary>
        static readonly Dictionary<string, string> Destinations = new Dictionary<string, string>();
        static readonly object FileLock = new object();

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 3434;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("CodeSite dispatcher stand-in listening on 127.0.0.1:{0}", port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    byte[] header = new byte[8];
                    while (ReadFully(stream, header) && ReadInt(header, 0) == PacketSignature)
                    {
                        byte[] packet = new byte[ReadInt(header, 4)];
                        if (!ReadFully(stream, packet))
                            break;
                        byte reply = 1;
                        try
                        {
                            Handle(Parse(Encoding.UTF8.GetString(packet)));
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine("CodeSite dispatcher: " + e.Message);
                            reply = 0;
                        }
                        stream.Write(new byte[] { 0, 0, 0, reply }, 0, 4);
                    }
                }
            }
            catch (IOException)
            {
                // The sender went away mid-frame.
            }
        }

        static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int done = 0, n; done < buffer.Length; done += n)
                if ((n = stream.Read(buffer, done, buffer.Length - done)) <= 0)
                    return false;
            return true;
        }

        static int ReadInt(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }

        /// <summary>
        /// Splits "&lt;BOM&gt;MsgType=0|"MsgText=a|""b"""|...&lt;EOM&gt;" into its fields: '|' ends a field
        /// outside double quotes, a doubled quote inside them is one quote.
        /// </summary>
        static Dictionary<string, string> Parse(string packet)
        {
            if (packet.StartsWith("<BOM>"))
                packet = packet.Substring(5);
            if (packet.EndsWith("<EOM>"))
                packet = packet.Substring(0, packet.Length - 5);
            Dictionary<string, string> fields = new Dictionary<string, string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i <= packet.Length; i++)
            {
                char c = i < packet.Length ? packet[i] : '|';
                if (c == '"' && quoted && i + 1 < packet.Length && packet[i + 1] == '"')
                    field.Append(packet[++i]);
                else if (c == '"')
                    quoted = !quoted;
                else if (c != '|' || quoted)
                    field.Append(c);
                else
                {
                    int eq = field.ToString().IndexOf('=');
                    if (eq > 0)
                        fields[field.ToString(0, eq)] = field.ToString(eq + 1, field.Length - eq - 1);
                    field.Clear();
                }
            }
            return fields;
        }

        static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : "";
        }

        static void Handle(Dictionary<string, string> msg)
        {
            string type = Field(msg, "MsgType"), id = Field(msg, "DispatchID"), destination;
            lock (Destinations)
            {
                if (type == RegisterDispatchID)
                {
                    Destinations[id] = Field(msg, "MsgText");
                    return;
                }
                if (type == UnregisterDispatchID)
                {
                    Destinations.Remove(id);
                    return;
                }
                if (!Destinations.TryGetValue(id, out destination))
                    destination = "Viewer";
            }

            string line = FormatLine(msg);
            foreach (string part in SplitDestination(destination))
            {
                if (part == "Viewer")
                    Console.WriteLine(line);
                else if (part.StartsWith("File[") && part.EndsWith("]"))
                    AppendLine(LogFilePath(part.Substring(5, part.Length - 6)), line);
            }
        }

        static string FormatLine(Dictionary<string, string> msg)
        {
            string type = Field(msg, "MsgType"), name;
            if (TypeNames.TryGetValue(type, out name))
                type = name;
            // TimeStamp is <day>.<millisecond of the day>, day 1 being 1 January of year 1.
            string[] stamp = Field(msg, "TimeStamp").Split('.');
            string time = new DateTime(1, 1, 1).AddDays(long.Parse(stamp[0]) - 1).AddMilliseconds(long.Parse(stamp[1]))
                .ToString("yyyy-MM-dd HH:mm:ss.fff");
            return string.Join("\t", type, time, Field(msg, "Category"), OneLine(Field(msg, "MsgText")),
                OneLine(Field(msg, "Details"))).TrimEnd('\t');
        }

        static string OneLine(string text)
        {
            return text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\\n");
        }

        /// <summary>Splits "Viewer,File[Path=...;MaxSize=9],TCP[...]" at the commas outside brackets.</summary>
        static List<string> SplitDestination(string destination)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= destination.Length; i++)
            {
                if (i == destination.Length || (destination[i] == ',' && depth == 0))
                {
                    parts.Add(destination.Substring(start, i - start).Trim());
                    start = i + 1;
                }
                else if (destination[i] == '[')
                    depth++;
                else if (destination[i] == ']')
                    depth--;
            }
            return parts;
        }

        /// <summary>The Path of "Path=...;MaxSize=n;MaxParts=n;LogByDate=true;...".</summary>
        static string LogFilePath(string settings)
        {
            foreach (string setting in settings.Split(';'))
                if (setting.StartsWith("Path="))
                    return setting.Substring(5);
            throw new FormatException("no Path in File[" + settings + "]");
        }

        static void AppendLine(string path, string line)
        {
            lock (FileLock)
            {
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                File.AppendAllText(path, line + Environment.NewLine);
            }
        }
    }
}
