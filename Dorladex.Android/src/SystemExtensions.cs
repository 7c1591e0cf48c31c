/*
 * Adds DateTime clamping, conversions to and from Unix-epoch seconds or milliseconds, and a count
 * of a character in a string.
 */
using System;
using System.Runtime.CompilerServices;

namespace Dorladex
{
	static class DateTimeExtensions
	{
		public static DateTime Clamp (this DateTime dateTime, DateTime min, DateTime max)
		{
			if (dateTime < min)
				return min;

			if (dateTime > max)
				return max;

			return dateTime;
		}

		public static int GetTimestamp (this DateTime dateTime)
		{
			// The origin's Kind is unspecified and subtraction ignores Kind, so a local-time value
			// gives an offset-shifted timestamp.
			var origin = new DateTime (1970, 1, 1);
			// Fractional seconds are truncated toward zero, and the result fits an int only until
			// 2038.
			return (int)(dateTime - origin).TotalSeconds;
		}

		public static long GetLongTimestamp (this DateTime dateTime)
		{
			var origin = new DateTime (1970, 1, 1);
			return (long)(dateTime - origin).TotalMilliseconds;
		}

		public static DateTime FromTimestamp (this int seconds)
		{
			var dateTime = new DateTime (1970, 1, 1);
			dateTime = dateTime.AddSeconds (seconds);
			return dateTime;
		}
	}

	static class StringExtensions
	{
		public static int Count (this string s, char c)
		{
			// Split gives one more part than separators: "a,b,,c" with ',' gives 4 parts, so 3.
			return s.Split (c).Length - 1;
		}
	}
}
