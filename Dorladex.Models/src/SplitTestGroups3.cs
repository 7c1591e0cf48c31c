#region Imports

using System;

#endregion

namespace Dorladex.Models
{
	/// <summary>
	/// A/B split test groups. This should possibly be replaced by User.SplitTestGroup at some point.
	/// </summary>
	[Flags]
	public enum SplitTestGroups3
	{
		/// <summary>
		/// This set has its own bit numbering, separate from the other SplitTestGroups sets.
		/// </summary>
		None = 0,

		FirstRunBack = 1,
		FirstRunBackControl = 2,

		FirstRunSecondPayday = 4,
		FirstRunSecondPaydayControl = 8,

		FirstRunNewSyncExperience = 16,
		FirstRunNewSyncExperienceControl = 32,

		BillerPriorityOptimized = 64,

		FirstRunNewSyncExperienceAlternate = 128,

		FirstRunCarrierConfirmedSuggestion = 256,
		FirstRunCarrierConfirmedSuggestionControl = 512,

		FirstRunNewSyncExperienceHomeOnly = 1024,
		BillerPriorityOptimizedControl = 2048,
		/// <summary>
		/// Variants of one experiment are not always adjacent; this one reuses the
		/// FirstRunNewSyncExperience family, so find related bits by name.
		/// </summary>
		FirstRunNewSyncExperienceAlternate2 = 4096,
		FirstRunNewSyncExperienceHomeOnly2 = 8192,

		HomeScreenCalendarTab = 16384,
		HomeScreenCalendarTabControl = 32768,

		/// <summary>
		/// Theme groups name Theme members by number, for example ThemeColor8 corresponds to
		/// Theme.Color8 = 8, but the bit value itself is different.
		/// </summary>
		ThemeColor0 = 65536,
		ThemeColor2 = 131072,
		ThemeColor8 = 262144,
		ThemeColor10 = 524288,
		ThemeColor12 = 1048576,
		ThemeColor13 = 2097152,
		/// <summary>
		/// The theme colour groups plus control occupy seven bits.
		/// </summary>
		ThemeColorControl = 4194304,

		/// <summary>
		/// PD-6172
		/// </summary>
		FirstRunNewSyncElektra = 8388608,

		/// <summary>
		/// PD-6208
		/// </summary>
		FirstRunNewSyncExperienceFalcon = 16777216,

		/// <summary>
		/// PD-6242
		/// </summary>
		OnboardMessagingControl = 33554432,
		OnboardMessaging = 67108864,
		OnboardMessagingAndSupport = 134217728,

		/// <summary>
		/// PD-6270
		/// </summary>
		FirstRunNewSyncExperienceFalconHomeOnly = 268435456,

		/// <summary>
		/// PD-6277
		/// </summary>
		EarlyNotifications = 536870912,
		/// <summary>
		/// Bit 30; the next group here would have to take the sign bit.
		/// </summary>
		EarlyNotificationsControl = 1073741824,
		SpreadTheBillersAcrossMoreScreensForNewUsers = int.MinValue,
	}
}
