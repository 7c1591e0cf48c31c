/*
 * Builds one category's list of pickable billers and turns taps into add or remove requests on the
 * client. UpdateSuggestedRecords rebuilds the rows from suggested records listing this category,
 * plus existing non-manual billers they don't cover, with a search row first or last. Select
 * routes a tap to search, add or remove; add and remove flip IsSelected and IsBusy at once, and
 * the completion callbacks keep the change or roll it back on error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.StartNew
{
	public class FirstRunPickBillersCategoryViewModel : ViewModel
	{
		private readonly ICommand selectCommand;
		/// <summary>
		/// Template biller whose Category decides which suggestions and existing billers this list
		/// shows and where new ones are added.
		/// </summary>
		private readonly Biller biller;
		private ObservableCollection<FirstRunPickBillersSuggestionViewModel> suggestions;
		/// <summary>
		/// Puts the search row at the start (false) or end (true) of Items; it is only read, so it
		/// stays fixed per instance.
		/// </summary>
		private bool isSearchLast;

		public FirstRunPickBillersCategoryViewModel(Biller biller, SuggestedRecordCollection suggestions,
			bool isSearchLast)
		{
			this.biller = biller;
			this.isSearchLast = isSearchLast;

			selectCommand = new Command<FirstRunPickBillersSuggestionViewModel>(Select);
			UpdateSuggestedRecords(suggestions);
		}

		public ObservableCollection<FirstRunPickBillersSuggestionViewModel> Items
		{
			get { return suggestions; }
		}

		public bool HasItems
		{
			get { return suggestions != null && suggestions.Count > 0; }
		}

		public string Title
		{
			get { return biller.Category.ToTitle(); }
		}

		public ICommand SelectCommand
		{
			get { return selectCommand; }
		}

		public void UpdateSuggestedRecords(SuggestedRecordCollection records)
		{
			// Old rows are disposed before being replaced, so callbacks still running for them see
			// IsDisposed and stop.
			if (suggestions != null)
			{
				foreach (var suggestion in suggestions)
				{
					suggestion.Dispose();
				}
			}

			var items = new List<FirstRunPickBillersSuggestionViewModel>();
			if (!isSearchLast)
			{
				items.Add(new FirstRunPickBillersSuggestionViewModel());
			}

			items.AddRange(records
				.Where(s => s.SuggestedCategories.Contains(biller.Category))
				.Select(s =>
				{
					// A suggestion already turned into a biller of this category is shown
					// preselected and carries that biller, so tapping it removes it.
					var existing = Client.Billers.FirstOrDefault(b => b.RecordId == s.Id && b.Category == biller.Category);
					if (existing == null)
					{
						return new FirstRunPickBillersSuggestionViewModel(s);
					}
					return new FirstRunPickBillersSuggestionViewModel(s, existing);
				}));
			// Non-manual billers in this category that no suggestion covers, such as ones added
			// via search, are shown too so they can be removed; the Suggested rows are categories.
			items.AddRange(Client.Billers
				.Where(b => b.Category == biller.Category && b.Type != BillerType.Manual && b.Type != BillerType.Suggested &&
				!records.Any(r => r.Id == b.RecordId && r.SuggestedCategories.Contains(biller.Category)))
				.Select(b => new FirstRunPickBillersSuggestionViewModel(b)));
			if (isSearchLast)
			{
				items.Add(new FirstRunPickBillersSuggestionViewModel());
			}

			// A new collection replaces the old one rather than being edited in place, so both
			// Items and HasItems are raised for bindings to rebind.
			suggestions = new ObservableCollection<FirstRunPickBillersSuggestionViewModel>(items);
			OnPropertyChanged(nameof(Items));
			OnPropertyChanged(nameof(HasItems));
		}

		protected override void OnDisposed()
		{
			if (suggestions != null)
			{
				foreach (var suggestion in suggestions)
				{
					suggestion.Dispose();
				}
				suggestions = null;
			}

			base.OnDisposed();
		}

		private void Select(FirstRunPickBillersSuggestionViewModel item)
		{
			// A row with a request in flight ignores taps, keeping one add or remove per row at a
			// time.
			if (item.IsBusy)
			{
				return;
			}
			if (item.IsSearch)
			{
				Navigator.FirstRunPickBillersSearch(biller.Category, OnSearchRecordSelected);
				return;
			}
			if (item.IsSelected)
			{
				RemoveSuggestion(item);
				return;
			}
			AddSuggestion(item);
		}

		/// <summary>
		/// Callback from the search screen: the chosen record gets a new row appended after all
		/// others, then is added as if tapped.
		/// </summary>
		private void OnSearchRecordSelected(Record record)
		{
			var vm = new FirstRunPickBillersSuggestionViewModel(record);
			suggestions.Add(vm);
			AddSuggestion(vm);
		}

		private void AddSuggestion(FirstRunPickBillersSuggestionViewModel item)
		{
			item.IsBusy = true;
			item.IsSelected = true;

			// Record rows, from search or existing billers, and suggested rows use different
			// client overloads; both report back through OnAddSuggestionCompleted.
			if (item.Record != null)
			{
				Client.AddSuggestion(item.Record, biller.Category, false, false,
					(biller, error) => OnAddSuggestionCompleted(item, biller, error));
			}
			else if (item.SuggestedRecord != null)
			{
				Client.AddSuggestion(item.SuggestedRecord, biller.Category,
					(biller, error) => OnAddSuggestionCompleted(item, biller, error));
			}
		}

		private void RemoveSuggestion(FirstRunPickBillersSuggestionViewModel item)
		{
			item.IsBusy = true;
			item.IsSelected = false;

			Client.RemoveSuggestion(item.Biller,
				(error) => OnRemoveSuggestionCompleted(item, error));
		}

		private void OnAddSuggestionCompleted(FirstRunPickBillersSuggestionViewModel item, Biller biller, ServiceError error)
		{
			item.IsBusy = false;
			if (item.IsDisposed)
			{
				return;
			}
			if (error != null)
			{
				// Undo the optimistic selection made in AddSuggestion.
				item.IsSelected = false;
				return;
			}

			// Keeping the returned biller lets a later tap remove it through RemoveSuggestion.
			item.Biller = biller;
		}

		private void OnRemoveSuggestionCompleted(FirstRunPickBillersSuggestionViewModel item, ServiceError error)
		{
			item.IsBusy = false;
			if (item.IsDisposed)
			{
				return;
			}
			if (error != null)
			{
				// Restore the selection RemoveSuggestion cleared, since the biller still exists.
				item.IsSelected = true;
				return;
			}

			item.Biller = null;
		}
	}
}
