/*
 * Converts enum values to their member names and back. A name that no member has gives the
 * caller's default instead.
 */
using System;

namespace Evmeria.Framework
{
	public class EnumHelper
	{
		public static string ConvertToString(Enum value)
		{
			return value.ToString();
		}

		public static T ConvertToEnum<T>(T dflt, string text)
		{
			if (text == null || !Enum.IsDefined(typeof(T), text))
				return dflt;
			return (T)Enum.Parse(typeof(T), text);
		}
	}
}
