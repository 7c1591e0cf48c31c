/*
 * Wraps a PayableAccount as a selectable payment source on a bill-payment screen, passing through
 * its fields and building the text shown for the account, its fee and any notice. The account
 * constructors subscribe to the account's PropertyChanged and work out the applicable fee once,
 * for the amount they are given. The third constructor builds a placeholder account from only a
 * payment option type and a logo id. Any account change is re-raised as a change to every
 * property. The logo is requested lazily on first read, and its Data changes are forwarded as Logo
 * changes. OnDisposed detaches both handlers.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
	public class PayBillAccountViewModel : ViewModel
	{
		readonly PayableAccount account;
		readonly decimal? amount;
		Logo logo;
		bool logoLoading;
		/// <summary>
		/// Set only by the account constructors and never recomputed, so the placeholder
		/// constructor leaves it null and HasFees false.
		/// </summary>
		Fee fee;

		public PayBillAccountViewModel(PayableAccount account)
			: this(account, null)
		{
		}

		public PayBillAccountViewModel(PayableAccount account, decimal? amount)
		{
			this.account = account;
			this.account.PropertyChanged += OnAccountPropertyChanged;
			this.amount = amount;
			// The fee is fixed here for this amount; later account changes do not update it,
			// though they do refresh bindings.
			this.fee = this.account.GetApplicableFee(this.amount);
		}

		/// <summary>
		/// Option types other than GooglePay or PayPal keep the Apple Pay name. No PropertyChanged
		/// handler is attached to the placeholder account, and fee stays null.
		/// </summary>
		public PayBillAccountViewModel(PaymentOptionType payOption, string logoId)
		{
			var name = Strings.SubtypeApplePay;
			if (payOption == PaymentOptionType.GooglePay)
			{
				name = Strings.SubtypeGooglePay;
			}
			else
			{
				if (payOption == PaymentOptionType.PayPal)
				{
					name = Strings.SubtypePayPal;
				}
			}
			// The placeholder has an empty bill, a payment option with an empty fee array and
			// Unknown subtype, and an account carrying only the logo id, name and Unknown type.
			this.account = new PayableAccount(
				new Bill(),
				new PaymentOption { Type = payOption, Subtype = AccountSubtype.Unknown, Fees = new Fee[0] },
				new Models.Account { LogoId = logoId, Name = name, Type = AccountType.Unknown },
				new Models.Settings());
			amount = null;
		}

		public PayableAccount PayableAccount { get { return account; } }
		public string AccountId { get { return account.AccountId; } }
		public string CouponId { get { return account.CouponId; } }
		public AccountFundingType FundingType { get { return account.FundingType; } }

		public bool IsNew { get { return account.Type == PayableAccountType.New; } }
		public bool IsCoupon { get { return account.Type == PayableAccountType.Coupon; } }
		public bool IsPartial { get { return account.Partial; } }

		public Logo Logo
		{
			get
			{
				// logoLoading stops repeated requests while one is pending, and disposed models
				// start none. The getter returns null until the callback runs; if the callback
				// delivers null, a later read asks again.
				if (this.logo == null && !logoLoading && !IsDisposed)
				{
					logoLoading = true;
					Client.LoadLogo(account.LogoId, logo =>
					{
						logoLoading = false;
						// Goes through the setter so the Data handler is attached and a Logo
						// change is raised.
						Logo = logo;
					});
				}
				return logo;
			}
			private set
			{
				// Moves the Data handler from the old logo to the new one so only the current logo
				// forwards changes; setting null, as OnDisposed does, just detaches.
				if (logo != value)
				{
					if (logo != null)
					{
						logo.PropertyChanged -= OnLogoPropertyChanged;
					}
					logo = value;
					if (logo != null)
					{
						logo.PropertyChanged += OnLogoPropertyChanged;
					}
					OnPropertyChanged("Logo");
				}
			}
		}

		public PaymentOptionType PaymentOptionType
			{ get { return account.PaymentOptionType; } }
		public AccountType AccountType { get { return account.AccountSubtype.GetAccountType(); } }
		public AccountSubtype Subtype { get { return account.AccountSubtype; } }
		public string Title { get { return account.DisplayName; } }

		/// <summary>
		/// For ordinary accounts the order is: balance text (skipped when DeviceInfo.IsShort), then
		/// nickname, then number. If none is present, the subtype switch below decides. Coupons
		/// need ExpirationDate set, since Value throws on null. Any subtype not listed throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public string Details
		{
			get
			{
				if (account.Type == PayableAccountType.Account)
				{
					if (!DeviceInfo.IsShort)
					{
						var amount = BalanceAmount;
						if (!string.IsNullOrEmpty(amount))
						{
							// A balance formatted by ToCurrencyUsdDollars fills
							// PayBillAccountAvailable; when BalanceSynced is set, a relative sync
							// time is appended.
							var details = string.Format(Strings.PayBillAccountAvailable, amount);
							var sync = BalanceSynced;
							if (sync != null)
							{
								details += string.Format(Strings.PayBillAccountLastSynced, ((DateTime)sync).ToMinutesHoursDatePastString());
							}
							return details;
						}
					}
					if (!string.IsNullOrEmpty(account.BalanceNickname))
					{
						return account.BalanceNickname;
					}
					if (!string.IsNullOrEmpty(account.Number))
					{
						return account.Number;
					}
				}
				else if (account.Type == PayableAccountType.Coupon)
				{
					return string.Format(Strings.PayBillCouponDetailsPicker, account.ExpirationDate.Value.ToMonthDateOrdinalString());
				}
				switch (account.AccountSubtype)
				{
					case AccountSubtype.AmericanExpress:
						return Strings.SubtypeNewAmericanExpressSubtitle;
					case AccountSubtype.Checking:
						return Strings.SubtypeNewCheckingSubtitle;
					case AccountSubtype.Discover:
						return Strings.SubtypeNewDiscoverSubtitle;
					case AccountSubtype.MasterCard:
						return Strings.SubtypeNewMasterCardSubtitle;
					case AccountSubtype.Savings:
						return Strings.SubtypeNewSavingsSubtitle;
					case AccountSubtype.Visa:
						return Strings.SubtypeNewVisaSubtitle;
					default:
						throw new ArgumentOutOfRangeException("Subtype");
				}
			}
		}

		/// <summary>
		/// Payment-option accounts return their subtitle early, before the fee lines are added.
		/// Other accounts build nickname and number; coupons use the expiration date; remaining
		/// types use the subtype subtitle, and unlisted subtypes throw.
		/// </summary>
		public string DetailsPicker
		{
			get
			{
				var details = string.Empty;
				if (account.Type == PayableAccountType.Account)
				{
					if (PaymentOptionType == PaymentOptionType.ApplePay)
					{
						return Strings.SubtypeApplePaySubtitle;
					}
					if (PaymentOptionType == PaymentOptionType.GooglePay)
					{
						return Strings.SubtypeGooglePaySubtitle;
					}
					if (PaymentOptionType == PaymentOptionType.PayPal)
					{
						return Strings.SubtypePayPalSubtitle;
					}
					if (!string.IsNullOrEmpty(account.BalanceNickname))
					{
						if (fee != null)
						{
							details += account.BalanceNickname;
							details += " ";
							// With a fee line to follow, nickname and number share one line, and
							// each run of X and spaces collapses to one X, so "XXXX XXXX 1234"
							// becomes "X1234".
							details += RegexUtility.Replace(account.Number, "[X ]+", "X");
						}
						else
						{
							details += account.BalanceNickname;
							// Without a fee, the nickname and the full number go on separate
							// lines.
							details += "\r\n";
							details += account.Number;
						}
					}
					else
					{
						details += account.Number;
					}
				}
				else if (account.Type == PayableAccountType.Coupon)
				{
					details = string.Format(Strings.PayBillCouponDetailsPicker, account.ExpirationDate.Value.ToMonthDateOrdinalString());
				}
				else
				{
					switch (account.AccountSubtype)
					{
						case AccountSubtype.AmericanExpress:
							details = Strings.SubtypeNewAmericanExpressSubtitle;
							break;
						case AccountSubtype.Checking:
							details = Strings.SubtypeNewCheckingSubtitle;
							break;
						case AccountSubtype.Discover:
							details = Strings.SubtypeNewDiscoverSubtitle;
							break;
						case AccountSubtype.MasterCard:
							details = Strings.SubtypeNewMasterCardSubtitle;
							break;
						case AccountSubtype.Savings:
							details = Strings.SubtypeNewSavingsSubtitle;
							break;
						case AccountSubtype.Visa:
							details = Strings.SubtypeNewVisaSubtitle;
							break;
						default:
							throw new ArgumentOutOfRangeException("Subtype");
					}
				}
				// With a known amount, the fee is described for that amount. Without one, the
				// variable-fee text is used if the account has variable fees; otherwise the fee is
				// described with no amount.
				if (fee != null)
				{
					details += "\r\n";
					if (amount != null)
					{
						details += string.Format(Strings.PayBillFeeAmount, fee.GetDescription(amount));
					}
					else if (account.HasVariableFees())
					{
						details += Strings.PayBillFeeAmountVariable;
					}
					else
					{
						details += string.Format(Strings.PayBillFeeAmount, fee.GetDescription(null));
					}
					if (fee.Delay != null)
					{
						// A delay of 1 uses the singular text; any other delay is formatted with
						// its count, for example 3 into PayBillFeeDelay.
						if (fee.Delay == 1)
						{
							details += "\r\n";
							details += Strings.PayBillFeeDelayOne;
						}
						else
						{
							details += "\r\n";
							details += string.Format(Strings.PayBillFeeDelay, fee.Delay);
						}
					}
				}
				return details;
			}
		}

		public decimal? Balance { get { return account.Balance; } }
		/// <summary>
		/// Null when the account has no balance, which makes Details skip the balance text.
		/// </summary>
		public string BalanceAmount { get { return account.Balance?.ToCurrencyUsdDollars(); } }
		public DateTime? BalanceSynced { get { return account.BalanceSynced; } }
		public SyncStatusCode? BalanceSyncStatusCode
			{ get { return account.BalanceSyncStatusCode; } }
		public BalanceAge? BalanceAge { get { return account.BalanceAge; } }

		public bool HasFees { get { return fee != null; } }
		public Fee Fee { get { return fee; } }

		public bool IsJoint { get { return account.OwnerType == AccountOwnerType.Joint; } }
		/// <summary>
		/// Inferred from the holder's name, and only for banking accounts.
		/// </summary>
		public bool IsSuspectedJoint
		{
			get
			{
				return account.AccountType == AccountType.Banking &&
					Account.IsAccountHoldersNameJoint(account.AccountHoldersName);
			}
		}

		public bool IsBusiness
			{ get { return account.OwnerType == AccountOwnerType.Business; } }
		public bool IsSuspectedBusiness
		{
			get
			{
				return account.AccountType == AccountType.Banking &&
					Account.IsAccountHoldersNameBusiness(account.AccountHoldersName);
			}
		}

		public string Address1 { get { return account.Address1; } }
		public string Address2 { get { return account.Address2; } }
		public string City { get { return account.City; } }
		public string State { get { return account.State; } }
		public string ZipCode { get { return account.ZipCode; } }

		public decimal? MaximumPaymentAmount { get { return account.MaximumPaymentAmount; } }
		public Fee GetApplicableFee(decimal? amount = null)
		{
			return account.GetApplicableFee(amount);
		}

		/// <summary>
		/// Returns the first notice that applies, in this order: balance unavailable, expired, card
		/// expiring by the selected date, invalid, partial, renamed (bank or card wording), then
		/// prime level. Returns null when none apply.
		/// </summary>
		public string GetNotice(PayBillDateViewModel selectedDate)
		{
			if (account.Locked || account.Outage || account.ProofsInvalid || account.ProofsMissing)
			{
				return Strings.PayBillNoticeBalanceUnavailable;
			}
			if (account.Expired)
			{
				return Strings.PayBillNoticeAccountExpired;
			}
			if (!account.Partial && account.AccountType == AccountType.Card &&
				selectedDate != null && account.ExpirationDate != null)
			{
				// A card counts as expiring when the month after its expiration date falls on or
				// before the selected payment date. A null selected date skips the check.
				var expiredDate = ((DateTime)account.ExpirationDate).AddMonths(1);
				if (selectedDate.Date != null && expiredDate <= (DateTime)selectedDate.Date)
				{
					return Strings.PayBillNoticeAccountExpiring;
				}
			}
			if (account.Invalid)
			{
				return Strings.PayBillNoticeAccountInvalid;
			}
			if (account.Partial)
			{
				return Strings.PayBillNoticeAccountPartial;
			}
			if (account.Renamed)
			{
				if (account.AccountType != AccountType.Card)
				{
					return Strings.PayBillNoticeBankAccountRenamed;
				}
				return Strings.PayBillNoticeCardAccountRenamed;
			}
			// The expiry case has already returned above, so in effect this tests
			// account.GetLevel(amount).
			if (GetNoticeLevel(selectedDate) == PayableNoticeLevel.Prime)
			{
				return Strings.PayBillNoticeAccountPrime;
			}
			return null;
		}

		/// <summary>
		/// Repeats GetNotice's card expiry check so both agree; otherwise the level comes from the
		/// account for the amount given at construction.
		/// </summary>
		public PayableNoticeLevel GetNoticeLevel(PayBillDateViewModel selectedDate)
		{
			if (!account.Partial && account.AccountType == AccountType.Card &&
				selectedDate != null && account.ExpirationDate != null)
			{
				var expiredDate = ((DateTime)account.ExpirationDate).AddMonths(1);
				if (selectedDate.Date != null && expiredDate <= (DateTime)selectedDate.Date)
				{
					return PayableNoticeLevel.Exipiring;
				}
			}
			return account.GetLevel(amount);
		}

		protected override void OnDisposed()
		{
			account.PropertyChanged -= OnAccountPropertyChanged;
			// Clearing through the setter detaches the logo's Data handler.
			Logo = null;
			base.OnDisposed();
		}

		void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// An empty property name marks every property as changed, because most texts here
			// derive from several account fields.
			OnPropertyChanged("");
		}

		void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var name = e.PropertyName;
			// Only Data changes are forwarded, so an image binding refreshes when the logo content
			// arrives.
			if (name == "Data")
			{
				OnPropertyChanged("Logo");
			}
		}
	}
}
