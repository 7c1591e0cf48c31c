/*
 * Shows the paid bills of one reminder's biller and navigates to a single bill or to the full
 * list. OnInitialized loads the biller named by the ReminderID parameter, and its PaidBills are
 * projected into BillViewModel rows that follow the source collection. Changes to that collection,
 * to the biller's DisplayName and to the logo's Data are forwarded as property notifications.
 * OnDisposed detaches these handlers and disposes the projection.
 */
using Dorladex.Collections;
using Dorladex.Models;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;

namespace Dorladex.ViewModels.Reminders
{
	public class BillsViewModel : ViewModel
	{
		#region Fields

		private readonly ICommand selectCommand;
		private readonly ICommand viewAllCommand;
		private Models.Biller biller;
		private Logo logo;
		private bool logoLoading;
		private ProjectedObservableCollection<Bill, BillViewModel> bills;

		#endregion

		#region Constructor

		public BillsViewModel()
		{
			// Rows are built with the Bill constructor of BillViewModel, so model.Bill is set.
			this.selectCommand = new Command<BillViewModel>(model =>
				{
					ViewBill(model.Bill);
				});
			this.viewAllCommand = new Command(ViewAll);
		}

		#endregion

		#region Properties

		public Models.Biller Biller
		{
			get { return this.biller; }
		}

		public Logo Logo
		{
			get
			{
				// The logo request waits until the biller is loaded, and logoLoading stops a
				// second request while one is pending.
				if (this.biller != null && this.logo == null && !this.logoLoading && !IsDisposed)
				{
					this.logoLoading = true;
					Client.LoadLogo(this.biller, (logo) =>
					{
						this.logoLoading = false;
						Logo = logo;
					});
				}
				return this.logo;
			}
			private set
			{
				if (this.logo != value)
				{
					// Moves the Data-change subscription from the old logo to the new one;
					// OnDisposed passes null to detach the last one.
					if (this.logo != null)
					{
						this.logo.PropertyChanged -= OnLogoPropertyChanged;
					}
					this.logo = value;
					if (this.logo != null)
					{
						this.logo.PropertyChanged += OnLogoPropertyChanged;
					}
					OnPropertyChanged("Logo");
				}
			}
		}

		public string DisplayName
		{
			get { return this.biller != null ? this.biller.DisplayName : null; }
		}

		public bool HasItems
		{
			get { return this.bills != null && this.bills.Count > 0; }
		}

		public System.Collections.ObjectModel.ObservableCollection<BillViewModel> Items
		{
			get { return this.bills; }
		}

		public ICommand SelectCommand
		{
			get { return this.selectCommand; }
		}

		public ICommand ViewAllCommand
		{
			get { return this.viewAllCommand; }
		}

		#endregion

		#region Controller Action

		protected override void OnInitialized()
		{
			Populate();

			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			// Handlers are removed before the references are dropped, and the projection is
			// disposed as well as unsubscribed.
			if (this.biller != null)
			{
				this.biller.PropertyChanged -= OnBillerPropertyChanged;
				this.biller = null;
			}
			if (this.bills != null)
			{
				this.bills.CollectionChanged -= OnBillsCollectionChanged;
				this.bills.Dispose();
				this.bills = null;
			}
			Logo = null;

			base.OnDisposed();
		}

		private void Populate()
		{
			string reminderId = GetParameter("ReminderID");

			Client.LoadReminder(reminderId, biller =>
			{
				// A null biller leaves every field unset, so HasItems stays false and Items stays
				// null.
				if (biller != null)
				{
					this.biller = biller;
					this.biller.PropertyChanged += OnBillerPropertyChanged;

					this.bills = new ProjectedObservableCollection<Bill, BillViewModel>(this.biller.PaidBills, b => new BillViewModel(b));
					this.bills.CollectionChanged += OnBillsCollectionChanged;

					// The empty property name tells bindings to reread every property once the
					// load has filled the fields.
					OnPropertyChanged(string.Empty);
				}
			});
		}

		#endregion

		#region Navigation

		private void ViewAll()
		{
			Navigator.ViewReminderBills(this.biller);
		}

		private void ViewBill(Bill bill)
		{
			Navigator.ViewReminderBill(this.biller, bill);
		}

		#endregion

		#region Event Handling

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "DisplayName":
					OnPropertyChanged("DisplayName");
					break;
			}
		}

		private void OnBillsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// HasItems is recomputed on every change to the projected list, including the count
			// going to zero.
			OnPropertyChanged("HasItems");
		}

		private void OnLogoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "Data":
					OnPropertyChanged("Logo");
					break;
			}
		}

		#endregion
	}
}
