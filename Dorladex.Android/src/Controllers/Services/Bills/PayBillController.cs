/*
 * Builds a portrait Android screen for viewing and paying one bill, and binds its visible elements
 * to a single PayBillViewModel that each method fetches through GetViewModel. The constructor
 * hands the view model to the base and sets the title. OnInitialized adds the navigation bar
 * buttons, and OnInitializeDeferred assembles a BillView (learn-more block, pay button, pickers,
 * callout, detail rows) and a follow-up overlay, then adds both. Visibility, enablement, text and
 * colour come mostly from bindings, and the class declares no fields of its own. The model's two
 * split-test flags pick between layout variants when the screen is built. Action sheets are built
 * only when a bar button is tapped, and the hardware back button runs the model's cancel command
 * unless a popup is open.
 */
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.Bills;
using System;
using System.Linq;

namespace Dorladex.Controllers.Services.Bills
{
	/// <summary>
	/// Name sets the Java-side class name under which Android knows this activity, so changing it
	/// changes how the activity is addressed. ScreenOrientation pins the screen to portrait.
	/// </summary>
	[Android.App.Activity(Name = "com.dorladex.android.services.PayBillActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	internal class PayBillController : DorladexController, IInputController
	{
		/// <summary>
		/// Each instance creates its own PayBillViewModel and passes it to the base. Every method
		/// below gets it back with GetViewModel&lt;PayBillViewModel&gt;() instead of keeping a
		/// field.
		/// </summary>
		public PayBillController()
			: base(new PayBillViewModel())
		{
			// The title is assigned in the constructor, before either initialization hook runs.
			Title = Strings.PayBillTitle;
		}

		/// <summary>
		/// Runs before OnInitializeDeferred. Only the bar buttons and the passive message delay are
		/// set up here; the bill content is built in the deferred hook.
		/// </summary>
		protected override void OnInitialized()
		{
			AddButtons();

			PassiveMessageDelay = TimeSpan.FromSeconds(1);
		}

		/// <summary>
		/// Builds the body of the screen. Converters are created once and shared by the bindings
		/// that need them. The BillView receives its sections through the Add* helpers in a fixed
		/// sequence, and only after that is it added to the controller, followed by the overlay.
		/// </summary>
		protected override void OnInitializeDeferred()
		{
			var model = GetViewModel<PayBillViewModel>();

			// This default-sized logo converter serves only the biller logo. The virtual card row
			// in AddDetails builds its own converter with an explicit size.
			var logoConverter = new LogoToImageConverter();

			// The first colour is used for true and the second for false. With IsPastDue = true
			// the total amount is drawn in Colors.BillAmountPastDue; otherwise it uses
			// Colors.BillAmount.
			var boolColorBillOverdueConverter = new BooleanToColorConverter(Colors.BillAmountPastDue, Colors.BillAmount);

			// The overlay binds the same IsOperationPending and IsOperationCompleted properties as
			// the bill view below, so both react to the same change in the model. The completed
			// image is fixed, while its text and tooltip are bound.
			var followUpOverlay = new FollowUpOverlay
			{
				FollowUpBinding = new Binding(model, nameof(model.FollowUp)),
				IsOperationCompletedBinding = new Binding(model, nameof(model.IsOperationCompleted)),
				IsOperationPendingBinding = new Binding(model, nameof(model.IsOperationPending)),
				OperationCompletedImage = new MBImage("Images/bill_complete"),
				OperationCompletedTextBinding = new Binding(model, nameof(model.OperationCompletedText)),
				OperationCompletedTooltipBinding = new Binding(model, nameof(model.OperationCompletedTooltip)),
				OperationPendingTextBinding = new Binding(model, nameof(model.OperationPendingText))
			};

			// CanPullBinding and IsBillInstructionArrowVisibleBinding both follow CanSubmit, so
			// these two states always agree. The stamp image comes from BillStampType through its
			// own converter, and the amount colour comes from IsPastDue through the converter
			// above.
			var billView = new BillView
			{
				BillerDisplayNameBinding = new Binding(model, nameof(model.BillerDisplayName)),
				BillerLogoBinding = new Binding(model, nameof(model.BillerLogo), logoConverter),
				BillDisplayNameBinding = new Binding(model, nameof(model.BillDisplayName)),
				BillInstructionsBinding = new Binding(model, nameof(model.BillInstructions)),
				CanPullBinding = new Binding(model, nameof(model.CanSubmit)),
				IsBillInstructionArrowVisibleBinding = new Binding(model, nameof(model.CanSubmit)),
				IsButtonTestBinding = new Binding(model, nameof(model.IsSplitTestButton)),
				IsButtonTestV2Binding = new Binding(model, nameof(model.IsSplitTestButtonV2)),
				IsFooterVisibleBinding = new Binding(model, nameof(model.IsFooterVisible)),
				IsOperationCompletedBinding = new Binding(model, nameof(model.IsOperationCompleted)),
				IsOperationPendingBinding = new Binding(model, nameof(model.IsOperationPending)),
				IsStampImageVisibleBinding = new Binding(model, nameof(model.IsPaidStampVisible)),
				PayCommand = model.PayCommand,
				TotalAmountBinding = new Binding(model, nameof(model.TotalAmount)),
				TotalAmountColorBinding = new Binding(model, nameof(model.IsPastDue), boolColorBillOverdueConverter),
				TotalAmountTextBinding = new Binding(model, nameof(model.TotalAmountText)),
				StampImageBinding = new Binding(model, nameof(model.BillStampType), new BillStampToImageConverter())
			};

			// The learn-more block is optional. Which variant gets added, if any, depends on the
			// split-test flags as they stand at this moment.
			AddLearnMore(billView);

			// A separate pay button is added only in the IsSplitTestButton variant. The bill
			// view's own PayCommand is set in every case.
			AddPayButton(billView);

			// The amount, date and account pickers, shown and enabled together.
			AddPickers(billView);

			AddCallouts(billView);

			// Adds every detail row. Their visibility is decided later by bindings, not here.
			AddDetails(billView);

			// The readiness binding is attached only after all sections have been handed to the
			// bill view.
			billView.IsReadyBinding = new Binding(model, nameof(model.IsReady));

			// The bill view is added to the controller before the overlay.
			AddControlView(billView);

			AddOverlay(followUpOverlay);
		}

		/// <summary>
		/// The hardware back button either goes to the base handling or cancels, never both.
		/// </summary>
		protected override void OnPhysicalBackButtonPressed()
		{
			// While a popup is open, the base handling runs and the method returns, so the model's
			// CancelCommand is not executed.
			if (HasPopup)
			{
				base.OnPhysicalBackButtonPressed();

				return;
			}

			var model = GetViewModel<PayBillViewModel>();

			// With no popup open, this is the same CancelCommand as the on-screen back button in
			// AddButtons, so both ways of going back behave alike. The parameter is null.
			model.CancelCommand.Execute(null);
		}

		/// <summary>
		/// Creates the documents and options commands and the three bar buttons. Both commands
		/// build their action sheet at tap time, so the items reflect the model's flags at that
		/// moment, not at setup.
		/// </summary>
		private void AddButtons()
		{
			var model = GetViewModel<PayBillViewModel>();

			// The options sheet lists, in order: pay (when CanSubmit), dismiss, skip, cancel
			// payment, view biller, report, and help. For example, with CanSubmit false, only skip
			// visible and help hidden, the sheet holds three items: skip, view biller, report.
			var optionsCommand = new Command(delegate
			{
				// Nothing is shown when CanSelect is false, even if a tap gets through. The same
				// property also drives the button's enabled binding.
				if (!model.CanSelect)
					return;

				// A new list is built on every tap, so items never pile up across taps.
				var items = new System.Collections.Generic.List<ActionSheetTextItem>();

				if (model.CanSubmit)
				{
					// This item runs ConfirmPayCommand, not the PayCommand the bill view uses. Its
					// bound text is rendered as Markdown.
					items.Add(new ActionSheetTextItem
					{
						Command = model.ConfirmPayCommand,
						Image = new MBImage("Images/action_item_pay"),
						TextBinding = new Binding(model, nameof(model.PayCommandText)),
						TextFormat = MBTextFormat.Markdown
					});
				}

				if (model.IsDismissCommandVisible)
				{
					items.Add(new ActionSheetTextItem
					{
						Command = model.DismissCommand,
						Image = new MBImage("Images/action_item_dismiss"),
						TextBinding = new Binding(model, nameof(model.DismissCommandText))
					});
				}

				if (model.IsSkipCommandVisible)
				{
					items.Add(new ActionSheetTextItem
					{
						Command = model.SkipCommand,
						Image = new MBImage("Images/action_item_skip"),
						TextBinding = new Binding(model, nameof(model.SkipCommandText))
					});
				}

				// Cancel payment reuses the skip image, and its text is a fixed string rather than
				// a binding.
				if (model.IsCancelPaymentCommandVisible)
				{
					items.Add(new ActionSheetTextItem
					{
						Command = model.CancelPaymentCommand,
						Image = new MBImage("Images/action_item_skip"),
						Text = Strings.CommandCancelPayment
					});
				}

				// View biller and report are added unconditionally, so the options sheet always
				// has at least two items.
				items.Add(new ActionSheetTextItem
				{
					Command = model.ViewServiceCommand,
					Image = new MBImage("Images/action_item_biller"),
					Text = Strings.CommandViewBiller
				});

				items.Add(new ActionSheetTextItem
				{
					Command = model.ReportCommand,
					Image = new MBImage("Images/action_item_problem"),
					Text = Strings.CommandReportAProblem
				});

				if (model.IsHelpCommandVisible)
				{
					items.Add(new ActionSheetTextItem
					{
						Command = model.HelpCommand,
						Image = new MBImage("Images/action_item_help"),
						Text = Strings.CommandHelp
					});
				}

				// ActionSheet is shared with the documents command, which sets a different image
				// and title. Both are set before each Show so the other command's values never
				// carry over.
				ActionSheet.Image = new MBImage("Images/action_title_gear");
				ActionSheet.Title = Strings.ActionSheetOptions;
				ActionSheet.Show(items.ToArray());
			});

			// The documents command either starts statement enrolment or shows a sheet of
			// statements.
			var documentsCommand = new Command(delegate
			{
				if (!model.CanSelect)
					return;

				// When the user is not enrolled, the enrolment command runs instead of a document
				// list, and no sheet is shown.
				if (!model.IsEnrolledInStatements)
				{
					model.EnrollStatementsCommand.Execute(null);

					return;
				}

				// At most the first three documents are listed, each passing the document itself
				// as the parameter to ViewDocumentCommand. The query is lazy and runs at ToArray.
				// With five documents the sheet shows three plus "view all"; with none it shows
				// only "view all".
				var documents = model.Documents.Take(3).Select(d => new ActionSheetTextItem
				{
					Text = d.Name,
					Image = new MBImage("Images/command_pdf"),
					Command = model.ViewDocumentCommand,
					CommandParameter = d
				});

				// Enumerable.Append returns a new sequence rather than changing the old one, so
				// the result has to be assigned back.
				documents = documents.Append(new ActionSheetTextItem
				{
					Text = Strings.CommandViewAllStatements,
					Image = new MBImage("Images/action_item_bills"),
					Command = model.ViewAllDocumentsCommand
				});

				ActionSheet.Image = new MBImage("Images/command_pdf");
				ActionSheet.Title = Strings.StatementsHeader;
				ActionSheet.Show(documents.ToArray());
			});

			// The documents button is added before the gear button. Its visibility and enablement
			// are bound to separate properties, so it can be visible but disabled.
			AddRightBarButton(new NavigationBarImageButton
			{
				Command = documentsCommand,
				Image = new MBImage("Images/command_pdf"),
				IsEnabledBinding = new Binding(model, nameof(model.CanSelect)),
				IsVisibleBinding = new Binding(model, nameof(model.IsDocumentButtonVisible))
			});

			// The gear button has no visibility binding. When CanSelect is false it is disabled
			// but still shown.
			AddRightBarButton(new NavigationBarImageButton
			{
				Command = optionsCommand,
				Image = new MBImage("Images/command_gear"),
				IsEnabledBinding = new Binding(model, nameof(model.CanSelect))
			});

			// Shares CancelCommand with the hardware back path in OnPhysicalBackButtonPressed.
			AddLeftBarButton(new NavigationBarBackButton { Command = model.CancelCommand });
		}

		/// <summary>
		/// The flags are read once, not bound, so a later change does not swap the variant.
		/// IsSplitTestButtonV2 is checked first and wins when both flags are true. When only
		/// IsSplitTestButton is true, no learn-more block is added.
		/// </summary>
		private void AddLearnMore(BillView bill)
		{
			var controller = GetViewModel<PayBillViewModel>();

			if (controller.IsSplitTestButtonV2)
			{
				// The V2 variant has a fixed lock image that is always visible, runs
				// SecurityCommand and shows the bound security message.
				var learnMore = new BillViewLearnMore
				{
					Command = controller.SecurityCommand,
					Font = Fonts.FontSmall,
					Image = new MBImage("Images/lock"),
					IsImageVisible = true,
					IsVisibleBinding = new Binding(controller, nameof(controller.IsSecurityMessageVisible)),
					MessageBinding = new Binding(controller, nameof(controller.SecurityMessage))
				};

				bill.AddLearnMore(learnMore);
			}
			else if (!controller.IsSplitTestButton)
			{
				// The images are listed in the same order as the three flag bindings below:
				// promise, security, upsell. Reordering either list would pair images with the
				// wrong flags.
				var multiConverter = new MultiBooleanToImageConverter(new[] { new MBImage("Images/promise"), new MBImage("Images/lock"), new MBImage("Images/star") });

				// Image and image visibility are both computed from the same three flags through
				// different converters. Alignment is centred when IsLearnMorePromise is true and
				// left otherwise.
				var learnMore = new BillViewLearnMore
				{
					Command = controller.LearnMoreCommand,
					CommandTextBinding = new Binding(controller, nameof(PayBillViewModel.LearnMoreCommandText)),
					Font = Fonts.FontSmall,
					ImageBinding = new MultiBinding
					(
						new[]
						{
							new Binding(controller, nameof(controller.IsLearnMorePromise)),
							new Binding(controller, nameof(controller.IsLearnMoreSecurity)),
							new Binding(controller, nameof(controller.IsLearnMoreUpsell))
						},
						multiConverter
					),
					IsBoxedBinding = new Binding(controller, nameof(controller.IsLearnMoreBoxed)),
					IsImageVisibleBinding = new MultiBinding
					(
						new[]
						{
							new Binding(controller, nameof(controller.IsLearnMorePromise)),
							new Binding(controller, nameof(controller.IsLearnMoreSecurity)),
							new Binding(controller, nameof(controller.IsLearnMoreUpsell))
						},
						new MultiBooleanOrToBooleanConverter()
					),
					IsVisibleBinding = new Binding(controller, nameof(controller.IsLearnMoreVisible)),
					MessageBinding = new Binding(controller, nameof(controller.LearnMoreMessage)),
					TextAlignmentBinding = new Binding(controller, nameof(controller.IsLearnMorePromise), new BooleanToTextAlignmentConverter(MBTextAlignment.Center, MBTextAlignment.Left))
				};

				bill.AddLearnMore(learnMore);
			}
		}

		/// <summary>
		/// Adds a dedicated pay button only in the IsSplitTestButton variant. In that variant
		/// AddLearnMore adds nothing unless V2 is also set.
		/// </summary>
		private void AddPayButton(BillView bill)
		{
			var controller = GetViewModel<PayBillViewModel>();

			// Read once at build time, like the flags in AddLearnMore.
			if (controller.IsSplitTestButton)
			{
				// The button shows only while CanPay is true, runs the same PayCommand as the bill
				// view, and renders its bound text as Markdown.
				var button = new Button(MBButtonStyle.Theme)
				{
					Command = controller.PayCommand,
					IsVisibleBinding = new Binding(controller, nameof(controller.CanPay)),
					TextBinding = new Binding(controller, nameof(controller.PayCommandText)),
					TextFont = Fonts.FontMediumBold,
					TextFormat = MBTextFormat.Markdown
				};

				bill.AddPayButton(button);
			}
		}

		/// <summary>
		/// Adds three pickers that share CanSelect for enablement and CanPay for visibility, so
		/// they appear, disappear and lock together.
		/// </summary>
		private void AddPickers(BillView bill)
		{
			var model = GetViewModel<PayBillViewModel>();

			// The amount picker has a fixed image, bound details and title, and a notice whose
			// level is bound separately.
			bill.AddPicker(new BillViewPicker
			{
				Command = model.ChooseAmountCommand,
				DetailsBinding = new Binding(model, nameof(model.SelectedAmountDetails)),
				Image = new MBImage("Images/bill_amount"),
				IsEnabledBinding = new Binding(model, nameof(model.CanSelect)),
				IsVisibleBinding = new Binding(model, nameof(model.CanPay)),
				LevelBinding = new Binding(model, nameof(model.SelectedAmountNoticeLevel)),
				NoticeBinding = new Binding(model, nameof(model.SelectedAmountNotice)),
				TitleBinding = new Binding(model, nameof(model.SelectedAmountTitle))
			});

			// The date picker's image is derived from SelectedDateDate. Unlike the other two
			// pickers it has no notice binding, only a level.
			var dateConverter = new DateTimeToImageConverter();

			bill.AddPicker(new BillViewPicker
			{
				Command = model.ChooseDateCommand,
				DetailsBinding = new Binding(model, nameof(model.SelectedDateDetails)),
				ImageBinding = new Binding(model, nameof(model.SelectedDateDate), dateConverter),
				IsEnabledBinding = new Binding(model, nameof(model.CanSelect)),
				IsVisibleBinding = new Binding(model, nameof(model.CanPay)),
				LevelBinding = new Binding(model, nameof(model.SelectedDateNoticeLevel)),
				TitleBinding = new Binding(model, nameof(model.SelectedDateTitle))
			});

			// The account picker is set up the same way as the amount picker, with a fixed account
			// image.
			bill.AddPicker(new BillViewPicker
			{
				Command = model.ChooseAccountCommand,
				DetailsBinding = new Binding(model, nameof(model.SelectedAccountDetails)),
				Image = new MBImage("Images/bill_account"),
				IsEnabledBinding = new Binding(model, nameof(model.CanSelect)),
				IsVisibleBinding = new Binding(model, nameof(model.CanPay)),
				LevelBinding = new Binding(model, nameof(model.SelectedAccountNoticeLevel)),
				NoticeBinding = new Binding(model, nameof(model.SelectedAccountNotice)),
				TitleBinding = new Binding(model, nameof(model.SelectedAccountTitle))
			});
		}

		/// <summary>
		/// Adds one themed callout, shown only while IsCardPaymentsUpsellVisible is true. Its
		/// action runs ChooseFilteredAccountCommand.
		/// </summary>
		private void AddCallouts(BillView bill)
		{
			var model = GetViewModel<PayBillViewModel>();

			bill.AddCallout(new BillViewCallout
			{
				ActionCommand = model.ChooseFilteredAccountCommand,
				ActionText = Strings.CommandLearn,
				ActionTextColor = Colors.Theme,
				ActionTextFont = Fonts.FontSmallBold,
				ActionTextPressColor = Colors.ThemeDark,
				BackgroundColor = Colors.ThemeExtraExtraLight,
				BorderColor = Colors.Theme,
				Image = new MBImage("Images/bill_callout_new"),
				ImageColor = Colors.Theme,
				IsVisibleBinding = new Binding(model, nameof(model.IsCardPaymentsUpsellVisible)),
				TextBinding = new Binding(model, nameof(model.CardPaymentsUpsellText)),
				TextColor = Colors.Theme
			});
		}

		/// <summary>
		/// Adds every detail row in a fixed sequence. Most rows gate their visibility on
		/// IsVisibleBinding or IsItemVisibleBinding, while the plain amount, due and account rows
		/// set only a text binding. The cancel header and the payment confirmations row both key
		/// their colours on IsSplitTestButton, but with opposite converter pairs, and the
		/// confirmations row's box is inverted. So in either variant exactly one of the two rows is
		/// boxed.
		/// </summary>
		private void AddDetails(BillView bill)
		{
			var model = GetViewModel<PayBillViewModel>();
			// These converters serve the bill notice row. With HasErrorNotice true, the text and
			// image use ErrorText, the action uses ErrorDarkText and the pressed action uses
			// ErrorText. With false they use GrayText, Theme and ThemeDark.
			var boolColorErrorConverter = new BooleanToColorConverter(Colors.ErrorText, Colors.GrayText);
			var boolColorErrorTextButtonConverter = new BooleanToColorConverter(Colors.ErrorDarkText, Colors.Theme);
			var boolColorErrorTextButtonDarkConverter = new BooleanToColorConverter(Colors.ErrorText, Colors.ThemeDark);
			// The due date and paid date rows share this converter, while the deadline row uses
			// its own deadline converter.
			var dateDescConverter = new DateTimeToImageConverter();
			var dateDeadConverter = new DeadlineToImageConverter();

			// cancel header
			bill.AddItem(new BillViewItem
			{
				ActionTextColorBinding = new Binding(model, nameof(model.IsSplitTestButton), new BooleanToColorConverter(Colors.BillItemBoxedButton, Colors.TextButtonThemeText)),
				ActionTextPressColorBinding = new Binding(model, nameof(model.IsSplitTestButton), new BooleanToColorConverter(Colors.BillItemBoxedButtonPress, Colors.TextButtonThemePressText)),
				Image = new MBImage("Images/bill_notice"),
				ImageColorBinding = new Binding(model, nameof(model.IsSplitTestButton), new BooleanToColorConverter(Colors.BlackText, Colors.GrayText)),
				IsItemBoxedBinding = new Binding(model, nameof(model.IsSplitTestButton)),
				BoxBackgroundColor = Colors.BillItemBoxedBackground,
				BoxBorderColor = Colors.BillItemBoxedBorder,
				IsPrimaryActionVisible = true,
				IsItemVisibleBinding = new Binding(model, nameof(model.IsCancelPaymentCommandVisible)),
				PrimaryActionCommand = model.CancelPaymentCommand,
				PrimaryActionText = Strings.CommandCancelPayment,
				TextBinding = new Binding(model, nameof(model.Notice)),
				TextColorBinding = new Binding(model, nameof(model.IsSplitTestButton), new BooleanToColorConverter(Colors.BlackText, Colors.GrayText)),
				TextFlow = MBTextFlow.WordWrap,
				TextFormat = MBTextFormat.Markdown
			});

			// bill notice 
			bill.AddItem(new BillViewItem
			{
				ActionPosition = DeviceInfo.IsShort ? MBBillViewItemActionPosition.Default : MBBillViewItemActionPosition.Inline,
				ActionTextColorBinding = new Binding(model, nameof(model.HasErrorNotice), boolColorErrorTextButtonConverter),
				ActionTextPressColorBinding = new Binding(model, nameof(model.HasErrorNotice), boolColorErrorTextButtonDarkConverter),
				Image = new MBImage("Images/bill_notice"),
				ImageColorBinding = new Binding(model, nameof(model.HasErrorNotice), boolColorErrorConverter),
				IsVisibleBinding = new Binding(model, nameof(model.HasNotice)),
				PrimaryActionCommand = model.ViewNoticeCommand,
				PrimaryActionText = Strings.CommandViewNotice,
				TextBinding = new Binding(model, nameof(model.Notice)),
				TextColorBinding = new Binding(model, nameof(model.HasErrorNotice), boolColorErrorConverter),
				TextFlow = MBTextFlow.WordWrapAndTruncateLastLine,
				TextFormat = MBTextFormat.Markdown
			});

			// biller notice
			bill.AddItem(new BillViewItem
			{
				ActionTextColor = Colors.ErrorDarkText,
				ActionTextPressColor = Colors.ErrorText,
				Image = new MBImage("Images/bill_notice"),
				ImageColor = Colors.ErrorText,
				IsPrimaryActionVisible = true,
				IsVisibleBinding = new Binding(model, nameof(model.HasBillerNotice)),
				PrimaryActionCommand = model.ViewServiceCommand,
				PrimaryActionText = Strings.CommandViewBiller,
				TextBinding = new Binding(model, nameof(model.BillerNotice)),
				TextColor = Colors.ErrorText,
				TextFlow = MBTextFlow.WordWrap
			});

			// biller issue
			bill.AddItem(new BillViewItem
			{
				ActionTextColorBinding = new Binding(model, nameof(model.BillPaymentDisabled), new BooleanToColorConverter(Colors.BillRedBoxedButton, Colors.BillYellowBoxedButton)),
				ActionTextPressColorBinding = new Binding(model, nameof(model.BillPaymentDisabled), new BooleanToColorConverter(Colors.BillRedBoxedButtonPress, Colors.BillYellowBoxedButtonPress)),
				Image = new MBImage("Images/bill_notice"),
				ImageColorBinding = new Binding(model, nameof(model.BillPaymentDisabled), new BooleanToColorConverter(Colors.BillRedBoxedBorder, Colors.BillYellowBoxedBorder)),
				IsItemBoxed = true,
				BoxBackgroundColorBinding = new Binding(model, nameof(model.BillPaymentDisabled), new BooleanToColorConverter(Colors.BillRedBoxedBackground, Colors.BillYellowBoxedBackground)),
				BoxBorderColorBinding = new Binding(model, nameof(model.BillPaymentDisabled), new BooleanToColorConverter(Colors.BillRedBoxedBorder, Colors.BillYellowBoxedBorder)),
				IsVisibleBinding = new Binding(model, nameof(model.IsBillerIssueVisible)),
				IsPrimaryActionVisible = true,
				IsSecondaryActionVisibleBinding = new Binding(model, nameof(model.BillerIssueUrl), new NullToBooleanConverter()),
				PrimaryActionCommand = model.ViewBillerIssueCommand,
				PrimaryActionText = Strings.CommandLearnMore,
				SecondaryActionCommand = model.ViewWebsiteCommand,
				SecondaryActionText = Strings.ViewWebsite,
				TextBinding = new Binding(model, nameof(model.BillerIssueNotice)),
				TextColor = Colors.BlackText,
				TextFlow = MBTextFlow.WordWrap
			});

			// pay as unregistered user
			bill.AddItem(new BillViewItem
			{
				ActionTextColor = Colors.BillItemBoxedButton,
				ActionTextPressColor = Colors.BillItemBoxedButtonPress,
				Image = new MBImage("Images/bill_notice"),
				ImageColor = Colors.BlackText,
				IsItemBoxed = true,
				BoxBackgroundColor = Colors.BillItemBoxedBackground,
				BoxBorderColor = Colors.BillItemBoxedBorder,
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.MakePaymentCommand,
				PrimaryActionTextBinding = new Binding(model, nameof(model.MakePaymentCommandText)),
				TextBinding = new Binding(model, nameof(model.MakePaymentText)),
				TextColor = Colors.BlackText,
				TextFlow = MBTextFlow.WordWrap
			});

			// update autopay settings
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_notice"),
				ImageColor = Colors.GrayText,
				IsVisibleBinding = new Binding(model, nameof(model.IsUpdateAutoPaySettingsCommandVisible)),
				PrimaryActionCommand = model.UpdateAutoPaySettingsCommand,
				PrimaryActionText = Strings.CommandUpdate,
				IsPrimaryActionVisible = true,
				Text = Strings.ViewBillNoticeShowAsPaid,
				TextColor = Colors.GrayText,
				TextFlow = MBTextFlow.WordWrapAndTruncateLastLine
			});

			// update bank automatic bill
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_notice"),
				ImageColor = Colors.BlackText,
				IsVisibleBinding = new Binding(model, nameof(model.IsUpdateBankAutomaticBillCommandVisible)),
				PrimaryActionCommand = model.UpdateBankAutomaticBillCommand,
				PrimaryActionText = Strings.CommandUpdate,
				IsItemBoxed = true,
				BoxBackgroundColor = Colors.BillItemBoxedBackground,
				BoxBorderColor = Colors.BillItemBoxedBorder,
				IsPrimaryActionVisible = true,
				Text = Strings.BillBankAutomaticUpdateFormat,
				TextColor = Colors.BlackText,
				TextFlow = MBTextFlow.WordWrapAndTruncateLastLine
			});

