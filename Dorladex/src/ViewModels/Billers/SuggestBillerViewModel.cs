/*
 * Lets the user name a biller they cannot find, after first checking whether it already exists.
 * Submitting runs a record search on the entered name and category. Matches are shown as a
 * follow-up where picking one goes to adding that service. Dismissing them, or getting no matches,
 * sends the name and website as a user suggestion. View parameters choose the category and where
 * Close returns to.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;


namespace Dorladex.ViewModels.Billers
{
	public class SuggestBillerViewModel : FollowUpCapableViewModel
	{
		private readonly ICommand submitCommand;
		private string billerName, website;
		private ProjectedObservableCollection<Record, RecordViewModel> results;

		public SuggestBillerViewModel()
		{
			this.submitCommand = new Command(Search);
		}

		public int MaxBillerNameLength
		{
			get { return Biller.MaxNicknameLength; }
		}
		public int MaxWebsiteLength
		{
			get { return 1024; }
		}

		public bool IsFirstRun
		{
			get { return HasParameter("FirstRun"); }
		}

		public string BillerName
		{
			get { return this.billerName; }
			set
			{
				if (this.billerName != value)
				{
					this.billerName = value;
					Validate(nameof(BillerName), this.billerName, Biller.IsNicknameValid);
					OnPropertyChanged(nameof(BillerName));
				}
			}
		}

		public string Website
		{
			get { return this.website; }
			set
			{
				if (this.website != value)
				{
					this.website = value;
					OnPropertyChanged(nameof(Website));
				}
			}
		}

		public ICommand SubmitCommand
		{
			get { return this.submitCommand; }
		}
		public bool CanSubmit
		{
			get { return !string.IsNullOrEmpty(this.billerName) && !IsBusy && !HasErrors && !IsDisposed; }
		}

		public bool IsFast
		{
			get { return HasParameter("Fast"); }
		}

		BillerCategory BillerCategory
		{
			// Reads the category from the BillerCategory parameter as an integer, falling back to
			// Unspecified when it is absent.
			get { return HasParameter("BillerCategory") ? (BillerCategory)GetParameterAsInt32("BillerCategory") : BillerCategory.Unspecified; }
		}

		/// <summary>
		/// Every notification also raises CanSubmit, so the submit state follows changes to the
		/// name, busy state, errors and disposal.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged(nameof(this.CanSubmit));
		}

		void Close()
		{
			// Fast mode runs the caller's callback before going back; otherwise the first-run and
			// normal flows return to their own screens.
			if (this.IsFast)
			{
				InvokeCallback();
				Navigator.Back();
			}
			else if (this.IsFirstRun)
				Navigator.BackToFirstRunOrEntryPoint();
			else
				Navigator.BackToBillersOrEntryPoint();
		}

		void Submit()
		{
			IsBusy = true;
			var suggestionId = GetParameter("SuggestionID");
			Client.AddUserSuggestion(this.BillerCategory, this.billerName, this.website, suggestionId, error =>
			{
				IsBusy = false;
				if (IsDisposed) 
					return;
				if (error != null)
				{
					MessageBox.ShowError(error);
				}
				else if (IsFast)
				{
					Close();
				}
				else
				{
					// Outside fast mode a confirmation toast is shown, with Close handed to it
					// rather than called directly.
					Notifications.ShowNotificationToast(Strings.ChooseServiceHelpSubmittedTitle, Strings.ChooseServiceHelpSubmittedDescription, Close);
				}
			});
		}

		void Search()
		{
			if (IsDisposed)
				return;

			if (string.IsNullOrEmpty(this.billerName))
				return;

			IsBusy = true;
			IsOperationPending = true;
			DeferActionStart(Strings.AddServiceSuggestionOperationPending, () =>
			{
				/// Analytics 
				Analytics.OnSuggestionSubmit();
				Client.SearchRecords(this.billerName, BillerCategory, (records, error) =>
				{
					IsBusy = false;
					if (IsDisposed)
						return;
					if (error != null)
					{
						// A failed search leaves an empty result set, so the flow falls through to
						// submitting the suggestion anyway; the null projection is never invoked
						// because the source is empty.
						if (this.results == null)
							this.results = new ProjectedObservableCollection<Record, RecordViewModel>(new Record[0], r => null);
						this.results.Clear();
					}
					else
					{
						// The previous projection is disposed only after the new one has replaced
						// it.
						var old = this.results;
						this.results = new ProjectedObservableCollection<Dorladex.Models.Record, RecordViewModel>(records, r => new RecordViewModel(r));
						if (old != null)
							old.Dispose();
					}
					if (this.results.Count > 0)
					{
						ShowSearchResultsFollowUp(Strings.AddServiceSuggestionSearchTitle, string.Empty, Strings.CommandNo, this.results.ToArray(), recordViewModel =>
						{
							FollowUp = null;
							/// Analytics 
							Analytics.OnSuggestionResultSelected();
							Navigator.AddService(recordViewModel.Record, recordViewModel.Record.ToBillerCategory(), recordViewModel.Record.Type, false);
							IsOperationPending = false;
						},
						() =>
						{
							FollowUp = null;
							IsOperationPending = false;
							/// Analytics 
							Analytics.OnSuggestionResultsDismissed();
							Submit();
						});
					}
					else
					{
						IsOperationPending = false;
						Submit();
					}
					// The empty name refreshes every binding, including CanSubmit now that IsBusy
					// is false.
					OnPropertyChanged("");
				});
			});
		}
	}
}
