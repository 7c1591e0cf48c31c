/*
 * Translates between autofill hint strings and MBTextAutoFillType in both directions. The five
 * named kinds round-trip unchanged, and everything else maps to None or null.
 */
using Dorladex.Controls;
using System;

namespace Dorladex
{
	static class MBTextAutoFillTypeExtensions
	{
		/// <summary>
		/// Any unlisted string, including null, falls to the default and yields None.
		/// </summary>
		public static MBTextAutoFillType ToMBTextAutoFillType (this string type)
		{
			switch (type) {
			case "username":
				return MBTextAutoFillType.UserName;

			case "password":
				return MBTextAutoFillType.Password;

			case "phone":
				return MBTextAutoFillType.PhoneNumber;

			case "emailAddress":
				return MBTextAutoFillType.Email;

			case "postalCode":
				return MBTextAutoFillType.ZipCode;

			default:
				return MBTextAutoFillType.None;
			}
		}

		/// <summary>
		/// Returns null before Oreo. On Oreo and later, None, NewPassword and OneTimeCode reach the
		/// break and also return null.
		/// </summary>
		public static string ToUITextAutoFillType (this MBTextAutoFillType type)
		{
			if (DeviceInfo.IsLevelOreo) {
				switch (type) {
				case MBTextAutoFillType.None:
				case MBTextAutoFillType.NewPassword:
				case MBTextAutoFillType.OneTimeCode:
					break;

				case MBTextAutoFillType.UserName:
					return "username";

				case MBTextAutoFillType.Password:
					return "password";

				case MBTextAutoFillType.PhoneNumber:
					return "phone";

				case MBTextAutoFillType.Email:
					return "emailAddress";

				case MBTextAutoFillType.ZipCode:
					return "postalCode";

				default:
					// Any other unlisted value throws on Oreo and later, but returns null
					// before it.
					throw new ArgumentOutOfRangeException (nameof (type));
				}
			}

			// Not supported on pre-Oreo.
			return null;
		}
	}
}
