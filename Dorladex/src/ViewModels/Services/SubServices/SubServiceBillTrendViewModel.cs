/*
 * Builds a month-by-month bill trend for one sub-service of a biller. Populate loads the biller
 * named by the ServiceID parameter and finds the sub-service from SubServiceID. It then subscribes
 * to biller, bill-collection and sub-service changes, and calls Refresh when the biller is
 * Detailed. Refresh rebuilds series from paid and unpaid bills, sets maxDate and raises a change
 * for every property. OnDisposed removes the same handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;

using Dorladex.Collections;
using Dorladex.Models;


namespace Dorladex.ViewModels.Services.SubServices
{
	public class SubServiceBillTrendViewModel : ViewModel
	{
		private List<List<Bill>> series;
		private Biller biller;
		private SubService subService;
		private DateTime maxDate;

		public SubServiceBillTrendViewModel()
		{
			series = new List<List<Bill>>();
		}

		#region Properties
		public bool IsSectionVisible
		{
			get
			{
				// Hidden and Agent sub-services never show the trend, whatever their bills.
				if (subService != null && (subService.Hidden || subService.Type == SubServiceType.Agent))
				{
					return false;
				}

				if (biller != null && biller.Detailed)
				{
					// Visible only for detailed billers with at least one bill in a series; series
					// holds at most one list, the one added by Refresh.
					return series.Any(s => s.Any());
				}

				return false;
			}
		}

		public IEnumerable<IEnumerable<Bill>> IndividualSeries
		{
			get
			{
				return series;
			}
		}

		public DateTime MinDate
		{
			get
			{
				// TrendSpanMonths is negative, so this steps back from MaxDate: on a phone -12 + 1
				// gives MaxDate.AddMonths(-11), on a tablet -18 + 1 gives AddMonths(-17).
				return MaxDate.AddMonths(TrendSpanMonths + 1);
			}
		}

		public DateTime MaxDate
		{
			get
			{
				// Stays at the default DateTime until Refresh finds at least one dated bill for
				// the sub-service.
				return maxDate;
			}
		}

		private int TrendSpanMonths
		{
			get
			{
				if (DeviceInfo.IsTablet)
				{
					return -18;
				}

				return -12;
			}
		}
		#endregion

		#region Events
		protected override void OnInitialized()
		{
			Populate();

			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			if (biller != null)
			{
				biller.PropertyChanged -= OnBillerPropertyChanged;
				biller.PaidBills.CollectionChanged -= OnPaidBillsCollectionChanged;
				biller.UnpaidBills.CollectionChanged -= OnUnpaidBillsCollectionChanged;
				biller = null;
			}

			if (subService != null)
			{
				subService.PropertyChanged -= OnSubServicePropertyChanged;
				subService = null;
			}

			base.OnDisposed();
		}
		#endregion

		#region Methods
		private void Populate()
		{
			string billerId = GetParameter("ServiceID");
			string subServiceId = GetParameter("SubServiceID");

			Client.LoadService(billerId, biller =>
			{
				// The load completes later through this callback, so a view model disposed in the
				// meantime ignores the result; the lambda parameter shadows the field, hence
				// this.biller below.
				if (biller != null && !IsDisposed)
				{
					this.biller = biller;

					subService = this.biller.GetSubServiceById(subServiceId);

					// Handlers are attached only when the sub-service exists, so without it the
					// trend is never built or refreshed.
					if (subService != null)
					{
						this.biller.PropertyChanged += OnBillerPropertyChanged;
						this.biller.PaidBills.CollectionChanged += OnPaidBillsCollectionChanged;
						this.biller.UnpaidBills.CollectionChanged += OnUnpaidBillsCollectionChanged;

						subService.PropertyChanged += OnSubServicePropertyChanged;

						if (this.biller.Detailed)
						{
							Refresh();
						}
					}
				}
			});
		}

		private void Refresh()
		{
			// A new list replaces the old one on each call, and the early returns below leave it
			// empty without raising any change notification.
			series = new List<List<Bill>>();

			IEnumerable<Bill> bills = biller.PaidBills.Concat(biller.UnpaidBills);

			// Only shown bills of this sub-service (not Duplicate, not skipped) are charted,
			// ordered by the effective date from GetDate.
			IOrderedEnumerable<Bill> data = bills.Where(b => b.SubServiceId == subService.Id && IsShown(b)).OrderBy(b => GetDate(b));

			if (data.Count() == 0)
			{
				return;
			}
			
			// Unlike data, this includes duplicate and skipped bills, so maxDate can come from a
			// bill that is not charted.
			IEnumerable<DateTime> dates = bills.Where(b => b.SubServiceId == subService.Id).Select(b => GetDate(b)).Where(d => !d.IsEmpty());

			if (dates.Count() <= 0)
			{
				return;
			}

			// The latest effective date moved to its month end; since then lies 12 or 18 months
			// before it, and only bills on or after since are grouped by month below.
			maxDate = dates.OrderByDescending(d => d).FirstOrDefault().GetEndOfMonth();
			DateTime since = maxDate.AddMonths(TrendSpanMonths);

			// Combine bills within the same month
			List<Bill> firstSeries = data.Where(b => GetDate(b) >= since).GroupBy(b => GetDate(b).GetEndOfMonth()).Select(g => CombineBills(g)).ToList();
			series.Add(firstSeries);

			// An empty property name signals that every property changed, so IsSectionVisible,
			// IndividualSeries, MinDate and MaxDate rebind together.
			OnPropertyChanged(string.Empty);
		}

		private DateTime GetDate(Bill bill)
		{
			DateTime date = bill.DueDate;

			// Bills that are due now or soon are plotted at their dismissal date if dismissed,
			// otherwise at today, instead of at the due date.
			if (date.IsNowOrSoon())
			{
				return bill.Dismissed ? bill.DismissedDate : DateTime.Today;
			}
			
			// Bills without a due date fall back to the date they were paid.
			return date.IsEmpty() ? bill.PaidDate : date;
		}

		private bool IsShown(Bill bill)
		{
			if (bill.Status == BillStatus.Duplicate)
			{
				return false;
			}

			if (bill.Skipped)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sums one month's bills into a new Bill dated at the group's month end; for example,
		/// bills of 40 and 60 in the same month become one bill of 100. The first bill supplies
		/// SubServiceId, which all members share because of the filter in Refresh.
		/// </summary>
		private Bill CombineBills(IGrouping<DateTime, Bill> bills)
		{
			var b = new Bill()
			{
				AmountDue = bills.Sum(b2 => b2.AmountDue),
				DueDate = bills.Key,
				SubServiceId = bills.First().SubServiceId,
			};

			return b;
		}

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change of Detailed rebuilds the series, and Refresh runs even when Detailed
			// turns false.
			switch (e.PropertyName)
			{
				case "Detailed":
					Refresh();
					break;
			}
		}

		private void OnSubServicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Hidden":
					// Hiding needs no rebuild, only a new evaluation of visibility.
					OnPropertyChanged("IsSectionVisible");
					break;
			}
		}

		private void OnPaidBillsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Any change to either bill list rebuilds the whole series, but only for detailed
			// billers.
			if (biller.Detailed)
			{
				Refresh();
			}
		}

		private void OnUnpaidBillsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (biller.Detailed)
			{
				Refresh();
			}
		}
		#endregion
	}
}
