/*
 * Shows one payment receipt. OnInitialized loads it by the ReceiptID parameter, subscribes to its
 * changes, looks up its biller, then refreshes it from the server, forcing the refresh when a
 * Refresh parameter is present. A successful refresh marks the receipt read and opens its first
 * follow-up question, and answering that question forces another refresh. Nearly every property is
 * computed from the receipt on each read, so any receipt change simply raises all properties,
 * while the two logos load lazily on their first read. Cancelling a scheduled payment goes through
 * a confirmation and then the deferred pending, end and error steps.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.ViewModels.Payments
{
	/// <summary>
	/// The receipt of one payment made through the app, loaded by the "ReceiptID" parameter. Its
	/// texts follow the biller payment screen (Services.Payments.ViewPaymentViewModel); on top of
	/// it, a scheduled payment can be cancelled here and the bill's amounts and dates are shown.
	/// </summary>
	public class ViewPaymentViewModel : FollowUpCapableViewModel
	{
		private readonly ICommand cancelCommand;
		private readonly ICommand tipCommand;
		private readonly ICommand viewHelpCommand;
		private readonly ICommand learnMoreCommand;
		private readonly ICommand learnMoreVirtualCardCommand;
		private readonly ICommand learnMoreVirtualBankCommand;
		private readonly ICommand viewFeesPaidCommand;
		private readonly ICommand detailedReceiptCommand;
		private readonly ICommand viewDocumentCommand;
		private readonly ICommand viewAllDocumentsCommand;
		private readonly ICommand enrollStatementsCommand;
		/// <summary>
		/// Set once the load succeeds and cleared in OnDisposed, which also removes the change
		/// handler attached in OnInitialized.
		/// </summary>
		private BillReceipt receipt;
		private Biller biller;
		private Logo logo;
		/// <summary>
		/// Stops a second logo load from starting while one is still in flight;
		/// virtualCardLogoLoading does the same for the card logo.
		/// </summary>
		private bool logoLoading;
		private Logo virtualCardLogo;
		private bool virtualCardLogoLoading;
		/// <summary>
		/// Set only after the receipt and biller are stored, so IsReady and CanSelect stay false
		/// during the load.
		/// </summary>
		private bool isReady;

		public ViewPaymentViewModel()
		{
			cancelCommand = new Command(Cancel);
			tipCommand = new Command(Tip);
			viewHelpCommand = new Command(ViewHelp);
			learnMoreCommand = new Command(LearnMore);
			learnMoreVirtualCardCommand = new Command(LearnMoreVirtualCard);
			learnMoreVirtualBankCommand = new Command(LearnMoreVirtualBank);
			viewFeesPaidCommand = new Command(ViewFeesPaid);
			detailedReceiptCommand = new Command(ViewDetailedReceipt);
			viewDocumentCommand = new Command<Document>(ViewDocument);
			viewAllDocumentsCommand = new Command(ViewAllDocuments);
			enrollStatementsCommand = new Command(EnrollInStatements);
		}

		#region Properties

		/// <summary>
		/// Needs both the flag and a live receipt, so it turns false again once OnDisposed clears
		/// receipt.
		/// </summary>
		public bool IsReady { get { return isReady && receipt != null; } }

		/// <summary>
		/// False during the load, after disposal and while the cancel overlay is up.
		/// </summary>
		public bool CanSelect { get { return IsReady && !IsBusy && !IsDisposed && !IsOperationPending; } }

		/// <summary>
		/// Falls back to the enum default when no receipt is loaded.
		/// </summary>
		public BillReceiptStatus Status { get { return receipt != null ? receipt.Status : default(BillReceiptStatus); } }

		public string BillerDisplayName { get { return receipt?.BillerDisplayName; } }

		public string BillDisplayName { get { return receipt?.BillDisplayName; } }

		public Logo Logo
		{
			get
			{
				// Loads lazily on the first read, once at a time, and only for a receipt with a
				// logo.
				if (receipt != null && logo == null && !logoLoading && !IsDisposed && !string.IsNullOrEmpty(receipt.LogoId))
				{
					logoLoading = true;
					Client.LoadLogo(receipt, logo =>
					{
						logoLoading = false;
						// Goes through the setter so that later changes to the new logo's Data are
						// followed too.
						Logo = logo;
					});
				}
				return logo;
			}
			private set
			{
				// The handler moves from the old logo to the new one, so only the shown logo can
				// raise Logo; setting null in OnDisposed detaches it.
				if (logo != value)
				{
					if (logo != null)
						logo.PropertyChanged -= OnLogoPropertyChanged;
					logo = value;
					if (logo != null)
						logo.PropertyChanged += OnLogoPropertyChanged;
					OnPropertyChanged(nameof(Logo));
				}
			}
		}

		public BillStamp BillStampType
		{
			get
			{
				// Completed, Sent and Confirmed all stamp Paid, Scheduled stamps Scheduled, and
				// every other status shows no stamp.
				switch (Status)
				{
					case BillReceiptStatus.Completed:
					case BillReceiptStatus.Sent:
					case BillReceiptStatus.Confirmed:
						return BillStamp.Paid;
					case BillReceiptStatus.Scheduled:
						return BillStamp.Scheduled;
					default:
						return BillStamp.None;
				}
			}
		}

		public bool IsBillStampVisible { get { return BillStampType != BillStamp.None; } }

		/// <summary>
		/// Cancelled and failed payments move no money, so they show no total.
		/// </summary>
		public string TotalAmountText
		{
			get
			{
				if (receipt == null || IsFailed)
					return null;
				// A receipt without AmountPaidIncludingFees leaves the total null as well.
				return receipt.AmountPaidIncludingFees?.ToCurrencyUsd();
			}
		}

		public string Notice
		{
			get
			{
				// The receipt's own notice wins, then a hold, then a text chosen by status. A
				// scheduled payment without a date, or any other status, gets no notice.
				if (receipt == null)
					return null;
				if (!string.IsNullOrEmpty(receipt.Notice))
					return receipt.Notice;
				// A hold has its own text once the payment has completed.
				if (receipt.Hold)
					return receipt.Status == BillReceiptStatus.Completed ? Strings.ViewPaymentHoldPaid : Strings.ViewPaymentHold;
				switch (receipt.Status)
				{
					case BillReceiptStatus.Canceled:
					case BillReceiptStatus.Cancelled:
						return Strings.ViewPaymentCanceled;
					case BillReceiptStatus.Aborted:
					case BillReceiptStatus.Rejected:
						return Strings.RecentPaymentAborted;
					case BillReceiptStatus.Processing:
						return Strings.ViewPaymentProcessing;
					case BillReceiptStatus.Scheduled:
						if (receipt.ScheduledDate != null)
							return string.Format(Strings.ViewBillNoticeScheduledFormat, receipt.ScheduledDate.Value.ToMonthDateOrdinalRelativeString());
						break;
				}
				return null;
			}
		}

		/// <summary>
		/// A hold counts as an error notice even when the payment itself went through.
		/// </summary>
		public bool IsNoticeError { get { return IsFailed || (receipt != null && receipt.Hold); } }

		/// <summary>
		/// Only a payment that has not been sent yet can still be cancelled.
		/// </summary>
		public bool IsNoticeCancelVisible { get { return receipt != null && receipt.Status == BillReceiptStatus.Scheduled && !IsOperationPending; } }

		public string MinimumDueText
		{
			get { return PayBillViewModel.FormatAmount(Strings.ViewBillMinimumDueFormat, receipt?.MinimumDue); }
		}

		public string AmountDueText
		{
			get { return PayBillViewModel.FormatAmount(Strings.ViewBillAmountDueFormatted, receipt?.AmountDue); }
		}

		public string MinimumRemainingText
		{
			get { return PayBillViewModel.FormatAmount(Strings.ViewBillMinimumRemainingFormatted, receipt?.RemainingMinimumDue); }
		}

		public string AmountRemainingText
		{
			get { return PayBillViewModel.FormatAmount(Strings.ViewBillAmountRemainingFormatted, receipt?.RemainingAmountDue); }
		}

		public string AmountPaidText
		{
			get
			{
				if (receipt == null || IsFailed)
					return null;
				// With a virtual bank, the amount is labelled as paid to the biller.
				if (IsVirtualBankUsed)
					return PayBillViewModel.FormatAmount(Strings.ViewBillAmountPaidToBillerFormatted, receipt.AmountPaid);
				return PayBillViewModel.FormatAmount(Strings.ViewBillAmountPaidFormatted, receipt.AmountPaid);
			}
		}

		public string FeesPaidText
		{
			get { return PayBillViewModel.FormatAmount(Strings.BillFeesPaid, receipt?.FeesPaid); }
		}

		public DateTime? DueDate { get { return receipt?.DueDate; } }

		public string DueDateText
		{
			get
			{
				var dueDate = DueDate;
				return dueDate != null ? string.Format(Strings.ViewBillNoticeDueFormat, dueDate.Value.ToMonthDateOrdinalRelativeString()) : null;
			}
		}

		public DateTime? PaidDate
		{
			// Only a completed payment has a paid date, and only a scheduled one has a scheduled
			// date below; other statuses leave both texts null.
			get { return receipt != null && receipt.Status == BillReceiptStatus.Completed ? receipt.PaidDate : null; }
		}

		public string PaidDateText
		{
			get
			{
				var paidDate = PaidDate;
				return paidDate != null ? string.Format(Strings.ViewPaymentPaidDateFormat, paidDate.Value.ToMonthDateOrdinalRelativeString()) : null;
			}
		}

		public DateTime? ScheduledDate
		{
			get { return receipt != null && receipt.Status == BillReceiptStatus.Scheduled ? receipt.ScheduledDate : null; }
		}

		public string ScheduledDateText
		{
			get
			{
				var scheduledDate = ScheduledDate;
				return scheduledDate != null ? string.Format(Strings.BillScheduledFormat, scheduledDate.Value.ToMonthDateOrdinalRelativeString()) : null;
			}
		}

		public string PaidWithText { get { return PayBillViewModel.PaidWith(Client, receipt?.AccountId); } }

		public string ConfirmationNumberText
		{
			get
			{
				var number = receipt?.ConfirmationNumber;
				return !string.IsNullOrEmpty(number) ? string.Format(Strings.ViewPaymentConfirmationNumberFormatted, number) : null;
			}
		}

		/// <summary>
		/// The tip is offered after a payment went through, and only while the settings ask for it.
		/// </summary>
		public bool IsTipUpsellVisible
		{
			get { return receipt != null && receipt.Status == BillReceiptStatus.Completed && Client.Settings.ShouldShowTipPrompt; }
		}

		public bool IsDetailedReceiptAvailable
		{
			get { return receipt != null && !string.IsNullOrEmpty(receipt.Text); }
		}

		public bool IsVirtualCardUsed { get { return receipt != null && receipt.VirtualCardUsed; } }

		public string VirtualCardText { get { return receipt?.VirtualCardText; } }

		public Logo VirtualCardLogo
		{
			get
			{
				if (IsVirtualCardUsed && virtualCardLogo == null && !virtualCardLogoLoading && !IsDisposed)
				{
					virtualCardLogoLoading = true;
					// The card logo's id comes from the receipt's virtual card subtype, not from
					// the receipt's LogoId.
					Client.LoadLogo(receipt.VirtualCardSubtype.GetLogoId(AccountFundingType.Virtual), logo =>
					{
						virtualCardLogoLoading = false;
						VirtualCardLogo = logo;
					});
				}
				return virtualCardLogo;
			}
			private set
			{
				if (virtualCardLogo != value)
				{
					if (virtualCardLogo != null)
						virtualCardLogo.PropertyChanged -= OnVirtualCardLogoPropertyChanged;
					virtualCardLogo = value;
					if (virtualCardLogo != null)
						virtualCardLogo.PropertyChanged += OnVirtualCardLogoPropertyChanged;
					OnPropertyChanged(nameof(VirtualCardLogo));
				}
			}
		}

		public bool IsVirtualBankUsed { get { return receipt != null && receipt.VirtualBankUsed; } }

		public string VirtualBankText { get { return receipt?.VirtualBankText; } }

		public DocumentCollection Documents { get { return biller?.Documents; } }

		/// <summary>
		/// Needs the biller found in OnInitialized as well as the paperless-statements split test
		/// group.
		/// </summary>
		public bool IsDocumentButtonVisible { get { return biller != null && HasSplitTestGroup(SplitTestGroups6.PaperlessStatements); } }

		public bool IsEnrolledInStatements { get { return Client.Settings.EnrolledInStatements; } }

		public ICommand CancelCommand { get { return cancelCommand; } }

		public ICommand TipCommand { get { return tipCommand; } }

		public ICommand ViewHelpCommand { get { return viewHelpCommand; } }

		public ICommand LearnMoreCommand { get { return learnMoreCommand; } }

		public ICommand LearnMoreVirtualCardCommand { get { return learnMoreVirtualCardCommand; } }

		public ICommand LearnMoreVirtualBankCommand { get { return learnMoreVirtualBankCommand; } }

		public ICommand ViewFeesPaidCommand { get { return viewFeesPaidCommand; } }

		public ICommand DetailedReceiptCommand { get { return detailedReceiptCommand; } }

		public ICommand ViewDocumentCommand { get { return viewDocumentCommand; } }

		public ICommand ViewAllDocumentsCommand { get { return viewAllDocumentsCommand; } }

		public ICommand EnrollStatementsCommand { get { return enrollStatementsCommand; } }

		private bool IsFailed
		{
			get
			{
				switch (Status)
				{
					// Status falls back to the enum default without a receipt, so this check keeps
					// a missing receipt from counting as failed, whatever that default is.
					case BillReceiptStatus.Canceled:
					case BillReceiptStatus.Cancelled:
					case BillReceiptStatus.Aborted:
					case BillReceiptStatus.Rejected:
						return receipt != null;
					default:
						return false;
				}
			}
		}

		#endregion

		#region View Model

		protected override void OnInitialized()
		{
			var receiptId = GetParameter("ReceiptID");

			IsBusy = true;
			Client.LoadReceipt(receiptId, (receipt, error) =>
			{
				// IsBusy is cleared before the disposal check, so it never stays set.
				IsBusy = false;
				if (IsDisposed)
					return;

				if (error != null)
				{
					MessageBox.ShowError(error, Close);
					return;
				}

				this.receipt = receipt;
				// The handler is removed again in OnDisposed.
				this.receipt.PropertyChanged += OnReceiptPropertyChanged;
				// The biller, when it is still one of the user's, gives the statements.
				this.biller = Client.Billers.GetById(receipt.ServiceId);
				// Every property is raised at once, after the receipt and biller are in place.
				isReady = true;
				OnPropertyChanged(string.Empty);

				// A Refresh parameter forces the reload, and only a forced reload shows its
				// errors.
				Refresh(HasParameter("Refresh"));
			});
		}

		protected override void OnDisposed()
		{
			if (receipt != null)
			{
				receipt.PropertyChanged -= OnReceiptPropertyChanged;
				receipt = null;
			}
			// Clearing the logos through their setters also detaches their change handlers.
			Logo = null;
			VirtualCardLogo = null;
			base.OnDisposed();
		}

		/// <summary>
		/// CanSelect follows IsBusy and the pending state, so it is raised with every change.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged(nameof(CanSelect));
		}

		#endregion

		#region Actions

		/// <summary>
		/// Errors of a background refresh stay quiet; the cached receipt is still shown.
		/// </summary>
		private void Refresh(bool force)
		{
			// Called only once receipt is stored, from OnInitialized and from the follow-up
			// callback.
			Client.RefreshReceipt(force, receipt.Id, error =>
			{
				if (IsDisposed)
					return;

				if (error != null)
				{
					if (force)
						MessageBox.ShowError(error);
					return;
				}

				OnPropertyChanged(string.Empty);
				// The receipt is marked read only after a successful refresh.
				MarkAsRead();

				// An open question about the payment is asked at once; its answer reloads the receipt.
				var followUp = receipt.FollowUps?.FirstOrDefault();
				if (followUp != null && !IsInBackground)
					Navigator.ViewReceiptFollowUp(receipt, followUp, () => Refresh(true));
			});
		}

		private void MarkAsRead()
		{
			if (IsInBackground)
				return;

			Client.MarkReceiptAsRead(receipt, error =>
			{
				// A failure to mark the receipt read is only logged.
				if (!IsDisposed && error != null)
					LogWarning("Unable to mark receipt as read. ReceiptID={0}", receipt.Id);
			});
		}

		private void Cancel()
		{
			// Follows the same rule as the notice's cancel button: the payment must be scheduled
			// and no operation may be pending.
			if (!IsNoticeCancelVisible)
				return;

			// The confirmation shows on the pending overlay; declining it ends the pending state.
			IsOperationPending = true;
			ShowConfirmationFollowUp(Strings.CancelBillTitle, Strings.CancelBillDescription, Strings.CancelBillConfirm, Strings.CommandNo, () =>
			{
				// The reply clears the hold, so it is read before.
				var hold = receipt.Hold;
				// The overlay shows the pending text while CancelReceipt runs; an error ends it
				// through DeferActionError.
				DeferActionStart(Strings.BillOperationPending, () =>
				{
					Client.CancelReceipt(receipt, error =>
					{
						if (IsDisposed)
							return;

						if (error != null)
						{
							DeferActionError(error);
							return;
						}

						Analytics.OnCancelBillCompleted();
						// The end text depends on the hold read before the call. Once the overlay
						// closes, both operation flags reset and every property is raised, so the
						// status, stamp and notice update.
						DeferActionEnd(hold ? Strings.BillCanceledHoldDescription : Strings.BillCanceledDescription, () =>
						{
							IsOperationCompleted = false;
							IsOperationPending = false;
							OnPropertyChanged(string.Empty);
						});
					});
				});
			}, () => IsOperationPending = false);
		}

		private void Tip()
		{
			Analytics.OnTippingBillUpsell();
			// Tipping opens for the account the payment used, or for null when no receipt is
			// loaded.
			Navigator.ViewTipping(receipt?.AccountId);
		}

		private void ViewHelp()
		{
			Navigator.ViewSupportTree(receipt);
		}

		private void LearnMore()
		{
			Navigator.ViewHelpTopic(new HelpTopic { Id = HelpTopics.PaymentStatus });
		}

		private void LearnMoreVirtualCard()
		{
			// The receipt's own help topic is preferred, with the general virtual-card topic as
			// fallback; the virtual bank below works the same way.
			Navigator.ViewHelpTopic(new HelpTopic { Id = receipt.VirtualCardHelpTopicId ?? HelpTopics.VirtualCardUsed });
		}

		private void LearnMoreVirtualBank()
		{
			Navigator.ViewHelpTopic(new HelpTopic { Id = receipt.VirtualBankHelpTopicId ?? HelpTopics.VirtualBankUsed });
		}

		private void ViewFeesPaid()
		{
			// A missing fee is shown as zero.
			var feesPaid = receipt.FeesPaid.GetValueOrDefault();
			MessageBox.ShowMessage(Strings.BillFeesNoticeTitle, string.Format(Strings.BillFeesNoticePaid, receipt.BillerDisplayName, feesPaid.ToCurrencyUsd()), null);
		}

		private void ViewDetailedReceipt()
		{
			Navigator.ViewDetailedReceipt(receipt);
		}

		private void ViewDocument(Document document)
		{
			// Statements open under the receipt's ServiceId, the same id used to find the biller.
			Navigator.ViewStatement(receipt.ServiceId, document.Id);
		}

		private void ViewAllDocuments()
		{
			Navigator.ViewStatements(receipt.ServiceId, receipt.SubServiceId);
		}

		private void EnrollInStatements()
		{
			Navigator.ViewStatementEnrollment();
		}

		private void Close()
		{
			Navigator.Back();
		}

		#endregion

		#region Helpers

		private void OnReceiptPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A receipt change can affect most of the texts, so all properties are raised.
			OnPropertyChanged(string.Empty);
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change of the image data raises Logo again; other logo property changes are
			// ignored.
			if (e.PropertyName == nameof(Models.Logo.Data))
				OnPropertyChanged(nameof(Logo));
		}

		private void OnVirtualCardLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Models.Logo.Data))
				OnPropertyChanged(nameof(VirtualCardLogo));
		}

		#endregion
	}
}
