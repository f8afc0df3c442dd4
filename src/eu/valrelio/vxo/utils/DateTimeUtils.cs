/*
 * Converts between DateTime and text in one fixed pattern, using de-DE formatting. A null string
 * parses to null, and ToString turns two fixed date-times into null, so callers store and read
 * those values as null.
 */
using System;
using System.Globalization;

namespace eu.valrelio.vxo.utils
{
	public class DateTimeUtils
	{
		public static CultureInfo DefaultCultureInfo = new CultureInfo("de-DE", false);
		public static string DefaultDateTimePattern = "yyyy-MM-dd HH:mm:ss zzz";

		public static DateTime? ToDateTime(string dateTimeString)
		{
			return ToDateTime(dateTimeString, DefaultDateTimePattern);
		}

		public static DateTime? ToDateTime(string dateTimeString, string dateParsePattern)
		{
			if (dateTimeString == null)
			{
				return null;
			}
			// ParseExact throws FormatException when the text does not match the pattern exactly.
			return DateTime.ParseExact(dateTimeString, dateParsePattern, DefaultCultureInfo);
		}

		public static string ToString(DateTime dateTime)
		{
			DateTime noneDate = new DateTime(4501, 1, 1, 0, 0, 0);
			DateTime noneDateNoon = new DateTime(4501, 1, 1, 12, 0, 0);
			// Only these two exact values return null; any other date-time, including the same day
			// at another time, is formatted normally.
			if (dateTime.Equals(noneDate) || dateTime.Equals(noneDateNoon))
			{
				return null;
			}
			return dateTime.ToString(DefaultDateTimePattern, DefaultCultureInfo.DateTimeFormat);
		}
	}
}
