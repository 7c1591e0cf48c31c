using System;
using System.Collections.Generic;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.Scheduling;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
	/// <summary>
	/// Screen for one bill of a reminder. The bill is paid outside the app, so the button marks it
	/// as paid; the options sheet skips, dismisses or changes it.
	/// </summary>
	[Android.App.Activity(Name = "com.dorladex.android.reminders.PayBillActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	internal class PayBillController : DorladexController
	{
		public PayBillController()
			: base(new PayBillViewModel())
		{
			Title = Strings.PayBillTitle;
		}

		protected override void OnInitialized()
		{
			AddButtons();
		}

		/// <summary>
		/// Builds the bill view and its detail rows, then the overlay on top of it.
		/// </summary>
		protected override void OnInitializeDeferred()
		{
			var model = GetViewModel<PayBillViewModel>();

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

			// The amount is drawn in the past-due colour while the bill is late.
			var billView = new BillView
			{
				BillerDisplayNameBinding = new Binding(model, nameof(model.BillerDisplayName)),
				BillerLogoBinding = new Binding(model, nameof(model.BillerLogo), new LogoToImageConverter()),
				BillDisplayNameBinding = new Binding(model, nameof(model.BillDisplayName)),
				IsOperationCompletedBinding = new Binding(model, nameof(model.IsOperationCompleted)),
				IsOperationPendingBinding = new Binding(model, nameof(model.IsOperationPending)),
				IsStampImageVisibleBinding = new Binding(model, nameof(model.IsPaidStampVisible)),
				StampImageBinding = new Binding(model, nameof(model.BillStampType), new BillStampToImageConverter()),
				TotalAmountBinding = new Binding(model, nameof(model.TotalAmount)),
				TotalAmountColorBinding = new Binding(model, nameof(model.IsPastDue), new BooleanToColorConverter(Colors.BillAmountPastDue, Colors.BillAmount)),
				TotalAmountTextBinding = new Binding(model, nameof(model.TotalAmountText))
			};

			billView.AddPayButton(new Button(MBButtonStyle.Theme)
			{
				Command = model.PayCommand,
				IsEnabledBinding = new Binding(model, nameof(model.CanSelect)),
				IsVisibleBinding = new Binding(model, nameof(model.IsPayCommandVisible)),
				TextBinding = new Binding(model, nameof(model.PayCommandText)),
				TextFont = Fonts.FontMediumBold
			});

			AddDetails(billView);

			// Readiness is bound last, once the view with every row is on the page and laid out: a
			// bill already loaded animates in at once, from the frame it has then.
			AddControlView(billView);
			Scheduler.Defer(() =>
			{
				if (!IsDisposed)
				{
					billView.IsReadyBinding = new Binding(model, nameof(model.IsReady));
				}
			});
			AddOverlay(followUpOverlay);
		}

		/// <summary>
		/// While a popup is open, back is left to the popup; otherwise it runs the same command as
		/// the back button.
		/// </summary>
		protected override void OnPhysicalBackButtonPressed()
		{
			if (HasPopup)
			{
				base.OnPhysicalBackButtonPressed();
				return;
			}

			GetViewModel<PayBillViewModel>().CancelCommand.Execute(null);
		}

		private void AddButtons()
		{
			var model = GetViewModel<PayBillViewModel>();

			// The sheet is built on each tap from the model's current visibility flags.
			var optionsCommand = new Command(delegate
			{
				if (!model.CanSelect)
					return;

				var items = new List<ActionSheetTextItem>();

				if (model.IsUpdateCommandVisible)
				{
					items.Add(new ActionSheetTextItem
					{
						Command = model.UpdateAmountCommand,
						Image = new MBImage("Images/action_item_edit"),
						Text = Strings.CommandUpdateAmountDue
					});
					items.Add(new ActionSheetTextItem
					{
						Command = model.UpdateDueDateCommand,
						Image = new MBImage("Images/action_item_edit"),
						Text = Strings.CommandUpdateDueDate
					});
				}

				if (model.IsSkipCommandVisible)
				{
					items.Add(new ActionSheetTextItem
					{
						Command = model.SkipCommand,
						Image = new MBImage("Images/action_item_skip"),
						Text = Strings.CommandSkipBill
					});
				}

				if (model.IsDismissCommandVisible)
				{
					items.Add(new ActionSheetTextItem
					{
						Command = model.DismissCommand,
						Image = new MBImage("Images/action_item_dismiss"),
						Text = Strings.CommandDismiss
					});
				}

				if (model.IsUndismissCommandVisible)
				{
					items.Add(new ActionSheetTextItem
					{
						Command = model.UndismissCommand,
						Image = new MBImage("Images/action_item_dismiss"),
						TextBinding = new Binding(model, nameof(model.UndismissCommandText))
					});
				}

				// View biller, report and help are always offered, so the sheet is never empty.
				items.Add(new ActionSheetTextItem
				{
					Command = model.ViewReminderCommand,
					Image = new MBImage("Images/action_item_biller"),
					Text = Strings.CommandViewBiller
				});

				items.Add(new ActionSheetTextItem
				{
					Command = model.ReportCommand,
					Image = new MBImage("Images/action_item_problem"),
					Text = Strings.CommandReportAProblem
				});

				items.Add(new ActionSheetTextItem
				{
					Command = model.HelpCommand,
					Image = new MBImage("Images/action_item_help"),
					Text = Strings.CommandHelp
				});

				ActionSheet.Image = new MBImage("Images/action_title_gear");
				ActionSheet.Title = Strings.ActionSheetOptions;
				ActionSheet.Show(items.ToArray());
			});

			AddRightBarButton(new NavigationBarImageButton
			{
				Command = optionsCommand,
				Image = new MBImage("Images/command_gear"),
				IsEnabledBinding = new Binding(model, nameof(model.CanSelect))
			});

			AddLeftBarButton(new NavigationBarBackButton { Command = model.CancelCommand });
		}

		/// <summary>
		/// Rows without a visibility binding hide themselves when their bound text is empty.
		/// </summary>
		private void AddDetails(BillView bill)
		{
			var model = GetViewModel<PayBillViewModel>();
			var dateConverter = new DateTimeToImageConverter();

			// notice
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_notice"),
				ImageColorBinding = new Binding(model, nameof(model.IsPastDue), new BooleanToColorConverter(Colors.ErrorText, Colors.GrayText)),
				IsPrimaryActionVisibleBinding = new Binding(model, nameof(model.IsUndismissCommandVisible)),
				IsVisibleBinding = new Binding(model, nameof(model.HasNotice)),
				PrimaryActionCommand = model.UndismissCommand,
				PrimaryActionTextBinding = new Binding(model, nameof(model.UndismissCommandText)),
				TextBinding = new Binding(model, nameof(model.Notice)),
				TextColorBinding = new Binding(model, nameof(model.IsPastDue), new BooleanToColorConverter(Colors.ErrorText, Colors.GrayText)),
				TextFlow = MBTextFlow.WordWrap
			});

			// amount due
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_amount"),
				IsPrimaryActionVisibleBinding = new Binding(model, nameof(model.IsUpdateCommandVisible)),
				PrimaryActionCommand = model.UpdateAmountCommand,
				PrimaryActionText = Strings.CommandUpdate,
				TextBinding = new Binding(model, nameof(model.AmountDueText))
			});

			// amount paid
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_amount"),
				TextBinding = new Binding(model, nameof(model.AmountPaidText))
			});

			// due
			bill.AddItem(new BillViewItem
			{
				ImageBinding = new Binding(model, nameof(model.DueDate), dateConverter),
				IsPrimaryActionVisibleBinding = new Binding(model, nameof(model.IsUpdateCommandVisible)),
				PrimaryActionCommand = model.UpdateDueDateCommand,
				PrimaryActionText = Strings.CommandUpdate,
				TextBinding = new Binding(model, nameof(model.DueDateText))
			});

			// paid date
			bill.AddItem(new BillViewItem
			{
				ImageBinding = new Binding(model, nameof(model.PaidDate), dateConverter),
				TextBinding = new Binding(model, nameof(model.PaidDateText))
			});

			// the biller's own site, where a reminder bill is paid
			bill.AddItem(new BillViewItem
			{
				Image = new MBImage("Images/bill_payments"),
				IsItemVisibleBinding = new Binding(model, nameof(model.IsWebsiteCommandVisible)),
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.ViewWebsiteCommand,
				PrimaryActionText = Strings.ViewWebsite,
				Text = Strings.ViewBillPaymentQuestion,
				TextFlow = MBTextFlow.WordWrap
			});
		}
	}
}