			// prompt to pay
			bill.AddItem(new BillViewItem
			{
				ActionTextColor = Colors.BillItemBoxedButton,
				ActionTextPressColor = Colors.BillItemBoxedButtonPress,
				Image = new MBImage("Images/bill_question"),
				ImageColor = Colors.BillItemBoxedBorder,
				IsItemBoxed = true,
				BoxBackgroundColor = Colors.BillItemBoxedBackground,
				BoxBorderColor = Colors.BillItemBoxedBorder,
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.SkipCommand,
				PrimaryActionText = Strings.CommandDontPlanToPay,
				TextBinding = new Binding(model, nameof(PayBillViewModel.PaymentsUnpaidDescription)),
				TextColor = Colors.BlackText,
				TextFlow = MBTextFlow.WordWrap
			});

			// showing minimum amount due
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_amount"),
				TextBinding = new Binding(model, nameof(model.MinimumDueText))
			});

			// showing amount due
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_amount"),
				TextBinding = new Binding(model, nameof(PayBillViewModel.AmountDueText))
			});

			// showing minimum amount left
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_amount"),
				TextBinding = new Binding(model, nameof(PayBillViewModel.MinimumRemainingText))
			});

			// showing amount left
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_amount"),
				TextBinding = new Binding(model, nameof(PayBillViewModel.AmountRemainingText))
			});

			// past due
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_amount"),
				TextBinding = new Binding(model, nameof(PayBillViewModel.PastDueText))
			});

			// amount paid
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_amount"),
				TextBinding = new Binding(model, nameof(PayBillViewModel.AmountPaidText))
			});

			// fees
			bill.AddItem(new BillViewItem
			{
				ActionPosition = MBBillViewItemActionPosition.Inline,
				ImageBinding = new Binding(model, nameof(PayBillViewModel.Fee), new FeeToImageConverter()),
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.ViewFeesCommand,
				PrimaryActionText = Strings.CommandWhatsThis,
				TextBinding = new Binding(model, nameof(PayBillViewModel.FeesText)),
				TextFlow = MBTextFlow.WordWrap
			});

			// fees paid
			bill.AddItem(new BillViewItem
			{
				ActionPosition = MBBillViewItemActionPosition.Inline,
				Image = new MBImage("Images/bill_fees_amount"),
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.ViewFeesPaidCommand,
				PrimaryActionText = Strings.CommandWhatsThis,
				TextBinding = new Binding(model, nameof(PayBillViewModel.FeesPaidText)),
				TextFlow = MBTextFlow.WordWrap
			});

			// due
			bill.AddItem(new BillViewItem
			{
				ImageBinding = new Binding(model, nameof(PayBillViewModel.DueDate), dateDescConverter),
				TextBinding = new Binding(model, nameof(PayBillViewModel.DueDateText))
			});

			// subscription
			bill.AddItem(new BillViewItem
			{
				ActionPosition = MBBillViewItemActionPosition.Inline,
				Image = new MBImage("Images/bill_subscription"),
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.ViewSubscriptionCommand,
				PrimaryActionText = Strings.CommandWhatsThis,
				TextBinding = new Binding(model, nameof(PayBillViewModel.SubscriptionText)),
				TextFlow = MBTextFlow.WordWrap
			});

			// deadline
			bill.AddItem(new BillViewItem
			{
				ImageBinding = new Binding(model, nameof(PayBillViewModel.Deadline), dateDeadConverter),
				TextBinding = new Binding(model, nameof(PayBillViewModel.DeadlineText))
			});

			// paid date
			bill.AddItem(new BillViewItem
			{
				ImageBinding = new Binding(model, nameof(PayBillViewModel.PaidDate), dateDescConverter),
				TextBinding = new Binding(model, nameof(PayBillViewModel.PaidDateText)),
				TextFlow = MBTextFlow.WordWrap
			});

			// account
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_account"),
				TextBinding = new Binding(model, nameof(PayBillViewModel.PaidWithText))
			});

			// payment code
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_code"),
				TextBinding = new Binding(model, nameof(PayBillViewModel.ConfirmationNumberText)),
				TextFlow = MBTextFlow.WordWrap
			});

			// amount satisfied
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_code"),
				TextBinding = new Binding(model, nameof(PayBillViewModel.AmountSatisfiedText))
			});

			// view payments
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_payments"),
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.ViewPaymentsCommand,
				PrimaryActionText = Strings.CommandViewPayments,
				TextBinding = new Binding(model, nameof(PayBillViewModel.PaymentsText))
			});

			// tipping upsell
			bill.AddItem(new BillViewItem
			{
				ActionPosition = MBBillViewItemActionPosition.Inline,
				Image = new MBImage("Images/bill_rocket"),
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.TipCommand,
				PrimaryActionText = Strings.CommandSendTipLong,
				Text = Strings.TippingBillUpsell,
				TextFormat = MBTextFormat.Markdown,
				TextColor = Colors.Black,
				ImageColor = Colors.Transparent,
				IsItemVisibleBinding = new Binding(model, nameof(PayBillViewModel.IsTipUpsellVisible))
			});

			// paid by virtual card upsell
			var virtualCardLogoConverter = new LogoToImageConverter(new MBSizeF(39, 24));

			// Uses a 39 by 24 logo converter instead of the default one used for the biller logo.
			// Like the virtual bank row that follows, it shows the detailed receipt action only
			// while IsDetailedReceiptAvailable is true, and the whole row only while a virtual
			// card was used.
			bill.AddItem(new BillViewItem
			{
				ActionTextColor = Colors.BillItemBoxedButton,
				ActionTextPressColor = Colors.BillItemBoxedButtonPress,
				ImageBinding = new Binding(model, nameof(PayBillViewModel.VirtualCardLogo), virtualCardLogoConverter),
				ImageColor = Colors.Transparent,
				IsItemBoxed = true,
				BoxBackgroundColor = Colors.BillItemBoxedBackground,
				BoxBorderColor = Colors.BillItemBoxedBorder,
				IsItemVisibleBinding = new Binding(model, nameof(model.IsVirtualCardUsed)),
				IsPrimaryActionVisible = true,
				IsSecondaryActionVisibleBinding = new Binding(model, nameof(model.IsDetailedReceiptAvailable)),
				PrimaryActionCommand = model.LearnMoreVirtualCardCommand,
				PrimaryActionText = Strings.CommandLearnMore,
				SecondaryActionCommand = model.DetailedReceiptCommand,
				SecondaryActionText = Strings.CommandViewDetailedReceipt,
				TextBinding = new Binding(model, nameof(model.VirtualCardText)),
				TextColor = Colors.BlackText,
				TextFlow = MBTextFlow.WordWrap
			});

			// paid by virtual bank upsell
			bill.AddItem(new BillViewItem
			{
				ActionTextColor = Colors.BillItemBoxedButton,
				ActionTextPressColor = Colors.BillItemBoxedButtonPress,
				Image = new MBImage("Images/bill_payments"),
				ImageColor = Colors.BlackText,
				IsItemBoxed = true,
				BoxBackgroundColor = Colors.BillItemBoxedBackground,
				BoxBorderColor = Colors.BillItemBoxedBorder,
				IsItemVisibleBinding = new Binding(model, nameof(model.IsVirtualBankUsed)),
				IsPrimaryActionVisible = true,
				IsSecondaryActionVisibleBinding = new Binding(model, nameof(model.IsDetailedReceiptAvailable)),
				PrimaryActionCommand = model.LearnMoreVirtualBankCommand,
				PrimaryActionText = Strings.CommandLearnMore,
				SecondaryActionCommand = model.DetailedReceiptCommand,
				SecondaryActionText = Strings.CommandViewDetailedReceipt,
				TextBinding = new Binding(model, nameof(model.VirtualBankText)),
				TextColor = Colors.BlackText,
				TextFlow = MBTextFlow.WordWrap
			});

			// paid payment pending confirmation 
			bill.AddItem(new BillViewItem
			{
				ActionTextColor = Colors.BillYellowBoxedButton,
				ActionTextPressColor = Colors.BillYellowBoxedButtonPress,
				Image = new MBImage("Images/bill_question"),
				ImageColor = Colors.Transparent,
				IsItemBoxed = true,
				BoxBackgroundColor = Colors.BillYellowBoxedBackground,
				BoxBorderColor = Colors.BillYellowBoxedBorder,
				IsItemVisibleBinding = new Binding(model, nameof(model.IsPaidPaymentPendingConfirmationRequired)),
				IsPrimaryActionVisible = true,
				IsSecondaryActionVisible = true,
				IsTertiaryActionVisible = true,
				PrimaryActionCommand = model.PaidPaymentPendingConfirmPaidCommand,
				PrimaryActionText = Strings.CommandIDidMakeAPayment,
				SecondaryActionText = Strings.CommandIDidntMakeAPayment,
				SecondaryActionCommand = model.PaidPaymentPendingConfirmUnpaidCommand,
				TertiaryActionText = Strings.CommandLearnMore,
				TertiaryActionCommand = model.LearnMorePaidPaymentPendingCommand,
				TextBinding = new Binding(model, nameof(model.PaidPaymentPendingDescription)),
				TextColor = Colors.BlackText,
				TextFlow = MBTextFlow.WordWrap,
				BackgroundColor = Colors.BillYellowBoxedBackground
			});

			// paid notification update settings
			bill.AddItem(new BillViewItem
			{
				ActionTextColor = Colors.BillItemBoxedButton,
				ActionTextPressColor = Colors.BillItemBoxedButtonPress,
				Image = new MBImage("Images/bill_question"),
				ImageColor = Colors.BillItemBoxedBorder,
				IsItemBoxed = true,
				BoxBackgroundColor = Colors.BillItemBoxedBackground,
				BoxBorderColor = Colors.BillItemBoxedBorder,
				IsItemVisibleBinding = new Binding(model, nameof(model.IsPaidBillNotificationSettingsVisible)),
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.PaidBillNotificationSettingsCommand,
				PrimaryActionText = Strings.CommandUpdateSettings,
				Text = Strings.BillPaidPaymentPendingSettingsDescription,
				TextColor = Colors.BlackText,
				TextFlow = MBTextFlow.WordWrap
			});

			//payment confirmations
			bill.AddItem(new BillViewItem
			{
				ActionTextColorBinding = new Binding(model, nameof(model.IsSplitTestButton), new BooleanToColorConverter(Colors.TextButtonThemeText, Colors.BillItemBoxedButton)),
				ActionTextPressColorBinding = new Binding(model, nameof(model.IsSplitTestButton), new BooleanToColorConverter(Colors.TextButtonThemePressText, Colors.BillItemBoxedButtonPress)),
				Image = new MBImage("Images/bill_notifications"),
				ImageColorBinding = new Binding(model, nameof(model.IsSplitTestButton), new BooleanToColorConverter(Colors.GrayText, Colors.BlackText)),
				IsItemBoxedBinding = new Binding(model, nameof(model.IsSplitTestButton), new InvertBooleanConverter()),
				BoxBackgroundColor = Colors.BillItemBoxedBackground,
				BoxBorderColor = Colors.BillItemBoxedBorder,
				IsItemVisibleBinding = new Binding(model, nameof(model.IsPaymentConfirmationAvailable)),
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.PaymentConfirmationCommand,
				PrimaryActionTextBinding = new Binding(model, nameof(model.PaymentConfirmationCommandText)),
				TextBinding = new Binding(model, nameof(model.PaymentConfirmationText)),
				TextColorBinding = new Binding(model, nameof(model.IsSplitTestButton), new BooleanToColorConverter(Colors.GrayText, Colors.BlackText)),
				TextFlow = MBTextFlow.WordWrap
			});
		}
	}
}
