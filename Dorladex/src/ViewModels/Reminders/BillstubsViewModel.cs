/*
 * Shows one reminder's biller and its billstubs. Populate loads the biller by the ReminderID
 * parameter, projects its Billstubs into BillViewModel items and raises a full refresh. Changes
 * from the biller, the collection and the logo are re-raised as DisplayName, HasItems and Logo.
 * The logo loads lazily on first read. OnDisposed unhooks each handler and disposes the
 * projection.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Models.Core;
using TimeSpan = System.TimeSpan;

namespace Dorladex.ViewModels.Reminders
{
	public class BillstubsViewModel : ViewModel
	{
		private readonly ICommand selectCommand;
		private readonly ICommand viewAllCommand;

		private Biller biller;
		private Logo logo;
		private bool logoLoading;
		/// <summary>
		/// Stays null until the reminder load returns a non-null biller, so Items and HasItems
		/// reflect that case too.
		/// </summary>
		private ProjectedObservableCollection<Billstub, BillViewModel> billstubs;


		public BillstubsViewModel()
		{
			selectCommand = new Command<BillViewModel>(model => ViewBill(model.Billstub));
			viewAllCommand = new Command(ViewAll);
		}

		public Biller Biller
		{
			get { return biller; }
		}
		
		public Logo Logo
		{
			get
			{
				// Starts one load at a time, because logoLoading blocks repeat requests until the
				// callback runs. Nothing loads before the biller arrives or after disposal. Until
				// then the getter returns null, and the callback assigns through the setter, which
				// raises Logo.
				if (biller != null && logo == null && !logoLoading && !IsDisposed)
				{
					logoLoading = true;
					Client.LoadLogo(biller, delegate(Logo logo)
					{
						logoLoading = false;
						Logo = logo;
					});
				}

				return logo;
			}
			private set
			{
				if (logo != value)
				{
					// Moves the handler from the old logo to the new one, so a replaced logo no
					// longer raises Logo here.
					if (logo != null)
						logo.PropertyChanged -= OnLogoPropertyChanged;

					logo = value;

					if (logo != null)
						logo.PropertyChanged += OnLogoPropertyChanged;

					OnPropertyChanged("Logo");
				}
			}
		}

		public string DisplayName
		{
			get { return (biller != null) ? biller.DisplayName : null; }
		}

		public bool HasItems
		{
			get { return billstubs != null && billstubs.Count > 0;  }
		}

		public ObservableCollection<BillViewModel> Items
		{
			get { return billstubs; }
		}

		public ICommand SelectCommand
		{
			get { return selectCommand; }
		}

		public ICommand ViewAllCommand
		{
			get { return viewAllCommand; }
		}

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

			if (billstubs != null)
			{
				billstubs.CollectionChanged -= OnBillsCollectionChanged;
				billstubs.Dispose();
				billstubs = null;
			}

			// Goes through the setter so the handler on the current logo is removed.
			Logo = null;

			base.OnDisposed();
		}

		private void Populate()
		{
			string id = GetParameter("ReminderID");
			Client.LoadReminder(id, delegate(Biller biller)
			{
				// A null result leaves every field unset, so DisplayName stays null and HasItems
				// false.
				if (biller != null)
				{
					this.biller = biller;
					this.biller.PropertyChanged += OnBillerPropertyChanged;
					billstubs = new ProjectedObservableCollection<Billstub, BillViewModel>(this.biller.Billstubs, b => new BillViewModel(b));
					billstubs.CollectionChanged += OnBillsCollectionChanged;

					OnPropertyChanged("");
				}
			});
		}

		private void ViewAll()
		{
			Navigator.ViewReminderBillstubs(biller);
		}

		private void ViewBill(Billstub billstub)
		{
			Navigator.ViewReminderBillstub(biller, billstub);
		}

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "DisplayName":
					OnPropertyChanged("DisplayName");
					break;
			}
		}

		private void OnBillsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("HasItems");
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Data":
					OnPropertyChanged("Logo");
					break;
			}
		}
	}
}
