using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
	/// <summary>
	/// Shared part of the account pickers: loads the payable named by the BillerID, SubServiceID
	/// and BillID parameters and splits its accounts into coupon, free and paid lists. Subclasses
	/// narrow the lists through the filter hooks and build their own extras once the payable has
	/// loaded.
	/// </summary>
	public abstract class PayBillChooseAccountBaseViewModel
		: FollowUpCapableViewModel
	{
		readonly ICommand cancelCommand;
		readonly ICommand selectCommand;
		readonly ICommand couponWhatsThisCommand;
		Payable payable;
		ProjectedObservableCollection<PayableAccount, PayBillAccountViewModel> accounts;
		FilteredObservableCollection<PayBillAccountViewModel> accountsFree;
		FilteredObservableCollection<PayBillAccountViewModel> accountsPaid;
		FilteredObservableCollection<PayBillAccountViewModel> accountsCoupon;
		bool isReady;

		protected PayBillChooseAccountBaseViewModel()
		{
			cancelCommand = new Command(() => Cancel(false));
			selectCommand = new Command<PayBillAccountViewModel>(Select);
			couponWhatsThisCommand = new Command(CouponWhatsThis);
		}

		public ICommand CancelCommand
		{
			get { return cancelCommand; }
		}

		public ICommand SelectCommand
		{
			get { return selectCommand; }
		}

		public ICommand CouponWhatsThisCommand
		{
			get { return couponWhatsThisCommand; }
		}

		public bool IsReady
		{
			get { return isReady && !IsDisposed; }
		}

		/// <summary>
		/// The amount about to be paid, from the "Amount" parameter; fees are worked out for it.
		/// </summary>
		public decimal? Amount
		{
			get
			{
				var amount = GetParameter("Amount");
				if (string.IsNullOrEmpty(amount))
				{
					return null;
				}
				return decimal.Parse(amount, CultureInfo.InvariantCulture);
			}
		}

		public ObservableCollection<PayBillAccountViewModel> Accounts
		{
			get { return accounts; }
		}

		public ObservableCollection<PayBillAccountViewModel> FreeAccounts
		{
			get { return accountsFree; }
		}

		public ObservableCollection<PayBillAccountViewModel> PaidAccounts
		{
			get { return accountsPaid; }
		}

		public ObservableCollection<PayBillAccountViewModel> CouponAccounts
		{
			get { return accountsCoupon; }
		}

		public bool HasFreeAccounts
		{
			get { return accountsFree != null && accountsFree.Count > 0; }
		}

		/// <summary>
		/// Free accounts the user already has are listed as rows; when there are none, the free
		/// kinds of account that can be added are shown as logos instead.
		/// </summary>
		public bool HasFreeExistingAccounts
		{
			get { return accountsFree != null && accountsFree.Any(a => !a.IsNew); }
		}

		public bool HasPaidAccounts
		{
			get { return accountsPaid != null && accountsPaid.Count > 0; }
		}

		public bool HasPaidExistingAccounts
		{
			get { return accountsPaid != null && accountsPaid.Any(a => !a.IsNew); }
		}

		public bool HasCouponAccounts
		{
			get { return accountsCoupon != null && accountsCoupon.Count > 0; }
		}

		/// <summary>
		/// The free section also stays to explain that no free option exists, unless the biller
		/// is paid with a coupon.
		/// </summary>
		public bool IsFreeAccountsVisible
		{
			get { return IsReady && (HasFreeAccounts || !HasCouponAccounts); }
		}

		public string NoFreeMessage
		{
			get
			{
				if (payable != null)
				{
					return string.Format(Strings.ChooseAccountNoFreeDescription, payable.BillerDisplayName);
				}
				return null;
			}
		}

		protected Payable Payable
		{
			get { return payable; }
		}

		/// <summary>
		/// The optional "Filter" parameter keeps only one kind of payment option.
		/// </summary>
		protected PaymentOptionType? Filter
		{
			get
			{
				if (HasParameter("Filter"))
				{
					return (PaymentOptionType)GetParameterAsInt32("Filter");
				}
				return null;
			}
		}


		protected override void OnInitialized()
		{
			Load(false, null);
		}

		protected override void OnDisposed()
		{
			DisposeAccounts();

			if (payable != null)
			{
				payable.Dispose();
				payable = null;
			}

			base.OnDisposed();
		}

		protected override void OnWillBeDisposed()
		{
			InvokeCancelCallback();
		}

		/// <summary>
		/// Runs once the payable and the account lists are in place, before the screen is ready.
		/// </summary>
		protected virtual void OnLoadServicePayableCompleted()
		{
		}

		protected virtual bool OnFilterFreeAccount(PayBillAccountViewModel item)
		{
			return !item.IsCoupon && !item.HasFees && OnFilterAccount(item);
		}

		protected virtual bool OnFilterPaidAccount(PayBillAccountViewModel item)
		{
			return !item.IsCoupon && item.HasFees && OnFilterAccount(item);
		}

		protected virtual bool OnFilterCouponAccount(PayBillAccountViewModel item)
		{
			return item.IsCoupon && OnFilterAccount(item);
		}


		/// <summary>
		/// Applies the "Filter" and "FilteredAccount" parameters: card-only and bank-only keep that
		/// account type, any other filter keeps that payment option, and the filtered account is
		/// left out.
		/// </summary>
		bool OnFilterAccount(PayBillAccountViewModel item)
		{
			var filteredAccount = GetParameter("FilteredAccount");
			if (filteredAccount != null && item.AccountId == filteredAccount)
			{
				return false;
			}

			var filter = Filter;
			if (filter == null)
			{
				return true;
			}

			switch (filter.Value)
			{
				case PaymentOptionType.CardOnly:
					return item.AccountType == AccountType.Card;
				case PaymentOptionType.BankOnly:
					return item.AccountType == AccountType.Bank;
				default:
					return item.PaymentOptionType == filter.Value;
			}
		}

		/// <summary>
		/// The optional continuation gets the new payable once the lists have been rebuilt from it.
		/// </summary>
		void Load(bool force, Action<Payable> loaded)
		{
			IsBusy = true;
			var billId = GetParameter("BillID");
			var billerId = GetParameter("BillerID");
			if (string.IsNullOrEmpty(billId))
			{
				var subServiceId = GetParameter("SubServiceID");
				Client.LoadEmptyServicePayable(force, null, billerId, subServiceId, null, (error, payable) => OnLoadCompleted(error, payable, loaded));
			}
			else
			{
				Client.LoadServicePayable(force, billerId, billId, null, (error, payable) => OnLoadCompleted(error, payable, loaded));
			}
		}

		void OnLoadCompleted(ServiceError error, Payable payable, Action<Payable> loaded)
		{
			IsBusy = false;
			if (IsDisposed)
			{
				// A picker closed before its load ends still hands the continuation the payable,
				// which it then disposes as it would its own.
				if (error == null && loaded != null)
				{
					loaded(payable);
					payable.Dispose();
				}
				return;
			}

			if (error != null)
			{
				MessageBox.ShowError(error, () => Cancel(true));
				return;
			}

			DisposeAccounts();
			if (this.payable != null && this.payable != payable)
			{
				this.payable.Dispose();
			}
			this.payable = payable;

			var amount = Amount;
			accounts = new ProjectedObservableCollection<PayableAccount, PayBillAccountViewModel>(
				this.payable.AvailableAccounts,
				a => new PayBillAccountViewModel(a, amount));
			accountsCoupon = new FilteredObservableCollection<PayBillAccountViewModel>(accounts, OnFilterCouponAccount);
			accountsFree = new FilteredObservableCollection<PayBillAccountViewModel>(accounts, OnFilterFreeAccount);
			accountsPaid = new FilteredObservableCollection<PayBillAccountViewModel>(accounts, OnFilterPaidAccount);

			OnLoadServicePayableCompleted();

			isReady = true;
			OnPropertyChanged("");

			if (loaded != null)
			{
				loaded(payable);
			}
		}

		void DisposeAccounts()
		{
			// The filtered lists are views over the projection, so they go first.
			foreach (var list in new IDisposable[] { accountsCoupon, accountsFree, accountsPaid, accounts })
			{
				if (list != null)
				{
					list.Dispose();
				}
			}
			accountsCoupon = null;
			accountsFree = null;
			accountsPaid = null;
			accounts = null;
		}

		void Cancel(bool backToEntryPoint)
		{
			OnWillBeDisposed();

			if (backToEntryPoint)
			{
				Navigator.BackToBillersOrEntryPoint();
			}
			else
			{
				Navigator.Back();
			}
		}

		/// <summary>
		/// An existing account reports back at once. A kind of account that does not exist yet is
		/// added first, and a partial one is completed first when the caller asked for that.
		/// </summary>
		void Select(PayBillAccountViewModel item)
		{
			if (item == null || IsBusy)
			{
				return;
			}

			if (item.IsNew)
			{
				Analytics.OnPayBillChooseNewAccount();
				Navigator.AddAccountForPayBill(item.Subtype, payable, OnNewAccountAdded, () =>
				{
					Analytics.OnPayBillChooseNewAccountCanceled();
				});
				return;
			}

			if (item.IsPartial && HasParameter("UpdatePartialInline"))
			{
				Analytics.OnPayBillChoosePartialAccount();
				Navigator.UpdateAccountForPayBill(item.PayableAccount, account =>
				{
					Analytics.OnPayBillChoosePartialAccountCompleted();
					Complete(item.PayableAccount);
				}, () =>
				{
					Analytics.OnPayBillChoosePartialAccountCanceled();
				});
				return;
			}

			Complete(item.PayableAccount);
		}

		/// <summary>
		/// The new account becomes a payment option only once the payable is loaded again, so it
		/// is looked up in the fresh list. The add-account popup's Back closes this picker with it
		/// (as the new-account picker's does), so the account is reported without going back again,
		/// even once the picker is gone.
		/// </summary>
		void OnNewAccountAdded(Account account)
		{
			if (IsDisposed)
			{
				return;
			}

			Analytics.OnPayBillChooseNewAccountCompleted();
			isReady = false;
			OnPropertyChanged("IsReady");
			Load(true, payable =>
			{
				var added = payable.AvailableAccounts.FirstOrDefault(a => a.AccountId == account.Id);
				if (added != null)
				{
					InvokeCallback(added);
				}
			});
		}

		void Complete(PayableAccount account)
		{
			LogInfo("AccountId={0}, Type={1}", account.AccountId, account.Type);

			InvokeCallback(account);
			Navigator.Back();
		}

		void CouponWhatsThis()
		{
			Navigator.ViewHelpTopicPopup(HelpTopics.CouponsAccountPickerWhatsThis);
		}
	}
}
