using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
	/// <summary>
	/// One bill of a service, loaded by the ServiceID and BillID parameters (or by ServiceID and
	/// SubServiceID for a payment without a bill). An open bill is paid here: an amount, a date
	/// and an account are picked, the checks run one after another, and the payment is sent. A
	/// bill that is paid, scheduled, skipped or dismissed shows what happened to it, with the
	/// actions that still apply.
	/// </summary>
	public class PayBillViewModel
		: FollowUpCapableViewModel
	{
		#region Fields

		readonly ICommand payCommand;
		readonly ICommand confirmPayCommand;
		readonly ICommand cancelCommand;
		readonly ICommand dismissCommand;
		readonly ICommand skipCommand;
		readonly ICommand cancelPaymentCommand;
		readonly ICommand makePaymentCommand;
		readonly ICommand viewServiceCommand;
		readonly ICommand reportCommand;
		readonly ICommand helpCommand;
		readonly ICommand securityCommand;
		readonly ICommand learnMoreCommand;
		readonly ICommand chooseAmountCommand;
		readonly ICommand chooseDateCommand;
		readonly ICommand chooseAccountCommand;
		readonly ICommand chooseFilteredAccountCommand;
		readonly ICommand viewNoticeCommand;
		readonly ICommand viewBillerIssueCommand;
		readonly ICommand viewWebsiteCommand;
		readonly ICommand updateAutoPaySettingsCommand;
		readonly ICommand updateBankAutomaticBillCommand;
		readonly ICommand viewFeesCommand;
		readonly ICommand viewFeesPaidCommand;
		readonly ICommand viewSubscriptionCommand;
		readonly ICommand viewPaymentsCommand;
		readonly ICommand tipCommand;
		readonly ICommand learnMoreVirtualCardCommand;
		readonly ICommand learnMoreVirtualBankCommand;
		readonly ICommand detailedReceiptCommand;
		readonly ICommand viewDocumentCommand;
		readonly ICommand viewAllDocumentsCommand;
		readonly ICommand enrollStatementsCommand;
		readonly ICommand paidPaymentPendingConfirmPaidCommand;
		readonly ICommand paidPaymentPendingConfirmUnpaidCommand;
		readonly ICommand learnMorePaidPaymentPendingCommand;
		readonly ICommand paidBillNotificationSettingsCommand;
		readonly ICommand paymentConfirmationCommand;
		Payable payable;
		Biller biller;
		Bill bill;
		BillerIssue issue;
		PayBillAmountViewModel selectedAmount;
		PayBillDateViewModel selectedDate;
		PayBillAccountViewModel selectedAccount;
		Logo logo;
		bool logoLoading;
		Logo virtualCardLogo;
		bool virtualCardLogoLoading;
		bool isReady;
		bool markedAsRead;
		/// <summary>
		/// Set once the user has answered the paid-payment question, which then offers the
		/// notification settings for such bills.
		/// </summary>
		bool paidPaymentPendingAnswered;

		#endregion

		#region Constructor

		public PayBillViewModel()
		{
			payCommand = new Command(Pay);
			confirmPayCommand = new Command(ConfirmPay);
			cancelCommand = new Command(Cancel);
			dismissCommand = new Command(Dismiss);
			skipCommand = new Command(Skip);
			cancelPaymentCommand = new Command(CancelPayment);
			makePaymentCommand = new Command(MakePayment);
			viewServiceCommand = new Command(() => Navigator.ViewSubService(payable));
			reportCommand = new Command(() => Navigator.ViewSupportTree(payable));
			helpCommand = new Command(() => Navigator.ViewHelpTopic(new HelpTopic { Id = HelpTopics.PayServiceBill }));
			securityCommand = new Command(() => Navigator.ViewHelpTopicPopup(HelpTopics.SecurityOverview));
			learnMoreCommand = new Command(LearnMore);
			chooseAmountCommand = new Command(ChooseAmount);
			chooseDateCommand = new Command(ChooseDate);
			chooseAccountCommand = new Command(ChooseAccount);
			chooseFilteredAccountCommand = new Command(ChooseFilteredAccount);
			viewNoticeCommand = new Command(() => Navigator.ViewHelpTopicPopup(HelpTopics.PaymentStatus));
			viewBillerIssueCommand = new Command(ViewBillerIssue);
			viewWebsiteCommand = new Command(ViewWebsite);
			updateAutoPaySettingsCommand = new Command(() => Navigator.ViewAutoPaySettings(payable));
			updateBankAutomaticBillCommand = new Command(() => Navigator.UpdateBankAutomaticForPayBill(payable));
			viewFeesCommand = new Command(ViewFees);
			viewFeesPaidCommand = new Command(ViewFeesPaid);
			viewSubscriptionCommand = new Command(() => Navigator.ViewSubscriptionSetting());
			viewPaymentsCommand = new Command(() => Navigator.ViewPayments(payable));
			tipCommand = new Command(Tip);
			learnMoreVirtualCardCommand = new Command(() => Navigator.ViewHelpTopic(new HelpTopic { Id = Payment?.VirtualCardHelpTopicId ?? HelpTopics.VirtualCardUsed }));
			learnMoreVirtualBankCommand = new Command(() => Navigator.ViewHelpTopic(new HelpTopic { Id = Payment?.VirtualBankHelpTopicId ?? HelpTopics.VirtualBankUsed }));
			detailedReceiptCommand = new Command(ViewDetailedReceipt);
			viewDocumentCommand = new Command<Document>(d => Navigator.ViewStatement(biller.Id, d.Id));
			viewAllDocumentsCommand = new Command(() => Navigator.ViewStatements(biller.Id, payable.SubServiceId));
			enrollStatementsCommand = new Command(() => Navigator.ViewStatementEnrollment());
			paidPaymentPendingConfirmPaidCommand = new Command(() => ConfirmPaidPaymentPending(true));
			paidPaymentPendingConfirmUnpaidCommand = new Command(() => ConfirmPaidPaymentPending(false));
			learnMorePaidPaymentPendingCommand = new Command(() => Navigator.ViewHelpTopicPopup(HelpTopics.PaidPaymentPending));
			paidBillNotificationSettingsCommand = new Command(PaidBillNotificationSettings);
			paymentConfirmationCommand = new Command(TogglePaymentConfirmation);
		}

		#endregion

		#region Commands

		public ICommand PayCommand { get { return payCommand; } }
		public ICommand ConfirmPayCommand { get { return confirmPayCommand; } }
		public ICommand CancelCommand { get { return cancelCommand; } }
		public ICommand DismissCommand { get { return dismissCommand; } }
		public ICommand SkipCommand { get { return skipCommand; } }
		public ICommand CancelPaymentCommand { get { return cancelPaymentCommand; } }
		public ICommand MakePaymentCommand { get { return makePaymentCommand; } }
		public ICommand ViewServiceCommand { get { return viewServiceCommand; } }
		public ICommand ReportCommand { get { return reportCommand; } }
		public ICommand HelpCommand { get { return helpCommand; } }
		public ICommand SecurityCommand { get { return securityCommand; } }
		public ICommand LearnMoreCommand { get { return learnMoreCommand; } }
		public ICommand ChooseAmountCommand { get { return chooseAmountCommand; } }
		public ICommand ChooseDateCommand { get { return chooseDateCommand; } }
		public ICommand ChooseAccountCommand { get { return chooseAccountCommand; } }
		public ICommand ChooseFilteredAccountCommand { get { return chooseFilteredAccountCommand; } }
		public ICommand ViewNoticeCommand { get { return viewNoticeCommand; } }
		public ICommand ViewBillerIssueCommand { get { return viewBillerIssueCommand; } }
		public ICommand ViewWebsiteCommand { get { return viewWebsiteCommand; } }
		public ICommand UpdateAutoPaySettingsCommand { get { return updateAutoPaySettingsCommand; } }
		public ICommand UpdateBankAutomaticBillCommand { get { return updateBankAutomaticBillCommand; } }
		public ICommand ViewFeesCommand { get { return viewFeesCommand; } }
		public ICommand ViewFeesPaidCommand { get { return viewFeesPaidCommand; } }
		public ICommand ViewSubscriptionCommand { get { return viewSubscriptionCommand; } }
		public ICommand ViewPaymentsCommand { get { return viewPaymentsCommand; } }
		public ICommand TipCommand { get { return tipCommand; } }
		public ICommand LearnMoreVirtualCardCommand { get { return learnMoreVirtualCardCommand; } }
		public ICommand LearnMoreVirtualBankCommand { get { return learnMoreVirtualBankCommand; } }
		public ICommand DetailedReceiptCommand { get { return detailedReceiptCommand; } }
		public ICommand ViewDocumentCommand { get { return viewDocumentCommand; } }
		public ICommand ViewAllDocumentsCommand { get { return viewAllDocumentsCommand; } }
		public ICommand EnrollStatementsCommand { get { return enrollStatementsCommand; } }
		public ICommand PaidPaymentPendingConfirmPaidCommand { get { return paidPaymentPendingConfirmPaidCommand; } }
		public ICommand PaidPaymentPendingConfirmUnpaidCommand { get { return paidPaymentPendingConfirmUnpaidCommand; } }
		public ICommand LearnMorePaidPaymentPendingCommand { get { return learnMorePaidPaymentPendingCommand; } }
		public ICommand PaidBillNotificationSettingsCommand { get { return paidBillNotificationSettingsCommand; } }
		public ICommand PaymentConfirmationCommand { get { return paymentConfirmationCommand; } }

		#endregion

		#region State

		public bool IsReady { get { return isReady && payable != null; } }

		public bool CanSelect { get { return IsReady && !IsBusy && !IsOperationPending && !IsDisposed; } }

		/// <summary>
		/// A bill can be paid while it is open, and without a bill any time the biller takes
		/// payments; either way only when some account can pay it.
		/// </summary>
		public bool CanPay
		{
			get
			{
				if (!IsReady || payable.AvailableAccounts.Count == 0 || BillPaymentDisabled)
				{
					return false;
				}
				return payable.Empty ? Client.Settings.PayAnytimeAvailable : payable.Unpaid;
			}
		}

		public bool CanSubmit
		{
			get { return CanPay && CanSelect && selectedAmount != null && selectedDate != null && selectedAccount != null; }
		}

		public bool IsFooterVisible { get { return CanPay; } }

		public bool IsSplitTestButton { get { return HasSplitTestGroup(SplitTestGroups4.PayBillButton); } }

		public bool IsSplitTestButtonV2 { get { return HasSplitTestGroup(SplitTestGroups4.PayBillButton2); } }

		/// <summary>
		/// The payment this screen shows: the one named by the "PaymentID" parameter, or the latest
		/// one of the bill.
		/// </summary>
		Payment Payment
		{
			get
			{
				if (biller == null)
				{
					return null;
				}
				if (HasParameter("PaymentID"))
				{
					return biller.GetPaymentById(GetParameter("PaymentID"));
				}
				return bill?.Payments.OrderByDescending(p => p.PaidDate).FirstOrDefault();
			}
		}

		SubService SubService { get { return biller?.GetSubServiceById(payable?.SubServiceId); } }

		decimal? SelectedAmountValue { get { return selectedAmount?.Amount; } }

		#endregion

		#region Header

		public string BillerDisplayName { get { return payable?.BillerDisplayName; } }

		public string BillDisplayName { get { return payable?.DisplayName; } }

		public Logo BillerLogo
		{
			get
			{
				// Loaded lazily on the first read, once at a time.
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
				if (logo != value)
				{
					if (logo != null)
						logo.PropertyChanged -= OnLogoPropertyChanged;
					logo = value;
					if (logo != null)
						logo.PropertyChanged += OnLogoPropertyChanged;
					OnPropertyChanged(nameof(BillerLogo));
				}
			}
		}

		/// <summary>
		/// The hint under the bill: pull to pay now, or to schedule for a later date.
		/// </summary>
		public string BillInstructions
		{
			get
			{
				if (!CanSubmit)
				{
					return null;
				}
				return selectedDate.IsToday ? Strings.PayBillPullToPay : Strings.PayBillPullToSchedulePayment;
			}
		}

		public BillStamp BillStampType
		{
			get
			{
				if (payable == null || payable.Empty)
				{
					return BillStamp.None;
				}
				if (payable.ScheduledAutomatic || SubService?.AutoPayType == AutoPayType.Mark)
				{
					return payable.Paid || payable.Scheduled ? BillStamp.AutoPay : BillStamp.None;
				}
				if (payable.Scheduled)
				{
					return BillStamp.Scheduled;
				}
				if (payable.Paid)
				{
					// Paid through the app when one of its payments carries a confirmation.
					return bill.Payments.Any(p => !string.IsNullOrEmpty(p.ConfirmationNumber)) ? BillStamp.Paid : BillStamp.PaidManuallyOrUnknown;
				}
				return BillStamp.None;
			}
		}

		public bool IsPaidStampVisible { get { return BillStampType != BillStamp.None; } }

		public bool IsPastDue { get { return payable != null && payable.PastDue; } }

		/// <summary>
		/// An open bill shows what the chosen payment would cost with its fee; a paid one what was
		/// paid.
		/// </summary>
		public string TotalAmount
		{
			get
			{
				if (payable == null)
				{
					return null;
				}
				if (CanPay && selectedAmount != null)
				{
					var amount = selectedAmount.Amount;
					var fee = Fee;
					return (amount + (fee != null ? fee.GetFeesPaid(amount) : 0)).ToCurrencyUsd();
				}
				if (payable.Paid && bill != null)
				{
					return bill.GetAmountPaidIncludingFees()?.ToCurrencyUsd();
				}
				return payable.AmountDue?.ToCurrencyUsd();
			}
		}

		public string TotalAmountText
		{
			get
			{
				if (bill == null)
				{
					return Strings.ViewBillTotal;
				}
				// A skipped bill is a dismissed one marked as skipped.
				if (bill.Skipped)
				{
					return Strings.ViewBillSkipped;
				}
				if (bill.Dismissed)
				{
					return Strings.ViewBillDismissed;
				}
				if (payable.Paid)
				{
					return Strings.ViewBillPaid;
				}
				if (payable.Unknown)
				{
					return Strings.ViewBillUnknown;
				}
				return CanPay && selectedAmount != null ? Strings.ViewBillTotal : Strings.ViewBillAmountDue;
			}
		}

		#endregion

		#region Pay

		public string PayCommandText
		{
			get
			{
				var amount = SelectedAmountValue;
				if (amount == null)
				{
					return Strings.CommandPayBill;
				}
				return string.Format(Strings.CommandPayBillFormatted, amount.Value.ToCurrencyUsd());
			}
		}

		public string SelectedAmountTitle { get { return selectedAmount != null ? selectedAmount.Title : Strings.PayBillSelectAmount; } }

		public string SelectedAmountDetails { get { return selectedAmount != null ? selectedAmount.Details : Strings.PayBillSelectAmountDescription; } }

		/// <summary>
		/// Warns when the chosen amount is more than the chosen account can pay at once.
		/// </summary>
		public string SelectedAmountNotice
		{
			get
			{
				var max = selectedAccount?.MaximumPaymentAmount;
				if (max != null && selectedAmount != null && selectedAmount.Amount > max.Value)
				{
					return string.Format(Strings.PayBillAmountMaximumNotice, max.Value.ToCurrencyUsd());
				}
				return null;
			}
		}

		public PayableNoticeLevel SelectedAmountNoticeLevel
		{
			get { return SelectedAmountNotice != null ? PayableNoticeLevel.Warning : PayableNoticeLevel.None; }
		}

		public string SelectedDateTitle { get { return selectedDate != null ? selectedDate.Title : Strings.PayBillSelectDate; } }

		public string SelectedDateDetails { get { return selectedDate != null ? selectedDate.DetailsPicker : Strings.PayBillSelectDateDescription; } }

		public DateTime? SelectedDateDate { get { return selectedDate?.Date; } }

		/// <summary>
		/// A payment sent after the due date, or too late in the day to reach the biller in time,
		/// may arrive late.
		/// </summary>
		public PayableNoticeLevel SelectedDateNoticeLevel
		{
			get
			{
				var date = SelectedDateDate;
				if (date != null && payable?.DueDate != null && date.Value.Date > payable.DueDate.Value.Date)
				{
					return PayableNoticeLevel.Warning;
				}
				return PayableNoticeLevel.None;
			}
		}

		public string SelectedAccountTitle { get { return selectedAccount != null ? selectedAccount.Title : Strings.PayBillSelectAccount; } }

		public string SelectedAccountDetails { get { return selectedAccount != null ? selectedAccount.DetailsPicker : Strings.PayBillSelectAccountDescription; } }

		public string SelectedAccountNotice { get { return selectedAccount?.GetNotice(selectedDate); } }

		public PayableNoticeLevel SelectedAccountNoticeLevel
		{
			get { return selectedAccount != null ? selectedAccount.GetNoticeLevel(selectedDate) : PayableNoticeLevel.None; }
		}

		/// <summary>
		/// Offered while paying from a bank account when the biller also takes cards and the user
		/// has not turned the offer down.
		/// </summary>
		public bool IsCardPaymentsUpsellVisible
		{
			get
			{
				var settings = Client.Settings;
				return CanPay && settings.CardPaymentsAvailable && !settings.CardPaymentsPromptDismissed &&
					selectedAccount != null && selectedAccount.AccountType == AccountType.Bank &&
					payable.AvailableAccounts.Any(a => a.AccountType == AccountType.Card);
			}
		}

		public string CardPaymentsUpsellText { get { return IsCardPaymentsUpsellVisible ? Strings.PayBillUpsellConvenienceDescription : null; } }

		public bool IsSecurityMessageVisible { get { return CanPay; } }

		public string SecurityMessage { get { return Strings.PayBillSecurityMessage2; } }

		/// <summary>
		/// The on-time promise applies to a payment made by the due date.
		/// </summary>
		public bool IsLearnMorePromise
		{
			get { return CanPay && !payable.Empty && SelectedDateNoticeLevel == PayableNoticeLevel.None; }
		}

		public bool IsLearnMoreSecurity { get { return CanPay && !IsLearnMorePromise; } }

		/// <summary>
		/// A bill paid some other way is a chance to show how paying here works.
		/// </summary>
		public bool IsLearnMoreUpsell
		{
			get { return !CanPay && BillStampType == BillStamp.PaidManuallyOrUnknown && Client.Settings.PayAnytimeAvailable; }
		}

		public bool IsLearnMoreVisible { get { return IsLearnMorePromise || IsLearnMoreSecurity || IsLearnMoreUpsell; } }

		public bool IsLearnMoreBoxed { get { return IsLearnMoreUpsell; } }

		public string LearnMoreCommandText { get { return Strings.CommandLearnMore; } }

		public string LearnMoreMessage
		{
			get
			{
				if (IsLearnMorePromise)
					return Strings.PayBillPromise;
				if (IsLearnMoreSecurity)
					return Strings.PayBillSecurityMessage1;
				if (IsLearnMoreUpsell)
					return Strings.PayBillUpsellDescription;
				return null;
			}
		}

		#endregion

		#region Notices

		/// <summary>
		/// The bill's own notice comes first; otherwise the first state that applies is described.
		/// </summary>
		public string Notice
		{
			get
			{
				if (payable == null || payable.Empty || bill == null)
				{
					return null;
				}
				if (BillPaymentDisabled && payable.Unpaid)
				{
					return string.Format(Strings.ViewBillNoticePaymentDisabledFormat, payable.BillerDisplayName);
				}
				if (bill.Skipped)
				{
					return Strings.BillSkipped;
				}
				if (bill.Dismissed)
				{
					return string.Format(Strings.BillDismissedFormat, bill.DismissedDate.ToDateString());
				}
				if (payable.ScheduledAutomatic)
				{
					var date = payable.ScheduledDate ?? payable.DueDate;
					return date != null ? string.Format(Strings.ViewBillNoticeAutomaticFormat, date.Value.ToMonthDateOrdinalRelativeString()) : null;
				}
				if (payable.Scheduled)
				{
					var date = payable.ScheduledDate;
					return date != null ? string.Format(Strings.ViewBillNoticeScheduledFormat, date.Value.ToMonthDateOrdinalRelativeString()) : null;
				}
				if (bill.Status == BillStatus.Pending && !IsPaidPaymentPendingConfirmationRequired)
				{
					return Strings.ViewBillNoticeProcessing;
				}
				if (payable.Unknown)
				{
					return Strings.ViewBillNoticeUnknown;
				}
				if (payable.Unpaid)
				{
					var deadline = payable.PaymentDeadlineTime;
					if (deadline != null && deadline.Value < DateTime.UtcNow)
					{
						return Strings.ViewBillNoticePastDeadline;
					}
					if (payable.PastDue)
					{
						return Strings.ViewBillNoticePastDue;
					}
					if (deadline != null && deadline.Value.Date == DateTime.UtcNow.Date)
					{
						return Strings.ViewBillNoticeNearDeadline;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The cancel row already shows the notice of a scheduled payment, so the notice row stays
		/// hidden then.
		/// </summary>
		public bool HasNotice { get { return !string.IsNullOrEmpty(Notice) && !IsCancelPaymentCommandVisible; } }

		public bool HasErrorNotice
		{
			get { return payable != null && payable.Unpaid && (payable.PastDue || BillPaymentDisabled || (payable.PaymentDeadlineTime != null && payable.PaymentDeadlineTime.Value < DateTime.UtcNow)); }
		}

		public string BillerNotice { get { return biller?.Notice; } }

		public bool HasBillerNotice { get { return !string.IsNullOrEmpty(BillerNotice); } }

		/// <summary>
		/// The biller does not take payments made outside its own site.
		/// </summary>
		public bool BillPaymentDisabled { get { return biller != null && biller.Settings.OutOfBandPaymentsDisabled; } }

		public bool IsBillerIssueVisible { get { return issue != null && issue.Status == BillerIssueStatus.Open; } }

		public string BillerIssueNotice { get { return IsBillerIssueVisible ? issue.Summary : null; } }

		public string BillerIssueUrl
		{
			get
			{
				var url = biller?.GetWebsiteUrl();
				return IsBillerIssueVisible && !string.IsNullOrEmpty(url) ? url : null;
			}
		}

		/// <summary>
		/// A skipped or dismissed bill can still be paid after all.
		/// </summary>
		public string MakePaymentText
		{
			get
			{
				if (bill == null || !Client.Settings.PayAnytimeAvailable)
					return null;
				if (bill.Skipped)
					return Strings.PayBillMakePaymentSkipped;
				if (bill.Dismissed)
					return string.Format(Strings.PayBillMakePaymentDismissed, bill.DismissedDate.ToDateString());
				return null;
			}
		}

		public string MakePaymentCommandText { get { return MakePaymentText != null ? Strings.CommandMakeAPayment : null; } }

		public bool IsUpdateAutoPaySettingsCommandVisible
		{
			get { return payable != null && !payable.Empty && SubService?.AutoPayType == AutoPayType.Mark; }
		}

		public bool IsUpdateBankAutomaticBillCommandVisible
		{
			get { return bill != null && bill.BankAutomaticPaymentEnabled && payable.Unpaid; }
		}

		/// <summary>
		/// Asked of a past-due bill: does the user still mean to pay it?
		/// </summary>
		public string PaymentsUnpaidDescription
		{
			get { return payable != null && payable.PastDue && !IsBillerIssueVisible ? Strings.ViewBillPaymentQuestion : null; }
		}

		public bool IsPaidPaymentPendingConfirmationRequired
		{
			get { return bill != null && bill.Status == BillStatus.Pending && !paidPaymentPendingAnswered && !bill.Payments.Any(p => !string.IsNullOrEmpty(p.ConfirmationNumber)); }
		}

		public string PaidPaymentPendingDescription { get { return IsPaidPaymentPendingConfirmationRequired ? Strings.BillPaidPaymentPendingDescription : null; } }

		public bool IsPaidBillNotificationSettingsVisible { get { return paidPaymentPendingAnswered; } }

		/// <summary>
		/// A scheduled payment can tell the user once the biller confirms it.
		/// </summary>
		public bool IsPaymentConfirmationAvailable { get { return payable != null && payable.Scheduled && !payable.ScheduledAutomatic; } }

		public string PaymentConfirmationText
		{
			get { return bill != null && bill.PaymentConfirmationRequested ? Strings.BillRequestPaymentConfirmationEnabled : Strings.BillRequestPaymentConfirmationDisabled; }
		}

		public string PaymentConfirmationCommandText
		{
			get { return bill != null && bill.PaymentConfirmationRequested ? Strings.CommandCancel : Strings.CommandNotifyMe; }
		}

		#endregion

		#region Actions visibility

		public bool IsDismissCommandVisible { get { return payable != null && !payable.Empty && payable.Unpaid; } }

		public string DismissCommandText
		{
			get { return bill != null && bill.Status == BillStatus.Partial ? Strings.CommandDismissRemaining : Strings.CommandDismiss; }
		}

		public bool IsSkipCommandVisible { get { return IsDismissCommandVisible && !payable.Unknown; } }

		public string SkipCommandText
		{
			get { return bill != null && bill.Status == BillStatus.Partial ? Strings.CommandSkipRemaining : Strings.CommandSkipBill; }
		}

		/// <summary>
		/// Only a payment scheduled through the app can be cancelled here.
		/// </summary>
		public bool IsCancelPaymentCommandVisible { get { return payable != null && payable.Scheduled && !payable.ScheduledAutomatic && !IsOperationPending; } }

		public bool IsHelpCommandVisible { get { return IsReady; } }

		#endregion

		#region Details

		public string MinimumDueText { get { return FormatAmount(Strings.ViewBillMinimumDueFormat, payable?.MinimumDue); } }

		public string AmountDueText { get { return FormatAmount(Strings.ViewBillAmountDueFormatted, payable?.AmountDue); } }

		public string MinimumRemainingText { get { return FormatAmount(Strings.ViewBillMinimumRemainingFormatted, bill?.RemainingMinimumDue); } }

		public string AmountRemainingText { get { return FormatAmount(Strings.ViewBillAmountRemainingFormatted, bill?.RemainingAmountDue); } }

		public string PastDueText
		{
			get { return FormatAmount(Strings.ViewBillPastDueFormatted, payable?.AvailableAmounts.FirstOrDefault(a => a.Type == PayableAmountType.PastDue)?.Amount); }
		}

		public string AmountPaidText
		{
			get
			{
				var amount = Payment?.AmountPaid ?? payable?.AmountPaid;
				return FormatAmount(IsVirtualBankUsed ? Strings.ViewBillAmountPaidToBillerFormatted : Strings.ViewBillAmountPaidFormatted, amount);
			}
		}

		/// <summary>
		/// The fee the chosen account would charge for the chosen amount.
		/// </summary>
		public Fee Fee { get { return CanPay ? selectedAccount?.GetApplicableFee(SelectedAmountValue) : null; } }

		public string FeesText { get { return Fee?.GetDescription(SelectedAmountValue); } }

		public string FeesPaidText { get { return FormatAmount(Strings.BillFeesPaid, Payment?.FeesPaid ?? bill?.FeesPaid); } }

		/// <summary>
		/// A subscriber pays no fee on the chosen account.
		/// </summary>
		public string SubscriptionText
		{
			get { return Fee != null && Client.Settings.SubscriptionStatus == SubscriptionStatus.Enrolled ? Strings.PayBillSubscriptionDescription : null; }
		}

		public DateTime? DueDate { get { return payable?.DueDate; } }

		public string DueDateText
		{
			get { return DueDate != null ? string.Format(Strings.ViewBillNoticeDueFormat, DueDate.Value.ToMonthDateOrdinalRelativeString()) : null; }
		}

		public PaymentDeadline Deadline
		{
			get { return CanPay && biller != null && payable.DueDate != null ? biller.Settings.PaymentDeadline : PaymentDeadline.None; }
		}

		public string DeadlineText
		{
			get { return Deadline != PaymentDeadline.None ? string.Format(Strings.ViewBillDeadlineFormat, Deadline.ToFriendlyString(payable.DueDate.Value)) : null; }
		}

		public DateTime? PaidDate { get { return Payment?.PaidDate; } }

		public string PaidDateText
		{
			get { return PaidDate != null ? string.Format(Strings.ViewPaymentPaidDateFormat, PaidDate.Value.ToMonthDateOrdinalRelativeString()) : null; }
		}

		public string PaidWithText { get { return PaidWith(Client, Payment?.AccountId); } }

		/// <summary>
		/// As on the payment screen, an account with an account number shows the masked tail of
		/// its number; the receipt screen shares this.
		/// </summary>
		internal static string PaidWith(DorladexClient client, string accountId)
		{
			var account = accountId != null ? client.Accounts.GetById(accountId) : null;
			if (account == null)
				return null;
			if (string.IsNullOrEmpty(account.AccountNumber))
				return string.Format(Strings.ViewBillPaidWithFormat, account.DisplayName);
			var number = account.AccountNumber;
			var i = number.LastIndexOf("X", StringComparison.InvariantCultureIgnoreCase);
			return string.Format(Strings.ViewBillPaidWithNumberFormat, account.DisplayName, i != -1 ? number.Substring(i) : number);
		}

		public string ConfirmationNumberText
		{
			get
			{
				var number = Payment?.ConfirmationNumber;
				return !string.IsNullOrEmpty(number) ? string.Format(Strings.ViewBillConfirmationNumberFormatted, number) : null;
			}
		}

		/// <summary>
		/// Says whether what was paid covers the amount due or only the minimum.
		/// </summary>
		public string AmountSatisfiedText
		{
			get
			{
				if (bill == null || !payable.Paid || bill.AmountPaid == null)
					return null;
				if (bill.AmountPaid.Value >= bill.AmountDue)
					return Strings.ViewBillAmountSatisfiedAmountText;
				if (bill.MinimumDue != null && bill.AmountPaid.Value >= bill.MinimumDue.Value)
					return Strings.ViewBillAmountSatisfiedMinimumText;
				return null;
			}
		}

		public string PaymentsText
		{
			get
			{
				var count = bill?.Payments.Count ?? 0;
				return count > 0 ? string.Format(Strings.ViewBillPaymentsDescription, count) : null;
			}
		}

		public bool IsTipUpsellVisible
		{
			get { return payable != null && payable.Paid && Client.Settings.ShouldShowTipPrompt && !string.IsNullOrEmpty(Payment?.ConfirmationNumber); }
		}

		public bool IsVirtualCardUsed { get { return Payment != null && Payment.VirtualCardUsed; } }

		public string VirtualCardText { get { return Payment?.VirtualCardText; } }

		public Logo VirtualCardLogo
		{
			get
			{
				if (IsVirtualCardUsed && virtualCardLogo == null && !virtualCardLogoLoading && !IsDisposed)
				{
					virtualCardLogoLoading = true;
					Client.LoadLogo(Payment.VirtualCardSubtype.GetLogoId(AccountFundingType.Virtual), logo =>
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

		public bool IsVirtualBankUsed { get { return Payment != null && Payment.VirtualBankUsed; } }

		public string VirtualBankText { get { return Payment?.VirtualBankText; } }

		public bool IsDetailedReceiptAvailable { get { return !string.IsNullOrEmpty(Payment?.ReceiptId); } }

		public DocumentCollection Documents { get { return biller?.Documents; } }

		public bool IsDocumentButtonVisible
		{
			get { return biller != null && biller.Settings.DocumentsSupported && HasSplitTestGroup(SplitTestGroups6.PaperlessStatements); }
		}

		public bool IsEnrolledInStatements { get { return Client.Settings.EnrolledInStatements; } }

		#endregion

		#region View Model

		protected override void OnInitialized()
		{
			Load(HasParameter("Refresh"));
		}

		protected override void OnDisposed()
		{
			DisposeSelection();
			if (biller != null)
			{
				biller.PropertyChanged -= OnBillerPropertyChanged;
				biller = null;
			}
			if (payable != null)
			{
				payable.PropertyChanged -= OnPayablePropertyChanged;
				payable.Dispose();
				payable = null;
			}
			bill = null;
			BillerLogo = null;
			VirtualCardLogo = null;
			base.OnDisposed();
		}

		/// <summary>
		/// Nearly every text depends on the selection and the pending state, so CanSubmit and
		/// CanSelect are raised with every change.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged(nameof(CanSubmit));
			base.OnPropertyChanged(nameof(CanSelect));
		}

		#endregion

		#region Loading

		void Load(bool force)
		{
			IsBusy = true;
			var serviceId = GetParameter("ServiceID");
			var billId = GetParameter("BillID");
			var paymentId = GetParameter("PaymentID");
			if (string.IsNullOrEmpty(billId))
			{
				Client.LoadEmptyServicePayable(force, null, serviceId, GetParameter("SubServiceID"), paymentId, OnLoadServicePayableCompleted);
			}
			else
			{
				Client.LoadServicePayable(force, serviceId, billId, paymentId, OnLoadServicePayableCompleted);
			}
		}

		void OnLoadServicePayableCompleted(ServiceError error, Payable payable)
		{
			IsBusy = false;
			if (IsDisposed)
				return;

			if (error != null)
			{
				MessageBox.ShowError(error, () => Navigator.BackToBillersOrEntryPoint());
				return;
			}

			DisposeSelection();
			if (this.payable != null)
			{
				this.payable.PropertyChanged -= OnPayablePropertyChanged;
				if (this.payable != payable)
					this.payable.Dispose();
			}
			this.payable = payable;
			this.payable.PropertyChanged += OnPayablePropertyChanged;

			if (biller == null)
			{
				biller = Client.Billers.GetById(payable.BillerId);
				if (biller != null)
					biller.PropertyChanged += OnBillerPropertyChanged;
			}
			bill = payable.Empty ? null : biller?.GetBillById(payable.Id);
			if (biller != null)
			{
				issue = Client.BillerIssues.GetOpenByRecordId(biller.RecordId);
			}

			SelectDefaults();
			isReady = true;
			OnPropertyChanged(string.Empty);
			MarkAsRead();
		}

		/// <summary>
		/// The planned amount and date come first, then the amount due and the first date offered;
		/// the account is the coupon named by the "CouponID" parameter or the payable's default.
		/// </summary>
		void SelectDefaults()
		{
			var amounts = payable.AvailableAmounts;
			var amount = amounts.FirstOrDefault(a => a.Type == PayableAmountType.Planned)
				?? amounts.FirstOrDefault(a => a.Type != PayableAmountType.Other);
			if (amount != null)
				selectedAmount = new PayBillAmountViewModel(payable, amount);

			var dates = payable.AvailableDates;
			var date = dates.FirstOrDefault(d => d.Type != PayableDateType.Manual && d.Type != PayableDateType.Other);
			if (date != null)
				selectedDate = new PayBillDateViewModel(date);

			PayableAccount account = null;
			if (HasParameter("CouponID"))
			{
				var couponId = GetParameter("CouponID");
				account = payable.AvailableAccounts.FirstOrDefault(a => a.CouponId == couponId);
			}
			account = account ?? payable.GetDefaultAccount();
			if (account != null)
				selectedAccount = new PayBillAccountViewModel(account, SelectedAmountValue);
		}

		void DisposeSelection()
		{
			selectedAmount?.Dispose();
			selectedDate?.Dispose();
			selectedAccount?.Dispose();
			selectedAmount = null;
			selectedDate = null;
			selectedAccount = null;
		}

		/// <summary>
		/// Marked once per screen, a moment after it opened, and never while the app is in the
		/// background.
		/// </summary>
		void MarkAsRead()
		{
			if (markedAsRead || payable.Empty)
				return;

			Defer(TimeSpan.FromSeconds(1.0), () =>
			{
				if (IsInBackground || markedAsRead)
					return;

				markedAsRead = true;
				Client.MarkServiceBillAsRead(payable, error =>
				{
					if (!IsDisposed && error != null)
						LogWarning("Unable to mark bill as read. BillID={0}", payable.Id);
				});
			});
		}

		#endregion

		#region Selection

		void SetAmount(PayableAmount amount)
		{
			selectedAmount?.Dispose();
			selectedAmount = new PayBillAmountViewModel(payable, amount);
			// The account's fee depends on the amount, so its view is rebuilt too.
			if (selectedAccount != null)
				SetAccount(selectedAccount.PayableAccount);
			if (!payable.Empty)
				Client.UpdateBillPlannedAmount(payable, amount, error => LogPlannedError(error));
			OnPropertyChanged(string.Empty);
		}

		void SetDate(PayableDate date)
		{
			selectedDate?.Dispose();
			selectedDate = new PayBillDateViewModel(date);
			if (!payable.Empty)
				Client.UpdateBillPlannedDate(payable, date, error => LogPlannedError(error));
			OnPropertyChanged(string.Empty);
		}

		void SetAccount(PayableAccount account)
		{
			selectedAccount?.Dispose();
			selectedAccount = new PayBillAccountViewModel(account, SelectedAmountValue);
			OnPropertyChanged(string.Empty);
		}

		void LogPlannedError(ServiceError error)
		{
			if (!IsDisposed && error != null)
				LogWarning("Unable to save the planned payment. Message={0}", error.Message);
		}

		void ChooseAmount()
		{
			if (!CanSelect)
				return;
			Navigator.ChoosePayBillAmount(payable, amount =>
			{
				if (!IsDisposed)
					SetAmount(amount);
			}, null);
		}

		void ChooseDate()
		{
			if (!CanSelect)
				return;
			Navigator.ChoosePayBillDate(payable, date =>
			{
				if (!IsDisposed)
					SetDate(date);
			}, null);
		}

		void ChooseAccount()
		{
			if (!CanSelect)
				return;
			Navigator.ChoosePayBillAccount(payable, selectedAmount?.PayableAmount, true, account =>
			{
				if (!IsDisposed)
					SetAccount(account);
			}, null);
		}

		/// <summary>
		/// The card offer explains card payments first; accepting it lists only the cards, and
		/// turning it down hides the offer for good.
		/// </summary>
		void ChooseFilteredAccount()
		{
			if (!CanSelect)
				return;
			Analytics.OnPayBillCardPaymentsUpsellViewed();
			Navigator.ViewBillCardPaymentsUpsell(() =>
			{
				Navigator.ChoosePayBillAccount(payable, PaymentOptionType.CardOnly, selectedAmount?.PayableAmount, true, account =>
				{
					if (!IsDisposed)
						SetAccount(account);
				}, null);
			}, () =>
			{
				Client.UpdateSettings(cardPaymentsPromptDismissed: true, callback: error =>
				{
					if (!IsDisposed)
						OnPropertyChanged(string.Empty);
				});
			});
		}

		#endregion

		#region Paying

		/// <summary>
		/// A missing choice opens its picker instead; with all three chosen the checks start.
		/// </summary>
		void Pay()
		{
			if (!CanPay || IsOperationPending || IsBusy)
				return;

			if (selectedAmount == null || selectedDate == null || selectedAccount == null)
			{
				Analytics.OnPayBillMissingSelection();
				if (selectedAmount == null)
					ChooseAmount();
				else if (selectedDate == null)
					ChooseDate();
				else
					ChooseAccount();
				return;
			}

			Analytics.OnPayBillGestureCompleted();
			var settings = Client.Settings;
			// A payment with a fee is offered, once, a coupon that this bill takes; taking the
			// offer picks the coupon to pay with.
			if (Fee != null && settings.CouponPaymentPromptDismissed == null && payable.AvailableAccounts.Any(a => a.Type == PayableAccountType.Coupon))
			{
				Analytics.OnPayBillCouponPaymentsUpsellViewed();
				Navigator.ViewBillCouponPaymentsUpsell(() => Navigator.ChoosePayBillAccount(payable, PaymentOptionType.Coupon, selectedAmount.PayableAmount, true, account =>
				{
					if (!IsDisposed)
						SetAccount(account);
				}, null), null);
				return;
			}
			// Paying with a coupon, or with a card (a payment option offered exclusively here), asks
			// for its terms the first time; accepting them (the terms screen tells the server) goes
			// on with the payment.
			Action accepted = () =>
			{
				if (!IsDisposed)
					ValidateRegistered();
			};
			if (selectedAccount.PayableAccount.Type == PayableAccountType.Coupon && settings.CouponPaymentTermsAccepted == null)
			{
				Navigator.ViewCouponPaymentTerms(accepted, null);
				return;
			}
			if (selectedAccount.PaymentOptionType == PaymentOptionType.CardPayment && settings.ExclusivePaymentOptionsTermsAccepted == null)
			{
				Navigator.ViewExclusivePaymentOptionsTerms(accepted, null);
				return;
			}
			ValidateRegistered();
		}

		/// <summary>
		/// Shows the review of the payment, where each choice can still be changed; confirming it
		/// pays.
		/// </summary>
		void ConfirmPay()
		{
			if (!CanSubmit)
			{
				Pay();
				return;
			}

			Navigator.ViewBillReview(payable, selectedAccount.PayableAccount, selectedAmount.PayableAmount, selectedDate.PayableDate,
				() =>
				{
					Analytics.OnPayBillReviewCompleted();
					Pay();
				},
				() => Analytics.OnPayBillReviewCanceled(),
				changed => Navigator.ChoosePayBillAccount(payable, selectedAmount.PayableAmount, true, account =>
				{
					SetAccount(account);
					changed(account);
				}, null),
				changed => Navigator.ChoosePayBillAmount(payable, amount =>
				{
					SetAmount(amount);
					changed(amount);
				}, null),
				changed => Navigator.ChoosePayBillDate(payable, date =>
				{
					SetDate(date);
					changed(date);
				}, null));
		}

		void ValidateRegistered()
		{
			var settings = Client.Settings;
			if (settings.PayBillRegistrationRequired && !settings.IsRegistered)
			{
				Navigator.SignUp(string.Format(Strings.PayBillRegistrationRequired, BillerDisplayName), false,
					() =>
					{
						Analytics.OnPayBillRegistrationCompleted();
						ValidateBiometrics();
					},
					() => Analytics.OnPayBillRegistrationCanceled());
				return;
			}

			ValidateBiometrics();
		}

		/// <summary>
		/// Payments need the fingerprint or PIN only when both the PIN and that setting are on.
		/// </summary>
		void ValidateBiometrics()
		{
			if (Client.LocalSettings.PinEnabled && Client.Settings.PaymentBiometricsRequired)
			{
				Authentication.AuthenticateForPayBill(ValidateConditions, () => LogInfo("Payment not authenticated."));
				return;
			}

			ValidateConditions();
		}

		/// <summary>
		/// Runs the checks in order; each gets a continuation and any false answer ends the chain
		/// with the bill as it was.
		/// </summary>
		void ValidateConditions()
		{
			var validators = new Queue<Action<Action<bool>>>();
			validators.Enqueue(ValidatePartialAccount);
			validators.Enqueue(ValidateAccountTerms);
			validators.Enqueue(ValidateAmount);
			validators.Enqueue(ValidateDueDate);

			Action<bool> callback = null;
			callback = result =>
			{
				if (IsDisposed)
					return;

				if (!result)
				{
					IsOperationPending = false;
					return;
				}

				if (validators.Count > 0)
					validators.Dequeue()(callback);
				else
					Submit();
			};

			DeferActionStart(Strings.BillOperationPending, () => callback(true));
		}

		/// <summary>
		/// A partly set up account is completed first; the chain goes on with the completed one.
		/// </summary>
		void ValidatePartialAccount(Action<bool> callback)
		{
			if (!selectedAccount.IsPartial)
			{
				callback(true);
				return;
			}

			Analytics.OnPayBillPartialAccount();
			Navigator.UpdateAccountForPayBill(selectedAccount.PayableAccount, account =>
			{
				Analytics.OnPayBillPartialAccountCompleted();
				callback(true);
			}, () =>
			{
				Analytics.OnPayBillPartialAccountCanceled();
				callback(false);
			});
		}

		/// <summary>
		/// A personal account pays for the first time only after its terms are accepted.
		/// </summary>
		void ValidateAccountTerms(Action<bool> callback)
		{
			var account = selectedAccount.PayableAccount;
			if (account.Type != PayableAccountType.Account || account.TermsAccepted.HasValue)
			{
				callback(true);
				return;
			}

			var description = string.Format(
				account.AccountType == AccountType.Bank ? Strings.PayBillAcceptTermsBankDescription : Strings.PayBillAcceptTermsCardDescription,
				account.Number,
				string.Format(Strings.PayBillAcceptTermsEntities, payable.BillerDisplayName));

			ShowConfirmationFollowUp(Strings.PayBillAcceptTermsTitle, description, Strings.PayBillAcceptTermsWontAskAgain, Strings.CommandAgree, Strings.CommandCancel,
				() =>
				{
					Analytics.OnPayBillAcceptTermsCompleted();
					Client.AcceptAccountTerms(account, error =>
					{
						if (IsDisposed)
							return;
						if (error != null)
						{
							DeferActionError(error, () => callback(false));
							return;
						}
						callback(true);
					});
				},
				() =>
				{
					Analytics.OnPayBillAcceptTermsCanceled();
					callback(false);
				});
		}

		/// <summary>
		/// Paying more than is owed, or less than the minimum, needs a confirmation; the amount
		/// screen has already asked it of an amount entered there.
		/// </summary>
		void ValidateAmount(Action<bool> callback)
		{
			if (selectedAmount.Type == PayableAmountType.Other)
			{
				callback(true);
				return;
			}
			var amount = selectedAmount.Amount;
			var owed = payable.AmountDue;
			var minimum = payable.MinimumDue ?? owed;
			if (owed != null && amount > owed.Value)
			{
				ShowConfirmationFollowUp(Strings.PayMoreThanOwedTitle,
					string.Format(Strings.PayMoreThanOwedDescription, owed.Value.ToCurrencyUsd(), amount.ToCurrencyUsd()),
					Strings.CommandYes, Strings.CommandNo, () => callback(true), () => callback(false));
				return;
			}
			if (minimum != null && amount < minimum.Value)
			{
				ShowConfirmationFollowUp(Strings.PayLessThanOwedTitle, Strings.PayLessThanOwedDescription,
					Strings.CommandYes, Strings.CommandNo, () => callback(true), () => callback(false));
				return;
			}
			callback(true);
		}

		/// <summary>
		/// A payment dated after the due date reaches the biller late.
		/// </summary>
		void ValidateDueDate(Action<bool> callback)
		{
			if (SelectedDateNoticeLevel != PayableNoticeLevel.None || payable.PastDue)
			{
				ShowConfirmationFollowUp(Strings.PayPastDueTitle, Strings.PayPastDueDescription,
					Strings.CommandYes, Strings.CommandNo, () => callback(true), () => callback(false));
				return;
			}
			callback(true);
		}

		void Submit(bool profileOptionalOverride = false, bool nameVerificationOverride = false)
		{
			var amount = selectedAmount.PayableAmount;
			var account = selectedAccount.PayableAccount;
			var date = selectedDate.PayableDate;
			var fee = Fee;
			var firstBill = !Client.Settings.PayBillViewed;

			Client.PayBill(payable, amount, account, date, false, profileOptionalOverride, nameVerificationOverride, error =>
			{
				if (IsDisposed)
					return;

				if (error?.Code == ServiceErrorCode.ProfileNeeded)
				{
					UpdateProfile();
					return;
				}
				if (error?.Code == ServiceErrorCode.NameVerificationNeeded)
				{
					NameVerification();
					return;
				}
				if (error != null)
				{
					DeferActionError(error);
					return;
				}

				Analytics.OnPayBillCompleted(payable, account, amount, fee, false, false);
				if (firstBill)
				{
					Analytics.OnPayFirstBillCompleted();
					Client.UpdateSettings(payBillViewed: true, callback: e => { });
				}

				var text = date.Type == PayableDateType.Today
					? Strings.BillPaymentCompletedLong
					: string.Format(Strings.BillScheduledFormat, date.Date.GetValueOrDefault().ToMonthDateOrdinalRelativeString());
				DeferActionEnd(Strings.BillPaymentCompletedShort, text, () => ShowCompleted(date, account, firstBill));
			});
		}

		/// <summary>
		/// A profile without a name is asked for one before the payment is sent again; the profile
		/// is optional, so Skip sends it with the override.
		/// </summary>
		void UpdateProfile()
		{
			Analytics.OnPayBillProfileNeeded(ProfileFields.Name);
			ShowProfileFollowUp(Strings.PayBillProfileTitle, Strings.PayBillProfileDescription, Strings.CommandSave, Strings.CommandSkip, ProfileFields.Name,
				profile =>
				{
					Analytics.OnPayBillProfileNeededUpdated();
					Client.UpdateProfile(name: profile.Name, overrideNameVerification: true, callback: error => SubmitAfterProfile(error, false));
				},
				() =>
				{
					Analytics.OnPayBillProfileNeededSkipped();
					Submit(profileOptionalOverride: true);
				});
		}

		/// <summary>
		/// A name the biller can't verify is asked for again, first and last; the payment is sent
		/// again with the name as entered.
		/// </summary>
		void NameVerification()
		{
			ShowProfileFollowUp(Strings.PayBillProfileTitle, Strings.PayBillNameVerification, Strings.CommandSave, Strings.CommandCancel, ProfileFields.FirstName | ProfileFields.LastName,
				profile =>
				{
					Analytics.OnPayBillProfileNeededUpdated();
					Client.UpdateProfile(name: profile.Name, overrideNameVerification: true, callback: error => SubmitAfterProfile(error, true));
				},
				() =>
				{
					Analytics.OnPayBillProfileNeededCanceled();
					IsOperationPending = false;
				});
		}

		void SubmitAfterProfile(ServiceError error, bool nameVerificationOverride)
		{
			if (IsDisposed)
				return;

			if (error != null)
				DeferActionError(error);
			else
				Submit(nameVerificationOverride: nameVerificationOverride);
		}

		/// <summary>
		/// The first payment ever leads to sharing the app; any later one back home, where the
		/// scheduled bill is shown.
		/// </summary>
		void ShowCompleted(PayableDate date, PayableAccount account, bool firstBill)
		{
			if (firstBill)
			{
				Navigator.ViewShare(upsell: true, isFirstBill: true, isScheduledBill: date.Type != PayableDateType.Today, payable: payable, scheduled: date.Date);
				return;
			}

			if (date.Date == null)
			{
				Navigator.BackToEntryPoint();
				return;
			}
			Navigator.ViewHomeScreenBill(payable, date, account, false);
		}

		#endregion

		#region Bill actions

		void CancelPayment()
		{
			if (!IsCancelPaymentCommandVisible || IsOperationPending)
				return;

			ConfirmBillAction(Strings.CancelBillTitle, Strings.CancelBillDescription, Strings.CancelBillConfirm, () =>
			{
				RunBillAction(done => Client.CancelBill(payable, done), () => Analytics.OnCancelBillCompleted(), Strings.BillCanceledDescription);
			});
		}

		void Skip()
		{
			if (!IsSkipCommandVisible || IsOperationPending)
				return;

			ConfirmBillAction(Strings.SkipTitle, payable.Unknown ? Strings.SkipUnknownDescription : Strings.SkipDescription, Strings.SkipConfirm, () =>
			{
				RunBillAction(done => Client.SkipBill(payable, done), () => Analytics.OnSkipBillCompleted(payable), Strings.BillSkippedDescription);
			});
		}

		/// <summary>
		/// The confirmation shows on the pending overlay, which is up only while an operation is
		/// pending; declining it ends the pending state.
		/// </summary>
		void ConfirmBillAction(string title, string description, string confirmText, Action confirmed)
		{
			IsOperationPending = true;
			ShowConfirmationFollowUp(title, description, confirmText, Strings.CommandNo, confirmed, () => IsOperationPending = false);
		}

		void Dismiss()
		{
			if (!IsDismissCommandVisible || IsOperationPending)
				return;

			MessageBox.ConfirmDismissBill(payable, () =>
			{
				RunBillAction(done => Client.DismissBill(payable, done), () => Analytics.OnDismissBillCompleted(payable), Strings.BillDismissedDescription);
			});
		}

		/// <summary>
		/// Brings a skipped or dismissed bill back, so it can be paid.
		/// </summary>
		void MakePayment()
		{
			if (bill == null || IsOperationPending)
				return;

			var skipped = bill.Skipped;
			RunBillAction(done => Client.UndismissBill(payable, done), () =>
			{
				if (skipped)
					Analytics.OnUnskipBillCompleted();
				else
					Analytics.OnUndismissBillCompleted();
			}, skipped ? Strings.BillUnskippedDescription : Strings.BillUndismissedDescription);
		}

		/// <summary>
		/// Runs one change of the bill with the pending and completed overlay, then loads the bill
		/// again so the screen shows its new state.
		/// </summary>
		void RunBillAction(Action<Action<ServiceError>> action, Action completed, string completedText)
		{
			DeferActionStart(Strings.BillOperationPending, () => action(error =>
			{
				if (IsDisposed)
					return;

				if (error != null)
				{
					DeferActionError(error);
					return;
				}

				completed();
				DeferActionEnd(completedText, () =>
				{
					IsOperationCompleted = false;
					IsOperationPending = false;
					Load(true);
				});
			}));
		}

		void ConfirmPaidPaymentPending(bool paid)
		{
			if (IsOperationPending)
				return;

			DeferActionStart(Strings.BillPaidPaymentPendingUpdating, () => Client.ConfirmPaidPaymentPendingBill(payable, paid, error =>
			{
				if (IsDisposed)
					return;

				if (error != null)
				{
					DeferActionError(error);
					return;
				}

				Analytics.OnPaidPaymentPendingConfirmed(payable, paid);
				paidPaymentPendingAnswered = true;
				DeferActionEnd(Strings.BillPaidPaymentPendingUpdated, () =>
				{
					IsOperationCompleted = false;
					IsOperationPending = false;
					Load(true);
				});
			}));
		}

		void PaidBillNotificationSettings()
		{
			Analytics.OnPaidBillNotificationSettingsViewed();
			Navigator.ViewSubServiceAdvancedSettings(payable);
		}

		/// <summary>
		/// Turning the confirmation on first asks to allow notifications, since it arrives as one.
		/// </summary>
		void TogglePaymentConfirmation()
		{
			if (bill == null || IsBusy)
				return;

			var requested = !bill.PaymentConfirmationRequested;
			if (requested && Client.Session.CurrentDevice.NotificationsPromptNeeded)
			{
				Navigator.ViewNotificationsPrompt(Strings.BillRequestPaymentConfirmationNotificationsDescription, true,
					() => Notifications.EnableNotificationsFromPrompt(enabled => UpdatePaymentConfirmation(requested)));
				return;
			}

			UpdatePaymentConfirmation(requested);
		}

		void UpdatePaymentConfirmation(bool requested)
		{
			IsBusy = true;
			Client.UpdateBillPaymentConfirmationRequested(payable, requested, error =>
			{
				IsBusy = false;
				if (IsDisposed)
					return;

				if (error != null)
				{
					MessageBox.ShowError(error);
					return;
				}

				if (requested)
					Analytics.OnBillPaymentNotificationRequested(payable);
				else
					Analytics.OnBillPaymentNotificationCanceled(payable);
				OnPropertyChanged(string.Empty);
			});
		}

		#endregion

		#region Other actions

		void Cancel()
		{
			if (IsOperationPending)
				return;
			Navigator.Back();
		}

		void LearnMore()
		{
			if (IsLearnMorePromise)
				Navigator.ViewBillPromise();
			else if (IsLearnMoreSecurity)
				Navigator.ViewHelpTopicPopup(HelpTopics.SecurityOverview);
			else if (IsLearnMoreUpsell)
				Navigator.ViewHelpTopicPopup(HelpTopics.HowPayingWorks);
		}

		void ViewBillerIssue()
		{
			if (issue != null)
				Navigator.ViewBillerIssue(issue);
		}

		void ViewWebsite()
		{
			var url = biller?.GetWebsiteUrl();
			if (!string.IsNullOrEmpty(url))
				Navigator.Launch(url);
		}

		void ViewFees()
		{
			var fee = Fee;
			// A card's fee is explained by the card payments help, any other by the biller's notice.
			if (fee?.Type == FeeType.Card)
				Navigator.ViewBillCardPaymentsHelp();
			else if (fee != null)
				MessageBox.ShowMessage(Strings.BillFeesNoticeTitle, string.Format(Strings.BillFeesNotice, payable.BillerDisplayName, fee.GetDescription(SelectedAmountValue)), null);
		}

		void ViewFeesPaid()
		{
			var feesPaid = Payment?.FeesPaid ?? bill?.FeesPaid ?? 0;
			MessageBox.ShowMessage(Strings.BillFeesNoticeTitle, string.Format(Strings.BillFeesNoticePaid, payable.BillerDisplayName, feesPaid.ToCurrencyUsd()), null);
		}

		void Tip()
		{
			Analytics.OnTippingBillUpsell();
			Navigator.ViewTipping(Payment?.AccountId);
		}

		void ViewDetailedReceipt()
		{
			var payment = Payment;
			if (payment != null)
				Navigator.ViewDetailedReceipt(new BillReceipt { Id = payment.ReceiptId, BillId = payment.BillId, ServiceId = biller.Id });
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Zero and missing amounts give no line at all.
		/// </summary>
		internal static string FormatAmount(string format, decimal? amount)
		{
			if (amount == null || amount.Value <= 0)
				return null;
			return string.Format(format, amount.Value.ToCurrencyUsd());
		}

		void OnPayablePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(string.Empty);
		}

		void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (payable != null && !payable.Empty)
				bill = biller.GetBillById(payable.Id);
			OnPropertyChanged(string.Empty);
		}

		void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Data")
				OnPropertyChanged(nameof(BillerLogo));
		}

		void OnVirtualCardLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Data")
				OnPropertyChanged(nameof(VirtualCardLogo));
		}

		#endregion
	}
}
