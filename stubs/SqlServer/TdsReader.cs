/*
 * SQL Server stand-in: reads a TDS request message, and turns an RPC parameter (TYPE_INFO and
 * value) into the text written to the statement log. See Program.cs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    internal class TdsReader
    {
        private static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);
        private readonly byte[] data;
        private int position;

        public TdsReader(byte[] data)
        {
            this.data = data;
        }

        public int Remaining { get { return data.Length - position; } }
        public byte Peek() { return data[position]; }
        public void Skip(int count) { Take(count); }
        public byte Byte() { return Take(1)[0]; }
        public ushort UInt16() { return BitConverter.ToUInt16(Take(2), 0); }
        public int Int32() { return BitConverter.ToInt32(Take(4), 0); }
        public uint UInt32() { return BitConverter.ToUInt32(Take(4), 0); }
        public string Unicode(int characters) { return Encoding.Unicode.GetString(Take(characters * 2)); }

        /// <summary>ALL_HEADERS, which leads SQL batch and RPC messages: its first DWORD is its whole length.</summary>
        public void SkipAllHeaders()
        {
            Skip(BitConverter.ToInt32(data, position));
        }

        public byte[] Take(int count)
        {
            if (count < 0 || count > Remaining)
                throw new InvalidDataException("TDS message ends early");
            byte[] part = new byte[count];
            Buffer.BlockCopy(data, position, part, 0, count);
            position += count;
            return part;
        }

        /// <summary>One parameter's TYPE_INFO and value, as text; null for a NULL value.</summary>
        public string Value()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x1F: return null;                                      // NULL
                case 0x30: case 0x34: case 0x38: case 0x7F:                  // tinyint, smallint, int, bigint
                    return Integer(Take(type == 0x30 ? 1 : type == 0x34 ? 2 : type == 0x38 ? 4 : 8));
                case 0x32: return Byte() != 0 ? "1" : "0";                   // bit
                case 0x3B: return Float(Take(4));                            // real
                case 0x3E: return Float(Take(8));                            // float
                case 0x7A: return Money(Take(4));                            // smallmoney
                case 0x3C: return Money(Take(8));                            // money
                case 0x3A: return DateTimeValue(Take(4));                    // smalldatetime
                case 0x3D: return DateTimeValue(Take(8));                    // datetime
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                {
                    // INTN, BITN, FLTN, MONEYN, DATETIMN, uniqueidentifier: max length, then length and value.
                    Skip(1);
                    byte[] value = Take(Byte());
                    if (value.Length == 0)
                        return null;
                    switch (type)
                    {
                        case 0x26: return Integer(value);
                        case 0x68: return value[0] != 0 ? "1" : "0";
                        case 0x6D: return Float(value);
                        case 0x6E: return Money(value);
                        case 0x6F: return DateTimeValue(value);
                        default: return new Guid(value).ToString();
                    }
                }
                case 0x6A: case 0x6C:                                        // decimal, numeric
                {
                    Skip(2);
                    int scale = Byte();
                    byte[] value = Take(Byte());
                    return value.Length == 0 ? null : DecimalValue(value, scale);
                }
                case 0x28:                                                   // date
                {
                    byte[] value = Take(Byte());
                    return value.Length == 0 ? null : Date(value, 0).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                case 0x29: case 0x2A: case 0x2B:                             // time, datetime2, datetimeoffset
                {
                    int scale = Byte();
                    byte[] value = Take(Byte());
                    return value.Length == 0 ? null : TimeValue(type, value, scale);
                }
                case 0xA5: case 0xAD:                                        // varbinary, binary
                    return Hex(Sized(UInt16() == 0xFFFF));
                case 0xA7: case 0xAF:                                        // varchar, char
                    // varchar and char text is always decoded as code page 1252, because the five
                    // collation bytes are skipped unread; SQL Server picks the code page from that
                    // collation, so text sent under another collation can come out with different
                    // characters here.
                    return Text(Encoding.GetEncoding(1252), UInt16() == 0xFFFF, true);
                case 0xE7: case 0xEF:                                        // nvarchar, nchar
                    return Text(Encoding.Unicode, UInt16() == 0xFFFF, true);
                case 0x23: case 0x63: case 0x22:                             // text, ntext, image
                {
                    Skip(4);
                    if (type != 0x22)
                        Skip(5);
                    int length = Int32();
                    if (length < 0)
                        return null;
                    byte[] value = Take(length);
                    return type == 0x22 ? Hex(value) : (type == 0x23 ? Encoding.GetEncoding(1252) : Encoding.Unicode).GetString(value);
                }
                case 0xF1:                                                   // xml
                    if (Byte() != 0)
                    {
                        Unicode(Byte());
                        Unicode(Byte());
                        Unicode(UInt16());
                    }
                    return Text(Encoding.Unicode, true, false);
                default:
                    // Other TYPE_INFO tokens throw here, among them sql_variant (0x62) and
                    // table-valued parameters (0xF3), which SQL Server accepts; the session then
                    // cannot answer that statement as one row affected.
                    throw new NotSupportedException("TDS data type 0x" + type.ToString("X2") + " is not supported by the stand-in");
            }
        }

        private string Text(Encoding encoding, bool partLength, bool collation)
        {
            if (collation)
                Skip(5);
            byte[] value = Sized(partLength);
            return value == null ? null : encoding.GetString(value);
        }

        /// <summary>A value with a USHORT length (0xFFFF: NULL), or in PLP chunks for the (max) types.</summary>
        private byte[] Sized(bool partLength)
        {
            if (!partLength)
            {
                ushort length = UInt16();
                return length == 0xFFFF ? null : Take(length);
            }
            ulong total = BitConverter.ToUInt64(Take(8), 0);
            if (total == ulong.MaxValue)
                return null;
            MemoryStream value = new MemoryStream();
            for (int chunk = Int32(); chunk != 0; chunk = Int32())
                value.Write(Take(chunk), 0, chunk);
            return value.ToArray();
        }

        private static string Hex(byte[] value)
        {
            return value == null ? null : "0x" + BitConverter.ToString(value).Replace("-", "");
        }

        private static string Integer(byte[] value)
        {
            switch (value.Length)
            {
                case 1: return value[0].ToString(CultureInfo.InvariantCulture);
                case 2: return BitConverter.ToInt16(value, 0).ToString(CultureInfo.InvariantCulture);
                case 4: return BitConverter.ToInt32(value, 0).ToString(CultureInfo.InvariantCulture);
                default: return BitConverter.ToInt64(value, 0).ToString(CultureInfo.InvariantCulture);
            }
        }

        private static string Float(byte[] value)
        {
            return value.Length == 4
                ? BitConverter.ToSingle(value, 0).ToString("R", CultureInfo.InvariantCulture)
                : BitConverter.ToDouble(value, 0).ToString("R", CultureInfo.InvariantCulture);
        }

        private static string Money(byte[] value)
        {
            long units = value.Length == 4
                ? BitConverter.ToInt32(value, 0)
                : ((long)BitConverter.ToInt32(value, 0) << 32) | BitConverter.ToUInt32(value, 4);
            return (units / 10000m).ToString(CultureInfo.InvariantCulture);
        }

        private static string DateTimeValue(byte[] value)
        {
            DateTime result = value.Length == 4
                ? SqlEpoch.AddDays(BitConverter.ToUInt16(value, 0)).AddMinutes(BitConverter.ToUInt16(value, 2))
                : SqlEpoch.AddDays(BitConverter.ToInt32(value, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(value, 4) / 0.3));
            return result.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.');
        }

        private static string DecimalValue(byte[] value, int scale)
        {
            string digits = new BigInteger(value.Skip(1).Concat(new byte[] { 0 }).ToArray()).ToString().PadLeft(scale + 1, '0');
            string text = scale == 0 ? digits : digits.Substring(0, digits.Length - scale) + "." + digits.Substring(digits.Length - scale);
            return (value[0] == 0 ? "-" : "") + text;
        }

        /// <summary>time, datetime2 and datetimeoffset: time in 10^-scale seconds, then the date, then the offset in minutes.</summary>
        private static string TimeValue(byte type, byte[] value, int scale)
        {
            int timeLength = value.Length - (type == 0x29 ? 0 : type == 0x2A ? 3 : 5);
            long units = 0;
            for (int i = timeLength - 1; i >= 0; i--)
                units = (units << 8) | value[i];
            TimeSpan time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - scale));
            if (type == 0x29)
                return time.ToString("c", CultureInfo.InvariantCulture);
            DateTime moment = Date(value, timeLength) + time;
            if (type == 0x2A)
                return moment.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.');
            TimeSpan offset = TimeSpan.FromMinutes(BitConverter.ToInt16(value, timeLength + 3));
            return new DateTimeOffset(moment + offset, offset).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF zzz", CultureInfo.InvariantCulture).Replace(". ", " ");
        }

        private static DateTime Date(byte[] value, int at)
        {
            return new DateTime(1, 1, 1).AddDays(value[at] | (value[at + 1] << 8) | (value[at + 2] << 16));
        }
    }
}
