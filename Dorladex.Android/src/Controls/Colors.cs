/*
 * Holds the fixed and theme-dependent colors used by the Android controls. A static constructor
 * builds every color once: one readonly field per UI part, a fourteen-entry theme palette, and two
 * ordered lists of common colors. It ends by deriving the current theme shades from the first
 * palette entry. Those shades live in six private fields, which AssignTheme or AssignThemeColors
 * replace together through GenerateThemeColors. GenerateThemeColors shifts a base color's
 * lightness and saturation to get darker and lighter variants. The readonly fields never change
 * after type initialization. The property getters read the shade fields on every access, so they
 * return whichever theme was assigned last, and a few home-screen getters also branch on
 * DeviceInfo.IsMaterialDesign.
 */
using Dorladex.Models;

namespace Dorladex.Controls
{
	/// <summary>
	/// The class is static, so all callers share one current theme. The runtime runs the static
	/// constructor before the first member access, so the six shade fields are already set when any
	/// theme property is first read.
	/// </summary>
	internal static class Colors
	{
		/// <summary>
		/// The six shades of the current theme, in the same order as the indexes 0 to 5 of the
		/// array that GenerateThemeColors returns. AssignThemeColors is the only method that writes
		/// them, and the Theme, ThemeDark, ThemeLight and similar getters near the end of the class
		/// read them.
		/// </summary>
		private static MBColor currentThemeExtraDark;
		private static MBColor currentThemeDark;
		private static MBColor currentTheme;
		private static MBColor currentThemeLight;
		private static MBColor currentThemeExtraLight;
		/// <summary>
		/// Holds index 5 of the generated array, which is the base theme color passed through
		/// Translucent(0.15f). It is not a further lightness step like the two light shades above
		/// it.
		/// </summary>
		private static MBColor currentThemeExtraExtraLight;

		/// <summary>
		/// 	Predefined colors.
		/// </summary>
		public static readonly MBColor Black, Shadow, Transparent, White;


		/// <summary>
		/// 	Predefined, theme-agnostic colors.
		/// </summary>
		public static readonly MBColor AppBackground,
			                               AccountBalanceNegative,
			                               AccountBalancePositive,
			                               AccountCardBackgroundStart,
			                               AccountCardBackgroundEnd,
			                               AccountCardBorder,
			                               AccountCardHeaderText,
			                               AccountCheckingBorder,
			                               AccountCheckingDivider,
			                               AccountCheckingHeaderText,
			                               ActionSheetItemImage,
			                               ActionSheetItemImageDestructive,
			                               ActionSheetItemPressBackground,
			                               ActionSheetItemPressBackgroundDestructive,
			                               ActionSheetItemTextDestructive,
			                               ActionSheetLine,
			                               BillAmount,
			                               BillDash,
			                               BillNoticeSuccess,
			                               BillPickerBorder,
			                               BillPickerImage,
			                               BillPickerErrorBackground,
			                               BillPickerErrorBackgroundDark,
			                               BillPickerErrorBorder,
			                               BillPickerWarningBackground,
			                               BillPickerWarningBackgroundDark,
			                               BillPickerWarningBorder,
			                               BillItemBoxedBackground,
			                               BillYellowBoxedBackground,
			                               BillRedBoxedBackground,
			                               BillItemBoxedBorder,
			                               BillYellowBoxedBorder,
			                               BillRedBoxedBorder,
			                               BillItemBoxedButton,
			                               BillYellowBoxedButton,
			                               BillRedBoxedButton,
			                               BillItemBoxedButtonPress,
			                               BillYellowBoxedButtonPress,
			                               BillRedBoxedButtonPress,
			                               BillChooseNewRatingBackground,
			                               BillChooseNewLine,
			                               ViewPaymentAmount,
			                               BorderBackground,
			                               BorderBorder,
			                               ButtonAdorner,
			                               ButtonBackground,
			                               ButtonBorder,
			                               ButtonDetailsText,
			                               ButtonDetailsPressText,
			                               ButtonImage,
			                               ButtonPressAdorner,
			                               ButtonPressImage,
			                               ButtonText,
			                               ButtonPressText,
			                               ButtonFormBackground,
			                               ButtonFormBorder,
			                               ButtonFormPressAdorner,
			                               ButtonFormPressBackground,
			                               ButtonFormPressBorder,
			                               ButtonFormText,
			                               ButtonFormPressText,
			                               ButtonFormErrorBackground,
			                               ButtonFormErrorPressBackground,
			                               ButtonFormErrorBorder,
			                               ButtonGrayBackground,
			                               ButtonGrayPressBackground,
			                               ButtonGrayText,
			                               ButtonGrayPressText,
			                               ButtonGreenText,
			                               ButtonGreenPressText,
			                               ButtonLightGrayBackground,
			                               ButtonLightGrayPressBackground,
			                               ButtonTransparentBackground,
			                               ButtonTransparentPressBackground,
			                               ButtonTransparentBorder,
			                               ButtonTransparentPressBorder,
			                               ButtonTransparentText,
			                               ButtonTransparentPressText,
			                               ButtonWhiteOutlineBackground,
			                               ButtonWhiteOutlinePressBackground,
			                               ButtonWhiteOutlineBorder,
			                               ButtonWhiteOutlinePressBorder,
			                               ButtonWhiteOutlineText,
			                               ButtonWhiteOutlinePressText,
			                               CalendarArrowButton,
			                               CalendarBackground,
			                               CalendarBorder,
			                               CalendarDayBackground,
			                               CalendarGridLine,
			                               CalendarJumpSeparator,
			                               DemoSummaryBackground,
			                               DeterminateProgressBar,
			                               FirstRunPickerCategoryImage,
			                               HomeScreenTabsBackground,
			                               HomeScreenNotificationUnreadBackground,
			                               WelcomeMessageBackground,
			                               GraphAxis,
			                               GraphBorder,
			                               GraphGrid,
			                               GraphLabel,
			                               GraphNegativeColor,
			                               GraphPositiveColor,
			                               InputFieldAutoCompleteInOverlay,
			                               InputFieldBackground,
			                               InputFieldBorder,
			                               InputFieldClear,
			                               InputFieldClearPress,
			                               InputFieldClearError,
			                               InputFieldClearErrorPress,
			                               InputFieldInOverlayBackground,
			                               InputFieldImage,
			                               InputFieldErrorImage,
			                               InputFieldPlaceholder,
			                               InputFieldErrorPlaceholder,
			                               InputFieldNotice,
			                               InputFieldErrorBackground,
			                               InputFieldErrorBorder,
			                               MessageBarBackground,
			                               MessageBoxBackground,
			                               MessageBoxOverlay,
			                               NavigationBarBackgroundTransparent,
			                               NavigationBarBorderTransparent,
			                               NavigationBarShadow,
			                               NavigationBarStepCompleted,
			                               NavigationBarStep,
			                               NavigationBarTitle,
			                               NavigationBarButtonImage,
			                               NavigationBarButtonText,
			                               NavigationBarButtonOverlayText,
			                               NavigationBarButtonTransparentPressBackground,
			                               NavigationBarButtonTransparentPressImage,
			                               NavigationBarButtonTransparentText,
			                               NavigationBarButtonTransparentDisabledText,
			                               NavigationBarButtonTransparentPressText,
			                               NavigationMenuItemBackground,
			                               NavigationMenuItemPressedBackground,
			                               NavigationMenuItemBorder,
			                               NavigationMenuItemPressedBorder,
			                               PageOverlay,
			                               PopupOverlayGrayBackground,
			                               PinInputGrayButtonBackgroundPress,
			                               PinInputGrayButtonBorder,
			                               PinInputGrayButtonText,
			                               PinInputGrayDotBorder,
			                               PinInputGrayDotFill,
			                               PinInputWhiteButtonBackgroundPress,
			                               PinInputWhiteButtonBorder,
			                               PinInputWhiteButtonText,
			                               PinInputWhiteDotBorder,
			                               PinInputWhiteDotFill,
			                               ProgressCircleGrayStart,
			                               ProgressCircleGrayEnd,
			                               ProgressCircleWhiteStart,
			                               ProgressCircleWhiteEnd,
			                               SectionContentBackground,
			                               SectionContentBorder,
			                               SectionImageColor,
			                               SupportMessageActionBackground,
			                               SupportMessageBackground,
			                               SupportMessageRead,
			                               SupportSeparator,
			                               TableViewCellBackground,
			                               TableViewCellPressBackground,
			                               TableViewCellBorder,
			                               TableViewCellPressBorder,
			                               TableViewCellGrayedOutText,
			                               TableViewCellImage,
			                               TableViewEmptyBorder,
			                               TableViewHeaderBackground,
			                               TableViewHeaderBorder,
			                               TableViewHeaderContentBackground,
			                               TableViewHeaderText,
			                               TableViewSectionAnnotationText,
			                               TableViewPanelSpecialHighlight,
			                               TableViewPanelText,
			                               TableViewProgress,
			                               TableViewProgressFill,
			                               TableViewSectionBackground,
			                               TableViewSectionBorder,
			                               TableViewSectionText,
			                               TableViewAdornerBarError,
			                               TableViewAdornerBarWarning,
			                               TableViewAdornerBarScheduled,
			                               TableViewAdornerBarUnread,
			                               BlackText,
			                               DarkGrayText,
			                               ErrorText,
			                               ErrorDarkText,
			                               GrayText,
			                               MediumGrayText,
			                               LightGrayText,
			                               WarningText,
			                               WhiteText,
			                               WhiteTransparentText,
			                               TextButtonErrorText,
			                               TextButtonErrorPressText,
			                               TextButtonGrayText,
			                               TextButtonGrayPressText,
			                               TextButtonWarningText,
			                               TextButtonWarningPressText,
			                               TextButtonSuccessPressText,
			                               TextButtonWelcomePagePressText,
			                               DatePickerBackground,
			                               DatePickerBorder,
			                               DayOfMonthPickerPressBackground,
			                               DayOfMonthPickerGrid;

