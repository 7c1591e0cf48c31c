using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Data;

namespace Dorladex.Controls
{
	/// <summary>
	/// Wraps an MBTableView and exposes its state as bindable properties. Each *Binding property,
	/// when set, disposes the previous binding, points the new one at the matching property and
	/// pushes the current source value right away through UpdateTarget. T is a reference type, so
	/// null means "no item" and items are compared by reference.
	/// </summary>
	internal class TableView<T> : Control<MBTableView> where T : class
	{
		Action<TableViewCell, T> renderedCallback;
		Action<TableViewSectionHeader> renderedHeaderCallback;
		ObservableCollection<T> items;
		Binding itemsBinding;
		MBTableViewCellStyle cellStyle;
		MBTableViewSelectionStyle selectionStyle;
		ColorPalette<T> palette;
		Binding paletteBinding;
		ICommand command;
		Binding commandBinding;
		ICommand refreshCommand;
		Binding refreshEnabledBinding;
		T[] selectedItems;
		Binding selectedItemsBinding;
		Binding selectedItemBinding;
		Binding highlightedItemBinding;
		Binding highlightTitleBinding;
		Binding highlightDescriptionBinding;
		Binding highlightDismissTextBinding;
		ICommand highlightDismissedCommand;
		BindingBase highlightEnabledBinding;
		Binding highlightIdBinding;
		TableViewSource<T> source;
		TableViewEmpty emptyView;
		TableViewHeader headerView;
		TableViewFooter footerView;
		int rowHeight;
		Binding rowHeightBinding;
		MBSound sound;

		public TableView() : this(new MBTableView())
		{
		}

		/// <summary>
		/// InitializeTheme calls the virtual CreateSource from this constructor, so an override
		/// runs before the derived class's own constructor body.
		/// </summary>
		protected TableView(MBTableView table) : base(table)
		{
			InitializeTheme();
		}

		// Gets or sets the table header view.
		public TableViewHeader HeaderView
		{
			get { return headerView; }
			set
			{
				if (headerView != value)
				{
					// The old header is detached from the native table before its control is
					// removed, and the new one is attached only after AddControl. Footer and empty
					// view follow the same order.
					if (headerView != null)
					{
						View.HeaderView = null;
						RemoveControl(headerView);
					}

					headerView = value;

					if (headerView != null)
					{
						AddControl(headerView);
						View.HeaderView = headerView.View;
					}

					OnPropertyChanged("HeaderView");
				}
			}
		}

		// Gets or sets the table footer view.
		public TableViewFooter FooterView
		{
			get { return footerView; }
			set
			{
				if (footerView != value)
				{
					if (footerView != null)
					{
						View.FooterView = null;
						RemoveControl(footerView);
					}

					footerView = value;

					if (footerView != null)
					{
						AddControl(footerView);
						View.FooterView = footerView.View;
					}

					OnPropertyChanged("FooterView");
				}
			}
		}

		// Gets or sets the empty view.
		public TableViewEmpty EmptyView
		{
			get { return emptyView; }
			set
			{
				if (value != emptyView)
				{
					if (emptyView != null)
					{
						View.EmptyView = null;
						RemoveControl(emptyView);
					}

					emptyView = value;

					if (emptyView != null)
					{
						AddControl(emptyView);
						View.EmptyView = emptyView.View;
					}

					OnPropertyChanged("EmptyView");
				}
			}
		}

		// Gets or sets the items.
		public ObservableCollection<T> Items
		{
			get { return items; }
			set
			{
				if (value != items)
				{
					items = value;
					// The source always receives the new collection reference, and subclasses can
					// change how through AssignItemsToSource.
					AssignItemsToSource();
					OnPropertyChanged("Items");
				}
			}
		}

		// Gets or sets the items binding.
		public Binding ItemsBinding
		{
			get { return itemsBinding; }
			set
			{
				if (value != itemsBinding)
				{
					if (itemsBinding != null)
					{
						itemsBinding.Dispose();
					}

					itemsBinding = value;

					if (itemsBinding != null)
					{
						itemsBinding.Target = this;
						itemsBinding.TargetPath = "Items";
						itemsBinding.UpdateTarget();
					}
				}
			}
		}

		// Gets or sets the selection style.
		public MBTableViewSelectionStyle SelectionStyle
		{
			get { return selectionStyle; }
			set
			{
				if (value != selectionStyle)
				{
					selectionStyle = value;
					OnPropertyChanged("SelectionStyle");
				}
			}
		}

