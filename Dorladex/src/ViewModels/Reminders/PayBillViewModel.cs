/*
 * Backs the screen for one reminder bill or bill stub. Load asks the client for a bill stub when a
 * BillstubID parameter is present, otherwise for a bill, and OnLoadCompleted stores the biller,
 * checks IsReady and refreshes every binding. Status, amount and date properties read from the
 * bill stub when one is loaded, else from the bill. Pay, Skip, Dismiss and Undismiss check their
 * visibility property, ask for confirmation or an account, and pass the service call to
 * RunBillAction, which shows the overlay and reloads with force afterwards. Biller and logo change
 * events are forwarded as property changes until OnDisposed unhooks them.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Reminders
{
	/// <summary>
	/// One bill of a reminder, named by the ReminderID and the BillID or BillstubID parameters. A
	/// reminder bill is paid outside the app, so it is marked as paid here; it can also be skipped,
	/// dismissed, brought back, or given another amount or due date.
	/// </summary>
	public class PayBillViewModel : FollowUpCapableViewModel
	{
		#region Fields

		private readonly ICommand payCommand;
		private readonly ICommand skipCommand;
		private readonly ICommand dismissCommand;
		private readonly ICommand undismissCommand;
		private readonly ICommand updateAmountCommand;
		private readonly ICommand updateDueDateCommand;
		private readonly ICommand viewReminderCommand;
		private readonly ICommand viewWebsiteCommand;
		private readonly ICommand reportCommand;
		private readonly ICommand helpCommand;
		private readonly ICommand cancelCommand;
		private Biller biller;
		private Bill bill;
		private Billstub billstub;
		private Logo logo;
		private bool logoLoading;
		/// <summary>
		/// Set inside the deferred callback of MarkAsRead, so the forced reloads after each bill
		/// action do not send the read mark again.
		/// </summary>
		private bool markedAsRead;

		#endregion

		#region Constructor

		public PayBillViewModel()
		{
			this.payCommand = new Command(this.Pay);
			this.skipCommand = new Command(this.Skip);
			this.dismissCommand = new Command(this.Dismiss);
			this.undismissCommand = new Command(this.Undismiss);
			this.updateAmountCommand = new Command(() => Navigator.UpdateReminderBillAmountDue(this.biller, this.bill, this.billstub));
			this.updateDueDateCommand = new Command(() => Navigator.UpdateReminderBillDueDate(this.biller, this.bill, this.billstub));
			this.viewReminderCommand = new Command(() => Navigator.ViewReminder(this.biller));
			this.viewWebsiteCommand = new Command(this.ViewWebsite);
			this.reportCommand = new Command(() => Navigator.ViewSupportTree(this.biller, this.bill));
			this.helpCommand = new Command(() => Navigator.ViewHelpTopic(new HelpTopic { Id = HelpTopics.PayReminderBill }));
			this.cancelCommand = new Command(this.Cancel);
		}

		#endregion

		#region Commands

		public ICommand PayCommand { get { return this.payCommand; } }

		public ICommand SkipCommand { get { return this.skipCommand; } }

		public ICommand DismissCommand { get { return this.dismissCommand; } }

		public ICommand UndismissCommand { get { return this.undismissCommand; } }

		public ICommand UpdateAmountCommand { get { return this.updateAmountCommand; } }

		public ICommand UpdateDueDateCommand { get { return this.updateDueDateCommand; } }

		public ICommand ViewReminderCommand { get { return this.viewReminderCommand; } }

		public ICommand ViewWebsiteCommand { get { return this.viewWebsiteCommand; } }

		public ICommand ReportCommand { get { return this.reportCommand; } }

		public ICommand HelpCommand { get { return this.helpCommand; } }

		public ICommand CancelCommand { get { return this.cancelCommand; } }

		#endregion

		#region Properties

		public bool IsReady
		{
			// Load fills only one of bill or billstub, chosen by the BillstubID parameter; either
			// one together with a biller is enough.
			get { return this.biller != null && (this.bill != null || this.billstub != null); }
		}

		public bool CanSelect
		{
			// The OnPropertyChanged override raises this after every other change, so bindings
			// follow IsBusy and IsOperationPending without extra calls.
			get { return IsReady && !IsBusy && !IsOperationPending && !IsDisposed; }
		}

		public string BillerDisplayName
		{
			get { return this.biller?.DisplayName; }
		}

		public string BillDisplayName
		{
			// When only a bill stub is loaded there is no bill name here, so the biller's name is
			// shown instead.
			get { return this.bill != null ? this.bill.DisplayName : this.biller?.DisplayName; }
		}

		public Logo BillerLogo
		{
			get
			{
				// Loads lazily on first read. logoLoading stops a second request while one is out,
				// and the callback goes through the private setter, which hooks the logo and
				// raises BillerLogo. If the callback returns null, logo stays null and logoLoading
				// is false again, so the next read asks once more.
				if (this.biller != null && this.logo == null && !this.logoLoading && !IsDisposed && !string.IsNullOrEmpty(this.biller.LogoId))
				{
					this.logoLoading = true;
					Client.LoadLogo(this.biller, logo =>
					{
						this.logoLoading = false;
						BillerLogo = logo;
					});
				}
				return this.logo;
			}
			private set
			{
				if (this.logo != value)
				{
					if (this.logo != null)
					{
						// The old logo is unhooked so a replaced logo no longer raises BillerLogo
						// on this view model.
						this.logo.PropertyChanged -= OnLogoPropertyChanged;
					}
					this.logo = value;
					if (this.logo != null)
					{
						this.logo.PropertyChanged += OnLogoPropertyChanged;
					}
					OnPropertyChanged("BillerLogo");
				}
			}
		}

		public bool IsDismissed
		{
			// The stub's Status takes priority; with neither stub nor bill this is false.
			get { return this.billstub != null ? this.billstub.Status == BillstubStatus.Dismissed : this.bill != null && this.bill.Dismissed; }
		}

		public bool IsSkipped
		{
			get { return this.billstub != null ? this.billstub.Status == BillstubStatus.Skipped : this.bill != null && this.bill.Skipped; }
		}

		public bool IsPaid
		{
			get { return this.billstub != null ? this.billstub.Status == BillstubStatus.Paid : this.bill != null && this.bill.IsPaid(); }
		}

		/// <summary>
		/// Still open: neither paid nor put aside.
		/// </summary>
		public bool IsOpen
		{
			get { return IsReady && !IsPaid && !IsDismissed && !IsSkipped; }
		}

		public DateTime? DueDate
		{
			get
			{
				if (this.billstub != null)
				{
					return this.billstub.DueDate;
				}
				return this.bill?.DueDate;
			}
		}

		public bool IsPastDue
		{
			// Only the date parts are compared: a bill due yesterday at 23:00 is past due today,
			// one due today at 00:01 is not.
			get { return IsOpen && DueDate != null && DueDate.Value.Date < DateTime.Today; }
		}

		public decimal AmountDue
		{
			get
			{
				if (this.billstub != null)
				{
					// A planned amount overrides the amount due: PlannedAmount 40 with AmountDue
					// 55 gives 40; PlannedAmount null gives 55.
					return this.billstub.PlannedAmount ?? this.billstub.AmountDue;
				}
				return this.bill != null ? this.bill.AmountDue : 0;
			}
		}

		public string TotalAmount
		{
			get
			{
				if (!IsReady)
				{
					return null;
				}
				// The paid amount exists only on a bill, so a paid stub, or a paid bill without
				// AmountPaid, still shows AmountDue.
				if (IsPaid && this.bill?.AmountPaid != null)
				{
					return this.bill.AmountPaid.Value.ToCurrencyUsd();
				}
				return AmountDue.ToCurrencyUsd();
			}
		}

		public string TotalAmountText
		{
			get
			{
				// Checked in this order, so a bill that is both dismissed and paid reads as
				// dismissed.
				if (IsDismissed)
					return Strings.ViewBillDismissed;
				if (IsSkipped)
					return Strings.ViewBillSkipped;
				if (IsPaid)
					return Strings.ViewBillPaid;
				return Strings.ViewBillAmountDue;
			}
		}

		public BillStamp BillStampType
		{
			get { return IsPaid ? BillStamp.PaidManuallyOrUnknown : BillStamp.None; }
		}

		public bool IsPaidStampVisible
		{
			get { return BillStampType != BillStamp.None; }
		}

		public string Notice
		{
			get
			{
				if (!IsReady)
					return null;
				if (IsDismissed)
					return string.Format(Strings.DismissedFormat, (this.billstub != null ? this.billstub.DismissedDate : this.bill.DismissedDate).ToDateString());
				if (IsSkipped)
					return Strings.Skipped;
				if (IsPastDue)
					return Strings.ViewBillNoticePastDue;
				return null;
			}
		}

		public bool HasNotice
		{
			get { return !string.IsNullOrEmpty(Notice); }
		}

		public string DueDateText
		{
			get { return DueDate != null ? string.Format(Strings.ViewBillNoticeDueFormat, DueDate.Value.ToMonthDateOrdinalRelativeString()) : null; }
		}

		public string AmountDueText
		{
			get { return IsReady ? string.Format(Strings.ViewBillAmountDueFormatted, AmountDue.ToCurrencyUsd()) : null; }
		}

		public string AmountPaidText
		{
			get
			{
				var amount = this.bill?.AmountPaid;
				return IsPaid && amount != null ? string.Format(Strings.ViewBillAmountPaidFormatted, amount.Value.ToCurrencyUsd()) : null;
			}
		}

		public DateTime? PaidDate
		{
			get { return IsPaid && this.bill != null ? this.bill.PaidDate : (DateTime?)null; }
		}

		public string PaidDateText
		{
			get { return PaidDate != null ? string.Format(Strings.PaidOnFormat, PaidDate.Value.ToDateString()) : null; }
		}

		/// <summary>
		/// Only a bill (not a bill stub) can be marked as paid.
		/// </summary>
		public bool IsPayCommandVisible
		{
			get { return IsOpen && this.bill != null; }
		}

		public string PayCommandText
		{
			get { return Strings.CommandMarkAsPaid; }
		}

		public bool IsSkipCommandVisible
		{
			get { return IsOpen; }
		}

		public bool IsDismissCommandVisible
		{
			get { return IsOpen; }
		}

		public bool IsUndismissCommandVisible
		{
			get { return IsReady && (IsDismissed || IsSkipped); }
		}

		public string UndismissCommandText
		{
			get { return IsSkipped ? Strings.CommandUnmarkSkipped : Strings.CommandUnmarkDismissed; }
		}

		public bool IsUpdateCommandVisible
		{
			get { return IsOpen; }
		}

		public bool IsWebsiteCommandVisible
		{
			// IsOpen implies IsReady, so biller is not null when GetWebsiteUrl is reached.
			get { return IsOpen && !string.IsNullOrEmpty(this.biller.GetWebsiteUrl()); }
		}

		#endregion

		#region View Model

		protected override void OnInitialized()
		{
			// A Refresh parameter makes the first load go to the service rather than any kept
			// copy.
			Load(HasParameter("Refresh"));
		}

		protected override void OnDisposed()
		{
			if (this.biller != null)
			{
				this.biller.PropertyChanged -= OnBillerPropertyChanged;
				this.biller = null;
			}
			// Going through the setter also unhooks the logo's PropertyChanged handler.
			BillerLogo = null;
			base.OnDisposed();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged("CanSelect");
		}

		#endregion

		#region Actions

		private void Load(bool force)
		{
			var reminderId = GetParameter("ReminderID");
			// IsBusy is cleared in OnLoadCompleted before the disposed check, so it is reset on
			// every completion path.
			IsBusy = true;

			if (HasParameter("BillstubID"))
			{
				Client.LoadReminderBillstub(force, reminderId, GetParameter("BillstubID"), (error, biller, billstub) =>
				{
					this.billstub = billstub;
					OnLoadCompleted(error, biller);
				});
			}
			else
			{
				Client.LoadReminderBill(force, reminderId, GetParameter("BillID"), (error, biller, bill) =>
				{
					this.bill = bill;
					OnLoadCompleted(error, biller);
				});
			}
		}

		private void OnLoadCompleted(ServiceError error, Biller biller)
		{
			IsBusy = false;

			if (IsDisposed)
			{
				return;
			}

			if (error != null)
			{
				MessageBox.ShowError(error, () => Navigator.BackToBillersOrEntryPoint());
				return;
			}

			// The handler is moved only when the biller instance changes, so repeated forced loads
			// returning the same biller do not hook it twice.
			if (this.biller != biller)
			{
				if (this.biller != null)
				{
					this.biller.PropertyChanged -= OnBillerPropertyChanged;
				}
				this.biller = biller;
				if (this.biller != null)
				{
					this.biller.PropertyChanged += OnBillerPropertyChanged;
				}
			}

			// No bill or stub came back without an error: the screen logs the reminder and leaves.
			if (!IsReady)
			{
				LogWarning("Reminder bill not found. ReminderID={0}", GetParameter("ReminderID"));
				Navigator.Back();
				return;
			}

			// An empty property name refreshes every binding at once.
			OnPropertyChanged(string.Empty);
			MarkAsRead();
		}

		/// <summary>
		/// Marked once, a moment after the bill opened and never while the app is in the
		/// background.
		/// </summary>
		private void MarkAsRead()
		{
			if (this.markedAsRead || this.bill == null)
			{
				return;
			}

			// After one second the flag is checked again, since several loads may each have queued
			// a deferred mark. The flag is set before the call, so a failed mark is only logged
			// and never retried.
			Defer(TimeSpan.FromSeconds(1.0), () =>
			{
				if (IsInBackground || this.markedAsRead)
				{
					return;
				}

				this.markedAsRead = true;
				Client.MarkReminderBillAsRead(this.biller, this.bill, error =>
				{
					if (!IsDisposed && error != null)
					{
						LogWarning("Unable to mark reminder bill as read. BillID={0}", this.bill.Id);
					}
				});
			});
		}

		/// <summary>
		/// The bill was paid outside the app; the account it was paid from is recorded with it.
		/// </summary>
		private void Pay()
		{
			if (!IsPayCommandVisible || !CanSelect)
			{
				return;
			}

			Navigator.ChooseSubscriptionAccount(null, account =>
			{
				// The account picker returns later, possibly after this screen was closed.
				if (IsDisposed)
				{
					return;
				}

				// Records today as the paid date and the bill's current AmountDue as the paid
				// amount, with the chosen account.
				RunBillAction(done => Client.PayBill(this.biller, this.bill, AmountDue, account, DateTime.Today, done),
					() => LogInfo("Reminder bill marked as paid. BillID={0}", this.bill.Id),
					Strings.ReminderBillPaidDescription);
			}, null);
		}

		private void Skip()
		{
			if (!IsSkipCommandVisible)
			{
				return;
			}

			MessageBox.ConfirmSkipReminderBill(this.bill, () =>
			{
				RunBillAction(done => Client.SkipReminderBill(this.biller, this.bill, this.billstub, done),
					() => Analytics.OnSkipReminderBillCompleted(this.biller),
					Strings.BillSkippedDescription);
			});
		}

		private void Dismiss()
		{
			if (!IsDismissCommandVisible)
			{
				return;
			}

			MessageBox.ConfirmDismissReminderBill(this.bill, () =>
			{
				RunBillAction(done => Client.DismissReminderBill(this.biller, this.bill, this.billstub, done),
					() => Analytics.OnDismissReminderBillCompleted(this.biller),
					Strings.BillDismissedDescription);
			});
		}

		private void Undismiss()
		{
			if (!IsUndismissCommandVisible)
			{
				return;
			}

			// Read before the call because the reload afterwards clears IsSkipped, and the
			// analytics event and text must match the state being undone.
			var skipped = IsSkipped;
			RunBillAction(done => Client.UndismissReminderBill(this.biller, this.bill, this.billstub, done), () =>
			{
				if (skipped)
				{
					Analytics.OnUnskipReminderBillCompleted();
				}
				else
				{
					Analytics.OnUndismissReminderBillCompleted();
				}
			}, skipped ? Strings.BillUnskippedDescription : Strings.BillUndismissedDescription);
		}

		/// <summary>
		/// Runs one change of the bill with the pending and completed overlay, then loads the bill
		/// again so the screen shows its new state.
		/// </summary>
		private void RunBillAction(Action<Action<ServiceError>> action, Action completed, string completedText)
		{
			// Returns at once while another action is pending, so a second tap cannot start a
			// second call.
			if (IsOperationPending)
			{
				return;
			}

			DeferActionStart(Strings.BillOperationPending, () => action(error =>
			{
				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					DeferActionError(error);
					return;
				}

				completed();
				DeferActionEnd(completedText, () =>
				{
					// Both flags are cleared before the forced reload, so CanSelect can turn true
					// again once the new state arrives.
					IsOperationCompleted = false;
					IsOperationPending = false;
					Load(true);
				});
			}));
		}

		private void ViewWebsite()
		{
			var url = this.biller?.GetWebsiteUrl();
			if (!string.IsNullOrEmpty(url))
			{
				Navigator.Launch(url);
			}
		}

		private void Cancel()
		{
			// Leaving is blocked while a bill action is pending.
			if (!IsOperationPending)
			{
				Navigator.Back();
			}
		}

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(string.Empty);
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change of the logo's Data raises BillerLogo again; other logo changes are
			// ignored.
			if (e.PropertyName == "Data")
			{
				OnPropertyChanged("BillerLogo");
			}
		}

		#endregion
	}
}