		/// <summary>
		/// 	Predefined, theme-aware colors.
		/// </summary>
		public static readonly MBColor[] ThemePalette;

		/// <summary>
		/// A fixed green with the same RGB as ThemePalette[0]. Unlike the Theme property, it keeps
		/// this value after another theme is assigned.
		/// </summary>
		public static readonly MBColor ThemeGreen;
		/// <summary>
		/// A fixed darker green set directly from RGB. It is not derived with CreateDarkColor, so
		/// it need not equal ThemeDark under the green theme.
		/// </summary>
		public static readonly MBColor ThemeDarkGreen;

		/// <summary>
		/// 	Pallete common colors.
		/// </summary>
		public static readonly MBColor PaletteCommonDarkPink,
		                               PaletteCommonPink,
		                               PaletteCommonLightPink,
		                               PaletteCommonDarkPurple,
		                               PaletteCommonPurple,
		                               PaletteCommonLightPurple,
		                               PaletteCommonDarkBlue,
		                               PaletteCommonBlue,
		                               PaletteCommonMediumBlue,
		                               PaletteCommonLightBlue,
		                               PaletteCommonDarkGreen,
		                               PaletteCommonLightGreen,
		                               PaletteCommonLightTeal,
		                               PaletteCommonDarkTeal,
		                               PaletteCommonYellowOrange,
		                               PaletteCommonYellow,
		                               PaletteCommonDarkOrange,
		                               PaletteCommonOrange,
		                               PaletteCommonDarkRed,
		                               PaletteCommonRed;

		/// <summary>
		/// PaletteCommon lists all twenty common colors in declaration order. PaletteCommonNoGreen
		/// lists sixteen of them: it leaves out the two green and two teal entries and moves the
		/// three pinks to the end. Callers that pick a color by position therefore get different
		/// colors from the two arrays at the same index.
		/// </summary>
		public static readonly MBColor[] PaletteCommon, PaletteCommonNoGreen;

		/// <summary>
		/// Fixed colors, not theme-aware, for search, security, scroll bars and the many Shard
		/// parts. Several of them repeat the RGB of other fields or palette entries but are
		/// assigned separately, so editing one initializer leaves the others unchanged.
		/// </summary>
		public static readonly MBColor SearchBackground,
			                               SecurityBackground,
			                               SecurityBorder,
			                               SecurityButton,
			                               SecurityButtonPress,
			                               ScrollBarThumbColor,
			                               ShardNoticeBackgroundError,
			                               ShardNoticeBackgroundWarning,
			                               ShardNoticeBackgroundSuccess,
			                               ShardNoticeBackgroundNormal,
			                               ShardAmountText,
			                               ShardAnnotationImage,
			                               ShardAnnotationImageError,
			                               ShardAnnotationImageWarning,
			                               ShardDetailsText,
			                               ShardBarBorder,
			                               ShardBalanceRemaining,
			                               ShardBalanceText,
			                               ShardBalanceLowText,
			                               ShardBalanceNegativeText,
			                               ShardCalendarBackgroundPressed,
			                               ShardCalendarBackgroundSelected,
			                               ShardCalendarBackgroundWeekend,
			                               ShardCalendarBorderPressed,
			                               ShardCalendarLine,
			                               ShardCalendarPayDayOutOfRange,
			                               ShardCalendarText,
			                               ShardCalendarTextOutOfRange,
			                               ShardCalendarTextPressed,
			                               ShardCalendarMonthText,
			                               ShardDatePickerPressDate,
			                               ShardDatePickerSelectedDate,
			                               ShardDatePickerText,
			                               ShardDatePickerWarningText,
			                               ShardDatePickerSelectedText,
			                               ShardNoticeDismissPressColor,
			                               ShardNoticeDotColor,
			                               ShardPivotBackground,
			                               ShardPivotPressBackground,
			                               ShardPivotText,
			                               ShardPivotSelectedBackground,
			                               ShardPivotSelectedText,
			                               ShardSliderLine,
			                               ShardSliderTrack,
			                               ShardSliderTrackFilled,
			                               ShardSliderTrackFilledMinimum,
			                               ShardSliderText,
			                               ShardSliderWarningText,
			                               ShardTooltipBackground,
			                               ShardTimelineFill,
			                               ShardTimelineBackground;

		/// <summary>
		/// Error, warning and normal use the same RGB values as ErrorText, WarningText and the
		/// default green. NotificationSuccess uses a different green (57, 199, 114).
		/// </summary>
		public static readonly MBColor NotificationError,
			                               NotificationWarning,
			                               NotificationNormal,
			                               NotificationToastBackground,
			                               NotificationSuccess;

		/// <summary>
		/// Only the on-state track follows the theme, through the ToggleSwitchTrackOn property at
		/// the end of the class. Both knobs and the off track stay fixed.
		/// </summary>
		public static readonly MBColor ToggleSwitchButtonOn,
			                               ToggleSwitchButtonOff,
			                               ToggleSwitchTrackOff;

