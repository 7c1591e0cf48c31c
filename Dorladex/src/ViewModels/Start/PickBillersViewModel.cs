/*
 * Walks the user through insurance-type suggested billers one category at a time, then finishes
 * the first-run picker. Initialization chains two asynchronous loads, billers then suggested
 * records, and builds the category list as a filtered projection of Client.Suggestions. If every
 * category is already completed or skipped, it finishes at once; otherwise it subscribes to list
 * and item changes so that completing or skipping the selected category advances the selection.
 * Moving past the last category calls Complete, which clears suggestions, updates settings and
 * navigates to the entry point. Each callback clears IsBusy and returns early if the view model
 * was disposed meanwhile.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{
	public class PickBillersViewModel : ViewModel
	{
		private readonly ICommand helpCommand;
		private readonly ICommand backCommand;

		private FilteredProjectedObservableCollection<Biller, PickBillersCategoryViewModel> categories;
		private Models.Settings settings;
		private PickBillersCategoryViewModel selectedCategory;

		public PickBillersViewModel ()
		{
			helpCommand = new Command (Help);
			backCommand = new Command (Back);
		}

		public ICommand HelpCommand {
			get { return helpCommand; }
		}

		public ICommand BackCommand {
			get { return backCommand; }
		}

		public bool CanSubmit {
			get { return !IsBusy && !IsDisposed; }
		}

		public ObservableCollection<PickBillersCategoryViewModel> Categories {
			get { return categories; }
		}

		/// <summary>
		/// Keeps IsSelected true on the current category only: the previous one is cleared before
		/// the new one is set. Assigning the same value does nothing and raises no notification.
		/// </summary>
		public PickBillersCategoryViewModel SelectedCategory {
			get { return selectedCategory; }
			set {
				if (selectedCategory != value) {
					if (selectedCategory != null) {
						selectedCategory.IsSelected = false;
					}
					selectedCategory = value;
					if (selectedCategory != null) {
						selectedCategory.IsSelected = true;
					}
					
					OnPropertyChanged ("SelectedCategory");
				}
			}
		}

		public bool IsReady {
			get { return categories != null; }
		}

		/// <summary>
		/// Null means not loaded yet, so it is false; an empty list counts as completed, so a user
		/// with no insurance suggestions moves straight on.
		/// </summary>
		public bool IsCompleted {
			get {
				if (categories != null) {
					if (categories.Count != 0) {
						return categories.All (c => c.IsCompleted || c.IsSkipped);
					}
					return true;
				}
				return false;
			}
		}

		protected override void OnInitialized ()
		{
			settings = Client.Settings;
			settings.PropertyChanged += OnSettingsPropertyChanged;
			
			IsBusy = true;
			Client.LoadBillers (error1 => {
				IsBusy = false;
				if (IsDisposed) return;
				
				// A biller load error stops the flow here, leaving categories null so IsReady
				// stays false.
				if (error1 != null) {
					MessageBox.ShowError (error1);
					return;
				}
				
				IsBusy = true;
				Client.LoadSuggestedRecords ((records, error2) => {
					IsBusy = false;
					if (IsDisposed) return;
					
					// error2 is never inspected; a failed load falls back to empty records and the
					// flow continues.
					if (records == null) {
						records = new SuggestedRecordCollection ();
					}
					
					categories = new FilteredProjectedObservableCollection<Biller, PickBillersCategoryViewModel> (
						Client.Suggestions,
						b => b.Type == BillerType.Insurance,
						b => new PickBillersCategoryViewModel(b, records));
					OnPropertyChanged ("IsCompleted");
					// This check runs before any handler is attached, so an immediate finish
					// leaves no subscriptions.
					if (IsCompleted) {
						Complete ();
						return;
					}
					
					categories.CollectionChanged += OnCategoryCollectionChanged;
					foreach (var model in categories) {
						model.PropertyChanged += OnCategoryPropertyChanged;
					}
					
					UpdateSelectedCategory ();
					// An empty name notifies every property, refreshing IsReady, Categories and
					// the rest together.
					OnPropertyChanged ("");
				});
			});
		}

		protected override void OnDisposed ()
		{
			if (settings != null) {
				settings.PropertyChanged -= OnSettingsPropertyChanged;
				settings = null;
			}
			if (categories != null) {
				// Item handlers are removed before the list is disposed and dropped.
				DetachCategoryEvents (categories);
				categories.CollectionChanged -= OnCategoryCollectionChanged;
				categories.Dispose ();
				categories = null;
			}
			base.OnDisposed ();
		}

		/// <summary>
		/// Resumes after the last completed or skipped category, even if earlier ones are
		/// unfinished. Example: with four categories where index 1 is the last done, index 2 is
		/// selected; if index 3 is done, Complete runs instead.
		/// </summary>
		private void UpdateSelectedCategory ()
		{
			if (categories.Count > 0) {
				int index = 0;
				var lastCompletedCategory = categories.LastOrDefault (c => c.IsCompleted || c.IsSkipped);
				if (lastCompletedCategory != null) {
					int next = categories.IndexOf (lastCompletedCategory) + 1;
					if (next == categories.Count) {
						Complete ();
						return;
					}
					index = next;
				}
				
				SelectedCategory = categories [index];
			}
		}

		private void NextCategory ()
		{
			// With no selection, the first category is chosen.
			int index = 0;
			var category = selectedCategory;
			if (category != null) {
				int next = categories.IndexOf (category) + 1;
				if (next == categories.Count) {
					Complete ();
					return;
				}
				index = next;
			}
			
			SelectedCategory = categories [index];
		}

		private void Complete ()
		{
			IsBusy = true;
			Client.ClearSuggestions (error => {
				IsBusy = false;
				if (IsDisposed) return;
				
				if (error != null) {
					MessageBox.ShowError (error);
					return;
				}
				
				IsBusy = true;
				// updateError is not checked; analytics, statistics and navigation run either way.
				Client.UpdateSettings (firstRunPickerViewed: true, callback: updateError => {
					IsBusy = false;
					if (IsDisposed) return;
					
					Analytics.OnChooseBillersCompleted ();
					Client.SetStatistics (Client.Billers.Count);
					Navigator.EntryPoint ();
				});
			});
		}

		private void Help ()
		{
			const string topic = "1a4c26767803488abdd2297756231ab6";
			Navigator.ViewHelpTopic (new HelpTopic { Id = topic });
		}

		private void Back ()
		{
			// With the first category selected, or none (IndexOf gives -1, so -2), nothing
			// happens. The flags are cleared while the category is not yet selected, so the change
			// handler ignores them and does not advance again.
			int index = categories.IndexOf (selectedCategory) - 1;
			if (index >= 0) {
				var category = categories [index];
				category.IsCompleted = false;
				category.IsSkipped = false;
				SelectedCategory = category;
			}
		}

		private void AttachCategoryEvents (IEnumerable<PickBillersCategoryViewModel> items)
		{
			foreach (var model in items) {
				model.PropertyChanged += OnCategoryPropertyChanged;
			}
		}

		private void DetachCategoryEvents (IEnumerable<PickBillersCategoryViewModel> items)
		{
			foreach (var model in items) {
				model.PropertyChanged -= OnCategoryPropertyChanged;
			}
		}

		private void OnCategoryCollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only Add and Remove are handled; any other action, such as Reset or Replace, throws.
			switch (e.Action) {
			case NotifyCollectionChangedAction.Add:
				AttachCategoryEvents (e.NewItems.Cast<PickBillersCategoryViewModel> ());
				break;
				
			case NotifyCollectionChangedAction.Remove:
				DetachCategoryEvents (e.OldItems.Cast<PickBillersCategoryViewModel> ());
				break;
				
			default:
				throw new NotSupportedException ();
			}
			
			UpdateSelectedCategory ();
		}

		private void OnCategoryPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			var category = (PickBillersCategoryViewModel)sender;
			// Only the selected category drives the flow; any property change while it is
			// completed or skipped advances the selection.
			if (category == selectedCategory) {
				if (category.IsCompleted || category.IsSkipped) {
					OnPropertyChanged ("IsCompleted");
					NextCategory ();
				}
			}
		}

		private void OnSettingsPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			// Any settings change refreshes every bound property.
			OnPropertyChanged ("");
		}
	}
}
