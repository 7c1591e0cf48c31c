/*
 * Offers the four balance categories Cash, Credit, Loans and Other as a pivot. Each gets a
 * localized label and a fixed successor, and the pivot starts with Cash selected over the range
 * Cash to Other.
 */
using System;

using Dorladex.Models;
using Dorladex.Resources;



namespace Dorladex.Controls.Specialized
{
	internal class BalanceShardTypePivot : ShardPivot<BalanceShardRangeType>
	{
		public BalanceShardTypePivot ()
		{
			InitializeTheme ();
		}

		protected override string GetText (BalanceShardRangeType value)
		{
			switch (value) {
				case BalanceShardRangeType.Cash: return Strings.BalanceTypeCash;
				case BalanceShardRangeType.Credit: return Strings.BalanceTypeCredit;
				case BalanceShardRangeType.Loans: return Strings.BalanceTypeLoans;
				case BalanceShardRangeType.Other: return Strings.BalanceTypeOther;
				default: throw new ArgumentOutOfRangeException (nameof (value));
			}
		}

		/// <summary>
		/// Other has no successor and falls through to the throw, as does None, so calling this on
		/// either throws ArgumentOutOfRangeException.
		/// </summary>
		protected override BalanceShardRangeType GetNext (BalanceShardRangeType value)
		{
			switch (value) {
				case BalanceShardRangeType.Cash: return BalanceShardRangeType.Credit;
				case BalanceShardRangeType.Credit: return BalanceShardRangeType.Loans;
				case BalanceShardRangeType.Loans: return BalanceShardRangeType.Other;
				case BalanceShardRangeType.Other:
				default: throw new ArgumentOutOfRangeException (nameof (value));
			}
		}

		protected override void UpdateItems ()
		{
			// While either bound is still None the range is incomplete, so the base rebuild is
			// skipped.
			if (MinValue == BalanceShardRangeType.None || MaxValue == BalanceShardRangeType.None)
				return;

			base.UpdateItems ();
		}

		private void InitializeTheme ()
		{
			SelectedItem = BalanceShardRangeType.Cash;

			MinValue = BalanceShardRangeType.Cash;
			MaxValue = BalanceShardRangeType.Other;
		}
	}
}