		public static readonly MBColor LinkBillersEmptyViewObjectBackground;

		/// <summary>
		/// Fixed background colors, one per tipping option, assigned as plain RGB values with no
		/// theme link.
		/// </summary>
		public static readonly MBColor TippingFeedingAmericaBackground,
			                               TippingSpaceBlackBackground,
			                               TippingAnimalHumaneSocietyBackground;
		
		public static readonly MBColor MenuAutoPayColor;
		/// <summary>
		/// Runs once per application domain and is the only place outside a declaration where these
		/// static readonly fields can be assigned. Order matters here. Each array is built from the
		/// field values as they stand when its initializer runs, so the palette member fields must
		/// be assigned before PaletteCommon and PaletteCommonNoGreen. ThemePalette must also exist
		/// before the final AssignThemeColors call.
		/// </summary>
		static Colors()
		{
			Black = MBColor.FromRgb(0, 0, 0);
			// Uses the two-argument FromArgb overload with a float alpha. ShardTooltipBackground
			// uses the same overload with 0.85f.
			Shadow = MBColor.FromArgb(0.4f, 0);
			// Transparent takes a float alpha of 0.0f. Other fully transparent colors below pass
			// an integer alpha of 0, and the FromArgb overload chosen depends on the argument
			// type.
			Transparent = MBColor.FromArgb(0.0f, 0, 0, 0);
			White = MBColor.FromRgb(255, 255, 255);

			AppBackground = MBColor.FromRgb(245, 245, 245);

			// The negative and positive balance colors match the error red (255, 72, 72) and the
			// default theme green used elsewhere. Both are fixed, so the positive balance stays
			// green under every theme.
			AccountBalanceNegative = MBColor.FromRgb(255, 72, 72);
			AccountBalancePositive = MBColor.FromRgb(85, 168, 0);
			AccountCardBackgroundStart = MBColor.FromRgb(97, 169, 228);
			AccountCardBackgroundEnd = MBColor.FromRgb(84, 156, 215);
			AccountCardBorder = MBColor.FromRgb(76, 135, 183);
			AccountCardHeaderText = MBColor.FromRgb(45, 93, 132);
			AccountCheckingBorder = MBColor.FromRgb(216, 216, 216);
			AccountCheckingDivider = MBColor.FromRgb(185, 198, 213);
			AccountCheckingHeaderText = MBColor.FromRgb(147, 165, 185);

			// The destructive variants share the error red, and the destructive press background
			// is the light red (255, 211, 211). The theme-following ActionSheetImage property is
			// separate from the fixed gray ActionSheetItemImage.
			ActionSheetItemImage = MBColor.FromRgb(152, 152, 152);
			ActionSheetItemImageDestructive = MBColor.FromRgb(255, 72, 72);
			ActionSheetItemPressBackground = MBColor.FromRgb(204, 204, 204);
			ActionSheetItemPressBackgroundDestructive = MBColor.FromRgb(255, 211, 211);
			ActionSheetItemTextDestructive = MBColor.FromRgb(255, 72, 72);
			ActionSheetLine = MBColor.FromRgb(207, 207, 207);

			// The three boxed bill styles (item green, yellow, red) each have a background,
			// border, button and press color. Each press color is darker than its button, for
			// example red 255, 72, 72 presses to 179, 50, 50. The green style uses fixed RGB, not
			// the theme.
			BillAmount = MBColor.FromRgb(85, 168, 0);
			BillDash = MBColor.FromRgb(216, 216, 216);
			BillNoticeSuccess = MBColor.FromRgb(85, 168, 0);
			BillPickerBorder = MBColor.FromRgb(232, 232, 232);
			BillPickerImage = MBColor.FromRgb(61, 61, 61);
			BillPickerErrorBackground = MBColor.FromRgb(255, 211, 211);
			BillPickerErrorBackgroundDark = MBColor.FromRgb(255, 72, 72);
			BillPickerErrorBorder = MBColor.FromRgb(255, 72, 72);
			BillPickerWarningBackground = MBColor.FromRgb(255, 235, 217);
			BillPickerWarningBackgroundDark = MBColor.FromRgb(255, 162, 79);
			BillPickerWarningBorder = MBColor.FromRgb(255, 162, 79);
			BillItemBoxedBackground = MBColor.FromRgb(231, 239, 218);
			BillYellowBoxedBackground = MBColor.FromRgb(255, 235, 217);
			BillRedBoxedBackground = MBColor.FromRgb(255, 211, 211);
			BillItemBoxedBorder = MBColor.FromRgb(85, 168, 0);
			BillYellowBoxedBorder = MBColor.FromRgb(255, 162, 79);
			BillRedBoxedBorder = MBColor.FromRgb(255, 72, 72);
			BillItemBoxedButton = MBColor.FromRgb(85, 168, 0);
			BillYellowBoxedButton = MBColor.FromRgb(255, 162, 79);
			BillRedBoxedButton = MBColor.FromRgb(255, 72, 72);
			BillItemBoxedButtonPress = MBColor.FromRgb(74, 139, 44);
			BillYellowBoxedButtonPress = MBColor.FromRgb(231, 113, 0);
			BillRedBoxedButtonPress = MBColor.FromRgb(179, 50, 50);
			BillChooseNewRatingBackground = MBColor.FromRgb(62, 77, 97);
			BillChooseNewLine = MBColor.FromRgb(215, 218, 222);

			// Payment amount uses the fixed default green, which does not change under other
			// themes.
			ViewPaymentAmount = MBColor.FromRgb(85, 168, 0);

			BorderBackground = MBColor.FromRgb(255, 255, 255);
			BorderBorder = MBColor.FromRgb(216, 216, 216);

			// The adorner and image are fully transparent (integer alpha 0) at rest and turn white
			// when pressed. The press background and border come from the ThemeLight and ThemeDark
			// properties further down.
			ButtonAdorner = MBColor.FromArgb(0, 0, 0, 0);
			ButtonBackground = MBColor.FromRgb(255, 255, 255);
			ButtonBorder = MBColor.FromRgb(216, 216, 216);
			ButtonDetailsText = MBColor.FromRgb(216, 216, 216);
			ButtonDetailsPressText = MBColor.FromRgb(255, 255, 255);
			ButtonImage = MBColor.FromArgb(0, 0, 0, 0);
			ButtonPressAdorner = MBColor.FromRgb(255, 255, 255);
			ButtonPressImage = MBColor.FromRgb(255, 255, 255);
			ButtonText = MBColor.FromRgb(102, 102, 102);
			ButtonPressText = MBColor.FromRgb(255, 255, 255);

			// Form buttons keep their text color when pressed (both 51, 51, 51) and change only
			// background and border. The focus border is the theme-following ButtonFormFocusBorder
			// property.
			ButtonFormBackground = MBColor.FromRgb(255, 255, 255);
			ButtonFormBorder = MBColor.FromRgb(207, 207, 207);
			ButtonFormPressAdorner = MBColor.FromArgb(0, 255, 255, 255);
			ButtonFormPressBackground = MBColor.FromRgb(204, 204, 204);
			ButtonFormPressBorder = MBColor.FromRgb(204, 204, 204);
			ButtonFormText = MBColor.FromRgb(51, 51, 51);
			ButtonFormPressText = MBColor.FromRgb(51, 51, 51);
			ButtonFormErrorBackground = MBColor.FromRgb(255, 211, 211);
			ButtonFormErrorPressBackground = MBColor.FromRgb(251, 179, 179);
			ButtonFormErrorBorder = MBColor.FromRgb(255, 72, 72);

			// Gray buttons go lighter when pressed (179 to 206), unlike most press states here,
			// which go darker. The green button's background and press background are theme
			// properties, so only the text colors are fixed here.
			ButtonGrayBackground = MBColor.FromRgb(179, 179, 179);
			ButtonGrayPressBackground = MBColor.FromRgb(206, 206, 206);
			ButtonGrayText = MBColor.FromRgb(255, 255, 255);
			ButtonGrayPressText = MBColor.FromRgb(255, 255, 255);
			ButtonGreenText = MBColor.FromRgb(255, 255, 255);
			// Pressed green-button text is white at integer alpha 127, about half opacity on a 0
			// to 255 alpha scale.
			ButtonGreenPressText = MBColor.FromArgb(127, 255, 255, 255);
			ButtonLightGrayBackground = MBColor.FromRgb(233, 233, 233);
			ButtonLightGrayPressBackground = MBColor.FromRgb(206, 206, 206);
			// The transparent button's background is fully transparent at rest. When pressed it
			// uses dark gray at alpha 127, and its border and text fade to white at alpha 127.
			ButtonTransparentBackground = MBColor.FromArgb(0, 0, 0, 0);
			ButtonTransparentPressBackground = MBColor.FromArgb(127, 51, 51, 51);
			ButtonTransparentBorder = MBColor.FromRgb(255, 255, 255);
			ButtonTransparentPressBorder = MBColor.FromArgb(127, 255, 255, 255);
			ButtonTransparentText = MBColor.FromRgb(255, 255, 255);
			ButtonTransparentPressText = MBColor.FromArgb(127, 255, 255, 255);
			ButtonWhiteOutlineBackground = MBColor.FromArgb(0, 0, 0, 0);
			// White-outline buttons keep a white border and text in both states. Pressing changes
			// only the background, from alpha 0 to black at alpha 60.
			ButtonWhiteOutlinePressBackground = MBColor.FromArgb(60, 0, 0, 0);
			ButtonWhiteOutlineBorder = MBColor.FromRgb(255, 255, 255);
			ButtonWhiteOutlinePressBorder = MBColor.FromRgb(255, 255, 255);
			ButtonWhiteOutlineText = MBColor.FromRgb(255, 255, 255);
			ButtonWhiteOutlinePressText = MBColor.FromRgb(255, 255, 255);
			// Calendar day cells are transparent white at rest. The press and selected backgrounds
			// come from the Theme property, not from these fields.
			CalendarArrowButton = MBColor.FromRgb(0, 0, 0);
			CalendarBackground = MBColor.FromRgb(255, 255, 255);
			CalendarBorder = MBColor.FromRgb(216, 216, 216);
			CalendarDayBackground = MBColor.FromArgb(0.0f, 255, 255, 255);
			CalendarGridLine = MBColor.FromRgb(216, 216, 216);
			CalendarJumpSeparator = MBColor.FromRgb(216, 216, 216);
			DemoSummaryBackground = MBColor.FromRgb(240, 240, 240);
			DeterminateProgressBar = MBColor.FromRgb(216, 216, 216);
			FirstRunPickerCategoryImage = MBColor.FromRgb(201, 201, 201);
			HomeScreenTabsBackground = MBColor.FromRgb(242, 242, 242);
			HomeScreenNotificationUnreadBackground = MBColor.FromRgb(238, 238, 238);
			// A fixed light teal, not linked to any palette entry or to the theme.
			WelcomeMessageBackground = MBColor.FromRgb(220, 249, 246);

			// The graph negative and positive colors reuse the error red and the default green
			// RGB. Axis and label share the same mid gray.
			GraphAxis = MBColor.FromRgb(153, 153, 153);
			GraphBorder = MBColor.FromRgb(207, 207, 207);
			GraphGrid = MBColor.FromRgb(232, 232, 232);
			GraphLabel = MBColor.FromRgb(153, 153, 153);
			GraphNegativeColor = MBColor.FromRgb(255, 72, 72);
			GraphPositiveColor = MBColor.FromRgb(85, 168, 0);

			// Each error variant swaps in the error red (255, 72, 72) or the light red (255, 211,
			// 211). The focus border, caret and focus placeholder are Theme properties defined
			// later. InputFieldNotice is the fixed default green.
			InputFieldAutoCompleteInOverlay = MBColor.FromRgb(224, 224, 224);
			InputFieldBackground = MBColor.FromRgb(255, 255, 255);
			InputFieldBorder = MBColor.FromRgb(216, 216, 216);
			InputFieldClear = MBColor.FromRgb(153, 153, 153);
			InputFieldClearPress = MBColor.FromRgb(191, 191, 191);
			InputFieldClearError = MBColor.FromRgb(255, 72, 72);
			InputFieldClearErrorPress = MBColor.FromRgb(255, 211, 211);
			InputFieldInOverlayBackground = MBColor.FromRgb(239, 239, 239);
			InputFieldImage = MBColor.FromRgb(153, 153, 153);
			InputFieldErrorImage = MBColor.FromRgb(255, 72, 72);
			InputFieldPlaceholder = MBColor.FromRgb(153, 153, 153);
			InputFieldErrorPlaceholder = MBColor.FromRgb(255, 72, 72);
			InputFieldNotice = MBColor.FromRgb(85, 168, 0);
			InputFieldErrorBackground = MBColor.FromRgb(255, 211, 211);
			InputFieldErrorBorder = MBColor.FromRgb(255, 72, 72);

			MessageBarBackground = MBColor.FromRgb(26, 26, 26);

			MessageBoxBackground = MBColor.FromRgb(255, 255, 255);
			// A black overlay at 0.75f opacity drawn behind message boxes. PageOverlay below uses
			// 0.7f.
			MessageBoxOverlay = MBColor.FromArgb(0.75f, 0, 0, 0);

			// The transparent navigation bar variants are white at 0.25f. The normal background
			// and border are the Theme and ThemeDark properties, so only these overlay-style parts
			// are fixed.
			NavigationBarBackgroundTransparent = MBColor.FromArgb(0.25f, 255, 255, 255);
			NavigationBarBorderTransparent = MBColor.FromArgb(0.25f, 255, 255, 255);
			NavigationBarShadow = MBColor.FromArgb(0.5f, 216, 216, 216);
			NavigationBarStepCompleted = MBColor.FromRgb(255, 255, 255);
			// Pending steps are white at integer alpha 128, and completed steps are full white.
			NavigationBarStep = MBColor.FromArgb(128, 255, 255, 255);
			NavigationBarTitle = MBColor.FromRgb(255, 255, 255);
			NavigationBarButtonImage = MBColor.FromRgb(255, 255, 255);
			NavigationBarButtonText = MBColor.FromRgb(255, 255, 255);
			NavigationBarButtonOverlayText = MBColor.FromRgb(255, 255, 255);
			// The pressed transparent nav-bar button shows a faint white wash at alpha 45, while
			// its image and text stay white.
			NavigationBarButtonTransparentPressBackground = MBColor.FromArgb(45, 255, 255, 255);
			NavigationBarButtonTransparentPressImage = MBColor.FromRgb(255, 255, 255);
			NavigationBarButtonTransparentText = MBColor.FromRgb(255, 255, 255);
			NavigationBarButtonTransparentDisabledText = MBColor.FromRgb(153, 153, 153);
			NavigationBarButtonTransparentPressText = MBColor.FromRgb(255, 255, 255);

			// Menu items have no background at rest. The pressed background and both borders use
			// the same white at alpha 32.
			NavigationMenuItemBackground = MBColor.FromArgb(0, 0, 0, 0);
			NavigationMenuItemPressedBackground = MBColor.FromArgb(32, 255, 255, 255);
			NavigationMenuItemBorder = MBColor.FromArgb(32, 255, 255, 255);
			NavigationMenuItemPressedBorder = MBColor.FromArgb(32, 255, 255, 255);

			PageOverlay = MBColor.FromArgb(0.7f, 0, 0, 0);
			PopupOverlayGrayBackground = MBColor.FromRgb(250, 250, 250);
			// Two PIN-pad color sets, one gray (136) and one white. Each press background is its
			// set's color at 0.25f, and the border, text and dot colors share the solid value.
			PinInputGrayButtonBackgroundPress = MBColor.FromArgb(0.25f, 136, 136, 136);
			PinInputGrayButtonBorder = MBColor.FromRgb(136, 136, 136);
			PinInputGrayButtonText = MBColor.FromRgb(136, 136, 136);
			PinInputGrayDotBorder = MBColor.FromRgb(136, 136, 136);
			PinInputGrayDotFill = MBColor.FromRgb(136, 136, 136);
			PinInputWhiteButtonBackgroundPress = MBColor.FromArgb(0.25f, 255, 255, 255);
			PinInputWhiteButtonBorder = MBColor.FromRgb(255, 255, 255);
			PinInputWhiteButtonText = MBColor.FromRgb(255, 255, 255);
			PinInputWhiteDotBorder = MBColor.FromRgb(255, 255, 255);
			PinInputWhiteDotFill = MBColor.FromRgb(255, 255, 255);

			// Each progress circle fades from its solid start color to the same color at 0.25f
			// opacity.
			ProgressCircleGrayStart = MBColor.FromRgb(215, 215, 215);
			ProgressCircleGrayEnd = MBColor.FromArgb(0.25f, 215, 215, 215);
			ProgressCircleWhiteStart = MBColor.FromRgb(255, 255, 255);
			ProgressCircleWhiteEnd = MBColor.FromArgb(0.25f, 255, 255, 255);

			SectionContentBackground = MBColor.FromRgb(255, 255, 255);
			SectionContentBorder = MBColor.FromRgb(216, 216, 216);
			SectionImageColor = MBColor.FromRgb(102, 102, 102);

			SupportMessageActionBackground = MBColor.FromRgb(224, 224, 224);
			SupportMessageBackground = MBColor.FromRgb(240, 240, 240);
			SupportMessageRead = MBColor.FromRgb(208, 208, 208);
			SupportSeparator = MBColor.FromRgb(216, 216, 216);

			// Table cells press to 204 gray, the same value as the form-button and action-sheet
			// press backgrounds. The panel command colors are theme properties defined later.
			TableViewCellBackground = MBColor.FromRgb(255, 255, 255);
			TableViewCellPressBackground = MBColor.FromRgb(204, 204, 204);
			TableViewCellBorder = MBColor.FromRgb(207, 207, 207);
			TableViewCellPressBorder = MBColor.FromRgb(204, 204, 204);
			TableViewCellGrayedOutText = MBColor.FromRgb(198, 198, 198);
			TableViewCellImage = MBColor.FromRgb(152, 152, 152);
			TableViewEmptyBorder = MBColor.FromRgb(216, 216, 216);
			TableViewHeaderBackground = MBColor.FromRgb(245, 245, 245);
			TableViewHeaderBorder = MBColor.FromRgb(216, 216, 216);
			TableViewHeaderContentBackground = MBColor.FromRgb(250, 250, 250);
			TableViewHeaderText = MBColor.FromRgb(51, 51, 51);
			TableViewSectionAnnotationText = MBColor.FromRgb(102, 102, 102);
			TableViewPanelSpecialHighlight = MBColor.FromRgb(179, 179, 179);
			TableViewPanelText = MBColor.FromRgb(51, 51, 51);
			TableViewProgress = MBColor.FromRgb(231, 231, 231);
			TableViewProgressFill = MBColor.FromRgb(216, 216, 216);
			TableViewSectionBackground = MBColor.FromRgb(250, 250, 250);
			TableViewSectionBorder = MBColor.FromRgb(207, 207, 207);
			TableViewSectionText = MBColor.FromRgb(102, 102, 102);
			// Adorner bar colors by state. Error is the error red and warning is the warning
			// orange. Scheduled and unread both use the fixed default green, so they look the same
			// under every theme.
			TableViewAdornerBarError = MBColor.FromRgb(255, 72, 72);
			TableViewAdornerBarWarning = MBColor.FromRgb(255, 162, 79);
			TableViewAdornerBarScheduled = MBColor.FromRgb(85, 168, 0);
			TableViewAdornerBarUnread = MBColor.FromRgb(85, 168, 0);

			// BlackText is dark gray (51, 51, 51), not pure black. WhiteTransparentText is white
			// at alpha 153.
			BlackText = MBColor.FromRgb(51, 51, 51);
			DarkGrayText = MBColor.FromRgb(102, 102, 102);
			ErrorText = MBColor.FromRgb(255, 72, 72);
			ErrorDarkText = MBColor.FromRgb(179, 50, 50);
			GrayText = MBColor.FromRgb(153, 153, 153);
			MediumGrayText = MBColor.FromRgb(193, 193, 193);
			LightGrayText = MBColor.FromRgb(232, 232, 232);
			WarningText = MBColor.FromRgb(255, 162, 79);
			WhiteText = MBColor.FromRgb(255, 255, 255);
			WhiteTransparentText = MBColor.FromArgb(153, 255, 255, 255);
			// Text button colors come in rest and press pairs, with the press color darker (error
			// 255, 72, 72 to 179, 50, 50; warning 255, 162, 79 to 231, 113, 0). Only the success
			// and welcome-page press colors are fixed here, and theme text buttons use properties.
			TextButtonErrorText = MBColor.FromRgb(255, 72, 72);
			TextButtonErrorPressText = MBColor.FromRgb(179, 50, 50);
			TextButtonGrayText = MBColor.FromRgb(153, 153, 153);
			TextButtonGrayPressText = MBColor.FromRgb(102, 102, 102);
			TextButtonWarningText = MBColor.FromRgb(255, 162, 79);
			TextButtonWarningPressText = MBColor.FromRgb(231, 113, 0);
			TextButtonSuccessPressText = MBColor.FromRgb(118, 189, 34);
			TextButtonWelcomePagePressText = MBColor.FromRgb(57, 157, 145);

			DatePickerBackground = MBColor.FromRgb(255, 255, 255);
			DatePickerBorder = MBColor.FromRgb(216, 216, 216);
			// The day-of-month picker's press background and grid share one gray. Its selected
			// background is the Theme property.
			DayOfMonthPickerPressBackground = MBColor.FromRgb(207, 207, 207);
			DayOfMonthPickerGrid = MBColor.FromRgb(207, 207, 207);


			// Indexed by the int value of a Theme in AssignTheme, so entry positions must stay
			// aligned with that enum. Inserting or reordering entries changes which color each
			// theme value selects. Entry 0 is also the default that the static constructor
			// assigns.
			ThemePalette = new[]
			{
				MBColor.FromRgb(85, 168, 0), // green, primry theme
				MBColor.FromRgb(157, 6, 71),
				MBColor.FromRgb(195, 8, 88),
				MBColor.FromRgb(243, 70, 0),
				MBColor.FromRgb(214, 106, 0),
				MBColor.FromRgb(255, 153, 1),
				MBColor.FromRgb(255, 205, 0),
				MBColor.FromRgb(106, 196, 33),
				MBColor.FromRgb(13, 167, 144),
				MBColor.FromRgb(13, 129, 217),
				MBColor.FromRgb(19, 65, 191),
				MBColor.FromRgb(57, 24, 161),
				MBColor.FromRgb(91, 0, 102),
				MBColor.FromRgb(51, 51, 51) // DGR theme
			};

			// Same RGB as ThemePalette[0] but held as a separate fixed field.
			ThemeGreen = MBColor.FromRgb(85, 168, 0);
			ThemeDarkGreen = MBColor.FromRgb(13, 138, 0);


			// Pallete Common options
			PaletteCommonDarkPink = MBColor.FromRgb(138, 39, 99);
			PaletteCommonPink = MBColor.FromRgb(179, 41, 125);
			PaletteCommonLightPink = MBColor.FromRgb(201, 91, 157);
			PaletteCommonDarkPurple = MBColor.FromRgb(122, 64, 147);
			PaletteCommonPurple = MBColor.FromRgb(139, 70, 169);
			PaletteCommonLightPurple = MBColor.FromRgb(156, 94, 182);
			PaletteCommonDarkBlue = MBColor.FromRgb(51, 133, 187);
			PaletteCommonBlue = MBColor.FromRgb(58, 153, 216);
			PaletteCommonMediumBlue = MBColor.FromRgb(30, 184, 226);
			PaletteCommonLightBlue = MBColor.FromRgb(68, 201, 233);
			PaletteCommonDarkGreen = MBColor.FromRgb(49, 174, 100);
			PaletteCommonLightGreen = MBColor.FromRgb(55, 199, 114);
			PaletteCommonLightTeal = MBColor.FromRgb(41, 187, 156);
			PaletteCommonDarkTeal = MBColor.FromRgb(38, 162, 136);
			PaletteCommonYellowOrange = MBColor.FromRgb(234, 150, 42);
			PaletteCommonYellow = MBColor.FromRgb(236, 195, 23);
			PaletteCommonDarkOrange = MBColor.FromRgb(212, 87, 27);
			PaletteCommonOrange = MBColor.FromRgb(226, 124, 46);
			PaletteCommonDarkRed = MBColor.FromRgb(196, 64, 55);
			PaletteCommonRed = MBColor.FromRgb(231, 79, 68);

			// Lists all twenty common colors in the order the fields are declared.
			PaletteCommon = new[]
			{
				PaletteCommonDarkPink,
				PaletteCommonPink,
				PaletteCommonLightPink,
				PaletteCommonDarkPurple,
				PaletteCommonPurple,
				PaletteCommonLightPurple,
				PaletteCommonDarkBlue,
				PaletteCommonBlue,
				PaletteCommonMediumBlue,
				PaletteCommonLightBlue,
				PaletteCommonDarkGreen,
				PaletteCommonLightGreen,
				PaletteCommonLightTeal,
				PaletteCommonDarkTeal,
				PaletteCommonYellowOrange,
				PaletteCommonYellow,
				PaletteCommonDarkOrange,
				PaletteCommonOrange,
				PaletteCommonDarkRed,
				PaletteCommonRed
			};

			// Leaves out DarkGreen, LightGreen, LightTeal and DarkTeal and places the three pinks
			// last, giving sixteen entries.
			PaletteCommonNoGreen = new[]
			{
				PaletteCommonDarkPurple,
				PaletteCommonPurple,
				PaletteCommonLightPurple,
				PaletteCommonDarkBlue,
				PaletteCommonBlue,
				PaletteCommonMediumBlue,
				PaletteCommonLightBlue,
				PaletteCommonYellowOrange,
				PaletteCommonYellow,
				PaletteCommonDarkOrange,
				PaletteCommonOrange,
				PaletteCommonDarkRed,
				PaletteCommonRed,
				PaletteCommonDarkPink,
				PaletteCommonPink,
				PaletteCommonLightPink
			};


			// SecurityButton and its press color reuse the fixed green pair also used by the boxed
			// bill item button (85, 168, 0 and 74, 139, 44).
			SearchBackground = MBColor.FromRgb(204, 204, 204);
			SecurityBackground = MBColor.FromRgb(231, 239, 218);
			SecurityBorder = MBColor.FromRgb(216, 216, 216);
			SecurityButton = MBColor.FromRgb(85, 168, 0);
			SecurityButtonPress = MBColor.FromRgb(74, 139, 44);
			// Black at 0.35f opacity, so the thumb darkens whatever is behind it.
			ScrollBarThumbColor = MBColor.FromArgb(0.35f, 0, 0, 0);
			// The error and warning notice backgrounds reuse the RGB of PaletteCommonRed and
			// PaletteCommonYellowOrange. Success reuses the default green, and normal is a light
			// gray.
			ShardNoticeBackgroundError = MBColor.FromRgb(231, 79, 68);
			ShardNoticeBackgroundWarning = MBColor.FromRgb(234, 150, 42);
			ShardNoticeBackgroundSuccess = MBColor.FromRgb(85, 168, 0);
			ShardNoticeBackgroundNormal = MBColor.FromRgb(229, 229, 229);
			ShardAmountText = MBColor.FromRgb(102, 102, 102);
			ShardAnnotationImage = MBColor.FromRgb(194, 194, 194);
			ShardAnnotationImageError = MBColor.FromRgb(255, 72, 72);
			// The Shard warning annotation, date-picker warning text and slider minimum fill share
			// 237, 28, 36. The Shard error annotation uses the more common 255, 72, 72.
			ShardAnnotationImageWarning = MBColor.FromRgb(237, 28, 36);
			ShardDetailsText = MBColor.FromRgb(102, 102, 102);
			ShardBarBorder = MBColor.FromRgb(224, 224, 224);
			ShardBalanceRemaining = MBColor.FromRgb(215, 215, 215);
			ShardBalanceText = MBColor.FromRgb(102, 102, 102);
			ShardBalanceLowText = MBColor.FromRgb(255, 162, 79);
			// Negative Shard balance text is pure red (255, 0, 0), unlike AccountBalanceNegative
			// (255, 72, 72).
			ShardBalanceNegativeText = MBColor.FromRgb(255, 0, 0);
			ShardCalendarBackgroundPressed = MBColor.FromRgb(232, 232, 232);
			ShardCalendarBackgroundSelected = MBColor.FromRgb(232, 232, 232);
			ShardCalendarBackgroundWeekend = MBColor.FromRgb(240, 240, 240);
			ShardCalendarBorderPressed = MBColor.FromRgb(208, 208, 208);
			ShardCalendarLine = MBColor.FromRgb(224, 224, 224);
			ShardCalendarPayDayOutOfRange = MBColor.FromRgb(170, 170, 170);
			ShardCalendarText = MBColor.FromRgb(102, 102, 102);
			ShardCalendarTextOutOfRange = MBColor.FromRgb(170, 170, 170);
			ShardCalendarTextPressed = MBColor.FromRgb(102, 102, 102);
			ShardCalendarMonthText = MBColor.FromRgb(153, 153, 153);
			ShardDatePickerPressDate = MBColor.FromRgb(204, 204, 204);
			ShardDatePickerSelectedDate = MBColor.FromRgb(102, 102, 102);
			ShardDatePickerText = MBColor.FromRgb(102, 102, 102);
			ShardDatePickerWarningText = MBColor.FromRgb(237, 28, 36);
			ShardDatePickerSelectedText = MBColor.FromRgb(255, 255, 255);
			ShardNoticeDismissPressColor = MBColor.FromRgb(51, 51, 51);
			ShardNoticeDotColor = MBColor.FromRgb(51, 51, 51);
			// Pivot items have no background until pressed (229 gray) or selected (102 gray with
			// white text).
			ShardPivotBackground = MBColor.FromArgb(0.0f, 0, 0, 0);
			ShardPivotPressBackground = MBColor.FromRgb(229, 229, 229);
			ShardPivotText = MBColor.FromRgb(102, 102, 102);
			ShardPivotSelectedBackground = MBColor.FromRgb(102, 102, 102);
			ShardPivotSelectedText = MBColor.FromRgb(255, 255, 255);
			// The slider line and empty track share 180 gray. The filled track is the fixed
			// default green, and it switches to the 237, 28, 36 red at the minimum.
			ShardSliderLine = MBColor.FromRgb(180, 180, 180);
			ShardSliderTrack = MBColor.FromRgb(180, 180, 180);
			ShardSliderTrackFilled = MBColor.FromRgb(85, 168, 0);
			ShardSliderTrackFilledMinimum = MBColor.FromRgb(237, 28, 36);
			ShardSliderText = MBColor.FromRgb(102, 102, 102);
			ShardSliderWarningText = MBColor.FromRgb(237, 28, 36);
			ShardTooltipBackground = MBColor.FromArgb(0.85f, 0);
			ShardTimelineFill = MBColor.FromRgb(125, 125, 125);
			ShardTimelineBackground = MBColor.FromRgb(208, 208, 208);

			// Notification state colors, using the same error red and warning orange as the text
			// colors.
			NotificationError = MBColor.FromRgb(255, 72, 72);
			NotificationWarning = MBColor.FromRgb(255, 162, 79);
			NotificationNormal = MBColor.FromRgb(85, 168, 0);
			NotificationToastBackground = MBColor.FromRgb(246, 246, 246);
			NotificationSuccess = MBColor.FromRgb(57, 199, 114);

			// Both toggle knobs stay white, and only the track changes between states. The
			// on-state track is a theme property.
			ToggleSwitchButtonOn = MBColor.FromRgb(255, 255, 255);
			ToggleSwitchButtonOff = MBColor.FromRgb(255, 255, 255);
			ToggleSwitchTrackOff = MBColor.FromRgb(233, 233, 233);
			LinkBillersEmptyViewObjectBackground = MBColor.FromRgb(248, 248, 248);
			TippingFeedingAmericaBackground = MBColor.FromRgb(249, 166, 0);
			TippingSpaceBlackBackground = MBColor.FromRgb(52, 52, 52);
			TippingAnimalHumaneSocietyBackground = MBColor.FromRgb(13, 36, 44);
			
			MenuAutoPayColor = MBColor.FromRgb(85, 99, 164);

			// Must stay the last statement, since it reads ThemePalette built above. Without it
			// the six shade fields keep their default values, and every theme property returns
			// that default until AssignTheme or AssignThemeColors is called.
			AssignThemeColors(ThemePalette[0]); //Green theme
		}

