/*
 * Loads the high-priority suggested records when the view initializes and exposes them as item
 * view models; choosing one opens the add-service flow for it.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Billers
{
	public class SuggestionsViewModel : ViewModel
	{
		private readonly ICommand commandSelect;
		private ProjectedObservableCollection<SuggestedRecord, RecordViewModel> suggestions;

		public SuggestionsViewModel()
		{
			this.commandSelect = new Command<RecordViewModel>(Select);
		}

		public ICommand SelectCommand
		{
			get { return this.commandSelect; }
		}

		public ObservableCollection<RecordViewModel> Items
		{
			get { return this.suggestions; }
		}
		public bool IsReady
		{
			get { return this.suggestions != null; }
		}
		public bool IsFirstRun
		{
			get { return HasParameter("FirstRun"); }
		}

		protected override void OnInitialized()
		{
			IsBusy = true;
			Client.LoadHighPrioritySuggestedRecords((records, error) =>
			{
				IsBusy = false;
				if (IsDisposed)
					return;
				// On failure the error is shown and the view goes back once it is dismissed; on
				// success Items goes from null to the loaded list and IsReady turns true.
				if (error != null)
				{
					MessageBox.ShowError(error, Navigator.Back);
				}
				else
				{
					this.suggestions = new ProjectedObservableCollection<SuggestedRecord, RecordViewModel>(records, r => new RecordViewModel(r));
					OnPropertyChanged("");
				}
			});
		}

		protected override void OnDisposed()
		{
			if (this.suggestions != null)
			{
				this.suggestions.Dispose();
				this.suggestions = null;
			}
			base.OnDisposed();
		}

		void Select(RecordViewModel model)
		{
			// Items loaded here wrap a SuggestedRecord, so they take the second branch; a Record,
			// when present, takes precedence.
			if (model.Record != null)
				Navigator.AddService(model.Record, model.Record.ToBillerCategory(), model.Record.Type, false);
			else if (model.SuggestedRecord != null)
				Navigator.AddService(model.SuggestedRecord, model.SuggestedRecord.ToBillerCategory(), model.SuggestedRecord.Type, false);
		}
	}
}
