/*
 * Converts PIN timeout settings to minutes and to seconds, with GetSeconds built on GetMinutes.
 */
using System;

namespace Dorladex.Models
{
	public static class PinTimeoutExtensions
	{
		public static int GetSeconds(this PinTimeout timeout)
		{
			// Immediate yields 5 seconds rather than 0; other values give minutes times 60, so
			// FifteenMinutes gives 900.
			return timeout == PinTimeout.Immediate ? 5 : 60 * timeout.GetMinutes();
		}

		public static int GetMinutes(this PinTimeout timeout)
		{
			switch (timeout)
			{
				case PinTimeout.Immediate:
					return 0;
				case PinTimeout.FiveMinutes:
					return 5;
				case PinTimeout.FifteenMinutes:
					return 15;
				case PinTimeout.ThirtyMinutes:
					return 30;
				case PinTimeout.SixtyMinutes:
					return 60;
				default:
					throw new ArgumentOutOfRangeException(nameof(timeout));
			}
		}
	}
}
