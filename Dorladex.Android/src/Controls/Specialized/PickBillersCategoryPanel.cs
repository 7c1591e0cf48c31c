/*
 * Drives a panel where the user picks billers in one category, wrapping a platform view
 * (MBPickBillersCategoryPanel) that owns the visible text, colors and buttons, and two table
 * controls for the biller list and the search results. Most properties forward to the view and
 * raise change notification only when the value really changes, and each paired Binding property
 * attaches a binding to this panel under that property's name and pushes the current source value
 * in at once. Button and search events from the view become command executions or change
 * notifications. The constructor wires the events, the logo converter and both tables before any
 * collection property may be set, and OnDisposed detaches bindings, handlers, commands and the
 * converter.
 */
using Dorladex.Data;
using Dorladex.ViewModels.Start;
using System;
using System.Collections.ObjectModel;


namespace Dorladex.Controls.Specialized
{
	internal class PickBillersCategoryPanel : Control<MBPickBillersCategoryPanel>
	{
		/// <summary>
		/// Turns each item's Logo into an image at 40x25 for both tables; created in
		/// InitializeTheme before the tables so every rendered cell finds it, and disposed in
		/// OnDisposed.
		/// </summary>
		private CachedLogoToImageConverter converterImage;
		private Binding colorBinding;
		private Binding imageBinding;
		private Binding titleBinding;
		private Binding detailsBinding;
		private ObservableCollection<PickBillersBillerViewModel> billers;
		private Binding billersBinding;
		private ObservableCollection<PickBillersBillerViewModel> suggestions;
		private ObservableCollection<PickBillersRecordViewModel> searchResults;
		private Binding suggestionsBinding;
		private Binding isSuggestCommandVisibleBinding;
		private Binding searchDescriptionBinding;
		private Binding searchQueryBinding;
		private Binding searchResultsBinding;
		private Binding searchUpsellButtonImageBinding;
		private Binding searchUpsellButtonTextBinding;
		private Binding confirmCommandTextBinding;
		private Binding confirmCommandImageBinding;
		private Binding nextCommandTextBinding;
		private Binding isConfirmCommandVisibleBinding;
		private Binding isBackCommandVisibleBinding;
		private Binding isSearchLoadingBinding;
		private Binding isSearchVisibleBinding;
		/// <summary>
		/// The only displayed state kept on this panel instead of the view; it feeds the biller
		/// table through the binding set up in InitializeContentTable.
		/// </summary>
		private bool isCompleted;
		private Binding isCompletedBinding;
		private ICommand confirmCommand;
		private ICommand nextCommand;
		private ICommand suggestCommand;
		private ICommand backCommand;
		/// <summary>
		/// Created in the constructor and never replaced, so the Billers and Suggestions setters
		/// can hand collections to it without a null check.
		/// </summary>
		private BasketTableView<PickBillersBillerViewModel> tableContent;
		private TableView<PickBillersRecordViewModel> tableContentSearch;

		public PickBillersCategoryPanel() : base(new MBPickBillersCategoryPanel())
		{
			InitializeTheme();
		}

		public bool IsCompleted
		{
			get
			{
				return isCompleted;
			}
			set
			{
				// Notifies only on a real change, so setting the same value again raises nothing.
				if (isCompleted != value)
				{
					isCompleted = value;
					OnPropertyChanged("IsCompleted");
				}
			}
		}

		public Binding IsCompletedBinding
		{
			get
			{
				return isCompletedBinding;
			}
			set
			{
				if (isCompletedBinding != value)
				{
					// Binding setters share one sequence: dispose the previous binding, point the
					// new one at this panel under the matching property name, then call
					// UpdateTarget so the property takes the source's current value immediately
					// rather than waiting for the next source change. Assigning null only disposes
					// the old binding, which is how OnDisposed detaches them.
					isCompletedBinding?.Dispose();
					isCompletedBinding = value;
					if (isCompletedBinding != null)
					{
						isCompletedBinding.Target = this;
						isCompletedBinding.TargetPath = ("IsCompleted");
						isCompletedBinding.UpdateTarget();
					}
					OnPropertyChanged("IsCompletedBinding");
				}
			}
		}