		/// <summary>
		/// Builds a new six-entry array from one base color in the index order AssignThemeColors
		/// expects: 0 extra dark, 1 dark, 2 base, 3 light, 4 extra light, 5 translucent. For a base
		/// with S 80 and L 50, extra dark is L 28, dark is L 39, light is S 55 L 61, and extra
		/// light is S 30 L 72, all with the same H. Nothing here clamps the values, so a base with
		/// L below 22 or S below 50 passes negative values to FromHsl.
		/// </summary>
		public static MBColor[] GenerateThemeColors(MBColor color)
		{
			// H, S and L are read once into locals and reused by every derived shade.
			int H = color.H;
			int S = color.S;
			int L = color.L;

			// The dark shades change only lightness. The light shades also lower saturation, by 25
			// and 50, so they are paler as well as lighter.
			MBColor[] colors =
			{
				// extra dark
				MBColor.FromHsl(H, S, L - 22),

				// dark
				MBColor.FromHsl(H, S, L - 11),

				// theme color
				color,

				// light
				MBColor.FromHsl(H, S - 25, L + 11),

				// extra light
				MBColor.FromHsl(H, S - 50, L + 22),

				// theme transluscent color
				color.Translucent(0.15f)
			};
			// A new array is returned on every call, so callers can keep or change it without
			// affecting the stored shades.
			return colors;
		}

