/*
 * Converts time quantities to milliseconds, formats a millisecond count as an approximate figure
 * in the largest unit that fits, sleeps until a given time, and turns a date into a spreadsheet
 * serial number. GetApproximateTime first lets GetUnits choose the unit. It then reads that unit's
 * size and symbol back by reflection from attributes on the private TimeUnits enum.
 */
using System;
using System.Threading;

namespace Evmeria.Framework
{
	public class DateTimeHelper
	{
		private const int MillisecondsPerSecond = 1000;
		private const int MillisecondsPerMinute = 60000;
		private const int MillisecondsPerHour = 3600000;

		/// <summary>
		/// The member names must stay as they are, because the attribute lookup finds members by
		/// their ToString name.
		/// </summary>
		private enum TimeUnits
		{
			[SIAbbreviation("ms")][Milliseconds(1)]				Milliseconds = 0,
			[SIAbbreviation("s")][Milliseconds(MillisecondsPerSecond)]	Seconds = 1,
			[SIAbbreviation("min")][Milliseconds(MillisecondsPerMinute)]	Minutes = 2,
			[SIAbbreviation("h")][Milliseconds(MillisecondsPerHour)]	Hours = 3,
		}

		public static int SecondsAsMilliseconds(int s)
		{
			return s * MillisecondsPerSecond;
		}

		public static int MinutesAsMilliseconds(int m)
		{
			return m * MillisecondsPerMinute;
		}

		public static int HoursAsMilliseconds(int h)
		{
			return h * MillisecondsPerHour;
		}

		public static int TimeSpanAsMilliseconds(TimeSpan ts)
		{
			// Days are added as 24 hours each, since TimeSpan.Hours runs only from 0 to 23, so a span
			// of 1 day 2 hours gives 93,600,000.
			return ts.Milliseconds + SecondsAsMilliseconds(ts.Seconds) + MinutesAsMilliseconds(ts.Minutes) + HoursAsMilliseconds(ts.Hours + 24 * ts.Days);
		}

		public static string GetApproximateTime(int ms)
		{
			int quantity = 0;
			string abbreviation = String.Empty;
			TimeUnits units = GetUnits(ms);

			// Math.Round rounds halves to even. For example, 90,000 ms is 1.5 min and gives "2
			// min", while 150,000 ms is 2.5 min and also gives "2 min".
			quantity = (int)Math.Round((((double)ms / Milliseconds.FromMember(units))));
			abbreviation = SIAbbreviation.FromMember(units);

			return String.Format("{0} {1}", quantity.ToString(), abbreviation);
		}

		private static TimeUnits GetUnits(int ms)
		{
			// Negative values also land here and are shown in ms.
			if (ms < MillisecondsPerSecond) return TimeUnits.Milliseconds;
			if (ms < MillisecondsPerMinute) return TimeUnits.Seconds;
			if (ms < MillisecondsPerHour) return TimeUnits.Minutes;
			return TimeUnits.Hours;
		}

		public static void SleepUntil(DateTime dt, TimeSpan wakeFrequency)
		{
			// The time is checked only after each sleep, so the method can wake up to one
			// wakeFrequency after dt.
			while (DateTime.Now < dt)
			{
				Thread.Sleep(TimeSpanAsMilliseconds(wakeFrequency));
			}
		}

        /// <summary>
        /// See: http://www.codeproject.com/KB/datetime/date_to_excel.aspx
        /// </summary>
        public static string GetExcelSerialDate(DateTime dt)
        {
            return GetExcelSerialDate( dt.Day, dt.Month, dt.Year );
        }

        /// <summary>
        /// See: http://www.codeproject.com/KB/datetime/date_to_excel.aspx
        /// </summary>
        private static string GetExcelSerialDate(int nDay, int nMonth, int nYear)
        {
            string strReturn = null;

            if (nDay == 29 && nMonth == 2 && nYear == 1900)
            {
                strReturn = "60";
            }
            // The (nMonth - 14) / 12 term truncates toward zero, giving -1 for January and
            // February and 0 otherwise. For 1 March 1900 the expression gives 61, and for 1
            // January 1900 it gives 2.
            long lJulian = (1461 * (nYear + 4800 + (nMonth - 14) / 12)) / 4 +
                (367 * (nMonth - 2 - 12 * ((nMonth - 14) / 12))) / 12 -
                (3 * ((nYear + 4900 + (nMonth - 14) / 12) / 100)) / 4 +
                 nDay - 2415019 - 32075;

            // Dates before the spreadsheet's 29 February 1900 are shifted down by one, so 1
            // January 1900 returns "1" and 28 February 1900 returns "59".
            if (lJulian <= 60)
                lJulian = lJulian - 1;
            strReturn = lJulian.ToString();
            return strReturn;
        }

    }
}
