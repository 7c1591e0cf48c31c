/*
 * One pickable row in a category list, backed by a biller, a record, a suggested record, or
 * nothing for the search row. Display properties read the biller first, then the record, then the
 * suggested record. The logo is fetched lazily on first read, and its own change notifications are
 * forwarded as Logo changes until disposal unhooks them.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.StartNew
{
	public class FirstRunPickBillersSuggestionViewModel : ViewModel
	{
		private Record record;
		private readonly SuggestedRecord suggestedRecord;
		private Biller biller;
		private Logo logo;
		private bool logoLoading;
		private bool selected;

		/// <summary>
		/// With no source set, IsSearch is true and DisplayName falls back to Search.
		/// </summary>
		public FirstRunPickBillersSuggestionViewModel()
		{
		}

		public FirstRunPickBillersSuggestionViewModel(SuggestedRecord record)
		{
			suggestedRecord = record;
		}

		/// <summary>
		/// Used when a suggestion already has a biller in the category, so the row starts selected.
		/// </summary>
		public FirstRunPickBillersSuggestionViewModel(SuggestedRecord record, Biller biller)
		{
			this.biller = biller;
			selected = true;

			suggestedRecord = record;
		}

		public FirstRunPickBillersSuggestionViewModel(Record record)
		{
			this.record = record;
		}

		/// <summary>
		/// Existing biller with no matching suggestion: a Record holding only its id is built so
		/// Record is non-null and a re-add goes through the Record overload of AddSuggestion.
		/// </summary>
		public FirstRunPickBillersSuggestionViewModel(Biller biller)
		{
			this.biller = biller;
			selected = true;

			record = new Record
			{
				Id = biller.RecordId
			};
		}

		public Biller Biller
		{
			get { return biller; }
			internal set
			{
				biller = value;
				// An empty property name signals that every property changed, since the biller
				// drives most getters.
				OnPropertyChanged("");
			}
		}

		public Record Record
		{
			get { return record; }
		}

		public string RecordId
		{
			get
			{
				if (biller != null)
				{
					return biller.RecordId;
				}
				if (record != null)
				{
					return record.Id;
				}
				if (suggestedRecord != null)
				{
					return suggestedRecord.Id;
				}
				return null;
			}
		}

		public SuggestedRecord SuggestedRecord
		{
			get { return suggestedRecord; }
		}

		public bool IsSelected
		{
			get { return selected; }
			internal set
			{
				if (selected != value)
				{
					selected = value;
					OnPropertyChanged(nameof(IsSelected));
				}
			}
		}

		public bool IsSearch
		{
			get { return biller == null && record == null && suggestedRecord == null; }
		}

		public string LogoId
		{
			get
			{
				if (biller != null)
				{
					return biller.LogoId;
				}
				if (record != null)
				{
					return record.Id;
				}
				if (suggestedRecord != null)
				{
					return suggestedRecord.Id;
				}
				return null;
			}
		}

		public Logo Logo
		{
			get
			{
				// The first read starts one load; logoLoading blocks repeat requests until the
				// callback, and a null result leaves logo null so a later read tries again.
				if (logo == null && !logoLoading && !IsDisposed)
				{
					var logoId = LogoId;
					if (!String.IsNullOrEmpty(logoId))
					{
						logoLoading = true;
						Client.LoadLogo(logoId, (Logo logo) =>
						{
							logoLoading = false;
							Logo = logo;
						});
					}
				}
				return logo;
			}
			private set
			{
				if (logo != value)
				{
					if (logo != null)
					{
						logo.PropertyChanged -= OnLogoPropertyChanged;
					}
					logo = value;
					if (logo != null)
					{
						logo.PropertyChanged += OnLogoPropertyChanged;
					}
					OnPropertyChanged(nameof(Logo));
				}
			}
		}

		public string DisplayName
		{
			get
			{
				if (biller != null)
				{
					return biller.DisplayName;
				}
				if (record != null)
				{
					return record.Name;
				}
				if (suggestedRecord != null)
				{
					return suggestedRecord.Name;
				}
				return "Search";
			}
		}

		public string WebsiteUrl
		{
			get
			{
				if (biller != null)
				{
					return biller.GetWebsiteUrl();
				}
				if (record != null)
				{
					return record.WebsiteUrl;
				}
				if (suggestedRecord != null)
				{
					return suggestedRecord.WebsiteUrl;
				}
				return null;
			}
		}

		protected override void OnDisposed()
		{
			// Going through the setter unhooks the PropertyChanged handler from the current logo.
			Logo = null;

			base.OnDisposed();
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(Logo));
		}
	}
}
