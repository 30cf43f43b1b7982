/*
 * Attaches a text or integer value to enum members or to types through custom attributes, and
 * reads it back by reflection. The abstract bases store the value and do the lookups. Each
 * concrete attribute only passes its own type to them. FromMember reads the attribute on the
 * member whose name equals the object's ToString text, and FromType reads it from the object's own
 * type.
 */
using System;

namespace Evmeria.Framework
{
	/// <summary>
	/// Base class for TextAttribute e.g. SIAbbreviation and StringValue
	/// </summary>
	public abstract class TextAttribute : Attribute
	{
		public readonly string Value;

		public TextAttribute(string value)
		{
			Value = value;
		}

		protected static string FromMember(Object o, Type attributeType)
		{
			// For an enum value, ToString gives the member name, so the lookup finds that field.
			// If no member has that name, or the member lacks the attribute, indexing with [0]
			// throws IndexOutOfRangeException.
			return ((TextAttribute)(o.GetType().GetMember(o.ToString())[0].GetCustomAttributes(attributeType, false)[0])).Value;		
		}

		protected static string FromType(Object o, Type attributeType)
		{
			// Reads from the type rather than a member, so every value of one type yields the same
			// text.
			return ((TextAttribute)(o.GetType().GetCustomAttributes(attributeType, false)[0])).Value;
		}
	}

	/// <summary>
	/// Base class for IntegerAttribute e.g. Milliseconds
	/// </summary>
	public abstract class IntegerAttribute : Attribute
	{
		public readonly int Value;

		public IntegerAttribute(int value)
		{
			Value = value;
		}

		protected static int FromMember(Object o, Type attributeType)
		{
			// For example, TimeUnits.Seconds gives the member Seconds, whose
			// Milliseconds(MillisecondsPerSecond) attribute returns 1000.
			return ((IntegerAttribute)(o.GetType().GetMember(o.ToString())[0].GetCustomAttributes(attributeType, false)[0])).Value;		
		}

		protected static int FromType(Object o, Type attributeType)
		{
			return ((IntegerAttribute)(o.GetType().GetCustomAttributes(attributeType, false)[0])).Value;
		}

	}

	/// <summary>
	/// Provides an attribute for Enums that can contain an SI abbreviation e.g. "min"
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class SIAbbreviation : TextAttribute
	{
		public SIAbbreviation(string value) : base(value) {}

		public static string FromMember(Object o)
		{
			return TextAttribute.FromMember(o, typeof(SIAbbreviation));
		}

		public static string FromType(Object o)
		{
			return TextAttribute.FromType(o, typeof(SIAbbreviation));
		}
	}

	/// <summary>
	/// Provides an attribute for Enums that can contain a milliseconds value e.g. "s" = "1000ms"
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class Milliseconds : IntegerAttribute
	{
		public Milliseconds(int value) : base(value) {}

		public static int FromMember(Object o)
		{
			return IntegerAttribute.FromMember(o, typeof(Milliseconds));
		}

		public static int FromType(Object o)
		{
			return IntegerAttribute.FromType(o, typeof(Milliseconds));
		}
	}

	/// <summary>
	/// Provides an attribute for Enums that can contain a String  e.g. "AHASH"
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class StringValue : TextAttribute
	{
		public StringValue(string value) : base(value) {}

		public static string FromMember(Object o)
		{
			return TextAttribute.FromMember(o, typeof(StringValue));
		}
		public static string FromType(Object o)
		{
			return TextAttribute.FromType(o, typeof(StringValue));
		}
	}
}
