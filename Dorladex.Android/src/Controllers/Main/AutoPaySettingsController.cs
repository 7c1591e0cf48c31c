/*
 * Builds the screen that configures automatic payment for one bill. OnInitialized sets only the
 * title, the logo converter and a gear button. OnInitializeDeferred builds the bill view and the
 * follow-up overlay, filling a BillView with a status item, a learn-more link, a save button, a
 * disabled-message panel and three pickers, all bound to the view model. The status item, the
 * learn-more link and the amount and date pickers hide while ShowAutoPayDisabledMessage is true,
 * and the disabled panel shows only then, so the two sets replace each other. Each picker
 * reconfigures the shared action sheet, then offers choices that pass an enum value to a
 * view-model command.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controllers.Main
{
	[Activity (Name = "com.dorladex.android.AutoPaySettingsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class AutoPaySettingsController : DorladexController
	{
		public AutoPaySettingsController () 
			: base (new AutoPaySettingsViewModel()) { }

		/// <summary>
		/// Created and disposed together with the controller. The bill logo built in
		/// OnInitializeDeferred binds through its own LogoToImageConverter instead.
		/// </summary>
		CachedLogoToImageConverter logoConverter;

		protected override void OnInitialized()
		{
			this.logoConverter = new CachedLogoToImageConverter();

			this.Title = Strings.AutoPayConfigureTitle;
			this.AddNavigationBarButtons();
		}

		protected override void OnInitializeDeferred()
		{
			var model = this.GetViewModel<AutoPaySettingsViewModel> ();
			var failureColorConverter = new BooleanToColorConverter (Colors.BillAmountPastDue, Colors.BillAmount);

			// Follow-up
			var followUp = new FollowUpOverlay() {
				FollowUpBinding = new Binding(model, "FollowUp"),
				IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
				IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
				OperationCompletedImage = new MBImage("Images/bill_complete"),
				OperationCompletedTextBinding = new Binding(model, "OperationCompletedText"),
				OperationCompletedTooltipBinding = new Binding(model, "OperationCompletedTooltip"),
				OperationPendingTextBinding = new Binding(model, "OperationPendingText")
			};

			// Content
			var bill = new BillView() {
				BillerDisplayNameBinding = new Binding(model, "BillerDisplayName"),
				BillerLogoBinding = new Binding(model, "Logo", new LogoToImageConverter()),
				BillDisplayNameBinding = new Binding(model, "BillDisplayName"),

				CanPull = false,
				IsBillInstructionArrowVisible = false,
				IsButtonTest = true,

				IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
				IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
			};

			// Each helper adds its part through a different BillView method. The pickers come
			// last, added in amount, date, account order.
			this.AddDetails(bill);
			this.AddLearnMore(bill);
			this.AddPayButton(bill);
			this.AddScheduledAutomaticContent(bill);
			this.AddPickers(bill);

			bill.IsReadyBinding = new Binding(model, "IsReady");

			// Add controls
			this.AddControlView(bill);
			this.AddOverlay(followUp);
		}

		protected override void OnDisposed()
		{
			if (this.logoConverter != null) {
				this.logoConverter.Dispose();
				this.logoConverter = null;
			}
		}

		void AddNavigationBarButtons ()
		{
			var model = this.GetViewModel<AutoPaySettingsViewModel> ();

			// The sheet's items are built when the gear is tapped, not here. IsEnabled and
			// IsSwitchAvailable are therefore read at tap time. If both are false, Show receives
			// an empty array.
			var gearCommand = new Command(() => {
				var action_sheet = this.ActionSheet;
				action_sheet.Image = new MBImage("Images/action_title_gear");
				action_sheet.Title = Strings.ActionSheetOptions;
				action_sheet.IsHelpVisible = false;

				var items = new System.Collections.Generic.List<ActionSheetTextItem>();

				// The cancel entry is flagged destructive, and its text comes from the CancelText
				// binding.
				if (model.IsEnabled) {
					items.Add(new ActionSheetTextItem() {
						Command = model.CancelCommand,
						Image = new MBImage("Images/action_item_disable"),
						TextBinding = new Binding(model, "CancelText"),
						IsDestructive = true
					});
				}

				// The switch entry's image follows IsPrismAutoPay, choosing between the automark
				// and autopay icons.
				if (model.IsSwitchAvailable) {
					items.Add(new ActionSheetTextItem() {
						Command = model.SwitchCommand,
						ImageBinding = new Binding(model, "IsPrismAutoPay", new BooleanToImageConverter("Images/action_item_automark", "Images/action_item_autopay")),
						TextBinding = new Binding(model, "SwitchText")
					});
				}

				action_sheet.Show(items.ToArray());
			});

			// The gear button shows only while IsOptionsAvailable holds, so the options sheet
			// cannot be opened otherwise.
			this.AddRightBarButton (new NavigationBarImageButton {
				Command = gearCommand,
				Image = new MBImage ("Images/command_gear"),
				IsVisibleBinding = new Binding (model, "IsOptionsAvailable")
			});
		}

		void AddPickers (BillView bill)
		{
			var model = this.GetViewModel<AutoPaySettingsViewModel> ();

			// Amount
			var amount = new BillViewPicker () {
				Command = new Command(this.ShowAmountPicker),
				DetailsBinding = new Binding(model, "SelectedAmountDetails"),
				Image = new MBImage("Images/bill_amount"),
				IsEnabled = true,
				IsVisibleBinding = new Binding(model, "ShowAutoPayDisabledMessage", new InvertBooleanConverter()),
				LevelBinding = new Binding(model, "SelectedAmountNoticeLevel"),
				TitleBinding = new Binding(model, "SelectedAmountTitle")
			};

			// Date
			var dateImage = new DateTimeToImageConverter();
			// Like the amount picker, this picker hides while the disabled message is shown. Its
			// Command opens the date action sheet.
			var date = new BillViewPicker () {
				Command = new Command(this.ShowDatePicker),
				DetailsBinding = new Binding(model, "SelectedDateDetails"),
				Image = new MBImage("Images/date_empty"),
				IsEnabled = true,
				IsVisibleBinding = new Binding(model, "ShowAutoPayDisabledMessage", new InvertBooleanConverter()),
				LevelBinding = new Binding(model, "SelectedDateNoticeLevel"),
				TitleBinding = new Binding(model, "SelectedDateTitle")
			};

			// Account
			var account = new BillViewPicker() {
				Command = new Command(this.ShowAccountPicker),
				DetailsBinding = new Binding(model, "SelectedAccountDetails"),
				Image = new MBImage("Images/bill_account"),
				IsEnabled = true,
				IsVisibleBinding = new Binding(model, "IsAccountAvailable"),
				LevelBinding = new Binding(model, "SelectedAccountNoticeLevel"),
				NoticeBinding = new Binding(model, "SelectedAccountNotice"),
				TitleBinding = new Binding(model, "SelectedAccountTitle")
			};

			// The account picker's visibility depends on IsAccountAvailable instead of the
			// disabled-message flag. It is the only picker with a NoticeBinding.
			bill.AddPicker (amount);
			bill.AddPicker (date);
			bill.AddPicker (account);
		}

		void AddPayButton (BillView bill)
		{
			var model = this.GetViewModel<AutoPaySettingsViewModel>();

			// While IsBusy holds, the button shows progress and the inverted binding disables it,
			// so the save cannot be started twice. The text from SaveCommandText is rendered as
			// Markdown.
			var save = new Button (MBButtonStyle.Theme) {
				Command = model.SaveCommand,
				IsVisibleBinding = new Binding(model, "IsSaveButtonVisible"),
				IsProgressVisibleBinding = new Binding(model, "IsBusy"),
				IsEnabledBinding = new Binding(model, "IsBusy", new InvertBooleanConverter()),
				TextBinding = new Binding(model, "SaveCommandText"),
				TextFont = Fonts.FontMediumBold,
				TextFormat = MBTextFormat.Markdown
			};

			bill.AddPayButton (save);
		}

		void AddScheduledAutomaticContent (BillView bill)
		{
			var model = this.GetViewModel<AutoPaySettingsViewModel>();

			// This panel is the counterpart of the normal settings and shows only while
			// ShowAutoPayDisabledMessage is true.
			var layout = new VerticalGrid() {
				BackgroundColor = Colors.White,
				Padding = new MBThickness(0, 12, 10, 12),
				IsVisibleBinding = new Binding(model, "ShowAutoPayDisabledMessage")
			};

			layout.Add(MBGridSizing.Auto, new Label() {
				Font = Fonts.FontLargeBold,
				Text = Strings.AutoPayBummer,
				TextAlignment = MBTextAlignment.Center
			});
			layout.Add(MBGridSizing.Fixed, 15);
			// DeviceInfo.IsSmall selects the smaller header image.
			layout.Add(MBGridSizing.Auto, MBGridAlignment.Center, (DeviceInfo.IsSmall ? new ImageView("Images/header_biller_autopay_small") : new ImageView("Images/header_biller_autopay")));
			layout.Add(MBGridSizing.Fixed, 15);
			layout.Add(MBGridSizing.Auto, new Label() {
				Font = Fonts.FontSmall,
				TextBinding = new Binding(model, "AutoPayDisabledMessage"),
				TextAlignment = MBTextAlignment.Center
			});
			layout.Add(MBGridSizing.Fixed, 15);

			// Visible only when IsAutoPayDisabled is false. For example, if the disabled message
			// shows and IsAutoPayDisabled is false, the suggestion appears under the message. If
			// IsAutoPayDisabled is true, only the message shows.
			var container = new VerticalGrid() {
				IsVisibleBinding = new Binding(model, "IsAutoPayDisabled", new InvertBooleanConverter())
			};

			container.Add(MBGridSizing.Fixed, 15);
			// Short devices get the smaller bold font for the suggestion title.
			container.Add(MBGridSizing.Auto, new Label() {
				Font = DeviceInfo.IsShort ? Fonts.FontNormalBold : Fonts.FontMediumBold,
				Text = Strings.AutoPayUsePrismInstead,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.Theme
			});
			container.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontSmall,
				Text = Strings.AutoPayUsePrismInsteadDetails,
				TextAlignment = MBTextAlignment.Center
			});

			layout.Add(MBGridSizing.Auto, container);

			bill.AddCustomView (layout);
		}

		void AddDetails (BillView bill)
		{
			var model = this.GetViewModel<AutoPaySettingsViewModel>();

			// Text and image colour use the same rule: green when IsEnabled is true, gray
			// otherwise.
			var item = new BillViewItem() {
				ImageBinding = new Binding(model, "IsPrismAutoPay", new BooleanToImageConverter("Images/bill_autopay", "Images/bill_automark")),
				TextBinding = new Binding(model, "EnabledText"),
				TextFont = Fonts.FontMedium,
				TextColorBinding = new Binding(model, "IsEnabled", new BooleanToColorConverter(Colors.ThemeGreen, Colors.GrayText)),
				ImageColorBinding = new Binding(model, "IsEnabled", new BooleanToColorConverter(Colors.ThemeGreen, Colors.GrayText)),
				ImageCentered = true,
				IsVisibleBinding = new Binding(model, "ShowAutoPayDisabledMessage", new InvertBooleanConverter())
			};

			bill.AddItem (item);
		}

		void AddLearnMore(BillView bill)
		{
			var model = this.GetViewModel<AutoPaySettingsViewModel>();

			var item = new BillViewLearnMore() { 
				Command = model.HelpCommand,
				Font = Fonts.FontSmall,
				IsImageVisible = false,
				IsVisibleBinding = new Binding(model, "ShowAutoPayDisabledMessage", new InvertBooleanConverter()),
				MessageBinding = new Binding(model, "LearnMoreMessage"),
				TextAlignment = MBTextAlignment.Center
			};

			bill.AddLearnMore(item);
		}

		/// <summary>
		/// Offers three fixed timing choices. Each passes its AutoPayDateType to SelectDateCommand.
		/// </summary>
		void ShowDatePicker ()
		{
			var model = this.GetViewModel<AutoPaySettingsViewModel>();
			var command = model.SelectDateCommand;

			// The action sheet is shared with the gear menu, which sets an image. Clearing the
			// image here stops that image from carrying over into this picker.
			this.ActionSheet.Image = null;
			this.ActionSheet.Title = Strings.ChooseDate;
			this.ActionSheet.IsHelpVisible = true;
			// Help is shown for this picker, and tapping it runs DateHelpCommand.
			this.ActionSheet.HelpCommand = model.DateHelpCommand;
			this.ActionSheet.Show(
				new ActionSheetTextItem(Strings.PayBillDateThreeDaysBefore, command, AutoPayDateType.ThreeDaysBeforeDueDate),
				new ActionSheetTextItem(Strings.PayBillDateOneDayBefore, command, AutoPayDateType.OneDayBeforeDueDate),
				new ActionSheetTextItem(Strings.CalendarDueDate, command, AutoPayDateType.DueDate)
			);
		}

		/// <summary>
		/// Amount due is always offered, and the other choices only when their flags hold. For
		/// example, with IsMinimumAvailable true and the other two flags false, the sheet lists
		/// amount due and minimum due.
		/// </summary>
		void ShowAmountPicker ()
		{
			var model = this.GetViewModel<AutoPaySettingsViewModel>();
			var command = model.SelectAmountCommand;

			this.ActionSheet.Image = null;
			this.ActionSheet.Title = Strings.ChooseAmountTitle;
			// Help is hidden here. HelpCommand keeps whatever an earlier sheet assigned.
			this.ActionSheet.IsHelpVisible = false;

			var items = new System.Collections.Generic.List<ActionSheetTextItem>();

			items.Add(new ActionSheetTextItem(Strings.AutoPayAmountDue, command, AutoPayAmountType.AmountDue));

			if (model.IsMinimumAvailable) {
				items.Add(new ActionSheetTextItem(Strings.AutoPayMinimumDue, command, AutoPayAmountType.MinimumDue));
			}

			if (model.IsBalanceAvailable) {
				items.Add(new ActionSheetTextItem(Strings.AutoPayBalance, command, AutoPayAmountType.Balance));
			}

			if (model.IsOtherAmountAvailable) {
				items.Add(new ActionSheetTextItem(Strings.ChooseAmountOther, command, AutoPayAmountType.Custom));
			}

			this.ActionSheet.Show(items.ToArray());
		}

		/// <summary>
		/// Shows one picker item whose list is bound to Accounts. A selection runs
		/// SelectAccountCommand, and help runs ViewFilteredAccountsNoticeCommand.
		/// </summary>
		void ShowAccountPicker ()
		{
			var model = this.GetViewModel<AutoPaySettingsViewModel>();

			this.ActionSheet.Image = null;
			this.ActionSheet.Title = Strings.ChooseAccountTitle;
			this.ActionSheet.IsHelpVisible = true;
			this.ActionSheet.HelpCommand = model.ViewFilteredAccountsNoticeCommand;
			this.ActionSheet.Show(
				new ActionSheetAccountPickerItem() {
					ItemsBinding = new Binding(model, "Accounts"),
					SelectCommand = model.SelectAccountCommand
				}
			);
		}
	}
}
