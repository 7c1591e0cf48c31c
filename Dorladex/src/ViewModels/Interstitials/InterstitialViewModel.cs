/*
 * Drives a full-screen promotional screen whose kind arrives as the integer navigation parameter
 * "Interstitial". OnInitialized reads that kind, sets the lifestyle or theme flag, and fills text,
 * image and color fields through one of three populate paths; those paths write backing fields
 * directly, and one change notification for all properties follows. The five commands turn taps
 * into an analytics call followed by callbacks and navigation. On the theme screen, the primary
 * action instead saves the chosen theme through the client settings and goes back once the save
 * completes.
 */
namespace Dorladex.ViewModels.Interstitials
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Dorladex.Models;
	using Dorladex.Resources;

	public class InterstitialViewModel : ViewModel
	{
		/// <summary>
		/// The five commands are created once in the constructor and never replaced, so bindings to
		/// the command properties stay valid for the object's lifetime.
		/// </summary>
		readonly ICommand primaryActionCommand;

		readonly ICommand secondaryActionCommand;

		readonly ICommand themeActionCommand;

		readonly ICommand alternateActionCommand;

		readonly ICommand closeCommand;

		/// <summary>
		/// Set once in OnInitialized from the "Interstitial" parameter; every populate method,
		/// every action and every analytics call branches on or reports this value.
		/// </summary>
		Interstitial interstitial;

		string title;

		string descriptionTitle;

		string description;

		string primaryActionText;

		string secondaryActionText;

		string alternateActionText;

		string imagePath;

		string creditImagePath;

		string bankImagePath;

		string debitImagePath;

		string backgroundPath;

		/// <summary>
		/// Only one of isLifestyle and isTheme can be set by OnInitialized's switch, and together
		/// they pick which populate path runs.
		/// </summary>
		bool isLifestyle;

		bool isTheme;

		string color;

		bool isButtonInverted;

		bool isTextLarge;

		/// <summary>
		/// Starts as the saved settings theme and then follows ThemeAction; PrimaryAction saves
		/// whatever value it holds at the moment of the tap.
		/// </summary>
		Theme currentTheme;

		/// <summary>
		/// Set only for TimelineTabIntro, so a view can tell that screen apart.
		/// </summary>
		bool isTimelineInterstitial;

		public InterstitialViewModel()
		{
			this.primaryActionCommand = new Command(PrimaryAction);
			this.secondaryActionCommand = new Command(SecondaryAction);
			this.themeActionCommand = new Command<int>(this.ThemeAction);
			this.alternateActionCommand = new Command(this.AlternateAction);
			this.closeCommand = new Command(this.Close);

			// Reads the settings theme once, so a theme change made elsewhere after construction
			// is not reflected here.
			this.currentTheme = Client.Settings.Theme;
		}

		public ICommand PrimaryActionCommand
		{
			get { return this.primaryActionCommand; }
		}

		public ICommand SecondaryActionCommand
		{
			get { return this.secondaryActionCommand; }
		}

		public ICommand ThemeActionCommand
		{
			get { return this.themeActionCommand; }
		}

		public ICommand AlternateActionCommand
		{
			get { return this.alternateActionCommand; }
		}

		public ICommand CloseCommand
		{
			get { return this.closeCommand; }
		}

		public string Title
		{
			get { return this.title; }
			set
			{
				// The equality guard raises a change only for a real change, which keeps repeated
				// assignments of the same text from refreshing bindings.
				if (this.title != value)
				{
					this.title = value;
					this.OnPropertyChanged(nameof(this.Title));
				}
			}
		}

		public string DescriptionTitle
		{
			get { return this.descriptionTitle; }
			set
			{
				if (this.descriptionTitle != value)
				{
					this.descriptionTitle = value;
					this.OnPropertyChanged(nameof(this.DescriptionTitle));
				}
			}
		}

		/// <summary>
		/// Derived from the field, and the DescriptionTitle setter raises no change for it, so it
		/// refreshes only through the all-properties notification in OnInitialized.
		/// </summary>
		public bool DescriptionTitleVisible
		{
			get { return !string.IsNullOrEmpty(this.descriptionTitle); }
		}

		public string Description
		{
			get { return this.description; }
			set
			{
				if (this.description != value)
				{
					this.description = value;
					this.OnPropertyChanged(nameof(this.Description));
				}
			}
		}

		public string PrimaryActionText
		{
			get { return this.primaryActionText; }
			set
			{
				if (this.primaryActionText != value)
				{
					this.primaryActionText = value;
					this.OnPropertyChanged(nameof(this.PrimaryActionText));
				}
			}
		}

		public string SecondaryActionText
		{
			get { return this.secondaryActionText; }
			set
			{
				if (this.secondaryActionText != value)
				{
					this.secondaryActionText = value;
					this.OnPropertyChanged(nameof(this.SecondaryActionText));
				}
			}
		}

		public string AlternateActionText
		{
			get {
				return this.alternateActionText;
			}
			set {
				if (this.alternateActionText != value) {
					this.alternateActionText = value;
					this.OnPropertyChanged (nameof (this.AlternateActionText));
				}
			}
		}

		public string ImagePath
		{
			get { return this.imagePath; }
			set
			{
				if (this.imagePath != value)
				{
					this.imagePath = value;
					this.OnPropertyChanged(nameof(this.ImagePath));
				}
			}
		}

		public string CreditImagePath
		{
			get { return this.creditImagePath; }
			set
			{
				if (this.creditImagePath != value)
				{
					this.creditImagePath = value;
					this.OnPropertyChanged(nameof(this.CreditImagePath));
				}
			}
		}

		public string BankImagePath
		{
			get { return this.bankImagePath; }
			set
			{
				if (this.bankImagePath != value)
				{
					this.bankImagePath = value;
					this.OnPropertyChanged(nameof(this.BankImagePath));
				}
			}
		}

		public string DebitImagePath
		{
			get { return this.debitImagePath; }
			set
			{
				if (this.debitImagePath != value)
				{
					this.debitImagePath = value;
					this.OnPropertyChanged(nameof(this.DebitImagePath));
				}
			}
		}

		/// <summary>
		/// True only for AddPaymentAccount, the one kind that fills the credit, bank and debit
		/// image paths.
		/// </summary>
		public bool AddAccountVisible
		{
			get { return this.interstitial == Interstitial.AddPaymentAccount; }
		}

		public string Color
		{
			get { return this.color; }
			set
			{
				if (this.color != value)
				{
					this.color = value;
					this.OnPropertyChanged(nameof(this.Color));
				}
			}
		}

		public string BackgroundPath
		{
			get { return this.backgroundPath; }
			set
			{
				if (this.backgroundPath != value)
				{
					this.backgroundPath = value;
					this.OnPropertyChanged(nameof(this.BackgroundPath));
				}
			}
		}

		public bool IsButtonInverted
		{
			get { return this.isButtonInverted; }
			set
			{
				if (this.isButtonInverted != value)
				{
					this.isButtonInverted = value;
					this.OnPropertyChanged(nameof(this.IsButtonInverted));
				}
			}
		}

		public bool IsTextLarge
		{
			get { return this.isTextLarge; }
			set
			{
				if (this.isTextLarge != value)
				{
					this.isTextLarge = value;
					this.OnPropertyChanged(nameof(this.IsTextLarge));
				}
			}
		}

		public bool IsLifestyle
		{
			get { return this.isLifestyle; }
		}

		public bool IsTimelineInterstitial {
			get { return this.isTimelineInterstitial; }
		}

		/// <summary>
		/// Only the PaymentOptions branch of PopulateInterstitial fills alternateActionText, so
		/// this is false for every other kind. Like DescriptionTitleVisible, it refreshes through
		/// the all-properties notification.
		/// </summary>
		public bool HasAlternateAction {
			get { return !string.IsNullOrEmpty (alternateActionText); }
		}

		public bool IsTheme
		{
			get { return this.isTheme; }
		}

		public Theme CurrentTheme
		{
			get { return this.currentTheme; }
			// The private setter means the theme can change only through ThemeActionCommand; the
			// guard skips the notification when the same theme is picked again.
			private set
			{
				if (this.currentTheme != value)
				{
					this.currentTheme = value;
					this.OnPropertyChanged(nameof(this.CurrentTheme));
				}
			}
		}

		protected override void OnInitialized()
		{
			// The parameter is an int that is cast to the enum without a range check; a value with
			// no case falls through to the default paths.
			this.interstitial = (Interstitial)GetParameterAsInt32("Interstitial");

			switch (this.interstitial)
			{
				case Interstitial.WomanPointing:
				case Interstitial.GuyPlayingGuitar:
				case Interstitial.ManGettingCoffee:
				case Interstitial.WomanTalkingWithFriends:
				case Interstitial.WomanLaughing:
					this.isLifestyle = true;
					break;
				case Interstitial.Theme:
					this.isTheme = true;
					break;
			}

			// Lifestyle and theme screens carry their own colors and backgrounds, so only the
			// remaining kinds go through PopulateColor.
			if (this.isLifestyle)
				PopulateLifestyleInterstitial();
			else if (this.isTheme) {
				PopulateThemeIntersitial ();
			}
			else
			{
				this.PopulateInterstitial();
				this.PopulateColor();
			}

			this.Analytics.OnInterstitialSeen(this.interstitial);
			// The populate methods assign backing fields rather than properties, so nothing has
			// been announced yet; an empty property name tells bindings that every property
			// changed, including derived ones such as HasAlternateAction.
			this.OnPropertyChanged("");
		}

		/// <summary>
		/// Fills action texts first and then title, description and images. The first switch sets a
		/// default primary text that some cases in the second switch overwrite, so the order of the
		/// two switches matters.
		/// </summary>
		void PopulateInterstitial()
		{
			switch (this.interstitial)
			{
				case Interstitial.PayBills:
				case Interstitial.SameDay:
				case Interstitial.ReadySetPay:
				case Interstitial.PeaceOfMind:
				case Interstitial.KeepFree:
					this.primaryActionText = Strings.CommandTryItNow;
					break;
				case Interstitial.OutsmartPenalties:
					this.primaryActionText = Strings.CommandPayingBillNow;
					break;
				case Interstitial.DontMissBills:
					this.primaryActionText = Strings.CommandLinkBillToday;
					break;
				case Interstitial.WorriedAboutSecurity:
				case Interstitial.AccurateBalance:
					this.primaryActionText = Strings.CommandSyncBillerNow;
					break;
				case Interstitial.AddPaymentAccount:
					this.primaryActionText = Strings.CommandAddPaymentAccountNow;
					break;
				case Interstitial.WomanPointing:
				case Interstitial.GuyPlayingGuitar:
				case Interstitial.ManGettingCoffee:
				case Interstitial.WomanTalkingWithFriends:
				case Interstitial.WomanLaughing:
					this.primaryActionText = Strings.CommandPayingBillNow;
					break;
				case Interstitial.PaymentOptions:
					// The yearly label is used only when the plan is Pro and the user is in the
					// split-test group; any other plan, or Pro outside the group, gets that plan's
					// monthly fee formatted as US currency.
					var plan = Client.Settings.PricingPlan;
					this.primaryActionText = Strings.CommandPayBillFree;
					if (plan == PricingPlan.Pro && Client.Settings.HasSplitTestGroup(SplitTestGroups5.PayNowButtonPerYear)) {
						var perYearFee = plan.GetPerYearFee().ToCurrencyUsd();
						this.alternateActionText = string.Format(Strings.CommandPayYearlyFormat, perYearFee);
					} else {
						var perMonthFee = plan.GetPerMonthFee().ToCurrencyUsd();
						this.alternateActionText = string.Format(Strings.CommandPayMonthlyFormat, perMonthFee);
					}
					break;
				default:
					this.primaryActionText = Strings.CommandTryItNow;
					break;
			}

			// Set before the second switch so a streaming case can replace it with its own
			// secondary text.
			this.secondaryActionText = Strings.CommandLearnMore;

			switch (this.interstitial)
			{
				case Interstitial.KeepFree:
					this.title = Strings.InterstitialKeepFreeTitle;
					this.description = Strings.InterstitialKeepFreeDescription;
					// Small images are picked when the device is short, or narrow without being
					// tall; a narrow but tall device still gets the large image. Every image case
					// below repeats this test.
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/logo_circle_small";
					else
						this.imagePath = "Images/logo_circle_large";
					return;
				case Interstitial.PayBills:
					this.title = Strings.InterstitialPayBillsTitle;
					this.description = Strings.InterstitialPayBillsDescription;
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/cards_icon_small";
					else
						this.imagePath = "Images/cards_icon_large";
					return;
				case Interstitial.SameDay:
					this.title = DeviceInfo.IsNarrow ? Strings.InterstitialSameDayNarrowTitle : Strings.InterstitialSameDayTitle;
					this.description = Strings.InterstitialSameDayDescription;
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/clock_icon_small";
					else
						this.imagePath = "Images/clock_icon_large";
					return;
				case Interstitial.ReadySetPay:
					this.title = Strings.InterstitialReadySetTitle;
					this.description = Strings.InterstitialReadySetDescription;
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/speed_logo_small";
					else
						this.imagePath = "Images/speed_logo";
					return;
				case Interstitial.PeaceOfMind:
					this.title = Strings.InterstitialPeaceOfMindTitle;
					this.description = Strings.InterstitialPeaceOfMindDescription;
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/ppp_logo_small";
					else
						this.imagePath = "Images/ppp_logo_large";
					return;
				case Interstitial.OutsmartPenalties:
					var settings = Client.Settings;
					this.title = Strings.InterstitialPayBillOrPayMonthlyTitle;
					// The description embeds a friendly time span since the settings were created,
					// formatted into the localized template.
					this.description = string.Format(Strings.InterstitialPayBillOrPayMonthlyDescriptionFormat, settings.Created.GetFriendlyTimeUntilNowString());
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/fork_icon_small";
					else
						this.imagePath = "Images/fork_icon_large";
					return;
				case Interstitial.PaymentOptions:
					this.title = Strings.InterstitialMustPayTitle;
					this.description = Strings.InterstitialMustPayDescription;
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/right_fork_icon_small";
					else
						this.imagePath = "Images/right_fork_icon_large";
					return;
				case Interstitial.DontMissBills:
					this.title = Strings.InterstitialDontMissBillsTitle;
					this.description = Strings.InterstitialDontMissBillsDescription;
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/devices_logo_small";
					else
						this.imagePath = "Images/devices_logo_large";
					return;
				case Interstitial.WorriedAboutSecurity:
					this.title = Strings.InterstitialWorriedAboutSecurityTitle;
					this.descriptionTitle = Strings.InterstitialWorriedAboutSecurityDescriptionTitle;
					this.description = Strings.InterstitialWorriedAboutSecurityDescription;
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/lock_logo_small";
					else
						this.imagePath = "Images/lock_logo_large";
					return;
				case Interstitial.AccurateBalance:
					this.title = Strings.InterstitialAccurateBalanceTitle;
					this.descriptionTitle = Strings.InterstitialAccurateBalanceDescriptionTitle;
					this.description = Strings.InterstitialAccurateBalanceDescription;
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/arrow_logo_small";
					else
						this.imagePath = "Images/arrow_logo_large";
					return;
				// Sets no description; the description title plus three payment-type images take
				// its place, and AddAccountVisible shows them.
				case Interstitial.AddPaymentAccount:
					this.title = Strings.InterstitialAddPaymentAccountTitle;
					this.descriptionTitle = Strings.InterstitialAddPaymentAccountDescriptionTitle;
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
					{
						this.imagePath = "Images/wallet_logo_small";
						this.creditImagePath = "Images/credit_card_small";
						this.bankImagePath = "Images/bank_small";
						this.debitImagePath = "Images/debit_card_small";
					}
					else
					{
						this.imagePath = "Images/wallet_logo_large";
						this.creditImagePath = "Images/credit_card_large";
						this.bankImagePath = "Images/bank_large";
						this.debitImagePath = "Images/debit_card_large";
					}
					return;
				case Interstitial.StreamingService:
				case Interstitial.StreamingServiceLimited:
					// The payment count picks the title, description and primary text: zero or
					// less shows the intro text, one to three ask for another bill, four offers
					// the reward, and five or more marks it complete.
					int payments = GetParameterAsInt32 ("Payments");

					if (this.interstitial == Interstitial.StreamingServiceLimited) {
						// Set first so the limited variant shows its own secondary text, unless
						// the five-or-more branch below replaces it with the message-us text.
						secondaryActionText = Strings.CommandExpiresLearnMore;
					}

					if (payments <= 0) {
						this.title = Strings.InterstitialNetflixTitle;
						if (this.interstitial == Interstitial.StreamingServiceLimited) {
							this.description = Strings.InterstitialNetflixNoMonthDescription;
						} else {
							this.description = Strings.InterstitialNetflixDescription;
						}
						this.primaryActionText = Strings.CommandPayingBillNow;
					} else if (payments == 1) {
						this.title = Strings.InterstitialNetflixOnePaymentTitle;
						this.description = Strings.InterstitialNetflixOnePaymentDescription;
						this.primaryActionText = Strings.CommandPayAnotherBill;
					} else if (payments == 2) {
						this.title = Strings.InterstitialNetflixTwoPaymentsTitle;
						this.description = Strings.InterstitialNetflixTwoPaymentsDescription;
						this.primaryActionText = Strings.CommandPayAnotherBill;
					} else if (payments == 3) {
						this.title = Strings.InterstitialNetflixThreePaymentsTitle;
						this.description = Strings.InterstitialNetflixThreePaymentsDescription;
						this.primaryActionText = Strings.CommandPayAnotherBill;
					} else if (payments == 4) {
						this.title = Strings.InterstitialNetflixFourPaymentsTitle;
						this.description = Strings.InterstitialNetflixFourPaymentsDescription;
						this.primaryActionText = Strings.CommandGetNetflixFree;
					} else if (payments >= 5) {
						// Only the presence of "HasNetflix" is checked, not its value, to choose
						// between the completed text and the prompt to add the service.
						bool hasNetflix = HasParameter ("HasNetflix");
						this.title = Strings.InterstitialNetflixCompleteTitle;
						this.secondaryActionText = Strings.CommandQuestionsMessageUs;
						if (hasNetflix) {
							this.description = Strings.InterstitialNetflixCompleteDescription;
							this.primaryActionText = Strings.CommandNetflixClose;
						} else {
							this.description = Strings.InterstitialNetflixCompleteAddDescription;
							this.primaryActionText = Strings.CommandAddNetflix;
						}
					}
					// Every streaming screen uses large text, whatever its payment count.
					this.isTextLarge = true;
					if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
						this.imagePath = "Images/netflix_logo_small";
					else
						this.imagePath = "Images/netflix_logo_large";
					return;
				case Interstitial.TimelineTabIntro: {
						this.title = Strings.InterstitialTimlineTitle;
						this.description = Strings.InterstitialTimlineDescription;
						this.primaryActionText = Strings.CommandCheckItOutNow;
						this.isTimelineInterstitial = true;
						// Records in settings that the timeline intro was seen as soon as the
						// screen is filled, before any button is pressed. This case sets no image
						// path, so ImagePath stays null.
						this.Client.UpdateSettings (timelineInterstitialSeen: true);
						return;
					}
			}
		}

		/// <summary>
		/// The two streaming kinds and the two penalty and payment kinds get fixed colors and
		/// backgrounds and return early; every other kind draws a random color and background pair
		/// from the table below.
		/// </summary>
		void PopulateColor ()
		{
			if (this.interstitial == Interstitial.OutsmartPenalties) {
				this.color = "#c15060";
				this.backgroundPath = "Images/background_start_new_red";
				return;
			}

			if (this.interstitial == Interstitial.PaymentOptions) {
				this.color = "#e9a380";
				this.backgroundPath = "Images/background_start_new_red";
				this.isButtonInverted = true;
				return;
			}

			if (this.interstitial == Interstitial.StreamingService) {
				this.color = "#e50914";
				this.backgroundPath = "Images/background_start_new_black";
				this.isButtonInverted = true;
				return;
			} else if (this.interstitial == Interstitial.StreamingServiceLimited) {
				this.color = "#e50914";
				this.backgroundPath = "Images/background_netflix";
				this.isButtonInverted = true;
				return;
			}

			// Each color is the key for the background image that goes with it, so one index
			// yields a matching pair.
			var backgroundDictionary = new Dictionary<string, string> {
				{ "#f27c43", "Images/background_start_new_orange" },
				{ "#2ab3ff", "Images/background_start_new_blue" },
				{ "#8f79de", "Images/background_start_new_purple" },
				{ "#6be1ce", "Images/background_start_new_teal" },
				{ "#f9c735", "Images/background_start_new_yellow" },
				{ "#75bc2a", "Images/background_start_new_green" },
			};

			// Removes one pairing for some kinds so those screens never draw it; the remaining
			// entries keep their pairing.
			switch (this.interstitial) {
				case Interstitial.DontMissBills:
					backgroundDictionary.Remove ("#f27c43");
					break;
				case Interstitial.WorriedAboutSecurity:
					backgroundDictionary.Remove ("#2ab3ff");
					break;
				case Interstitial.AddPaymentAccount:
					backgroundDictionary.Remove ("#6be1ce");
					break;
				case Interstitial.Theme:
					backgroundDictionary.Remove ("#f9c735");
					backgroundDictionary.Remove ("#6be1ce");
					break;
			}

			var rand = new Random ();
			// Random.Next excludes its upper bound. With all six entries the index is 0 to 5; for
			// DontMissBills one entry is removed and the index is 0 to 4.
			int index = rand.Next (0, backgroundDictionary.Count);

			// A Dictionary enumerates Keys and Values in the same order, so the same index gives
			// the color and its paired background.
			this.color = backgroundDictionary.Keys.ElementAt (index);
			this.backgroundPath = backgroundDictionary.Values.ElementAt (index);
		}

		/// <summary>
		/// A kind with no case here leaves the description and background unset, but the color and
		/// both button texts are still assigned.
		/// </summary>
		void PopulateLifestyleInterstitial()
		{
			switch (this.interstitial)
			{
				case Interstitial.WomanPointing:
					this.description = Strings.InterstitialWomanPointingDescription;
					this.backgroundPath = "Images/background_woman_pointing";
					break;
				case Interstitial.GuyPlayingGuitar:
					this.description = Strings.InterstitialGuyPlayingGuitarDescription;
					this.backgroundPath = "Images/background_guy_playing_guitar";
					break;
				case Interstitial.ManGettingCoffee:
					this.description = Strings.InterstitialManOnBusDescription;
					this.backgroundPath = "Images/background_man_on_bus";
					break;
				case Interstitial.WomanTalkingWithFriends:
					this.description = Strings.InterstitialWomanOnPhoneDescription;
					this.backgroundPath = "Images/background_woman_on_phone";
					break;
				case Interstitial.WomanLaughing:
					this.description = Strings.InterstitialWomanLaughingDescription;
					this.backgroundPath = "Images/background_woman_laughing";
					break;
			}

			this.color = "#000000";
			this.primaryActionText = Strings.InterstitialLifestyleButton;
			this.secondaryActionText = Strings.CommandLearnMore;
		}

		/// <summary>
		/// Sets no description or color, and the background is fixed rather than drawn at random.
		/// </summary>
		void PopulateThemeIntersitial () {
			this.title = Strings.InterstitialThemeTitle;
			this.primaryActionText = Strings.CommandChangeThemeNow;
			this.backgroundPath = "Images/background_start_new_gray";
			if ((!DeviceInfo.IsTall && DeviceInfo.IsNarrow) || DeviceInfo.IsShort)
				this.imagePath = "Images/themes_icon_small";
			else
				this.imagePath = "Images/themes_icon_large";
		}

		/// <summary>
		/// Receives the theme as the int command parameter and casts it to Theme without a range
		/// check.
		/// </summary>
		void ThemeAction(int curTheme)
		{
			this.CurrentTheme = (Theme)curTheme;
		}

		/// <summary>
		/// The try-now analytics call fires for every kind before the branch. The theme path waits
		/// on an asynchronous settings save; every other kind invokes the success callback and
		/// returns straight to the entry point.
		/// </summary>
		void PrimaryAction ()
		{
			this.Analytics.OnInterstitialTryNow(this.interstitial);
			if (IsTheme) {
				// IsBusy stays true until the settings callback runs, and the callback clears it
				// whether or not the save failed.
				IsBusy = true;
				Theme previousTheme = currentTheme;
				// Despite the local's name, this is the theme chosen on this screen, and it is the
				// value sent to analytics and to the settings update.
				this.Analytics.OnThemeUpdated (previousTheme, false);
				this.Client.UpdateSettings (theme: previousTheme, themeViewed: true, callback: (error) => {
					IsBusy = false;
					// The callback can arrive after the view model has been disposed; the check
					// skips the error box and navigation in that case.
					if (!IsDisposed) {
						if (error != null) {
							MessageBox.ShowError (error);
						} else {
							Navigator.Back ();
						}
					}
				});
			} else {
				this.InvokeCallback ();
				Navigator.BackToEntryPoint ();
			}
		}

		/// <summary>
		/// A completed streaming screen with five or more payments goes to support, matching its
		/// message-us secondary text. Every other kind opens a help topic chosen by kind.
		/// </summary>
		void SecondaryAction()
		{
			this.Analytics.OnInterstitialLearnMore(this.interstitial);
		    if ((this.interstitial == Interstitial.StreamingService || this.interstitial == Interstitial.StreamingServiceLimited)
		        && GetParameterAsInt32("Payments") >= 5
		    ) {
			    // The cancel callback runs before support opens, so the caller learns the screen
			    // ended without the primary action.
			    InvokeCancelCallback();
			    Navigator.ViewSupport();
			    return;
		    }
            // Default help topic for kinds with no case in the switch below.
            var itemDetailId = "122c44ead19d4612990e923c0964cd1a";
            switch (this.interstitial)
            {
                case Interstitial.DontMissBills:
                case Interstitial.WorriedAboutSecurity:
                case Interstitial.AccurateBalance:
                    itemDetailId = "befa77bf985b40d8860e857144d5925f";
                    break;
                case Interstitial.OutsmartPenalties:
                    itemDetailId = "8c1518c9ad31453cae65435cc6ed61de";
                    break;
                case Interstitial.StreamingService:
                case Interstitial.StreamingServiceLimited:
                    itemDetailId = "56b7f8a9a4374c89b3809ef54d1a61aa";
                    break;
                case Interstitial.TimelineTabIntro:
                    itemDetailId = "bd453fa56ab146e48f547815dba20884";
                    break;
            }
            Navigator.ViewHelpTopicPopup(itemDetailId);
		}

		/// <summary>
		/// The cancel callback and analytics run for every kind, but only PaymentOptions navigates,
		/// to the subscription settings.
		/// </summary>
		void AlternateAction()
		{
			InvokeCancelCallback();
			this.Analytics.OnInterstitialAlternateAction(this.interstitial);
			switch (this.interstitial) {
			case Interstitial.PaymentOptions:
				Navigator.ViewSubscriptionSetting();
				break;
			}
		}

		/// <summary>
		/// Reports the close, tells the caller through the cancel callback, then returns to the
		/// entry point. The cancel callback runs before navigation, so the caller hears of the
		/// close before the screen is removed.
		/// </summary>
		void Close()
		{
			this.Analytics.OnInterstitialClose(this.interstitial);
			InvokeCancelCallback();
			Navigator.BackToEntryPoint();
		}
	}
}
