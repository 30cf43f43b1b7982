/*
 * Checks three framework helpers against fixed inputs: DateTimeHelper's readable durations,
 * millisecond totals and spreadsheet serial dates, StringValue attribute lookup on HashKind, and
 * an XmlSerializer round trip of SerializableDictionary nested inside Holder.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Evmeria.Framework;
using Evmeria.Framework.Collections;
using Xunit;

namespace Evmeria.Tests.Framework
{
    /// <summary>
    /// StringValue.FromType returns this type-level value for any member, even one without its own
    /// attribute.
    /// </summary>
    [StringValue("AHASH")]
    public enum HashKind
    {
        [StringValue("MD5")] Md5 = 0,
        Plain = 1,
    }

    /// <summary>
    /// After follows both dictionaries, so reading it back as "end" shows that each dictionary,
    /// even the empty one, leaves the reader at the next member.
    /// </summary>
    public class Holder
    {
        public SerializableDictionary<string, int> Counts = new SerializableDictionary<string, int>();
        public SerializableDictionary<string, int> Empty = new SerializableDictionary<string, int>();
        public string After;
    }

    public class HelperTests
    {
        [Fact]
        public void DateTimeHelper_GivesApproximateTimeAndSerialDate()
        {
            Assert.Equal("999 ms", DateTimeHelper.GetApproximateTime(999));
            Assert.Equal("2 s", DateTimeHelper.GetApproximateTime(1500));
            Assert.Equal("2 min", DateTimeHelper.GetApproximateTime(90000));
            // 1.5 min and 2.5 min both give 2, which matches rounding halves to even rather than
            // always up.
            Assert.Equal("2 min", DateTimeHelper.GetApproximateTime(150000));
            Assert.Equal("2 h", DateTimeHelper.GetApproximateTime(7200000));
            // One day and two hours is 26 × 3,600,000 = 93,600,000.
            Assert.Equal(93600000, DateTimeHelper.TimeSpanAsMilliseconds(new TimeSpan(1, 2, 0, 0)));
            Assert.Equal("1", DateTimeHelper.GetExcelSerialDate(new DateTime(1900, 1, 1)));
            // Thirty-one January days plus 28 February days would make 1 March day 60; 61 follows
            // the spreadsheet convention of counting a 29 February 1900.
            Assert.Equal("61", DateTimeHelper.GetExcelSerialDate(new DateTime(1900, 3, 1)));
            Assert.Equal("39448", DateTimeHelper.GetExcelSerialDate(new DateTime(2008, 1, 1)));
        }

        [Fact]
        public void StringValue_ReadsMemberAndTypeAttributes()
        {
            Assert.Equal("MD5", StringValue.FromMember(HashKind.Md5));
            Assert.Equal("AHASH", StringValue.FromType(HashKind.Plain));
            // A member without its own attribute makes FromMember throw rather than return a
            // default.
            Assert.Throws<IndexOutOfRangeException>(() => StringValue.FromMember(HashKind.Plain));
        }

        [Fact]
        public void SerializableDictionary_RoundTripsInsideAnotherObject()
        {
            Holder holder = new Holder { After = "end" };
            holder.Counts.Add("a", 1);
            holder.Counts.Add("b", 2);
            XmlSerializer ser = new XmlSerializer(typeof(Holder));
            StringWriter sw = new StringWriter();
            ser.Serialize(sw, holder);

            Holder back = (Holder)ser.Deserialize(new StringReader(sw.ToString()));

            Assert.Equal(2, back.Counts.Count);
            Assert.Equal(2, back.Counts["b"]);
            Assert.Empty(back.Empty);
            Assert.Equal("end", back.After);
        }
    }
}