		// Gets or sets the sound to use.
		public MBSound Sound
		{
			get { return sound; }
			set
			{
				if (sound != value)
				{
					sound = value;
					OnPropertyChanged("Sound");
				}
			}
		}

		// Gets or sets the command to perform when an item is tapped.
		public ICommand Command
		{
			get { return command; }
			set
			{
				if (value != command)
				{
					command = value;
					OnPropertyChanged("Command");
				}
			}
		}

		// Gets or sets the command binding.
		public Binding CommandBinding
		{
			get { return commandBinding; }
			set
			{
				if (commandBinding != value)
				{
					if (commandBinding != null)
					{
						commandBinding.Dispose();
					}

					commandBinding = value;

					if (commandBinding != null)
					{
						commandBinding.Target = this;
						commandBinding.TargetPath = "Command";
						commandBinding.UpdateTarget();
					}

					OnPropertyChanged("CommandBinding");
				}
			}
		}

		// Gets or sets the command to perform when the table is pulled to refresh.
		public ICommand RefreshCommand
		{
			get { return refreshCommand; }
			set
			{
				if (value != refreshCommand)
				{
					refreshCommand = value;
					OnPropertyChanged("RefreshCommand");
				}
			}
		}

		// Gets or sets the rendered callback.
		public Action<TableViewCell, T> RenderedCallback
		{
			get { return renderedCallback; }
			set
			{
				if (value != renderedCallback)
				{
					renderedCallback = value;
					OnPropertyChanged("RenderedCallback");
				}
			}
		}

		// Gets or sets the rendered header callback.
		public Action<TableViewSectionHeader> RenderedHeaderCallback
		{
			get { return renderedHeaderCallback; }
			set
			{
				if (renderedHeaderCallback != value)
				{
					renderedHeaderCallback = value;
					OnPropertyChanged("RenderedHeaderCallback");
				}
			}
		}

		// Gets or sets the rendering style for cells.
		public MBTableViewCellStyle CellStyle
		{
			get { return cellStyle; }
			set
			{
				if (value != cellStyle)
				{
					cellStyle = value;
					OnPropertyChanged("CellStyle");
				}
			}
		}

		// Gets or sets whether the table is frozen.
		public bool IsFrozen
		{
			get => View.IsFrozen;
			set
			{
				if (View.IsFrozen != value)
				{
					View.IsFrozen = value;
					OnPropertyChanged("IsFrozen");
				}
			}
		}

		// Gets or sets whether the table is scroll enabled.
		public bool IsScrollEnabled
		{
			get => View.IsScrollEnabled;
			set
			{
				if (value != View.IsScrollEnabled)
				{
					View.IsScrollEnabled = value;
					OnPropertyChanged("IsScrollEnabled");
				}
			}
		}

		// Gets or sets whether refresh is enabled
		public bool IsRefreshEnabled
		{
			get => View.IsRefreshEnabled;
			set
			{
				if (value != View.IsRefreshEnabled)
				{
					View.IsRefreshEnabled = value;
					OnPropertyChanged("IsRefreshEnabled");
				}
			}
		}

		// Gets or sets the refresh enabled binding.
		public Binding IsRefreshEnabledBinding
		{
			get { return refreshEnabledBinding; }
			set
			{
				if (refreshEnabledBinding != value)
				{
					if (refreshEnabledBinding != null)
					{
						refreshEnabledBinding.Dispose();
					}

					refreshEnabledBinding = value;

					if (refreshEnabledBinding != null)
					{
						refreshEnabledBinding.Target = this;
						refreshEnabledBinding.TargetPath = "IsRefreshEnabled";
						refreshEnabledBinding.UpdateTarget();
					}

					OnPropertyChanged("IsRefreshEnabledBinding");
				}
			}
		}

		// Gets or sets whether the table is standalone.
		public bool IsStandalone
		{
			get => View.IsStandalone;
			set
			{
				if (View.IsStandalone != value)
				{
					View.IsStandalone = value;
					OnPropertyChanged("IsStandalone");
				}
			}
		}

		// Gets or sets whether the table is transparent.
		public bool IsTransparent
		{
			get => View.IsTransparent;
			set
			{
				if (View.IsTransparent != value)
				{
					View.IsTransparent = value;
					OnPropertyChanged("IsTransparent");
				}
			}
		}

