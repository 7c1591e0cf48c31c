/*
 * Turns payment deadline values into a clock hour and a display string. ToFriendlyString asks
 * GetHour for the hour and IsLocal for whether to add " EST", then wraps the text with a resource
 * format when the due date is tomorrow.
 */
using Dorladex.Models.Resources;

namespace Dorladex.Models
{
	public static class PaymentDeadlineExtensions
	{
		/// <summary>
		/// Only the nine Local values return true; every other value, the Eastern ones included,
		/// gets " EST" in ToFriendlyString.
		/// </summary>
		public static bool IsLocal(this PaymentDeadline deadline)
		{
			switch (deadline)
			{
				case PaymentDeadline.Local4pm:
				case PaymentDeadline.Local5pm:
				case PaymentDeadline.Local6pm:
				case PaymentDeadline.Local7pm:
				case PaymentDeadline.Local8pm:
				case PaymentDeadline.Local9pm:
				case PaymentDeadline.Local10pm:
				case PaymentDeadline.Local11pm:
				case PaymentDeadline.Local12am:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Each Eastern value and its Local twin share an hour on a 24-hour scale where midnight is
		/// 24 rather than 0; unlisted values return 0.
		/// </summary>
		public static int GetHour(this PaymentDeadline deadline)
		{
			switch (deadline)
			{
				case PaymentDeadline.Eastern4pm:
				case PaymentDeadline.Local4pm:
					return 16;
				case PaymentDeadline.Eastern5pm:
				case PaymentDeadline.Local5pm:
					return 17;
				case PaymentDeadline.Eastern6pm:
				case PaymentDeadline.Local6pm:
					return 18;
				case PaymentDeadline.Eastern7pm:
				case PaymentDeadline.Local7pm:
					return 19;
				case PaymentDeadline.Eastern8pm:
				case PaymentDeadline.Local8pm:
					return 20;
				case PaymentDeadline.Eastern9pm:
				case PaymentDeadline.Local9pm:
					return 21;
				case PaymentDeadline.Eastern10pm:
				case PaymentDeadline.Local10pm:
					return 22;
				case PaymentDeadline.Eastern11pm:
				case PaymentDeadline.Local11pm:
					return 23;
				case PaymentDeadline.Eastern12am:
				case PaymentDeadline.Local12am:
					return 24;
				default:
					return 0;
			}
		}

		public static string ToFriendlyString(this PaymentDeadline deadline, System.DateTime due)
		{
			var hour = deadline.GetHour();

			// Subtracting 12 gives the 12-hour clock: 17 gives "5:00 PM" and 24 gives "12:00 AM".
			var result = $"{hour-12}:00 {(hour == 24 ? "AM" : "PM")}";

			if (!deadline.IsLocal())
				result += " EST";

			if (due.IsTomorrow())
				return string.Format(Strings.DeadlineTomorrowFormat, result);

			return result;
		}
	}
}