		/// <summary>
		/// Selects a palette entry by the enum's integer value and applies it. A value outside 0 to
		/// 13 throws IndexOutOfRangeException when the array is indexed.
		/// </summary>
		public static void AssignTheme(Theme theme)
		{
			Colors.AssignThemeColors(Colors.ThemePalette[(int) theme]);
		}

		/// <summary>
		/// Accepts any base color, not only palette entries, and overwrites all six shade fields
		/// from one generated array. The assignments depend on the index order that
		/// GenerateThemeColors uses.
		/// </summary>
		public static void AssignThemeColors(MBColor color)
		{
			MBColor[] themeColors = GenerateThemeColors(color);
			currentThemeExtraDark = themeColors[0];
			currentThemeDark = themeColors[1];
			currentTheme = themeColors[2];
			currentThemeLight = themeColors[3];
			currentThemeExtraLight = themeColors[4];
			currentThemeExtraExtraLight = themeColors[5];
		}

		/// <summary>
		/// Applies the same lightness drop of 11 that GenerateThemeColors uses for index 1, so
		/// CreateDarkColor(Theme) gives the same value as ThemeDark. Saturation and hue are kept,
		/// and lightness is not clamped.
		/// </summary>
		public static MBColor CreateDarkColor(MBColor color)
		{
			return MBColor.FromHsl(color.H, color.S, color.L - 11);
		}