		// Gets or sets the selected item.
		public T SelectedItem
		{
			get
			{
				// SelectedItem is just the first entry of SelectedItems. It is null when nothing
				// is selected.
				if (selectedItems != null && selectedItems.Length > 0)
				{
					return selectedItems[0];
				}

				return null;
			}
			set
			{
				// Assigning null produces a one-element array holding null, not an empty
				// selection. Both notifications fire because the two properties share one array.
				if (selectedItems == null || selectedItems.Length == 0 || selectedItems[0] != value)
				{
					selectedItems = new T[] { value };
					source.SelectItem(value);
					OnPropertyChanged("SelectedItem");
					OnPropertyChanged("SelectedItems");
				}
			}
		}

		// Gets or sets the selected item binding.
		public Binding SelectedItemBinding
		{
			get { return selectedItemBinding; }
			set
			{
				if (value != selectedItemBinding)
				{
					if (selectedItemBinding != null)
					{
						selectedItemBinding.Dispose();
					}

					selectedItemBinding = value;

					if (selectedItemBinding != null)
					{
						selectedItemBinding.Target = this;
						selectedItemBinding.TargetPath = "SelectedItem";
						selectedItemBinding.UpdateTarget();
					}

					OnPropertyChanged("SelectedItemBinding");
				}
			}
		}

		// Gets or sets the selected items.
		public T[] SelectedItems
		{
			get
			{
				return selectedItems;
			}
			set
			{
				// Only a different array reference counts as a change, so mutating the current
				// array in place neither reselects nor notifies.
				if (selectedItems != value)
				{
					selectedItems = value;
					source.SelectItems(value);
					OnPropertyChanged("SelectedItem");
					OnPropertyChanged("SelectedItems");
				}
			}
		}

		// Gets or sets the selected items binding.
		public Binding SelectedItemsBinding
		{
			get { return selectedItemsBinding; }
			set
			{
				if (selectedItemsBinding != value)
				{
					if (selectedItemsBinding != null)
					{
						selectedItemsBinding.Dispose();
					}

					selectedItemsBinding = value;

					if (selectedItemsBinding != null)
					{
						selectedItemsBinding.Target = this;
						selectedItemsBinding.TargetPath = "SelectedItems";
						selectedItemsBinding.UpdateTarget();
					}

					OnPropertyChanged("SelectedItemsBinding");
				}
			}
		}

		// Gets or sets the higlighted table item
		public T HighlightedItem
		{
			get => source.HighlightedItem;
			set
			{
				if (source.HighlightedItem != value)
				{
					source.HighlightedItem = value;
					OnPropertyChanged("HighlightedItem");
				}
			}
		}

		// Gets or sets the highlighted item binding.
		public Binding HighlightedItemBinding
		{
			get { return highlightedItemBinding; }
			set
			{
				if (highlightedItemBinding != value)
				{
					if (highlightedItemBinding != null)
					{
						highlightedItemBinding.Dispose();
					}

					highlightedItemBinding = value;

					if (highlightedItemBinding != null)
					{
						highlightedItemBinding.Target = this;
						highlightedItemBinding.TargetPath = "HighlightedItem";
						highlightedItemBinding.UpdateTarget();
					}

					OnPropertyChanged("HighlightedItemBinding");
				}
			}
		}

		// Gets or sets whether highlighted table items are currently enabled
		public bool HighlightEnabled
		{
			get => View.HighlightEnabled;
			set
			{
				if (View.HighlightEnabled != value)
				{
					View.HighlightEnabled = value;
					OnPropertyChanged("HighlightEnabled");
				}
			}
		}

		// Gets or sets the highlight enabled binding.
		public BindingBase HighlightEnabledBinding
		{
			get { return highlightEnabledBinding; }
			set
			{
				if (highlightEnabledBinding != value)
				{
					if (highlightEnabledBinding != null)
					{
						highlightEnabledBinding.Dispose();
					}

					highlightEnabledBinding = value;

					if (highlightEnabledBinding != null)
					{
						highlightEnabledBinding.Target = this;
						highlightEnabledBinding.TargetPath = "HighlightEnabled";
						highlightEnabledBinding.UpdateTarget();
					}

					OnPropertyChanged("HighlightEnabledBinding");
				}
			}
		}

		// Gets or sets the highlight title
		public string HighlightTitle
		{
			get => View.HighlightTitle;
			set
			{
				if (View.HighlightTitle != value)
				{
					View.HighlightTitle = value;
					OnPropertyChanged("HighlightTitle");
				}
			}
		}

