/*
 * Narrows the base account chooser to new, non-partial accounts and never offers coupon accounts.
 * Once the payable has loaded, the paid accounts are bucketed by fee kind, fee amount for the
 * current Amount, fee description and account kind. The buckets are then flattened into group view
 * models sorted by fee kind and fee. Each distinct fee amount within a fee kind gets a price tier
 * label of dollar signs. PaidAccountGroups stays null until the load completes, which
 * HasPaidAccountGroups allows for.
 */
using Dorladex.Models;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Dorladex.ViewModels.Services.Bills
{
	public class PayBillChooseNewAccountViewModel
		: PayBillChooseAccountBaseViewModel
	{
		private ObservableCollection<PayBillAccountGroupViewModel> groupsPaid;

		public PayBillChooseNewAccountViewModel()
		{

		}

		public ObservableCollection<PayBillAccountGroupViewModel> PaidAccountGroups
		{
			get { return groupsPaid; }
		}

		public bool HasPaidAccountGroups
		{
			get { return groupsPaid != null
				&& groupsPaid.Count > 0; }
		}

		/// <summary>
		/// Builds the groups from the PaidAccounts the base class has already filtered through
		/// OnFilterPaidAccount.
		/// </summary>
		protected override void OnLoadServicePayableCompleted()
		{
			var groups = CreateGroups (PaidAccounts);
			groupsPaid = new ObservableCollection<PayBillAccountGroupViewModel> (groups);
		}

		protected override bool OnFilterFreeAccount (PayBillAccountViewModel item)
		{
			return item.IsNew
				&& !item.IsPartial
				&& base.OnFilterFreeAccount (item);
		}

		protected override bool OnFilterPaidAccount (PayBillAccountViewModel item)
		{
			return item.IsNew
				&& !item.IsPartial
				&& base.OnFilterPaidAccount (item);
		}

		protected override bool OnFilterCouponAccount(PayBillAccountViewModel item)
		{
			return false;
		}

		#region Change sets

		/// <summary>
		/// Flags combine, so a fee with a Percent and a nonzero Value yields Percentage|Amount, and
		/// a fee with neither yields None.
		/// </summary>
		PayBillGroupFeeType ToPayBillGroupFeeType(Fee fee)
		{
			var fees = PayBillGroupFeeType.None;

			if (fee.Percent != null) {
				fees |= PayBillGroupFeeType.Percentage;
			}
			if (fee.Value != 0) {
				fees |= PayBillGroupFeeType.Amount;
			}

			return fees;
		}

		PayBillAccountGroupViewModel[] CreateGroups (IEnumerable<PayBillAccountViewModel> accounts)
		{
			var grouped = new Dictionary<PayBillGroupFeeType, Dictionary<decimal, Dictionary<string, Dictionary<PayBillGroupAccountType, List<PayBillAccountViewModel>>>>>();
			foreach (var account in accounts) {
				// Card accounts without a funding type can't be mapped to a group account kind, so
				// they are logged and left out of every group; bank accounts map to Bank whatever
				// their funding type.
				if (account.AccountType == AccountType.Card
					&& account.FundingType == AccountFundingType.None) {
					LogWarning ("Found account with None or Unexpected funding type: {0}", account.AccountId);
					continue;
				}

				var typeAccount = account.AccountType == AccountType.Bank
					? PayBillGroupAccountType.Bank
					: account.FundingType.ToPayBillGroupAccountType();
				var typeFee = ToPayBillGroupFeeType(account.Fee);

				// The fee paid is computed on Amount, or on zero when Amount is null, while the
				// description receives the nullable Amount unchanged.
				AddAccount (
					typeAccount, 
					typeFee,
					account.Fee.GetFeesPaid(Amount ?? default(decimal)), 
					account.Fee.GetDescription(Amount),
					account,
					grouped);
			}

			// Gives every fee kind its own tier counter starting at 1, so each fee kind's labels
			// restart at "$".
			var pricingCount = grouped.ToDictionary(
				kv => kv.Key,
				kv => 1);
			// Within a fee kind, fee amounts are sorted ascending and each takes the counter's
			// current value as its count of dollar signs, e.g. Amount fees 0.50, 1.00 and 2.50
			// become "$", "$$" and "$$$".
			var pricingMap = grouped.ToDictionary(
				kv => kv.Key,
				kv => kv.Value.OrderBy(k => k.Key).ToDictionary(
					k => k.Key,
					k => new string('$', pricingCount[kv.Key]++)));

			var orderedGroups = new List<PayBillAccountGroupViewModel>();
			foreach (var kv1 in grouped) {
				foreach (var kv2 in kv1.Value) {
					foreach (var kv3 in kv2.Value) {
						// One group per fee kind, fee and description: the account kinds under it
						// are ORed together and their accounts concatenated, so bank and card
						// accounts with identical fees share a group.
						var accs = new List<PayBillAccountViewModel>();
						var types = PayBillGroupAccountType.None;

						foreach (var kv4 in kv3.Value) {
							types |= kv4.Key;
							accs.AddRange(kv4.Value);
						}

						orderedGroups.Add (new PayBillAccountGroupViewModel (
							types,
							kv1.Key,
							kv2.Key,
							kv3.Key,
							pricingMap[kv1.Key][kv2.Key],
							accs));
					}
				}
			}

			// Dictionary order is not sorted, hence the final sort; groups with equal fee kind and
			// fee keep their insertion order because LINQ ordering is stable.
			return orderedGroups
				.OrderBy (g => g.FeeType)
				.ThenBy (g => g.Fee)
				.ToArray ();
		}

		/// <summary>
		/// Walks the four dictionary levels, creating any missing level, and appends the account to
		/// the leaf list; adding the same account twice lists it twice.
		/// </summary>
		void AddAccount (
			PayBillGroupAccountType typeAccount, 
			PayBillGroupFeeType typeFee, 
			decimal fee, 
			string feeDescription, 
			PayBillAccountViewModel account, 
			Dictionary<PayBillGroupFeeType, Dictionary<decimal, Dictionary<string, Dictionary<PayBillGroupAccountType, List<PayBillAccountViewModel>>>>> grouped)
		{
			Dictionary<decimal, Dictionary<string, Dictionary<PayBillGroupAccountType, List<PayBillAccountViewModel>>>> groupByFeeType;
			if (!grouped.TryGetValue (typeFee, out groupByFeeType)) {
				grouped [typeFee] = groupByFeeType = new Dictionary<decimal, Dictionary<string, Dictionary<PayBillGroupAccountType, List<PayBillAccountViewModel>>>> ();
			}

			Dictionary<string, Dictionary<PayBillGroupAccountType, List<PayBillAccountViewModel>>> groupByPrice;
			if (!groupByFeeType.TryGetValue (fee, out groupByPrice)) {
				groupByFeeType [fee] = groupByPrice = new Dictionary<string, Dictionary<PayBillGroupAccountType, List<PayBillAccountViewModel>>> ();
			}

			Dictionary<PayBillGroupAccountType, List<PayBillAccountViewModel>> groupByFeeDescription;
			if (!groupByPrice.TryGetValue (feeDescription, out groupByFeeDescription)) {
				groupByPrice [feeDescription] = groupByFeeDescription = new Dictionary<PayBillGroupAccountType, List<PayBillAccountViewModel>> ();
			}

			List<PayBillAccountViewModel> accountList;
			if (!groupByFeeDescription.TryGetValue (typeAccount, out accountList)) {
				groupByFeeDescription [typeAccount] = accountList = new List<PayBillAccountViewModel> ();
			}
			accountList.Add (account);
		}

		#endregion
	}
}