		/// <summary>
		/// Evaluated on each read, so it reflects the theme assigned most recently.
		/// </summary>
		public static MBColor ActionSheetImage
		{
			get { return Theme; }
		}

		/// <summary>
		/// Returns the fixed error red, the same as BillAmountReverse.
		/// </summary>
		public static MBColor BillAmountPastDue
		{
			get { return ErrorText; }
		}

		public static MBColor BillAmountReverse
		{
			get { return ErrorText; }
		}

		/// <summary>
		/// Pressed buttons take the light theme shade for the background and the dark shade for the
		/// border.
		/// </summary>
		public static MBColor ButtonPressBackground
		{
			get { return ThemeLight; }
		}

		public static MBColor ButtonPressBorder
		{
			get { return ThemeDark; }
		}

		public static MBColor ButtonFormFocusBorder
		{
			get { return Theme; }
		}

		/// <summary>
		/// Despite the name, it returns the current theme color, so it is green only while the
		/// green palette entry is assigned.
		/// </summary>
		public static MBColor ButtonGreenBackground
		{
			get { return Theme; }
		}

		/// <summary>
		/// The pressed state uses the dark shade, which has the same hue and saturation but
		/// lightness lowered by 11.
		/// </summary>
		public static MBColor ButtonGreenPressBackground
		{
			get { return ThemeDark; }
		}

