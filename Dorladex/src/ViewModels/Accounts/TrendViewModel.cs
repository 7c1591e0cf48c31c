/*
 * Builds the data for a balance-trend chart of one account, loaded by the "AccountID" parameter.
 * The account's first balance supplies the point series. That series is also split into chart
 * segments: whole runs of non-negative points, plus two-point pieces for every step that touches a
 * negative amount. Handlers on the account, its Balances collection and the series rebuild the
 * segments and raise a change notification for all properties. OnDisposed detaches every handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Models.Core;

namespace Dorladex.ViewModels.Accounts
{
	public class TrendViewModel : ViewModel
	{
		/// <summary>
		/// Points of the account's first balance. This is null when the account has no balances or
		/// the view model is disposed.
		/// </summary>
		private ObservableCollection<BalancePoint> series;
		/// <summary>
		/// Segments built by CreateIndividualBalanceSeries; the two-point pieces come before the
		/// non-negative runs.
		/// </summary>
		private List<List<BalancePoint>> individualSeries;
		private Account account;
		private Balance balance;

		public TrendViewModel()
		{
		}

		#region Properties

		public bool IsSectionVisible
		{
			get
			{
				return this.account != null 
					&& !this.account.Hidden 
					&& this.series != null && this.series.Any();
			}
		}

		public IEnumerable<IEnumerable<BalancePoint>> IndividualSeries
		{
			get
			{
				return this.individualSeries;
			}
		}

		/// <summary>
		/// Start of the visible window, counted back from the latest point. With MaxDate on the
		/// 31st on a phone, -15 + 1 = -14 days gives the 17th; on a tablet, -29 days.
		/// </summary>
		public DateTime MinDate
		{
			get
			{
				var maxDate = this.MaxDate;
				// This falls back to DateTime.MinValue when the extension reports the latest date
				// as empty, for example when the series is empty and FirstOrDefault yielded the
				// default date.
				if (maxDate.IsEmpty())
				{
					return DateTime.MinValue;
				}
				return maxDate.AddDays(TrendSpanDays + 1);
			}
		}

		public DateTime MaxDate
		{
			get
			{
				if (this.series != null)
				{
					return this.series.Select(b => b.Synced).OrderByDescending(d => d).FirstOrDefault();
				}
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Negative so that MinDate can add it to the latest date.
		/// </summary>
		private int TrendSpanDays
		{
			get
			{
				if (DeviceInfo.IsTablet)
				{
					return -30;
				}
				return -15;
			}
		}

		public bool HasOutstanding
		{
			get
			{
				if (this.account != null)
				{
					return this.account.Outstanding.HasValue;
				}
				return false;
			}
		}

		#endregion

		#region Methods

		protected override void OnInitialized()
		{
			this.Populate();
			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			this.balance = null;
			if (this.account != null)
			{
				this.account.PropertyChanged -= this.OnAccountPropertyChanged;
				this.account.Balances.CollectionChanged -= this.OnBalancesCollectionChanged;
				this.account = null;
			}
			if (this.series != null)
			{
				this.series.CollectionChanged -= this.OnSeriesCollectionChanged;
				this.series = null;
			}
			
			base.OnDisposed();
		}

		private void Populate()
		{
			var accountId = this.GetParameter("AccountID");
			this.Client.LoadAccount(
				accountId,
				account =>
				{
					if (account != null)
					{
						this.account = account;
						// Subscribes only after a non-null account arrives; OnDisposed
						// unsubscribes both handlers.
						this.account.PropertyChanged += this.OnAccountPropertyChanged;
						this.account.Balances.CollectionChanged += this.OnBalancesCollectionChanged;
						this.PopulateTrend();
					}
				});
		}

		private void PopulateTrend()
		{
			// Detaches from the old series before replacing it, so changes to a stale series can't
			// rebuild the segments.
			if (this.series != null)
			{
				this.series.CollectionChanged -= this.OnSeriesCollectionChanged;
			}

			this.balance = this.account.Balances.FirstOrDefault();
			if (this.balance != null)
			{
				this.series = this.balance.GetPoints();
				// The segments are built before subscribing to the new series.
				this.CreateIndividualBalanceSeries();
				this.series.CollectionChanged += this.OnSeriesCollectionChanged;
			}
			else
			{
				this.series = null;
			}
			// An empty name signals that every property may have changed, so bindings re-read
			// visibility, dates and segments.
			this.OnPropertyChanged(string.Empty);
		}

		/// <summary>
		/// Walks the points in order. For amounts 5, -3, -2, 4 the result is [5,-3], [-3,-2],
		/// [-2,4], then the runs [5] and [4]. A negative point pairs with its predecessor and
		/// closes the current non-negative run. A non-negative point after a negative one also
		/// pairs with it before starting a new run.
		/// </summary>
		private void CreateIndividualBalanceSeries()
		{
			var positiveSeries = new List<List<BalancePoint>>();
			var negativeSeries = new List<List<BalancePoint>>();

			var positivePoints = new List<BalancePoint>();
			BalancePoint lastPoint = null;
			foreach (var balancePoint in this.series)
			{
				if (balancePoint.Amount < 0)
				{
					if (positivePoints.Count > 0)
					{
						negativeSeries.Add(positivePoints);
						positivePoints = new List<BalancePoint>();
					}
					var points = new List<BalancePoint>();
					if (lastPoint != null)
					{
						points.Add(lastPoint);
					}
					points.Add(balancePoint);
					positiveSeries.Add(points);
				}
				else
				{
					if ((lastPoint != null) && (lastPoint.Amount < 0))
					{
						var points = new List<BalancePoint>();
						points.Add(lastPoint);
						points.Add(balancePoint);
						positiveSeries.Add(points);
					}
					positivePoints.Add(balancePoint);
				}
				lastPoint = balancePoint;
			}
			
			// Flushes the trailing non-negative run, which no later negative point closed.
			if (positivePoints.Count > 0)
			{
				negativeSeries.Add(positivePoints);
			}

			this.individualSeries = new List<List<BalancePoint>>();
			this.individualSeries.AddRange(positiveSeries);
			this.individualSeries.AddRange(negativeSeries);
		}

		private void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Detailed":
					this.PopulateTrend();
					break;

				case "Hidden":
					this.OnPropertyChanged("IsSectionVisible");
					break;
			}
		}

		private void OnBalancesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Balance changes are ignored until the account is detailed. A later "Detailed"
			// property change rebuilds the trend anyway.
			if (this.account.Detailed)
			{
				this.PopulateTrend();
			}
		}

		private void OnSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.CreateIndividualBalanceSeries();
			this.OnPropertyChanged(string.Empty);
		}

		#endregion
	}
}
