/*
 * Wraps one record as a row on the sync-choice screen, exposing its name, website and a logo
 * fetched on demand. The first read of Logo requests the logo once, and Data changes on the loaded
 * logo are re-raised as Logo changes. Unlike the account row, it does not listen for changes on
 * the record itself.
 */
using System.ComponentModel;

using Dorladex.Models;

namespace Dorladex.ViewModels.Accounts
{
	public class AddAccountSyncChoiceServiceViewModel : ViewModel
	{
		private readonly Record record;

		private Logo logo;
		private bool logoLoading;

		public AddAccountSyncChoiceServiceViewModel(Record record)
		{
			this.record = record;
		}

		public Logo Logo
		{
			get
			{
				// logoLoading keeps repeated reads during a load from issuing more requests, and a
				// disposed row never starts one.
				if (this.logo == null && !this.logoLoading && !this.IsDisposed)
				{
					this.logoLoading = true;
					this.Client.LoadLogo(
						this.record,
						(logo) =>
						{
							this.logoLoading = false;
							this.Logo = logo;
						});
				}

				return this.logo;
			}
			private set
			{
				if (this.logo != value)
				{
					if (this.logo != null) this.logo.PropertyChanged -= OnLogoPropertyChanged;
					this.logo = value;
					if (this.logo != null) this.logo.PropertyChanged += OnLogoPropertyChanged;
					this.OnPropertyChanged("Logo");
				}
			}
		}

		public string Title
		{
			get
			{
				return this.record.Name;
			}
		}

		public string WebsiteUrl
		{
			get
			{
				return this.record.WebsiteUrl;
			}
		}

		public Record Record
		{
			get { return this.record; }
		}

		protected override void OnDisposed()
		{
			// Clearing through the setter detaches the Data handler from the current logo.
			this.Logo = null;
			base.OnDisposed();
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Data":
					this.OnPropertyChanged("Logo");
					break;
			}
		}
	}
}