		public ICommand ConfirmCommand
		{
			get
			{
				return confirmCommand;
			}
			set
			{
				if (confirmCommand != value)
				{
					confirmCommand = value;
					OnPropertyChanged("ConfirmCommand");
				}
			}
		}

		public string ConfirmCommandText
		{
			get
			{
				// The text lives on the view, so this getter reads whatever the view currently
				// shows.
				return View.ConfirmButtonText;
			}
			set
			{
				if (View.ConfirmButtonText != value)
				{
					View.ConfirmButtonText = value;
					OnPropertyChanged("ConfirmCommandText");
				}
			}
		}

		public Binding ConfirmCommandTextBinding
		{
			get
			{
				return confirmCommandTextBinding;
			}
			set
			{
				if (confirmCommandTextBinding != value)
				{
					confirmCommandTextBinding?.Dispose();
					confirmCommandTextBinding = value;
					if (confirmCommandTextBinding != null)
					{
						confirmCommandTextBinding.Target = this;
						confirmCommandTextBinding.TargetPath = ("ConfirmCommandText");
						confirmCommandTextBinding.UpdateTarget();
					}
					OnPropertyChanged("ConfirmCommandTextBinding");
				}
			}
		}

		public MBImage ConfirmCommandImage
		{
			get
			{
				return View.ConfirmButtonImage;
			}
			set
			{
				// Images are compared through MBImage.Equals rather than by reference, so
				// assigning an equal image again neither touches the view nor raises a
				// notification.
				if (!MBImage.Equals(View.ConfirmButtonImage, value))
				{
					View.ConfirmButtonImage = value;
					OnPropertyChanged("ConfirmCommandImage");
				}
			}
		}

		public Binding ConfirmCommandImageBinding
		{
			get
			{
				return confirmCommandImageBinding;
			}
			set
			{
				if (confirmCommandImageBinding != value)
				{
					confirmCommandImageBinding?.Dispose();
					confirmCommandImageBinding = value;
					if (confirmCommandImageBinding != null)
					{
						confirmCommandImageBinding.Target = this;
						confirmCommandImageBinding.TargetPath = ("ConfirmCommandImage");
						confirmCommandImageBinding.UpdateTarget();
					}
					OnPropertyChanged("ConfirmCommandImageBinding");
				}
			}
		}

		public bool IsConfirmCommandVisible
		{
			get
			{
				// Visibility is stored on the view; the getter reports the view's own state.
				return View.IsConfirmCommandVisible;
			}
			set
			{
				if (View.IsConfirmCommandVisible != value)
				{
					View.IsConfirmCommandVisible = value;
					OnPropertyChanged("IsConfirmCommandVisible");
				}
			}
		}

