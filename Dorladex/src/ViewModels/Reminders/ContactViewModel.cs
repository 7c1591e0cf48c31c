/*
 * Lists a reminder's contacts and launches the one chosen. The biller is loaded from the
 * ReminderID parameter and its Contacts are wrapped in a filtered collection. IsReady follows the
 * biller's Detailed flag and is re-announced when that flag changes. OnDisposed detaches both
 * handlers and disposes the filtered collection.
 */
using Dorladex.Collections;
using Dorladex.Models;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;

namespace Dorladex.ViewModels.Reminders
{
	public class ContactViewModel : ViewModel
	{
		#region Fields

		private readonly ICommand selectCommand;
		private Models.Biller biller;
		private FilteredObservableCollection<Contact> items;

		#endregion

		#region Constructor

		public ContactViewModel()
		{
			this.selectCommand = new Command<Contact>(Select);
		}

		#endregion

		#region Properties

		public FilteredObservableCollection<Contact> Items
		{
			get { return this.items; }
		}

		public ICommand SelectCommand
		{
			get { return this.selectCommand; }
		}

		public bool IsReady
		{
			get { return this.biller != null && this.biller.Detailed; }
		}

		public bool HasItems
		{
			get { return this.items != null && this.items.Count > 0; }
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
			if (this.biller != null)
			{
				this.biller.PropertyChanged -= OnBillerPropertyChanged;
				this.biller = null;
			}
			if (this.items != null)
			{
				this.items.CollectionChanged -= OnContactsCollectionChanged;
				this.items.Dispose();
				this.items = null;
			}

			base.OnDisposed();
		}

		private void Populate()
		{
			string reminderId = GetParameter("ReminderID");

			Client.LoadReminder(reminderId, biller =>
			{
				if (biller != null)
				{
					this.biller = biller;
					this.biller.PropertyChanged += OnBillerPropertyChanged;

					this.items = new FilteredObservableCollection<Contact>(this.biller.Contacts,
						contact => !(contact.Type > ContactType.Browser));
					this.items.CollectionChanged += OnContactsCollectionChanged;

					OnPropertyChanged(string.Empty);
				}
			});
		}

		private void Select(Contact contact)
		{
			// The biller's Name is passed along with the chosen contact.
			Navigator.Launch(contact, this.biller.Name, null);
		}

		#endregion

		#region Event Handling
		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Detailed":
					OnPropertyChanged("IsReady");
					break;
			}
		}

		private void OnContactsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// An empty property name refreshes every binding, which covers HasItems after any
			// change to the filtered list.
			OnPropertyChanged(string.Empty);
		}

		#endregion
	}
}
