/*
 * Builds the view of one sub-service's paid bills for the biller named by the "ServiceID" and
 * "SubServiceID" parameters. Initialization loads the biller asynchronously, resolves the
 * sub-service and wraps the biller's PaidBills in a filtered, projected collection of item view
 * models. Change events from the biller, the sub-service and that collection all re-raise every
 * property. The logo loads lazily on first read. Disposal detaches every subscription and disposes
 * the collection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Input;


using Dorladex.ViewModels;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.SubServices
{
	public class SubServiceBillsViewModel: ViewModel
	{
		#region Fields

		private readonly ICommand selectCommand;
		private readonly ICommand viewAllCommand;

		private Biller biller;
		private SubService sub;
		private Logo logo;
		private bool logoLoading;

		/// <summary>
		/// Created only once both the biller and the sub-service resolve. It keeps the paid bills
		/// whose SubServiceId matches the sub-service, each wrapped in a SubServiceBillViewModel.
		/// </summary>
		private FilteredProjectedObservableCollection<Bill, SubServiceBillViewModel> bills;

		#endregion

		#region Constructors

		public SubServiceBillsViewModel()
		{
			this.selectCommand = new Command<SubServiceBillViewModel>(
				(model) =>
				{
					this.ViewBill(model.Bill);
				});

			this.viewAllCommand = new Command(this.ViewAll);
		}

		#endregion

		#region Public Properties
		public string Description
		{
			get
			{
				// A message appears only for a detailed biller whose matching collection is empty.
				// Statuses in the first case group, and any status not listed, give an empty
				// string.
				if ((this.biller != null) && (this.bills != null) && this.biller.Detailed && this.bills.Count == 0)
				{
					switch (this.biller.SyncStatus)
					{
						case SyncStatus.ClosedSyncError:
						case SyncStatus.ClosedSynced:
						case SyncStatus.ClosedSyncRetries:
						case SyncStatus.ProofsInvalid:
						case SyncStatus.ProofsValidated:
							break;

						case SyncStatus.ClosedSyncing:
							return string.Format(Strings.PendingBillsFormat, sub.DisplayName);

						case SyncStatus.ProofsValid:
							return string.Format(Strings.ProofsValidBillsFormat, sub.DisplayName);

						case SyncStatus.Synced:
						case SyncStatus.UntrustedSynced:
							return string.Format(Strings.SyncingBillsFormat, sub.DisplayName);

						case SyncStatus.ClosedNoTransactions:
						case SyncStatus.SyncError:
						case SyncStatus.SyncRetries:
							return string.Format(Strings.BillsNoBillsFormat, sub.DisplayName);

						case SyncStatus.ClosedSynceDateOutOfRange:
							return string.Format(Strings.ClosedBillsFormat, sub.DisplayName);
					}
				}

				return string.Empty;
			}
		}

		public Biller Biller
		{
			get { return this.biller; }
		}

		public Logo Logo
		{
			get
			{
				// logoLoading keeps repeated reads from starting several loads before the first
				// callback arrives. If the callback delivers null, the logo stays null and the
				// flag is cleared, so the next read tries again.
				if ((this.biller != null) && (this.logo == null) && !this.logoLoading && !this.IsDisposed)
				{
					this.logoLoading = true;
					Client.LoadLogo(this.biller, (logo) =>
					{
						this.logoLoading = false;
						this.Logo = logo;
					});
				}

				return this.logo;
			}
			private set
			{
				// Moves the PropertyChanged subscription from the old logo to the new one, so a
				// replaced logo no longer raises Logo changes here.
				if (this.logo != value)
				{
					if (this.logo != null)
					{
						this.logo.PropertyChanged -= this.OnLogoPropertyChanged;
					}

					this.logo = value;

					if (this.logo != null)
					{
						this.logo.PropertyChanged += this.OnLogoPropertyChanged;
					}

					this.OnPropertyChanged("Logo");
				}
			}
		}

		public string BillerName
		{
			get { return this.biller != null ? this.biller.Name : null; }
		}

		public string ServiceWebsiteUrl
		{
			get { return this.biller != null ? this.biller.GetWebsiteUrl() : null; }
		}

		public bool HasItems
		{
			get { return (this.bills != null) && this.bills.Count > 0; }
		}

		public ObservableCollection<SubServiceBillViewModel> Items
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

		public bool IsSectionVisible
		{
			// Hidden only while the sub-service is unresolved, flagged hidden, or has no matching
			// bills.
			get { return (this.sub != null) && !this.sub.Hidden && this.HasItems; }
		}
		#endregion

		#region Virtual Methods Overrides

		protected override void OnInitialized()
		{
			this.Populate();

			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			if (this.biller != null)
			{
				this.biller.PropertyChanged -= this.OnBillerPropertyChanged;
				this.biller = null;
			}

			if (this.sub != null)
			{
				this.sub.PropertyChanged -= this.OnSubServicePropertyChanged;
				this.sub = null;
			}

			if (this.bills != null)
			{
				this.bills.CollectionChanged -= this.OnBillsCollectionChanged;
				this.bills.Dispose();
				this.bills = null;
			}

			// Goes through the setter, which detaches the logo handler and raises a Logo change.
			this.Logo = null;

			base.OnDisposed();
		}

		#endregion

		#region Helpers

		private void Populate()
		{
			var billerId = this.GetParameter("ServiceID");

			// The callback can run after disposal, so it assigns fields only while the view model
			// is still alive.
			Client.LoadService(billerId, (biller) =>
			{
				if (biller != null && !IsDisposed)
				{
					this.biller = biller;
					this.sub = biller.GetSubServiceById(this.GetParameter("SubServiceID"));

					// Without a matching sub-service nothing is subscribed or built, so the bill
					// list, HasItems and IsSectionVisible stay empty or false.
					if (this.sub != null)
					{
						this.biller.PropertyChanged += this.OnBillerPropertyChanged;
						this.sub.PropertyChanged += this.OnSubServicePropertyChanged;

						this.bills = new FilteredProjectedObservableCollection<Bill, SubServiceBillViewModel>(biller.PaidBills,
							(b) => b.SubServiceId == this.sub.Id,
							(b) => new SubServiceBillViewModel(b));
						
						this.bills.CollectionChanged += this.OnBillsCollectionChanged;

						// An empty property name tells listeners that every property may have
						// changed.
						this.OnPropertyChanged("");
					}
				}
			});
		}

		private void ViewAll()
		{
			Navigator.ViewBills(this.biller, this.sub);
		}

		private void ViewBill(Bill bill)
		{
			var payments = bill.Payments;

			// A bill with exactly one payment opens at that payment, passing a new Payment that
			// carries only its Id. Bills with zero or several payments open at the bill level.
			if (payments.Count == 1)
			{
				Navigator.ViewBill(this.biller, bill, new Payment { Id = payments[0].Id });
			}
			else
			{
				Navigator.ViewBill(this.biller, bill);
			}
		}
		#endregion

		#region Event Handlers
		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnPropertyChanged("");
		}

		private void OnSubServicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnPropertyChanged("");
		}

		private void OnBillsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.OnPropertyChanged("");
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change to the logo's Data is forwarded as a Logo change. Other logo
			// properties are ignored.
			switch (e.PropertyName)
			{
				case "Data":
				{
					this.OnPropertyChanged("Logo");
					break;
				}
			}
		}

		#endregion
	}
}