		public static MBColor CalendarArrowButtonPress
		{
			get { return Theme; }
		}

		public static MBColor CalendarDayPressBackground
		{
			get { return Theme; }
		}

		public static MBColor CalendarDaySelectedBackground
		{
			get { return Theme; }
		}

		public static MBColor DeterminateProgressBarFill
		{
			get { return Theme; }
		}

		/// <summary>
		/// Off Material Design it returns a new fixed gray on every read. On Material Design it
		/// returns NavigationBarBorder, which is ThemeDark.
		/// </summary>
		public static MBColor HomeScreenTabsBorder
		{
			get
			{
				if (!DeviceInfo.IsMaterialDesign)
				{
					return MBColor.FromRgb(224, 224, 224);
				}
				
				return NavigationBarBorder;
			}
		}

		/// <summary>
		/// A transparent tab image off Material Design, white on it.
		/// </summary>
		public static MBColor HomeScreenTabImage
		{
			get
			{
				if (!DeviceInfo.IsMaterialDesign)
				{
					return Transparent;
				}
				
				return White;
			}
		}

		/// <summary>
		/// Pressed tab images take the dark theme shade off Material Design and stay white on it.
		/// </summary>
		public static MBColor HomeScreenTabImagePressed
		{
			get
			{
				if (!DeviceInfo.IsMaterialDesign)
				{
					return ThemeDark;
				}
				
				return White;
			}
		}

