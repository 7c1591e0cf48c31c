/*
 * Builds the detail screen for one payment. Populate loads the biller and payment through Client,
 * finds the matching sub-service and subscribes to change events on all three. It then raises a
 * whole-object change notification, and a second one 500 ms later marks the screen ready. Nearly
 * every display property is computed on read from payment and returns null or false until the load
 * finishes. The two logos are fetched lazily on first read. OnDisposed detaches every handler and
 * clears the references.
 */
using System;
using System.ComponentModel;

using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Payments
{
	public class ViewPaymentViewModel : ViewModel
	{
		/// <summary>
		/// Each command is created once in the constructor and exposed through a read-only
		/// property. The handlers dereference payment and biller without null checks.
		/// </summary>
		private readonly ICommand learnMoreVirtualCardCommand;
		private readonly ICommand learnMoreVirtualBankCommand;
		private readonly ICommand viewFeesPaidCommand;
		private readonly ICommand reportCommand;
		private readonly ICommand detailedReceiptCommand;
		private readonly ICommand viewDocumentCommand;
		private readonly ICommand viewAllDocumentsCommand;
		private readonly ICommand enrollStatementsCommand;
		private Biller biller;
		private SubService sub;
		private Payment payment;
		private Logo logo;
		private bool logoLoading;
		private Logo virtualCardLogo;
		private bool virtualCardLogoLoading;
		private bool isReady;
		private DocumentCollection documents;
		
		public ViewPaymentViewModel()
		{
			detailedReceiptCommand = new Command(ViewDetailedReceipt);
			learnMoreVirtualBankCommand = new Command(LearnMoreVirtualBank);
			learnMoreVirtualCardCommand = new Command(LearnMoreVirtualCard);
			reportCommand = new Command(Report);
			viewFeesPaidCommand = new Command(ViewFeesPaid);
			viewDocumentCommand = new Command<Document>(ViewDocument);
			viewAllDocumentsCommand = new Command(ViewAllDocuments);
			enrollStatementsCommand = new Command(EnrollInStatements);
		}

		#region Properties

		#region Header

		/// <summary>
		/// IsReady needs both the deferred isReady flag and the loaded biller and payment. It goes
		/// back to false after OnDisposed clears those fields.
		/// </summary>
		public bool IsReady { get { return isReady && biller != null && payment != null; } }

		/// <summary>
		/// A zero amount counts as paid and a negative amount counts as a reversal. Once a payment
		/// is loaded, exactly one of IsPaid and IsReversePayment is true; before that, both are
		/// false.
		/// </summary>
		public bool IsPaid { get { return payment != null && payment.AmountPaid >= 0; } }

		public bool IsReversePayment { get { return payment != null && payment.AmountPaid < 0; } }

		#endregion

		#region Biller

		public string BillerDisplayName { get { return sub?.DisplayName; } }

		public Logo BillerLogo
		{
			get
			{
				// The first read after biller is set starts a fetch, and logoLoading blocks
				// duplicate requests while it is pending. If the callback delivers null, logo
				// stays null with the flag cleared, so the next read requests the logo again.
				if (biller != null && logo == null && !logoLoading && !IsDisposed)
				{
					logoLoading = true;
					Client.LoadLogo(biller, logo =>
						{
							logoLoading = false;
							BillerLogo = logo;
						});
				}
				return logo;
			}
			private set
			{
				// The Data subscription moves from the old logo to the new one, so only the
				// current logo forwards updates.
				if(logo != value)
				{
					if(logo != null)
						logo.PropertyChanged -= OnLogoPropertyChanged;
					logo = value;
					if (logo != null)
						logo.PropertyChanged += OnLogoPropertyChanged;
					OnPropertyChanged(nameof(BillerLogo));
				}
			}
		}

		#endregion

		#region Bill

		public string BillDisplayName { get { return payment?.BillName; } }

		public BillStamp BillStampType
		{
			get
			{
				// A null payment gives a null switch value and falls to the default case, as does
				// any PaidVia value not listed.
				switch(payment?.PaidVia)
				{
					case BillPaidVia.AutoPay: return BillStamp.AutoPay;
					case BillPaidVia.OnlinePayment:
					case BillPaidVia.IvrOneTime:
					case BillPaidVia.IvrRecurring: return BillStamp.Paid;
					default: return BillStamp.None;
				}
			}
		}

		public string ConfirmationNumberText
		{
			get
			{
				if(payment != null)
				{
					string confirmNum = payment.ConfirmationNumber;
					if (!string.IsNullOrEmpty(confirmNum))
						return string.Format(Strings.ViewPaymentConfirmationNumberFormatted, confirmNum);
				}
				return null;
			}
		}

		public string Notice
		{
			get
			{
				if(payment != null)
				{
					if (!string.IsNullOrEmpty(payment.Notice))
					{
						return payment.Notice;
					}

					// A notice on the payment itself wins over these status-based fallbacks.
					// Statuses not listed here get no notice.
					switch (payment.Status)
					{
						case PaymentStatus.Processing: return Strings.ViewBillNoticeProcessing;
						case PaymentStatus.Pending: return Strings.PaymentNoticePending;
						case PaymentStatus.Reversed: return Strings.PaymentNoticeReversed;
						case PaymentStatus.Paid:
						case PaymentStatus.Posted:
							// A paid or posted payment with no confirmation number gets the notice
							// for a payment made outside Dorladex; otherwise no notice is shown.
							if (string.IsNullOrEmpty(payment.ConfirmationNumber))
								return Strings.PaymentNoticeOutsideDorladex;
							break;
					}
				}
				return null;
			}
		}

		public string AmountText
		{
			get
			{
				if(payment != null)
				{
					// A reversed payment is labelled as a plain amount rather than an amount paid.
					if (payment.Status == PaymentStatus.Reversed)
						return Strings.ViewPaymentAmount;
					else return Strings.ViewPaymentAmountPaid;
				}
				return null;
			}
		}

		public string AmountPaidText
		{
			get
			{
				decimal? amount = payment?.AmountPaid;
				// Only positive amounts produce text, so zero and negative (reversed) amounts
				// return null. For example, 25.00 with a virtual bank uses the paid-to-biller
				// format.
				if (amount != null && amount > 0)
				{
					if (IsVirtualBankUsed)
						return string.Format(Strings.ViewBillAmountPaidToBillerFormatted, amount.Value.ToCurrencyUsd());
					return string.Format(Strings.ViewBillAmountPaidFormatted, amount.Value.ToCurrencyUsd());
				}
				return null;
			}
		}

		/// <summary>
		/// The null-conditional operator short-circuits the whole chain, so a missing payment
		/// yields null without calling ToCurrencyUsd.
		/// </summary>
		public string TotalAmount { get { return payment?.AmountPaidIncludingFees.ToCurrencyUsd(); } }

		public DateTime? PaidDate { get { return payment?.PaidDate; } }

		public string PaidDateText
		{
			get
			{
				if(payment != null)
				{
					DateTime paidDate = payment.PaidDate;
					// Both branches format the same PaidDate; a reversal only switches to the
					// reversed-date wording.
					if (payment.Status == PaymentStatus.Reversed)
						return string.Format(Strings.ViewPaymentReversedDateFormat, paidDate.ToMonthDateOrdinalRelativeString());
					return string.Format(Strings.ViewPaymentPaidDateFormat, paidDate.ToMonthDateOrdinalRelativeString());
				}
				return null;
			}
		}

		public string FeesPaidText
		{
			get
			{
				decimal? feesPaid = payment?.FeesPaid;
				// Zero fees return null so the fee line disappears.
				if (feesPaid != null && feesPaid > 0)
					return string.Format(Strings.BillFeesPaid, feesPaid.Value.ToCurrencyUsd());
				return null;
			}
		}

		public ICommand ViewFeesPaidCommand { get { return viewFeesPaidCommand; } }

		public ICommand DetailedReceiptCommand { get { return detailedReceiptCommand; } }
		public bool IsDetailedReceiptAvailable
		{
			get
			{
				if (payment != null)
				{
					// The detailed receipt is offered only for statuses outside this list, so any
					// status not named here defaults to available.
					switch(payment.Status)
					{
						case PaymentStatus.Processing:
						case PaymentStatus.Pending:
						case PaymentStatus.Reversed:
						case PaymentStatus.Failed:
						case PaymentStatus.CheckReturned:
						case PaymentStatus.RejectedByPayee:
							return false;
						default:
							return true;
					}
				}
				return false;
			}
		}

		public string PaidWithText
		{
			get
			{
				if(payment != null)
				{
					string accountId = payment.AccountId;
					if(accountId != null)
					{
						// The account is looked up by id in Client.Accounts. A null id or an
						// unknown account gives null.
						Account account = Client.Accounts.GetById(accountId);
						if(account != null)
						{
							if(!string.IsNullOrEmpty(account.AccountNumber))
							{
								string accountNumber = account.AccountNumber;
								// The masked number is trimmed to start at its last X, ignoring
								// case. For example, "XXXX1234" gives "X1234"; a number with no X
								// is shown whole.
								int i = accountNumber.LastIndexOf("X", StringComparison.InvariantCultureIgnoreCase);
								if(i != -1)
									accountNumber = accountNumber.Substring(i);
								return string.Format(Strings.ViewBillPaidWithNumberFormat, account.DisplayName, accountNumber);
							}
							else
								return string.Format(Strings.ViewBillPaidWithFormat, account.DisplayName);
						}
					}
				}
				return null;
			}
		}

		#endregion

		#region Virtual Card

		public bool IsVirtualCardUsed { get { return payment != null && payment.VirtualCardUsed; } }

		public Logo VirtualCardLogo
		{
			get
			{
				// This fetch happens only when a virtual card was used. The logo id comes from the
				// card subtype with the Virtual funding type, and the same loading-flag rules as
				// BillerLogo apply.
				if (payment != null && payment.VirtualCardUsed && virtualCardLogo == null && !virtualCardLogoLoading && !IsDisposed)
				{
					virtualCardLogoLoading = true;
					string accountLogoId = payment.VirtualCardSubtype.GetLogoId(AccountFundingType.Virtual);
					Client.LoadLogo(accountLogoId, logo =>
						{
							virtualCardLogoLoading = false;
							VirtualCardLogo = logo;
						});
				}

				return virtualCardLogo;
			}
			private set
			{
				if(virtualCardLogo != value)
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

		public string VirtualCardText { get { return payment?.VirtualCardText; } }

		#endregion

		public ICommand LearnMoreVirtualCardCommand { get { return learnMoreVirtualCardCommand; } }

		#region Virtual Bank

		public bool IsVirtualBankUsed { get { return payment != null && payment.VirtualBankUsed; } }

		public string VirtualBankText { get { return payment?.VirtualBankText; } }
		
		public ICommand LearnMoreVirtualBankCommand { get { return learnMoreVirtualBankCommand; } }

		#endregion

		public ICommand ReportCommand { get { return reportCommand; } }

		#region Statement

		public ICommand ViewDocumentCommand { get { return viewDocumentCommand; } }

		public ICommand ViewAllDocumentsCommand { get { return viewAllDocumentsCommand; } }

		public ICommand EnrollStatementsCommand { get { return enrollStatementsCommand; } }

		public DocumentCollection Documents { get { return documents; } }

		/// <summary>
		/// Visibility depends on the user belonging to the paperless statements split-test group.
		/// </summary>
		public bool IsDocumentButtonVisible { get { return HasSplitTestGroup(SplitTestGroups6.PaperlessStatements); } }

		public bool IsEnrolledInStatements { get { return Client.Settings.EnrolledInStatements; } }

		#endregion

		/// <summary>
		/// Selection is blocked while loading, before the deferred ready step and after disposal.
		/// </summary>
		public bool CanSelect { get { return IsReady && !IsBusy && !IsDisposed; } }

		#endregion

		protected override void OnInitialized()
		{
			// Populate starts the load before base initialization runs.
			Populate();
			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			// Detaching the handlers stops the biller, sub-service and payment from calling back
			// into a disposed view model.
			if (biller != null)
			{
				biller.PropertyChanged -= OnBillerPropertyChanged;
				biller = null;
			}
			if (sub != null)
			{
				sub.PropertyChanged -= OnSubServicePropertyChanged;
				sub = null;
			}
			if (payment != null)
			{
				payment.PropertyChanged -= OnPaymentPropertyChanged;
				payment = null;
			}
			// Going through the setters also removes the logo Data handlers and raises change
			// notifications.
			BillerLogo = null;
			VirtualCardLogo = null;
			base.OnDisposed();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			// Every notification, including the whole-object ones, also raises a CanSubmit
			// notification.
			base.OnPropertyChanged("CanSubmit");
		}

		private void Populate()
		{
			string serviceId = GetParameter("ServiceID");
			string paymentId = GetParameter("PaymentID");

			// Busy is cleared first in the callback, before the disposal check, so it never stays
			// set after the load returns.
			IsBusy = true;
			Client.LoadPayment(serviceId, paymentId, (error, biller, payment) =>
			{
				IsBusy = false;
				if (IsDisposed)
					return;

				if (error != null)
				{
					// Close is passed as the callback, so dismissing the error navigates back.
					MessageBox.ShowError(error, Close);
					return;
				}

				this.biller = biller;
				// If the sub-service is missing, the method logs and closes before any handler is
				// attached or payment is stored.
				sub = this.biller.GetSubServiceById(payment.SubServiceId);
				if (sub == null)
				{
					LogWarning("SubService not found. ServiceID={0}, BillName={1} SubServiceId={2}", biller.Id, payment.BillName, payment.SubServiceId);
					Close();
					return;
				}
				this.biller.PropertyChanged += OnBillerPropertyChanged;
				sub.PropertyChanged += OnSubServicePropertyChanged;

				this.payment = payment;
				this.payment.PropertyChanged += OnPaymentPropertyChanged;

				documents = this.biller.Documents;

				// The immediate notification below shows the data while IsReady is still false.
				// This delayed one then flips IsReady and CanSelect, unless the view model was
				// disposed in between.
				Defer(TimeSpan.FromMilliseconds(500), () =>
				{
					if (IsDisposed)
						return;
					isReady = true;
					OnPropertyChanged(string.Empty);
				});

				OnPropertyChanged(string.Empty);
			});
		}

		#region Commands

		private void Close()
		{
			Navigator.Back();
		}

		private void Report()
		{
			// The support tree receives the biller together with the bill that matches the
			// payment's BillId.
			Navigator.ViewSupportTree(biller, biller.GetBillById(payment.BillId));
		}

		private void LearnMoreVirtualCard()
		{
			Navigator.ViewHelpTopic(new HelpTopic { Id = payment.VirtualCardHelpTopicId });
		}

		private void LearnMoreVirtualBank()
		{
			Navigator.ViewHelpTopic(new HelpTopic { Id = payment.VirtualBankHelpTopicId });
		}

		private void ViewDetailedReceipt()
		{
			// The receipt is identified by the payment's bill and receipt ids, with the biller id
			// used as the service id.
			Navigator.ViewDetailedReceipt(new BillReceipt
			{
				BillId = payment.BillId,
				Id = payment.ReceiptId,
				ServiceId = biller.Id
			});
		}

		private void ViewFeesPaid()
		{
			decimal feesPaid = payment.FeesPaid;
			string feesTitle = Strings.BillFeesNoticeTitle;
			// The message names the biller and shows the fees paid as currency.
			string feesText = string.Format(Strings.BillFeesNoticePaid, biller.DisplayName, feesPaid.ToCurrencyUsd());
			MessageBox.ShowMessage(feesTitle, feesText, null);
		}

		private void ViewDocument(Document document)
		{
			Navigator.ViewStatement(biller.Id, document.Id);
		}

		private void ViewAllDocuments()
		{
			Navigator.ViewStatements(biller.Id, sub.Id);
		}

		private void EnrollInStatements()
		{
			Navigator.ViewStatementEnrollment();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Any change on the biller, the sub-service or the payment refreshes every bound property,
		/// because an empty name means all of them changed.
		/// </summary>
		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(string.Empty);
		}

		private void OnSubServicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(string.Empty);
		}

		private void OnPaymentPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(string.Empty);
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only Data changes are forwarded, which prompts the view to redraw the logo image.
			switch(e.PropertyName)
			{
				case nameof(Logo.Data): OnPropertyChanged(nameof(BillerLogo)); break;
			}
		}

		private void OnVirtualCardLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(Logo.Data): OnPropertyChanged(nameof(VirtualCardLogo)); break;
			}
		}

		#endregion
	}
}
