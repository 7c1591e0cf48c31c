/*
 * Loads a receipt by the ReceiptID parameter, picks out the follow-up whose Id equals
 * ReceiptFollowUpID, and wraps that follow-up's fields and actions in child view models. When any
 * field asks for an account or an amount, the bill's payable loads next, and IsBusy stays set
 * until it arrives; while it is set, actions and pickers refuse input. The pickers write their
 * choice into the matching field's Value through SetPickerValue. An action sends the answers with
 * Client.AddReceiptFollowUpResponse and closes the screen shortly after success. This view model
 * owns the fields, the actions and the payable, and disposes them with itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Payments
{
	/// <summary>
	/// Answers one follow-up question of a payment receipt, named by the ReceiptID and
	/// ReceiptFollowUpID parameters: the user fills in the fields it asks for (an account or an
	/// amount for the bill come from the bill's own pickers) and picks one of its actions.
	/// </summary>
	public class ViewPaymentFollowUpViewModel : ViewModel
	{
		#region Fields

		private readonly ICommand actionCommand;
		private readonly ICommand helpCommand;
		private readonly ICommand errorCommand;
		private readonly ICommand chooseAccountCommand;
		private readonly ICommand chooseAmountCommand;
		private BillReceipt receipt;
		private BillReceiptFollowUp followUp;
		private Payable payable;
		/// <summary>
		/// Built once in OnInitialized from the follow-up's Fields, in the same order, and dropped
		/// in OnDisposed, which allows for it never having been built.
		/// </summary>
		private ObservableCollection<ViewPaymentFollowUpFieldViewModel> fields;
		private ObservableCollection<ViewPaymentFollowUpActionViewModel> actions;
		/// <summary>
		/// Kept for the picker titles and, for the amount, to hand to the account chooser; the
		/// answer sent to the server lives in the field's Value.
		/// </summary>
		private PayableAccount selectedAccount;
		private PayableAmount selectedAmount;
		private bool isCompleted;
		private string errorMessage;

		#endregion

		#region Construction

		public ViewPaymentFollowUpViewModel()
		{
			actionCommand = new Command<ViewPaymentFollowUpActionViewModel>(Action);
			helpCommand = new Command(Help);
			errorCommand = new Command(DismissError);
			chooseAccountCommand = new Command(ChooseAccount);
			chooseAmountCommand = new Command(ChooseAmount);
		}

		#endregion

		#region Properties

		public ICommand ActionCommand
		{
			get { return actionCommand; }
		}

		public ICommand HelpCommand
		{
			get { return helpCommand; }
		}

		public ICommand ErrorCommand
		{
			get { return errorCommand; }
		}

		public ICommand ChooseAccountCommand
		{
			get { return chooseAccountCommand; }
		}

		public ICommand ChooseAmountCommand
		{
			get { return chooseAmountCommand; }
		}

		public string Title
		{
			get { return followUp?.Title; }
		}

		public string Message
		{
			get { return followUp?.Message; }
		}

		public string AdditionalMessage
		{
			get { return followUp?.AdditionalMessage; }
		}

		public bool HasHelpTopic
		{
			get { return !string.IsNullOrEmpty(followUp?.TopicId); }
		}

		public ObservableCollection<ViewPaymentFollowUpFieldViewModel> Fields
		{
			get { return fields; }
		}

		public bool HasFields
		{
			get { return fields != null && fields.Count > 0; }
		}

		public ObservableCollection<ViewPaymentFollowUpActionViewModel> Actions
		{
			get { return actions; }
		}

		public bool IsCompleted
		{
			get { return isCompleted; }
			private set
			{
				if (isCompleted != value)
				{
					isCompleted = value;
					OnPropertyChanged(nameof(IsCompleted));
				}
			}
		}

		public bool IsError
		{
			get { return errorMessage != null; }
		}

		public string ErrorMessage
		{
			get { return errorMessage; }
			// Setting null dismisses the error, and IsError is raised too because it is derived
			// from errorMessage.
			private set
			{
				if (errorMessage != value)
				{
					errorMessage = value;
					OnPropertyChanged(nameof(ErrorMessage));
					OnPropertyChanged(nameof(IsError));
				}
			}
		}

		/// <summary>
		/// The pickers need the bill's payable, which loads with the follow-up.
		/// </summary>
		public bool SelectAccountEnabled
		{
			get { return payable != null && !IsBusy; }
		}

		public bool SelectAmountEnabled
		{
			get { return payable != null && !IsBusy; }
		}

		public string SelectedAccountTitle
		{
			// Shows the prompt texts until an account is picked; the amount picker below follows
			// the same pattern, with no detail line once an amount is chosen.
			get { return selectedAccount != null ? selectedAccount.DisplayName : Strings.PayBillSelectAccount; }
		}

		public string SelectedAccountDetails
		{
			get { return selectedAccount != null ? selectedAccount.Number : Strings.PayBillSelectAccountDescription; }
		}

		public string SelectedAmountTitle
		{
			get { return selectedAmount != null ? selectedAmount.Amount.ToCurrencyUsd() : Strings.PayBillSelectAmount; }
		}

		public string SelectedAmountDetails
		{
			get { return selectedAmount != null ? null : Strings.PayBillSelectAmountDescription; }
		}

		#endregion

		#region View Model

		protected override void OnInitialized()
		{
			var receiptId = GetParameter("ReceiptID");
			var followUpId = GetParameter("ReceiptFollowUpID");

			// Set before the load so Action and the pickers refuse input. Each early exit below
			// clears it, and the payable path clears it only when the payable arrives.
			IsBusy = true;
			Client.LoadReceipt(receiptId, (receipt, error) =>
			{
				// The screen may be closed while the load runs; in that case nothing is touched.
				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					IsBusy = false;
					// Close runs once the error is dismissed, taking the user back to the previous
					// screen.
					MessageBox.ShowError(error, Close);
					return;
				}

				this.receipt = receipt;
				// A null receipt and a follow-up id that matches nothing both lead to the warning
				// and Close below.
				this.followUp = receipt?.FollowUps?.FirstOrDefault(f => f.Id == followUpId);
				if (this.followUp == null)
				{
					IsBusy = false;
					LogWarning("Receipt follow-up not found. ReceiptID={0}, FollowUpID={1}", receiptId, followUpId);
					Close();
					return;
				}

				// A missing Fields or Actions list becomes an empty collection, so HasFields is
				// false and no action buttons show.
				fields = new ObservableCollection<ViewPaymentFollowUpFieldViewModel>(
					(followUp.Fields ?? new BillReceiptFollowUpField[0]).Select(f => new ViewPaymentFollowUpFieldViewModel(f)));
				actions = new ObservableCollection<ViewPaymentFollowUpActionViewModel>(
					(followUp.Actions ?? new BillReceiptFollowUpAction[0]).Select(a => new ViewPaymentFollowUpActionViewModel(a)));

				// The account and amount pickers offer what the bill itself can be paid with.
				if (fields.Any(f => f.Type == BillReceiptFollowUpFieldType.PickAccount || f.Type == BillReceiptFollowUpFieldType.PickAmount))
				{
					Client.LoadServicePayable(false, receipt.ServiceId, receipt.BillId, null, (payableError, payable) =>
					{
						IsBusy = false;
						if (IsDisposed)
						{
							return;
						}
						if (payableError != null)
						{
							// The payable is stored as the callback passes it even after an error;
							// if it is null, the pickers stay disabled.
							LogWarning("Payable not available for follow-up. ReceiptID={0}", receiptId);
						}
						this.payable = payable;
						OnPropertyChanged("");
					});
				}
				else
				{
					IsBusy = false;
				}

				// The empty name makes bindings re-read every property; this runs before any
				// payable arrives, so the fields show while the pickers are still disabled.
				OnPropertyChanged("");
			});
		}

		protected override void OnDisposed()
		{
			// Each child view model is disposed before the collections are dropped, and the
			// payable after them.
			foreach (var field in fields ?? Enumerable.Empty<ViewPaymentFollowUpFieldViewModel>())
			{
				field.Dispose();
			}
			foreach (var action in actions ?? Enumerable.Empty<ViewPaymentFollowUpActionViewModel>())
			{
				action.Dispose();
			}
			fields = null;
			actions = null;

			if (payable != null)
			{
				payable.Dispose();
				payable = null;
			}

			base.OnDisposed();
		}

		#endregion

		#region Actions

		/// <summary>
		/// The default action sends the answers, so the fields have to be complete and valid
		/// first; any other action is sent as it is.
		/// </summary>
		private void Action(ViewPaymentFollowUpActionViewModel model)
		{
			// Ignored while a load or send is running, so a double tap sends one response.
			if (model == null || IsBusy || receipt == null)
			{
				return;
			}

			if (model.IsDefault)
			{
				var message = GetFieldsError();
				if (message != null)
				{
					ErrorMessage = message;
					return;
				}
			}

			IsBusy = true;
			// Only the default action carries the answers, taken from every field in order; other
			// actions send null.
			var answers = model.IsDefault ? fields.Select(f => f.Field).ToArray() : null;
			Client.AddReceiptFollowUpResponse(receipt, followUp, model.Action, answers, error =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					ErrorMessage = error.Message;
					return;
				}

				// IsCompleted lets the view show the done state for 1.5 seconds before the
				// callback runs and the screen closes.
				IsCompleted = true;
				Defer(TimeSpan.FromSeconds(1.5), () =>
				{
					InvokeCallback();
					Close();
				});
			});
		}

		/// <summary>
		/// Returns the message for the first field that is missing or wrong, or null when every
		/// field can be sent.
		/// </summary>
		private string GetFieldsError()
		{
			foreach (var field in fields)
			{
				// Picker fields are checked only for a value, because a chooser fills them; other
				// fields report their own validation. Fields are checked in order and the first
				// message found wins.
				var missing = string.IsNullOrEmpty(field.Field.Value);
				switch (field.Type)
				{
					case BillReceiptFollowUpFieldType.PickAccount:
						if (missing)
						{
							return Strings.FollowUpInvalidAccountMessage;
						}
						break;

					case BillReceiptFollowUpFieldType.PickAmount:
						if (missing)
						{
							return Strings.FollowUpInvalidAmountMessage;
						}
						break;

					default:
						if (field.HasErrors)
						{
							// An empty property name asks for the errors of the field as a whole,
							// and the first one becomes the shown message.
							return field.GetErrors(string.Empty).Cast<string>().FirstOrDefault();
						}
						break;
				}
			}
			return null;
		}

		private void DismissError()
		{
			ErrorMessage = null;
		}

		private void Help()
		{
			if (HasHelpTopic)
			{
				Navigator.ViewHelpTopicPopup(followUp.TopicId);
			}
		}

		private void ChooseAccount()
		{
			if (!SelectAccountEnabled)
			{
				return;
			}

			// The amount picked so far, or null, goes to the account chooser together with the
			// payable.
			Navigator.ChoosePayBillAccount(payable, selectedAmount, false, account =>
			{
				if (IsDisposed)
				{
					return;
				}

				selectedAccount = account;
				SetPickerValue(BillReceiptFollowUpFieldType.PickAccount, account.AccountId);
			}, null);
		}

		private void ChooseAmount()
		{
			if (!SelectAmountEnabled)
			{
				return;
			}

			// The amount field's MinimumAmount is handed to the chooser, or null when no amount
			// field exists.
			var field = fields.FirstOrDefault(f => f.Type == BillReceiptFollowUpFieldType.PickAmount);
			Navigator.ChoosePayBillAmount(payable, amount =>
			{
				if (IsDisposed)
				{
					return;
				}

				selectedAmount = amount;
				// Invariant culture fixes the decimal separator in the sent value, so 12.5 stays
				// "12.5" even where the locale would write "12,5".
				SetPickerValue(BillReceiptFollowUpFieldType.PickAmount, amount.Amount.ToString(CultureInfo.InvariantCulture));
			}, null, field?.Field.MinimumAmount);
		}

		private void SetPickerValue(BillReceiptFollowUpFieldType type, string value)
		{
			// Only the first field of the given type receives the value. Raising every property
			// afterwards updates the picker titles even when no field matched.
			var field = fields.FirstOrDefault(f => f.Type == type);
			if (field != null)
			{
				field.Value = value;
			}
			OnPropertyChanged("");
		}

		private void Close()
		{
			Navigator.Back();
		}

		#endregion
	}
}
