/*
 * SQL Server stand-in: one client connection. Reads TDS messages (packets joined up to the end of
 * message), answers PRELOGIN and LOGIN7, and writes each SQL batch and RPC request to the
 * statement log as one line before answering it with DONE. See Program.cs.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Serves one TDS client connection: Run reads each message packet by packet until a header
    /// carries the end-of-message bit, Answer picks a reply by message type, and Send splits the
    /// reply into 4096-byte tabular-result packets stamped with the session id. SQL batches and
    /// each RPC of a request are written to the statement log as one escaped line and answered with
    /// DONE and a row count of 1 without being executed, whereas SQL Server would run them and
    /// return their rows and real counts.
    /// </summary>
    public class TdsSession
    {
        private const byte SqlBatch = 0x01, Rpc = 0x03, TabularResult = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
        private const byte DoneToken = 0xFD, DoneProcToken = 0xFE;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        // Latin1_General_CI_AS, code page 1252: sent at login, and used by the client for its text parameters.
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly string[] ProcNames =
        {
            null, "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute", "sp_cursorprepexec",
            "sp_cursorunprepare", "sp_cursorfetch", "sp_cursoroption", "sp_cursorclose", "sp_executesql",
            "sp_prepare", "sp_execute", "sp_prepexec", "sp_prepexecrpc", "sp_unprepare"
        };

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly StatementLog log;
        private readonly int spid;

        public TdsSession(TcpClient client, StatementLog log, int spid)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.log = log;
            this.spid = spid;
        }

        public void Run()
        {
            try
            {
                using (client)
                {
                    byte type;
                    byte[] message;
                    while (ReadMessage(out type, out message))
                    {
                        try
                        {
                            Send(Answer(type, message));
                        }
                        catch (Exception ex) when (!(ex is IOException))
                        {
                            Send(ErrorReply(ex.Message));
                        }
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
        }

        private byte[] Answer(byte type, byte[] message)
        {
            switch (type)
            {
                case PreLogin:
                    return PreLoginReply();
                case Login7:
                    return LoginReply(message);
                case SqlBatch:
                    TdsReader batch = new TdsReader(message);
                    batch.SkipAllHeaders();
                    log.Append(Escape(batch.Unicode(batch.Remaining / 2)));
                    return Done(DoneToken, DoneCount, 1);
                case Rpc:
                    return RpcReply(message);
                case Attention:
                    return Done(DoneToken, DoneAttn, 0);
                default:
                    throw new NotSupportedException("TDS message type 0x" + type.ToString("X2") + " is not supported by the stand-in");
            }
        }

        private static byte[] PreLoginReply()
        {
            // Options VERSION, ENCRYPTION (not supported: nothing is encrypted), INSTOPT (accepted),
            // MARS (off), then the terminator; the option data follows the 21-byte option list.
            return new byte[]
            {
                0x00, 0x00, 0x15, 0x00, 0x06,
                0x01, 0x00, 0x1B, 0x00, 0x01,
                0x02, 0x00, 0x1C, 0x00, 0x01,
                0x04, 0x00, 0x1D, 0x00, 0x01,
                0xFF,
                0x0C, 0x00, 0x07, 0xD0, 0x00, 0x00,
                0x02,
                0x00,
                0x00
            };
        }

        /// <summary>
        /// Accepts every login without checking the user name or password, whereas SQL Server
        /// rejects bad credentials, and reports the database the client asked for as the current
        /// one without checking that it exists.
        /// </summary>
        private static byte[] LoginReply(byte[] login)
        {
            TdsReader r = new TdsReader(login);
            r.Skip(4);
            uint tdsVersion = r.UInt32();
            uint packetSize = r.UInt32();
            r.Skip(68 - 12);
            int databaseOffset = r.UInt16(), databaseLength = r.UInt16();
            string database = Encoding.Unicode.GetString(login, databaseOffset, databaseLength * 2);

            TdsWriter w = new TdsWriter();
            if (database.Length > 0)
                w.EnvChange(1, Encoding.Unicode.GetBytes(database), Encoding.Unicode.GetBytes("master"), true);
            w.EnvChange(7, Collation, new byte[0], false);
            byte[] progName = Encoding.Unicode.GetBytes("SqlServerStandIn");
            w.Byte(0xAD);
            w.UInt16((ushort)(1 + 4 + 1 + progName.Length + 4));
            w.Byte(1);
            w.BigEndian(tdsVersion);
            w.Byte((byte)(progName.Length / 2));
            w.Bytes(progName);
            w.Bytes(new byte[] { 0x0C, 0x00, 0x07, 0xD0 });
            w.EnvChange(4, Encoding.Unicode.GetBytes(packetSize.ToString()), Encoding.Unicode.GetBytes("4096"), true);
            w.Bytes(Done(DoneToken, 0, 0));
            return w.ToArray();
        }

        private byte[] RpcReply(byte[] message)
        {
            TdsReader r = new TdsReader(message);
            r.SkipAllHeaders();
            TdsWriter w = new TdsWriter();
            while (true)
            {
                log.Append(ReadRpc(r));
                // RPCs of one batch are separated by 0x80 (BatchFlag) or 0xFE/0xFF.
                bool more = r.Remaining > 0;
                w.Bytes(Done(DoneProcToken, (ushort)(DoneCount | (more ? DoneMore : 0)), 1));
                if (!more)
                    return w.ToArray();
                r.Skip(1);
            }
        }

        private static string ReadRpc(TdsReader r)
        {
            int nameLength = r.UInt16();
            string proc = nameLength == 0xFFFF ? ProcNames[r.UInt16()] : r.Unicode(nameLength);
            r.Skip(2);
            bool executeSql = proc == "sp_executesql";
            StringBuilder parameters = new StringBuilder();
            string text = "EXECUTE " + proc;
            for (int index = 0; r.Remaining > 0 && r.Peek() < 0x80; index++)
            {
                string name = r.Unicode(r.Byte());
                r.Skip(1);
                string value = r.Value();
                if (executeSql && index == 0)
                    text = value;
                else if (!(executeSql && index == 1))
                    parameters.Append('\t').Append(name).Append('=').Append(value == null ? "NULL" : Escape(value));
            }
            return Escape(text) + parameters;
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static byte[] Done(byte token, ushort status, long rowCount)
        {
            TdsWriter w = new TdsWriter();
            w.Byte(token);
            w.UInt16(status);
            w.UInt16(0);
            w.Int64(rowCount);
            return w.ToArray();
        }

        /// <summary>
        /// Reports every failure as error 50000 with severity 16 and the exception's message,
        /// whereas SQL Server gives each error its own number, state and severity.
        /// </summary>
        private static byte[] ErrorReply(string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = Encoding.Unicode.GetBytes("SqlServerStandIn");
            TdsWriter w = new TdsWriter();
            w.Byte(0xAA);
            w.UInt16((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4));
            w.Int32(50000);
            w.Byte(1);
            w.Byte(16);
            w.UInt16((ushort)(text.Length / 2));
            w.Bytes(text);
            w.Byte((byte)(server.Length / 2));
            w.Bytes(server);
            w.Byte(0);
            w.Int32(1);
            w.Bytes(Done(DoneToken, DoneError, 0));
            return w.ToArray();
        }

        private bool ReadMessage(out byte type, out byte[] message)
        {
            MemoryStream data = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(header, data.Length == 0))
                {
                    message = null;
                    return false;
                }
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                ReadFully(body, false);
                data.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                {
                    message = data.ToArray();
                    return true;
                }
            }
        }

        private bool ReadFully(byte[] buffer, bool endAllowed)
        {
            for (int read = 0; read < buffer.Length;)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                {
                    if (endAllowed && read == 0)
                        return false;
                    throw new IOException("connection closed inside a packet");
                }
                read += n;
            }
            return true;
        }

        private void Send(byte[] payload)
        {
            const int maxData = 4096 - 8;
            byte packetId = 1;
            int offset = 0;
            do
            {
                int count = Math.Min(maxData, payload.Length - offset);
                bool last = offset + count == payload.Length;
                byte[] packet = new byte[8 + count];
                packet[0] = TabularResult;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[4] = (byte)(spid >> 8);
                packet[5] = (byte)spid;
                packet[6] = packetId++;
                Buffer.BlockCopy(payload, offset, packet, 8, count);
                stream.Write(packet, 0, packet.Length);
                offset += count;
            } while (offset < payload.Length);
            stream.Flush();
        }
    }

    /// <summary>Little-endian writer for the reply tokens.</summary>
    internal class TdsWriter
    {
        private readonly MemoryStream data = new MemoryStream();

        public void Byte(byte value) { data.WriteByte(value); }
        public void Bytes(byte[] value) { data.Write(value, 0, value.Length); }
        public void UInt16(ushort value) { Bytes(BitConverter.GetBytes(value)); }
        public void Int32(int value) { Bytes(BitConverter.GetBytes(value)); }
        public void Int64(long value) { Bytes(BitConverter.GetBytes(value)); }
        public void BigEndian(uint value) { Bytes(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }); }
        public byte[] ToArray() { return data.ToArray(); }

        /// <summary>ENVCHANGE with new and old values as B_VARCHAR (text, length in characters) or B_VARBYTE.</summary>
        public void EnvChange(byte type, byte[] newValue, byte[] oldValue, bool text)
        {
            int unit = text ? 2 : 1;
            Byte(0xE3);
            UInt16((ushort)(1 + 1 + newValue.Length + 1 + oldValue.Length));
            Byte(type);
            Byte((byte)(newValue.Length / unit));
            Bytes(newValue);
            Byte((byte)(oldValue.Length / unit));
            Bytes(oldValue);
        }
    }
}
