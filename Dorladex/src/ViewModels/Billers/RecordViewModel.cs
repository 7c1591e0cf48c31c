/*
 * Presents either a stored Record or a SuggestedRecord as one list item, preferring the Record for
 * name and website, and fetches its logo lazily the first time the Logo property is read.
 */
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Billers
{
	public class RecordViewModel : ViewModel
	{
		private readonly Record record;
		private readonly SuggestedRecord suggestedRecord;
		private Logo logo;
		private bool logoLoading;

		public RecordViewModel(SuggestedRecord suggestedRecord)
		{
			this.suggestedRecord = suggestedRecord;
		}

		public RecordViewModel(Record record)
		{
			this.record = record;
		}

		public Record Record
		{
			get { return this.record; }
		}

		public SuggestedRecord SuggestedRecord
		{
			get { return this.suggestedRecord; }
		}

		public string Name
		{
			get
			{
				if (this.record != null)
					return this.record.Name;
				if (this.suggestedRecord != null)
					return this.suggestedRecord.Name;
				return null;
			}
		}

		public string WebsiteUrl
		{
			get
			{
				if (this.record != null)
					return this.record.WebsiteUrl;
				if (this.suggestedRecord != null)
					return this.suggestedRecord.WebsiteUrl;
				return null;
			}
		}

		public Logo Logo
		{
			get
			{
				// The loading flag blocks repeat requests while a load is pending; when neither
				// source has an id the flag is never reset, so no load is ever tried again.
				if (this.logo == null && !this.logoLoading && !IsDisposed)
				{
					this.logoLoading = true;
					string id = null;
					if (this.record != null)
						id = this.record.Id;
					else if (this.suggestedRecord != null)
						id = this.suggestedRecord.Id;
					if (!string.IsNullOrEmpty(id))
					{
						Client.LoadLogo(id, logo =>
						{
							this.logoLoading = false;
							Logo = logo;
						});
					}
				}
				return this.logo;
			}
			// Moves the PropertyChanged subscription to the new logo, so a logo whose Data changes
			// later re-raises Logo.
			private set
			{
				if (logo != value)
				{
					if (logo != null)
						logo.PropertyChanged -= OnLogoPropertyChanged;
					logo = value;
					if (logo != null)
						logo.PropertyChanged += OnLogoPropertyChanged;
					OnPropertyChanged(nameof(Logo));
				}
			}
		}

		public bool IsSuggestion
		{
			get { return this.suggestedRecord != null; }
		}

		protected override void OnDisposed()
		{
			// Clearing the logo through the setter detaches the handler from it.
			this.Logo = null;
			base.OnDisposed();
		}

		void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Data":
					OnPropertyChanged(nameof(Logo));
					break;
			}
		}
	}
}
