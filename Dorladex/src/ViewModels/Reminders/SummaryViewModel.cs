/*
 * Summarizes a reminder's unpaid bills and notices. Populate loads the biller by "ReminderID" and
 * wraps its UnpaidBills in a ProjectedObservableCollection that maps each Bill to a new
 * UnpaidBillViewModel. Any change to that collection re-raises every property, because the title,
 * HasUnpaidBills and Description depend on the count. Biller changes re-raise only the properties
 * that read them, and disposal detaches both handlers and disposes the projection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Resources;
using Dorladex.Models;
using Collection = System.Collections;

namespace Dorladex.ViewModels.Reminders
{
	public class SummaryViewModel : ViewModel
	{
		#region Constructors

		public SummaryViewModel()
		{
			selectCommand = new Command<UnpaidBillViewModel>(Select);
		}

		#endregion

		#region Commands

		private readonly ICommand selectCommand;

		public ICommand SelectCommand
		{
			get { return selectCommand; }
		}

		#endregion

		#region Properties

		private Biller biller;

		private ProjectedObservableCollection<Bill, UnpaidBillViewModel> unpaidBills;

		public bool HasUnpaidBills
		{
			get { return unpaidBills != null && unpaidBills.Count > 0; }
		}

		public string UnpaidBillsTitle
		{
			// Null before load; the singular title is used for exactly one bill, and the plural
			// title for any other count, including zero.
			get
			{
				if (unpaidBills != null)
				{
					var count = unpaidBills.Count;

					if (count == 1)
					{
						return Strings.SummaryUpcomingBill;
					}

					return Strings.SummaryUpcomingBills;
				}

				return null;
			}
		}

		public string Description
		{
			get
			{
				// unpaidBills is created in the same callback that sets biller, so it is non-null
				// here.
				if (biller != null)
				{
					if (biller.Archived)
					{
						return null;
					}

					// Text appears only for a detailed, unarchived biller with no unpaid bills and
					// no billstubs; the format then depends on whether a next reminder date
					// exists.
					if (biller.Detailed && unpaidBills.Count == 0 && !biller.Billstubs.Any())
					{
						if (!biller.NextReminderDate.HasValue)
						{
							return string.Format(Strings.SummaryNoBillsFormat, biller.DisplayName);
						}

						return string.Format(Strings.SummaryReminderNoBillsFormat, biller.DisplayName, biller.NextReminderDate.Value.ToDateString());
					}
				}

				return null;
			}
		}

		public string Notice
		{
			get
			{
				if (biller != null)
				{
					// The archived notice replaces the biller's own notice.
					if (biller.Archived)
					{
						return Strings.ReminderArchivedNotice;
					}

					return biller.Notice;
				}

				return null;
			}
		}

		public bool HasNotice
		{
			get { return !string.IsNullOrEmpty(Notice); }
		}

		public ObservableCollection<UnpaidBillViewModel> UnpaidBills
		{
			get { return unpaidBills; }
		}

		#endregion

		#region Overrides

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
				biller = null;
			}

			if (unpaidBills != null)
			{
				// Unsubscribes before disposing, so the disposal itself triggers no property
				// refresh.
				unpaidBills.CollectionChanged -= OnBillsCollectionChanged;
				unpaidBills.Dispose();
				unpaidBills = null;
			}

			base.OnDisposed();
		}

		#endregion

		#region Actions

		private void Populate()
		{
			var reminderId = GetParameter("ReminderID");

			Client.LoadReminder(reminderId, (biller) =>
			{
				// A reminder that is not found is ignored, and every property stays null or false.
				if (biller != null)
				{
					this.biller = biller;
					this.biller.PropertyChanged += OnBillerPropertyChanged;

					unpaidBills = new ProjectedObservableCollection<Bill, UnpaidBillViewModel>(this.biller.UnpaidBills, b => new UnpaidBillViewModel(this.biller, b));
					unpaidBills.CollectionChanged += OnBillsCollectionChanged;

					OnPropertyChanged("");
				}
			});
		}

		private void Select(UnpaidBillViewModel unpaidBill)
		{
			Navigator.ViewReminderBill(biller, unpaidBill.Bill);
		}

		#endregion

		#region Handlers

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Detailed is listed because Description only returns text once details are
				// loaded.
				case "Detailed":
				case "DisplayName":
					OnPropertyChanged("Description");
					break;

				case "Notice":
					OnPropertyChanged("Notice");
					OnPropertyChanged("HasNotice");
					break;
			}
		}

		private void OnBillsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("");
		}

		#endregion
	}
}