		// Gets or sets the highlight title binding.
		public Binding HighlightTitleBinding
		{
			get { return highlightTitleBinding; }
			set
			{
				if (highlightTitleBinding != value)
				{
					if (highlightTitleBinding != null)
					{
						highlightTitleBinding.Dispose();
					}

					highlightTitleBinding = value;

					if (highlightTitleBinding != null)
					{
						highlightTitleBinding.Target = this;
						highlightTitleBinding.TargetPath = "HighlightTitle";
						highlightTitleBinding.UpdateTarget();
					}

					OnPropertyChanged("HighlightTitleBinding");
				}
			}
		}

		// Gets or sets the highlight description
		public string HighlightDescription
		{
			get => View.HighlightDescription;
			set
			{
				if (View.HighlightDescription != value)
				{
					View.HighlightDescription = value;
					OnPropertyChanged("HighlightDescription");
				}
			}
		}

		// Gets or sets the highlight description binding.
		public Binding HighlightDescriptionBinding
		{
			get { return highlightDescriptionBinding; }
			set
			{
				if (highlightDescriptionBinding != value)
				{
					if (highlightDescriptionBinding != null)
					{
						highlightDescriptionBinding.Dispose();
					}

					highlightDescriptionBinding = value;

					if (highlightDescriptionBinding != null)
					{
						highlightDescriptionBinding.Target = this;
						highlightDescriptionBinding.TargetPath = "HighlightDescription";
						highlightDescriptionBinding.UpdateTarget();
					}

					OnPropertyChanged("HighlightDescriptionBinding");
				}
			}
		}

		// Gets or sets the highlight dismiss text
		public string HighlightDismissText
		{
			get => View.HighlightDismissText;
			set
			{
				if (View.HighlightDismissText != value)
				{
					View.HighlightDismissText = value;
					OnPropertyChanged("HighlightDismissText");
				}
			}
		}

		// Gets or sets the highlight dismiss text binding.
		public Binding HighlightDismissTextBinding
		{
			get { return highlightDismissTextBinding; }
			set
			{
				if (highlightDismissTextBinding != value)
				{
					if (highlightDismissTextBinding != null)
					{
						highlightDismissTextBinding.Dispose();
					}

					highlightDismissTextBinding = value;

					if (highlightDismissTextBinding != null)
					{
						highlightDismissTextBinding.Target = this;
						highlightDismissTextBinding.TargetPath = "HighlightDismissText";
						highlightDismissTextBinding.UpdateTarget();
					}

					OnPropertyChanged("HighlightDismissTextBinding");
				}
			}
		}

		// Gets or sets the Command to run when the highlight is dismissed
		public ICommand HighlightDismissedCommand
		{
			get { return highlightDismissedCommand; }
			set
			{
				if (highlightDismissedCommand != value)
				{
					highlightDismissedCommand = value;
					OnPropertyChanged("HighlightDismissedCommand");
				}
			}
		}

		// Gets or sets the highlight ID
		public string HighlightId
		{
			get => View.HighlightId;
			set
			{
				if (View.HighlightId != value)
				{
					View.HighlightId = value;
					OnPropertyChanged("HighlightId");
				}
			}
		}

		// Gets or sets the highlight ID binding.
		public Binding HighlightIdBinding
		{
			get { return highlightIdBinding; }
			set
			{
				if (highlightIdBinding != value)
				{
					if (highlightIdBinding != null)
					{
						highlightIdBinding.Dispose();
					}

					highlightIdBinding = value;

					if (highlightIdBinding != null)
					{
						highlightIdBinding.Target = this;
						highlightIdBinding.TargetPath = "HighlightId";
						highlightIdBinding.UpdateTarget();
					}

					OnPropertyChanged("HighlightIdBinding");
				}
			}
		}

		// Gets or sets the color palette.
		public ColorPalette<T> Palette
		{
			get { return palette; }
			set
			{
				if (palette != value)
				{
					if (palette != null)
					{
						palette.Updated -= OnPaletteUpdated;
					}

					palette = value;

					if (palette != null)
					{
						palette.Updated += OnPaletteUpdated;
					}

					// Existing cells are refreshed right away so they pick up the new palette,
					// even while the table is frozen.
					if (source != null)
					{
						source.UpdateCells();
					}

					OnPropertyChanged("Palette");
				}
			}
		}