		/// <summary>
		/// Details text is dark gray (BlackText) off Material Design and white on it. The pressed
		/// variant below is white in both cases.
		/// </summary>
		public static MBColor HomeScreenTabDetails
		{
			get
			{
				if (!DeviceInfo.IsMaterialDesign)
				{
					return BlackText;
				}
				
				return WhiteText;
			}
		}

		public static MBColor HomeScreenTabDetailsPressed
		{
			get { return WhiteText; }
		}


		/// <summary>
		/// Same branching as HomeScreenTabDetails: BlackText off Material Design, WhiteText on it.
		/// </summary>
		public static MBColor HomeScreenTabText
		{
			get
			{
				if (!DeviceInfo.IsMaterialDesign)
				{
					return BlackText;
				}
				return WhiteText;
			}
		}
		/// <summary>
		/// Off Material Design the pressed tab text takes the dark theme shade. On Material Design
		/// it stays white.
		/// </summary>
		public static MBColor HomeScreenTabTextPressed
		{
			get
			{
				if (!DeviceInfo.IsMaterialDesign)
				{
					return ThemeDark;
				}
				return WhiteText;
			}
		}
		/// <summary>
		/// The notification count uses the theme color off Material Design and white text on it.
		/// </summary>
		public static MBColor HomeScreenNotificationCount
		{
			get
			{
				if (!DeviceInfo.IsMaterialDesign)
				{
					return Theme;
				}
				
				return WhiteText;
			}
		}

		/// <summary>
		/// Focus border, caret and focused placeholder all follow the current theme color.
		/// </summary>
		public static MBColor InputFieldFocusBorder
		{
			get { return Theme; }
		}

		public static MBColor InputFieldCaret
		{
			get { return Theme; }
		}

		public static MBColor InputFieldFocusPlaceholder
		{
			get { return Theme; }
		}

		/// <summary>
		/// The nav bar is drawn in the current theme color, with a border one dark step below it.
		/// HomeScreenTabsBorder reuses this border on Material Design.
		/// </summary>
		public static MBColor NavigationBarBackground
		{
			get { return Theme; }
		}

		public static MBColor NavigationBarBorder
		{
			get { return ThemeDark; }
		}

		public static MBColor NavigationBarSubtitle
		{
			get { return WhiteText; }
		}

		/// <summary>
		/// Disabled and pressed nav-bar buttons use the light and dark theme shades. The overlay
		/// background uses the extra-dark shade.
		/// </summary>
		public static MBColor NavigationBarButtonDisabledImage
		{
			get { return ThemeLight; }
		}

		public static MBColor NavigationBarButtonOverlayBackground
		{
			get { return ThemeExtraDark; }
		}

		public static MBColor NavigationBarButtonPressBackground
		{
			get { return ThemeLight; }
		}

		public static MBColor NavigationBarButtonPressImage
		{
			get { return ThemeDark; }
		}

		public static MBColor NavigationBarButtonDisabledText
		{
			get { return ThemeLight; }
		}

		public static MBColor NavigationBarButtonPressText
		{
			get { return ThemeDark; }
		}

		/// <summary>
		/// Returns the fixed BlackText value, so it does not follow the theme.
		/// </summary>
		public static MBColor SectionHeaderTitle
		{
			get { return BlackText; }
		}

		public static MBColor SupportMessageUnread
		{
			get { return Theme; }
		}

		/// <summary>
		/// Panel commands use the theme color and darken to ThemeDark when pressed.
		/// </summary>
		public static MBColor TableViewPanelCommand
		{
			get { return Theme; }
		}

		public static MBColor TableViewPanelPressCommand
		{
			get { return ThemeDark; }
		}

		public static MBColor ThemeText
		{
			get { return Theme; }
		}

		public static MBColor TextButtonThemeText
		{
			get { return Theme; }
		}

		public static MBColor TextButtonThemePressText
		{
			get { return ThemeDark; }
		}


		public static MBColor DayOfMonthPickerSelectedBackground
		{
			get { return Theme; }
		}

		/// <summary>
		/// Returns the base color passed to the most recent AssignThemeColors call, stored at index
		/// 2 of the generated array without any HSL change.
		/// </summary>
		public static MBColor Theme
		{
			get { return currentTheme; }
		}

		/// <summary>
		/// The darkest shade, lightness lowered by 22 from the base.
		/// </summary>
		public static MBColor ThemeExtraDark
		{
			get { return currentThemeExtraDark; }
		}

		public static MBColor ThemeDark
		{
			get { return currentThemeDark; }
		}

		/// <summary>
		/// Lightness raised by 22 and saturation lowered by 50 from the base.
		/// </summary>
		public static MBColor ThemeExtraLight
		{
			get { return currentThemeExtraLight; }
		}

		/// <summary>
		/// Returns the translucent base color (0.15f) from index 5, not a lightness step.
		/// </summary>
		public static MBColor ThemeExtraExtraLight
		{
			get { return currentThemeExtraExtraLight; }
		}

		/// <summary>
		/// Lightness raised by 11 and saturation lowered by 25 from the base.
		/// </summary>
		public static MBColor ThemeLight
		{
			get { return currentThemeLight; }
		}

		/// <summary>
		/// Selected calendar borders, pay days and selected text all use the current theme color.
		/// The pressed and out-of-range calendar colors are fixed fields.
		/// </summary>
		public static MBColor ShardCalendarBorderSelected
		{
			get { return Theme; }
		}

		public static MBColor ShardCalendarPayDay
		{
			get { return Theme; }
		}

		public static MBColor ShardCalendarTextSelected
		{
			get { return Theme; }
		}

		/// <summary>
		/// The on-state track follows the theme, while the off-state track is the fixed
		/// ToggleSwitchTrackOff.
		/// </summary>
		public static MBColor ToggleSwitchTrackOn
		{
			get { return Theme; }
		}
	}
}
