/*
 * Adds read-only static properties to the partial Strings class, each returning the localized text
 * for one fixed key. Every getter calls ResourceManager.GetString with resourceCulture, so all of
 * them follow whatever culture that shared field holds at the moment of the read.
 */
namespace Dorladex.Resources
{
	/// <summary>
	/// Keys that the code uses but that no other part of the table declares; their values belong in
	/// Strings.resx with the others.
	/// </summary>
	public partial class Strings
	{
		/// <summary>
		/// Nothing is cached here: each read does a fresh lookup, so a change of resourceCulture
		/// shows on the next read.
		/// </summary>
		public static string HelpTopicTypePopular {
			get {
				return ResourceManager.GetString("HelpTopicTypePopular", resourceCulture);
			}
		}

		public static string HelpTopicTypeBillers {
			get {
				return ResourceManager.GetString("HelpTopicTypeBillers", resourceCulture);
			}
		}

		public static string HelpTopicTypePayments {
			get {
				return ResourceManager.GetString("HelpTopicTypePayments", resourceCulture);
			}
		}

		/// <summary>
		/// The key string must match the resource name exactly, and renaming the property alone
		/// leaves the lookup unchanged.
		/// </summary>
		public static string ReminderBillUpdatedAmountTitle {
			get {
				return ResourceManager.GetString("ReminderBillUpdatedAmountTitle", resourceCulture);
			}
		}

		public static string ReminderBillUpdatedAmountDescription {
			get {
				return ResourceManager.GetString("ReminderBillUpdatedAmountDescription", resourceCulture);
			}
		}

		public static string ReminderBillUpdatedDateTitle {
			get {
				return ResourceManager.GetString("ReminderBillUpdatedDateTitle", resourceCulture);
			}
		}

		public static string ReminderBillUpdatedDateDescription {
			get {
				return ResourceManager.GetString("ReminderBillUpdatedDateDescription", resourceCulture);
			}
		}

		public static string AddPaydayTitle {
			get {
				return ResourceManager.GetString("AddPaydayTitle", resourceCulture);
			}
		}

		public static string AddPaydayDescription {
			get {
				return ResourceManager.GetString("AddPaydayDescription", resourceCulture);
			}
		}

		public static string AddPaydayCompletedTitle {
			get {
				return ResourceManager.GetString("AddPaydayCompletedTitle", resourceCulture);
			}
		}

		public static string AddPaydayCompletedDescription {
			get {
				return ResourceManager.GetString("AddPaydayCompletedDescription", resourceCulture);
			}
		}

		/// <summary>
		/// When no entry exists for the key in the culture or its fallbacks, GetString returns null
		/// rather than throwing, so callers can receive null.
		/// </summary>
		public static string PaydayArchivedDescriptionFormat {
			get {
				return ResourceManager.GetString("PaydayArchivedDescriptionFormat", resourceCulture);
			}
		}

		public static string AddServiceCompletedDescriptionFormat {
			get {
				return ResourceManager.GetString("AddServiceCompletedDescriptionFormat", resourceCulture);
			}
		}

		/// <summary>
		/// Like the others, this property has only a getter, so the text cannot be set at run time.
		/// </summary>
		public static string ReminderBillPaidDescription {
			get {
				return ResourceManager.GetString("ReminderBillPaidDescription", resourceCulture);
			}
		}
	}
}