		// Gets or sets the color palette binding.
		public Binding PaletteBinding
		{
			get { return paletteBinding; }
			set
			{
				if (paletteBinding != value)
				{
					if (paletteBinding != null)
					{
						paletteBinding.Dispose();
					}

					paletteBinding = value;

					if (paletteBinding != null)
					{
						paletteBinding.Target = this;
						paletteBinding.TargetPath = "Palette";
						paletteBinding.UpdateTarget();
					}

					OnPropertyChanged("PaletteBinding");
				}
			}
		}

		// Gets or sets the table row height.
		public int RowHeight
		{
			get { return rowHeight; }
			set
			{
				if (rowHeight != value)
				{
					rowHeight = value;
					OnPropertyChanged("RowHeight");
				}
			}
		}

		// Gets or sets the row height binding.
		public Binding RowHeightBinding
		{
			get { return rowHeightBinding; }
			set
			{
				if (rowHeightBinding != value)
				{
					if (rowHeightBinding != null)
					{
						rowHeightBinding.Dispose();
					}

					rowHeightBinding = value;

					if (rowHeightBinding != null)
					{
						rowHeightBinding.Target = this;
						rowHeightBinding.TargetPath = "RowHeight";
						rowHeightBinding.UpdateTarget();
					}

					OnPropertyChanged("RowHeightBinding");
				}
			}
		}

		protected TableViewSource<T> Source
		{
			get { return source; }
		}

		// Called when the table view source has finished updating its selection state.
		public void OnSelectionChanged()
		{
			// The sequence comparison suppresses notifications when the source reports the same
			// selection, which keeps bindings from echoing an unchanged value.
			var newSelectedItems = source.SelectedItems;
			if (selectedItems == null || !selectedItems.SequenceEqual(newSelectedItems))
			{
				selectedItems = newSelectedItems;
				OnPropertyChanged("SelectedItem");
				OnPropertyChanged("SelectedItems");
			}
		}

		// Called by the table view source when its data source has changed.
		public void OnSourceChanged()
		{
			View.OnSourceChanged();
		}

		// Called by the table view source when the table has been pulled to refresh.
		public void OnRefresh()
		{
			// Pull-to-refresh is a no-op when no command is set, and the command always receives
			// null.
			refreshCommand?.Execute(null);
		}

		//Called when the highlight view is dismissed (either by user tapping the highlight or by the Dismiss button)
		public void OnHighlightDismissed(bool tappedItem)
		{
			// The command receives true when the user tapped the highlighted item, and false
			// otherwise.
			highlightDismissedCommand?.Execute(tappedItem);
		}

		protected override void OnDisposed()
		{
            // Clearing through the setters disposes each binding and detaches the empty view from
            // the native table, before the source it may depend on is disposed.
            EmptyView = null;
			HighlightedItemBinding = null;
			HighlightEnabledBinding = null;
			HighlightIdBinding = null;
			HighlightTitleBinding = null;
			HighlightDescriptionBinding = null;
			HighlightDismissTextBinding = null;
			IsRefreshEnabledBinding = null;
			ItemsBinding = null;
			PaletteBinding = null;
			SelectedItemBinding = null;
			SelectedItemsBinding = null;
			RowHeightBinding = null;

			if (source != null)
			{
				source.Dispose();
				source = null;
			}

			if (palette != null)
			{
				// Unsubscribing stops palette updates from reaching this disposed table.
				palette.Updated -= OnPaletteUpdated;
				palette = null;
			}

			base.OnDisposed();
		}

		protected virtual void AssignItemsToSource()
		{
			source.Items = items;
		}

		protected virtual TableViewSource<T> CreateSource()
		{
			return new TableViewSource<T>(this);
		}

		void OnPaletteUpdated(object sender, EventArgs e)
		{
			// A frozen table ignores palette updates, and cells keep their old colors until a
			// later refresh.
			if (!IsFrozen && source != null)
			{
				source.UpdateCells();
			}
		}

		void InitializeTheme()
		{
			// rowHeight and sound are written to their fields, so no change notification fires for
			// them during construction.
			SelectionStyle = MBTableViewSelectionStyle.Invoke;
			rowHeight = 65;
			sound = Sounds.TableView;

			// The source must exist before anything touches SelectedItem, SelectedItems,
			// HighlightedItem or Items, because those members use it without a null check.
			source = CreateSource();
			View.Source = source;
		}
	}
}
