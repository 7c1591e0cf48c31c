/*
 * Builds the screen that shows one paystub as a bill-style card bound to a ViewPaystubViewModel,
 * together with a follow-up overlay for pending and completed operations and a gear button that
 * opens an action sheet. OnInitialized sets the title, adds the gear button, builds the overlay
 * and the card, fills the card's detail rows through AddDetails, and then attaches the card and
 * the overlay. Every control reads its state from the same view model through property-name
 * bindings. Because of that, rows and the gear button change visibility together when IsSkipped or
 * IsReady changes.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Paydays;
using System.Collections.Generic;

namespace Dorladex.Controllers.Paydays
{
	/// <summary>
	/// Controller which is used to show the details of a paystub (paid reminder).
	/// </summary>
	[Activity(Name = "com.dorladex.android.paydays.ViewPaystubActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class ViewPaystubController : DorladexController
	{
		public ViewPaystubController()
			: base(new ViewPaystubViewModel())
		{
		}

		protected override void OnInitialized()
		{
			// The view model given to the base constructor is fetched back with its real type, so
			// that bindings and commands can refer to its members.
			ViewPaystubViewModel model = GetViewModel<ViewPaystubViewModel>();
			Title = Strings.ViewPaystubTitle;
			AddButtons();

			// The overlay and the card bind to the same IsOperationCompleted and
			// IsOperationPending properties, so both show one shared operation state.
			FollowUpOverlay overlay = new FollowUpOverlay()
			{
				IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
				IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
				OperationCompletedImage = new MBImage("Images/bill_complete"),
				OperationCompletedTextBinding = new Binding(model, "OperationCompletedText"),
				OperationPendingTextBinding = new Binding(model, "OperationPendingText"),
			};

			BillView bill = new BillView()
			{
				BillerDisplayNameBinding = new Binding(model, "PaydayDisplayName"),
				BillDisplayNameBinding = new Binding(model, "PaydayDetails"),
				IsStampImageVisibleBinding = new Binding(model, "IsPaid"),
				StampImage = new MBImage("Images/payday_icon"),
				TotalAmountBinding = new Binding(model, "Amount"),
				TotalAmountColor = Colors.BillAmount,
				TotalAmountText = Strings.ViewPaystubPay,
				IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
				IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
			};

			// Detail rows are added to the card before IsReady is bound and before the card is
			// attached to the controller.
			AddDetails(bill);
			bill.IsReadyBinding = new Binding(model, "IsReady");
			AddControlView(bill);
			AddOverlay(overlay);
		}

		private void AddButtons()
		{
			ViewPaystubViewModel model = GetViewModel<ViewPaystubViewModel>();
			// A tap is ignored until the view model reports IsReady; the button is also disabled
			// through the same property.
			Command command = new Command(delegate
			{
				if (!model.IsReady)
				{
					return;
				}

				// Skipping is the only action offered in the sheet.
				List<ActionSheetTextItem> actions = new List<ActionSheetTextItem>();

				actions.Add(new ActionSheetTextItem()
				{
					Command = model.SkipCommand,
					Image = new MBImage("Images/action_item_skip"),
					Text = Strings.CommandSkipBill,
				});

				ActionSheet.Image = new MBImage("Images/action_title_gear");
				ActionSheet.Title = Strings.ActionSheetOptions;
				ActionSheet.Show(actions.ToArray());
			});

			// The InvertBooleanConverter turns IsSkipped true into false, so the gear is hidden
			// once the paystub is skipped.
			AddRightBarButton(new NavigationBarImageButton()
			{
				Command = command,
				Image = new MBImage("Images/command_gear"),
				IsEnabledBinding = new Binding(model, "IsReady"),
				IsVisibleBinding = new Binding(model, "IsSkipped", new InvertBooleanConverter()),
			});
		}

		private void AddDetails(BillView paystub)
		{
			ViewPaystubViewModel model = GetViewModel<ViewPaystubViewModel>();
			DateTimeToImageConverter dateTimeToImageConverter = new DateTimeToImageConverter();

			// Amount row: its update action is visible only while the paystub is not skipped.
			paystub.AddItem(new BillViewItem()
			{
				Image = new MBImage("Images/bill_amount"),
				IsPrimaryActionVisibleBinding = new Binding(model, "IsSkipped", new InvertBooleanConverter()),
				PrimaryActionCommand = model.UpdateAmountCommand,
				PrimaryActionText = Strings.CommandUpdateAmount,
				TextBinding = new Binding(model, "AmountText"),
				TextFlow = MBTextFlow.WordWrap,
			});

			// This row and the next bind visibility to IsSkipped in opposite senses, so only one
			// of the due date and the skipped date shows at a time.
			paystub.AddItem(new BillViewItem()
			{
				ImageBinding = new Binding(model, "Date", dateTimeToImageConverter),
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.UpdateDateCommand,
				PrimaryActionText = Strings.CommandUpdateDate,
				TextBinding = new Binding(model, "DateText"),
				TextFlow = MBTextFlow.WordWrap,
				IsVisibleBinding = new Binding(model, "IsSkipped", new InvertBooleanConverter()),
			});

			// This row shows the skipped date and offers UnskipCommand to reverse the skip.
			paystub.AddItem(new BillViewItem()
			{
				ImageBinding = new Binding(model, "SkippedDate", dateTimeToImageConverter),
				IsPrimaryActionVisible = true,
				PrimaryActionCommand = model.UnskipCommand,
				PrimaryActionText = Strings.CommandUnmarkSkipped,
				TextBinding = new Binding(model, "SkippedDateText"),
				TextFlow = MBTextFlow.WordWrap,
				IsVisibleBinding = new Binding(model, "IsSkipped"),
			});
		}
	}
}
