/*
 * Drives a bill bar view. Income and expenses, usually supplied through bindings, are stored on
 * the view as Total and Used, and each change to them recomputes three labeled balance slots. Item
 * amounts and ids feed the graph, and a change to an item's DisplayAmount updates only that item's
 * entry and redraws.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Views;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;




namespace Dorladex.Controls.Specialized
{
	internal class BillShardBar : ShardBar<HomeScreenBillViewModel>
	{

		private Binding expensesBinding;
		private Binding incomeBinding;

		public BillShardBar ()
		{
		}

		#region Properties

		/// <summary>
		/// Backed by View.Used; an equal value returns early, so UpdateBalance and the change
		/// notification run only on a real change.
		/// </summary>
		public decimal Expenses
		{
			get { return View.Used; }
			set
			{
				if (value == View.Used)
					return;

				View.Used = value;
				UpdateBalance ();
				OnPropertyChanged ();
			}
		}
		public Binding ExpensesBinding
		{
			get { return expensesBinding; }
			// The old binding is disposed before the new one is attached, then UpdateTarget pushes
			// the current source value into Expenses at once.
			set
			{
				if (value == expensesBinding)
					return;

				expensesBinding?.Dispose ();
				expensesBinding = value;

				if (expensesBinding != null) {
					expensesBinding.Target = this;
					expensesBinding.TargetPath = nameof (Expenses);
					expensesBinding.UpdateTarget ();
				}

				OnPropertyChanged ();
			}
		}

		public decimal Income
		{
			get { return View.Total; }
			set
			{
				if (value == View.Total)
					return;

				View.Total = value;
				UpdateBalance ();
				OnPropertyChanged ("Total");
			}
		}
		public Binding IncomeBinding
		{
			get { return incomeBinding; }
			set
			{
				if (value == incomeBinding)
					return;

				incomeBinding?.Dispose ();
				incomeBinding = value;

				if (incomeBinding != null) {
					incomeBinding.Target = this;
					incomeBinding.TargetPath = nameof (Income);
					incomeBinding.UpdateTarget ();
				}

				OnPropertyChanged ();
			}
		}

		protected override decimal GetItemAmount (HomeScreenBillViewModel item)
		{
			// A missing DisplayAmount becomes -1 rather than null.
			return item.DisplayAmount ?? decimal.MinusOne;
		}
		protected override string GetItemId (HomeScreenBillViewModel item)
		{
			return item.Id;
		}
		protected override bool GetIsItemInBar (HomeScreenBillViewModel item)
		{
			return true;
		}

		#endregion

		/// <summary>
		/// When a slot's condition fails, its text is set to null and its amount is left as it was.
		/// For example, income 2000 and expenses 750 with at least one expense item shows 2000, 750
		/// and a remaining 1250; with income 0 only the center slot can show.
		/// </summary>
		protected override void UpdateBalance ()
		{
			var income = Income;
			if (income > decimal.Zero) {
				View.BalanceAmountLeft = income;
				View.BalanceTextLeft = Strings.ShardBarIncome;
			}
			else {
				View.BalanceTextLeft = null;
			}

			var expenseCount = Items?.Count (s => s.IsExpense) ?? 0;
			var expenses = Expenses;
			if (expenses >= decimal.Zero && expenseCount > 0) {
				View.BalanceAmountCenter = expenses;
				View.BalanceTextCenter = Strings.ShardBarExpenses;
			}
			else {
				View.BalanceTextCenter = null;
			}

			if (income > decimal.Zero && expenses >= decimal.Zero) {
				View.BalanceAmountRight = income - expenses;
				View.BalanceTextRight = Strings.ShardBarRemaining;
			}
			else {
				View.BalanceTextRight = null;
			}
		}

		protected override void OnItemPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			var item = (HomeScreenBillViewModel)sender;
			var propertyName = e.PropertyName;
			if (propertyName == nameof (HomeScreenBillViewModel.DisplayAmount)) {
				var amount = GetItemAmount (item);
				var color = GetItemColor (item);

				var view = View;
				view.SetGraphItemDetails (item.Id, amount, color);
				view.SetNeedsDisplay ();
			}
		}

		protected override void OnDisposed ()
		{
			// Setting the bindings to null goes through their setters, which dispose them.
			IncomeBinding = null;
			ExpensesBinding = null;

			base.OnDisposed ();
		}
	}
}