		public Binding IsConfirmCommandVisibleBinding
		{
			get
			{
				return isConfirmCommandVisibleBinding;
			}
			set
			{
				if (isConfirmCommandVisibleBinding != value)
				{
					isConfirmCommandVisibleBinding?.Dispose();
					isConfirmCommandVisibleBinding = value;
					if (isConfirmCommandVisibleBinding != null)
					{
						isConfirmCommandVisibleBinding.Target = this;
						isConfirmCommandVisibleBinding.TargetPath = ("IsConfirmCommandVisible");
						isConfirmCommandVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged("IsConfirmCommandVisibleBinding");
				}
			}
		}

		public ICommand NextCommand
		{
			get
			{
				return nextCommand;
			}
			set
			{
				if (nextCommand != value)
				{
					nextCommand = value;
					OnPropertyChanged("NextCommand");
				}
			}
		}

		public string NextCommandText
		{
			get
			{
				return View.NextButtonText;
			}
			set
			{
				if (View.NextButtonText != value)
				{
					View.NextButtonText = value;
					OnPropertyChanged("NextCommandText");
				}
			}
		}

		public Binding NextCommandTextBinding
		{
			get
			{
				return nextCommandTextBinding;
			}
			set
			{
				if (nextCommandTextBinding != value)
				{
					nextCommandTextBinding?.Dispose();
					nextCommandTextBinding = value;
					if (nextCommandTextBinding != null)
					{
						nextCommandTextBinding.Target = this;
						nextCommandTextBinding.TargetPath = ("NextCommandText");
						nextCommandTextBinding.UpdateTarget();
					}
					OnPropertyChanged("NextCommandTextBinding");
				}
			}
		}

		public ICommand BackCommand
		{
			get
			{
				return backCommand;
			}
			set
			{
				if (backCommand != value)
				{
					backCommand = value;
					OnPropertyChanged("BackCommand");
				}
			}
		}

		public string BackCommandText
		{
			get
			{
				return View.BackButtonText;
			}
			set
			{
				if (View.BackButtonText != value)
				{
					View.BackButtonText = value;
					OnPropertyChanged("BackCommandText");
				}
			}
		}

		public bool IsBackCommandVisible
		{
			get
			{
				return View.IsBackButtonVisible;
			}
			set
			{
				// Writes straight to the view with no equality check and raises no notification.
				View.IsBackButtonVisible = value;
			}
		}

		public Binding IsBackCommandVisibleBinding
		{
			get
			{
				return isBackCommandVisibleBinding;
			}
			set
			{
				if (isBackCommandVisibleBinding != value)
				{
					isBackCommandVisibleBinding?.Dispose();
					isBackCommandVisibleBinding = value;
					if (isBackCommandVisibleBinding != null)
					{
						isBackCommandVisibleBinding.Target = this;
						isBackCommandVisibleBinding.TargetPath = ("IsBackCommandVisible");
						isBackCommandVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged("IsBackCommandVisibleBinding");
				}
			}
		}

		public MBColor Color
		{
			get
			{
				return View.Color;
			}
			set
			{
				if (View.Color != value)
				{
					// Cells read this color only while they are being rendered in
					// InitializeTableCell and the search table callback, so the tints on a cell
					// come from the Color value at that moment.
					View.Color = value;
					OnPropertyChanged("Color");
				}
			}
		}

		public Binding ColorBinding
		{
			get
			{
				return colorBinding;
			}
			set
			{
				if (colorBinding != value)
				{
					colorBinding?.Dispose();
					colorBinding = value;
					if (colorBinding != null)
					{
						colorBinding.Target = this;
						colorBinding.TargetPath = ("Color");
						colorBinding.UpdateTarget();
					}
					OnPropertyChanged("ColorBinding");
				}
			}
		}

		public MBImage Image
		{
			get
			{
				return View.Image;
			}
			set
			{
				if (!MBImage.Equals(View.Image, value))
				{
					View.Image = value;
					OnPropertyChanged("Image");
				}
			}
		}

		public Binding ImageBinding
		{
			get
			{
				return imageBinding;
			}
			set
			{
				if (imageBinding != value)
				{
					imageBinding?.Dispose();
					imageBinding = value;
					if (imageBinding != null)
					{
						imageBinding.Target = this;
						imageBinding.TargetPath = ("Image");
						imageBinding.UpdateTarget();
					}
					OnPropertyChanged("ImageBinding");
				}
			}
		}

		public string Title
		{
			get
			{
				return View.Title;
			}
			set
			{
				if (View.Title != value)
				{
					View.Title = value;
					OnPropertyChanged("Title");
				}
			}
		}

		public Binding TitleBinding
		{
			get
			{
				return titleBinding;
			}
			set
			{
				if (titleBinding != value)
				{
					titleBinding?.Dispose();
					titleBinding = value;
					if (titleBinding != null)
					{
						titleBinding.Target = this;
						titleBinding.TargetPath = ("Title");
						titleBinding.UpdateTarget();
					}
					OnPropertyChanged("TitleBinding");
				}
			}
		}

		public string Details
		{
			get
			{
				return View.Details;
			}
			set
			{
				if (View.Details != value)
				{
					View.Details = value;
					OnPropertyChanged("Details");
				}
			}
		}

		public Binding DetailsBinding
		{
			get
			{
				return detailsBinding;
			}
			set
			{
				if (detailsBinding != value)
				{
					detailsBinding?.Dispose();
					detailsBinding = value;
					if (detailsBinding != null)
					{
						detailsBinding.Target = this;
						detailsBinding.TargetPath = ("Details");
						detailsBinding.UpdateTarget();
					}
					OnPropertyChanged("DetailsBinding");
				}
			}
		}

		public ObservableCollection<PickBillersBillerViewModel> Billers
		{
			get
			{
				return billers;
			}
			set
			{
				if (billers != value)
				{
					billers = value;
					// The same collection is handed to the biller table, so items added later to
					// this ObservableCollection go to the table's copy of the reference and not
					// through this setter. A new collection instance replaces the table's items.
					tableContent.Items = value;
					OnPropertyChanged("Billers");
				}
			}
		}

		public Binding BillersBinding
		{
			get
			{
				return billersBinding;
			}
			set
			{
				if (billersBinding != value)
				{
					billersBinding?.Dispose();
					billersBinding = value;
					if (billersBinding != null)
					{
						billersBinding.Target = this;
						billersBinding.TargetPath = ("Billers");
						billersBinding.UpdateTarget();
					}
					OnPropertyChanged("BillersBinding");
				}
			}
		}

		public ObservableCollection<PickBillersBillerViewModel> Suggestions
		{
			get
			{
				return suggestions;
			}
			set
			{
				if (suggestions != value)
				{
					suggestions = value;
					// Suggestions go into the same biller table as a separate item set, not into a
					// second table.
					tableContent.SuggestedItems = value;
					OnPropertyChanged("Suggestions");
				}
			}
		}

		public Binding SuggestionsBinding
		{
			get
			{
				return suggestionsBinding;
			}
			set
			{
				if (suggestionsBinding != value)
				{
					suggestionsBinding?.Dispose();
					suggestionsBinding = value;
					if (suggestionsBinding != null)
					{
						suggestionsBinding.Target = this;
						suggestionsBinding.TargetPath = ("Suggestions");
						suggestionsBinding.UpdateTarget();
					}
					OnPropertyChanged("SuggestionsBinding");
				}
			}
		}

		public ICommand SuggestCommand
		{
			get
			{
				return suggestCommand;
			}
			set
			{
				if (suggestCommand != value)
				{
					suggestCommand = value;
					OnPropertyChanged("SuggestCommand");
				}
			}
		}

		public bool IsSuggestCommandVisible
		{
			get
			{
				// The visibility lives on the view as IsSuggestButtonVisible; this property only
				// renames it.
				return View.IsSuggestButtonVisible;
			}
			set
			{
				if (View.IsSuggestButtonVisible != value)
				{
					View.IsSuggestButtonVisible = value;
					OnPropertyChanged("IsSuggestCommandVisible");
				}
			}
		}

		public Binding IsSuggestCommandVisibleBinding
		{
			get
			{
				return isSuggestCommandVisibleBinding;
			}
			set
			{
				if (isSuggestCommandVisibleBinding != value)
				{
					isSuggestCommandVisibleBinding?.Dispose();
					isSuggestCommandVisibleBinding = value;
					if (isSuggestCommandVisibleBinding != null)
					{
						isSuggestCommandVisibleBinding.Target = this;
						isSuggestCommandVisibleBinding.TargetPath = ("IsSuggestCommandVisible");
						isSuggestCommandVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged("IsSuggestCommandVisibleBinding");
				}
			}
		}

		public string SearchDescription
		{
			get
			{
				return View.SearchDescription;
			}
			set
			{
				if (View.SearchDescription != value)
				{
					View.SearchDescription = value;
					OnPropertyChanged("SearchDescription");
				}
			}
		}

		public Binding SearchDescriptionBinding
		{
			get
			{
				return searchDescriptionBinding;
			}
			set
			{
				if (searchDescriptionBinding != value)
				{
					searchDescriptionBinding?.Dispose();
					searchDescriptionBinding = value;
					if (searchDescriptionBinding != null)
					{
						searchDescriptionBinding.Target = this;
						searchDescriptionBinding.TargetPath = ("SearchDescription");
						searchDescriptionBinding.UpdateTarget();
					}
					OnPropertyChanged("SearchDescriptionBinding");
				}
			}
		}

		public string SearchQuery
		{
			get
			{
				// Text the user types changes View.SearchQuery directly, and OnSearchQueryChanged
				// then raises the notification so listeners read the new text here.
				return View.SearchQuery;
			}
			set
			{
				if (View.SearchQuery != value)
				{
					View.SearchQuery = value;
					OnPropertyChanged("SearchQuery");
				}
			}
		}

		public Binding SearchQueryBinding
		{
			get
			{
				return searchQueryBinding;
			}
			set
			{
				if (searchQueryBinding != value)
				{
					searchQueryBinding?.Dispose();
					searchQueryBinding = value;
					if (searchQueryBinding != null)
					{
						searchQueryBinding.Target = this;
						searchQueryBinding.TargetPath = ("SearchQuery");
						searchQueryBinding.UpdateTarget();
					}
					OnPropertyChanged("SearchQueryBinding");
				}
			}
		}

		public ObservableCollection<PickBillersRecordViewModel> SearchResults
		{
			get
			{
				return searchResults;
			}
			set
			{
				if (searchResults != value)
				{
					searchResults = value;
					// Results are shown by the separate search table, which is added to the view's
					// search area.
					tableContentSearch.Items = value;
					OnPropertyChanged("SearchResults");
				}
			}
		}

		public Binding SearchResultsBinding
		{
			get
			{
				return searchResultsBinding;
			}
			set
			{
				if (searchResultsBinding != value)
				{
					searchResultsBinding?.Dispose();
					searchResultsBinding = value;
					if (searchResultsBinding != null)
					{
						searchResultsBinding.Target = this;
						searchResultsBinding.TargetPath = ("SearchResults");
						searchResultsBinding.UpdateTarget();
					}
					OnPropertyChanged("SearchResultsBinding");
				}
			}
		}

		public bool IsSearchLoading
		{
			get
			{
				return View.IsSearchLoading;
			}
			set
			{
				if (View.IsSearchLoading != value)
				{
					View.IsSearchLoading = value;
					OnPropertyChanged("IsSearchLoading");
				}
			}
		}

		public Binding IsSearchLoadingBinding
		{
			get
			{
				return isSearchLoadingBinding;
			}
			set
			{
				if (isSearchLoadingBinding != value)
				{
					isSearchLoadingBinding?.Dispose();
					isSearchLoadingBinding = value;
					if (isSearchLoadingBinding != null)
					{
						isSearchLoadingBinding.Target = this;
						isSearchLoadingBinding.TargetPath = ("IsSearchLoading");
						isSearchLoadingBinding.UpdateTarget();
					}
					OnPropertyChanged("IsSearchLoadingBinding");
				}
			}
		}

		public bool IsSearchVisible
		{
			get
			{
				// The view can open or close search itself; OnSearchOpened and OnSearchClosed
				// raise this property's notification in that case, since this setter is not called
				// then.
				return View.IsSearchVisible;
			}
			set
			{
				if (View.IsSearchVisible != value)
				{
					View.IsSearchVisible = value;
					OnPropertyChanged("IsSearchVisible");
				}
			}
		}

		public Binding IsSearchVisibleBinding
		{
			get
			{
				return isSearchVisibleBinding;
			}
			set
			{
				if (isSearchVisibleBinding != value)
				{
					isSearchVisibleBinding?.Dispose();
					isSearchVisibleBinding = value;
					if (isSearchVisibleBinding != null)
					{
						isSearchVisibleBinding.Target = this;
						isSearchVisibleBinding.TargetPath = ("IsSearchVisible");
						isSearchVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged("IsSearchVisibleBinding");
				}
			}
		}

		public MBImage SearchUpsellButtonImage
		{
			get
			{
				return View.SearchUpsellButtonImage;
			}
			set
			{
				if (!MBImage.Equals(View.SearchUpsellButtonImage, value))
				{
					View.SearchUpsellButtonImage = value;
					OnPropertyChanged("SearchUpsellButtonImage");
				}
			}
		}

		public Binding SearchUpsellButtonImageBinding
		{
			get
			{
				return searchUpsellButtonImageBinding;
			}
			set
			{
				if (searchUpsellButtonImageBinding != value)
				{
					searchUpsellButtonImageBinding?.Dispose();
					searchUpsellButtonImageBinding = value;
					if (searchUpsellButtonImageBinding != null)
					{
						searchUpsellButtonImageBinding.Target = this;
						searchUpsellButtonImageBinding.TargetPath = ("SearchUpsellButtonImage");
						searchUpsellButtonImageBinding.UpdateTarget();
					}
					OnPropertyChanged("SearchUpsellButtonImageBinding");
				}
			}
		}

		public string SearchUpsellButtonText
		{
			get
			{
				return View.SearchUpsellButtonText;
			}
			set
			{
				if (View.SearchUpsellButtonText != value)
				{
					View.SearchUpsellButtonText = value;
					OnPropertyChanged("SearchUpsellButtonText");
				}
			}
		}

		public Binding SearchUpsellButtonTextBinding
		{
			get
			{
				return searchUpsellButtonTextBinding;
			}
			set
			{
				if (searchUpsellButtonTextBinding != value)
				{
					searchUpsellButtonTextBinding?.Dispose();
					searchUpsellButtonTextBinding = value;
					if (searchUpsellButtonTextBinding != null)
					{
						searchUpsellButtonTextBinding.Target = this;
						searchUpsellButtonTextBinding.TargetPath = ("SearchUpsellButtonText");
						searchUpsellButtonTextBinding.UpdateTarget();
					}
					OnPropertyChanged("SearchUpsellButtonTextBinding");
				}
			}
		}

		protected override void OnDisposed()
		{
			// Assigning null runs each Binding setter, which disposes the current binding and
			// clears the field, so no binding keeps updating this panel after disposal.
			BillersBinding = null;
			ColorBinding = null;
			ConfirmCommandImageBinding = null;
			ConfirmCommandTextBinding = null;
			DetailsBinding = null;
			ImageBinding = null;
			IsCompletedBinding = null;
			IsConfirmCommandVisibleBinding = null;
			IsSearchLoadingBinding = null;
			IsSearchVisibleBinding = null;
			IsSuggestCommandVisibleBinding = null;
			IsBackCommandVisibleBinding = null;
			NextCommandTextBinding = null;
			SearchDescriptionBinding = null;
			SearchQueryBinding = null;
			SearchResultsBinding = null;
			SearchUpsellButtonImageBinding = null;
			SearchUpsellButtonTextBinding = null;
			SuggestionsBinding = null;
			TitleBinding = null;
			// Handlers are removed so the view no longer calls into this disposed panel.
			View.ConfirmButtonTapped -= OnConfirmButtonTapped;
			View.NextButtonTapped -= OnNextButtonTapped;
			View.SearchQueryChanged -= OnSearchQueryChanged;
			View.SearchClosed -= OnSearchClosed;
			View.SearchOpened -= OnSearchOpened;
			View.SuggestButtonTapped -= OnSuggestButtonTapped;
			// Commands are cleared so a late event that still reaches a handler executes nothing,
			// because each handler uses a null-conditional call.
			confirmCommand = null;
			nextCommand = null;
			suggestCommand = null;
			// The converter is released here, after the bindings that may use it have been removed
			// and before the base class finishes disposal.
			if (converterImage != null)
			{
				converterImage.Dispose();
				converterImage = null;
			}
			base.OnDisposed();
		}

		/// <summary>
		/// Forwards the view's confirm tap to ConfirmCommand with a null parameter; nothing happens
		/// while no command is assigned.
		/// </summary>
		private void OnConfirmButtonTapped(object sender, EventArgs e)
		{
			confirmCommand?.Execute(null);
		}

		private void OnNextButtonTapped(object sender, EventArgs e)
		{
			nextCommand?.Execute(null);
		}

		private void OnBackButtonTapped(object sender, EventArgs e)
		{
			backCommand?.Execute(null);
		}

		private void OnSuggestButtonTapped(object sender, EventArgs e)
		{
			suggestCommand?.Execute(null);
		}

		/// <summary>
		/// The new query is already in the view, so only the change notification is needed, and the
		/// SearchQuery setter is not used.
		/// </summary>
		private void OnSearchQueryChanged(object sender, EventArgs e)
		{
			OnPropertyChanged("SearchQuery");
		}

		/// <summary>
		/// Opening and closing both raise IsSearchVisible; listeners read the view's current state
		/// through the getter to learn which one happened.
		/// </summary>
		private void OnSearchOpened(object sender, EventArgs e)
		{
			OnPropertyChanged("IsSearchVisible");
		}

		private void OnSearchClosed(object sender, EventArgs e)
		{
			OnPropertyChanged("IsSearchVisible");
		}

		/// <summary>
		/// Runs once from the constructor; every later property setter depends on the tables
		/// created here.
		/// </summary>
		private void InitializeTheme()
		{
			View.ConfirmButtonTapped += OnConfirmButtonTapped;
			View.NextButtonTapped += OnNextButtonTapped;
			View.SearchQueryChanged += OnSearchQueryChanged;
			View.SearchClosed += OnSearchClosed;
			View.SearchOpened += OnSearchOpened;
			View.SuggestButtonTapped += OnSuggestButtonTapped;
			View.BackButtonTapped += OnBackButtonTapped;
			// Must exist before the two tables below are initialized, because their cells pass it
			// to UpdateImageBinding while rendering.
			converterImage = new CachedLogoToImageConverter(new MBSizeF(40, 25));
			InitializeContentTable();
			InitializeContentSearchTable();
		}

		private void InitializeContentTable()
		{
			// The biller table is transparent, not standalone and does not scroll, so it sits
			// inside the panel's own layout. It uses this panel's IsCompleted as its binding
			// source, so a value arriving through IsCompletedBinding reaches the table as well.
			// Rows are 45 high.
			tableContent = new PickBillersCategoryBillerTableView()
			{
				Id = "firstrun-panel-billers",
				IsCompletedBinding = new Binding(this, "IsCompleted"),
				IsScrollEnabled = false,
				IsStandalone = false,
				IsTransparent = true,
				RenderedCallback = (TableViewCell cell, PickBillersBillerViewModel biller) =>
				{
					InitializeTableCell(cell, biller);
					// Tapping a biller row runs that biller's own SelectCommand.
					cell.Command = biller.SelectCommand;
					cell.Id = ("firstrun-panel-billers-cell");
					// The cell's sound follows the biller's IsSelected through a converter built
					// with ItemUnselected and ItemSelected, so the sound played is chosen from the
					// selection state.
					cell.SoundBinding = new Binding(biller, "IsSelected", new BooleanToSoundConverter(Sounds.ItemUnselected, Sounds.ItemSelected));
				},
				RowHeight = 45
			};
			// The table's native view goes into the panel's content area, and AddControl registers
			// the table as a child control of this panel.
			View.AddContentTable(tableContent.View);
			AddControl(tableContent);
		}

		private void InitializeContentSearchTable()
		{
			// The search table closes search on its own command by setting IsSearchVisible to
			// false. That writes the view state and raises the notification through the setter.
			// Rows are 55 high, play ItemSelected, and use the picker selection style.
			tableContentSearch = new TableView<PickBillersRecordViewModel>()
			{
				Command = new Command(() =>
				{
					IsSearchVisible = false;
				}),
				Id = "firstrun-panel-search",
				IsTransparent = true,
				RenderedCallback = (TableViewCell cell, PickBillersRecordViewModel record) =>
				{
					InitializeTableCell(cell, record);
					cell.Command = record.SelectCommand;
					cell.Id = ("firstrun-panel-search-cell");
					// Color is read once per rendered cell; the converter below keeps the two
					// translucent variants, at 0.2 and 0.1, taken from it at that moment.
					MBColor color = Color;
					MBColor backgroundTintColor = color.Translucent(0.2f);
					MBColor backgroundColor = color.Translucent(0.1f);
					// The background of a search row switches between those two variants as the
					// record's IsSelected changes, and the check adorner's visibility follows the
					// same flag.
					cell.BackgroundColorBinding = new Binding(record, "IsSelected", new BooleanToColorConverter(backgroundTintColor, backgroundColor));
					cell.UpdateIsAdornerImageVisibleBinding(record, "IsSelected");
				},
				Sound = Sounds.ItemSelected,
				RowHeight = 55,
				SelectionStyle = MBTableViewSelectionStyle.Picker
			};
			View.AddContentSearchTable(tableContentSearch.View);
			AddControl(tableContentSearch);
		}

		/// <summary>
		/// Shared by both tables, so biller rows and search rows get the same fonts, check adorner,
		/// padding and busy handling; item is bound by property name and must expose Details, Logo,
		/// IsBusy and Title.
		/// </summary>
		private void InitializeTableCell(TableViewCell cell, object item)
		{
			// Three variants of the panel color are derived. The 0.1 variant is the resting
			// background, the 0.2 variant is the pressed background and the progress end color,
			// and the 0.5 variant is the progress start color.
			MBColor color = Color;
			MBColor backgroundPressColor = color.Translucent(0.5f);
			MBColor backgroundColor = color.Translucent(0.2f);
			MBColor progressColor = color.Translucent(0.1f);
			cell.BackgroundColor = progressColor;
			cell.BackgroundPressColor = backgroundColor;
			cell.DetailsTextFont = Fonts.FontExtraExtraSmall;
			cell.TextFont = Fonts.FontSmall;
			cell.AdornerImage = new MBImage("Images/firstrun_check");
			// The check adorner uses the plain panel color both at rest and when pressed.
			cell.AdornerImageColor = color;
			cell.AdornerImagePressColor = color;
			cell.AdornerImagePadding = new MBThickness(0, 0, 0, 8);
			cell.IsBorderVisible = false;
			cell.Padding = new MBThickness(0, 8, 0, 8);
			cell.ProgressColorEnd = backgroundColor;
			cell.ProgressColorStart = backgroundPressColor;
			// Details passes through WebsiteUrlToDomainConverter before it is shown.
			cell.UpdateDetailsTextBinding(item, "Details", new WebsiteUrlToDomainConverter());
			cell.UpdateImageBinding(item, "Logo", converterImage);
			// While the item is busy, the cell is disabled (IsBusy inverted) and shows its
			// progress bar (IsBusy taken as is). Both follow the same flag, so a busy row cannot
			// be tapped again.
			cell.UpdateIsEnabledBinding(item, "IsBusy", new InvertBooleanConverter());
			cell.UpdateIsProgressVisibleBinding(item, "IsBusy");
			cell.UpdateTextBinding(item, "Title");
		}
	}
}
