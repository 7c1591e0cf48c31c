/*
 * Shows a list picker popup: a TableView of T is hosted in an MBPickerPopupOverlay, and each row
 * is configured in OnItemRendered from the bindings, fonts and text flows set here. ActiveItem is
 * the row currently chosen, while SelectedItem takes ActiveItem's value when the popup completes
 * or when it is set directly. Done is enabled through a binding on ActiveItem.
 * SimplePickerPopupOverlay wraps plain values in PickerItemViewModel and shows their Value, and
 * SimplePickerStringTableView sizes rows to wrapped string text.
 */
using System;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;

namespace Dorladex.Controls.Popups
{
	internal class PickerPopupOverlay<T> : SimplePopupOverlay where T : class
	{
		public PickerPopupOverlay() : this(null)
		{
		}

		/// <summary>
		/// With a null table, InitializeTheme creates a plain TableView&lt;T&gt;; a supplied table
		/// such as SimplePickerStringTableView is themed and hosted the same way.
		/// </summary>
		public PickerPopupOverlay(TableView<T> table) : base(new MBPickerPopupOverlay())
		{
			this.table = table;

			InitializeTheme();
		}

		public new MBPickerPopupOverlay View
		{
			get { return (MBPickerPopupOverlay)base.View; }
		}

		#region Table

		public Binding ItemsBinding
		{
			get { return table.ItemsBinding; }
			set
			{
				if (table.ItemsBinding == value)
				{
					return;
				}

				table.ItemsBinding = value;
				OnPropertyChanged("ItemsBinding");
			}
		}

		public T ActiveItem
		{
			get { return activeItem; }
			set
			{
				if (activeItem == value)
				{
					return;
				}

				activeItem = value;
				OnActiveItemChanged();
				OnPropertyChanged("ActiveItem");

				// Selecting in the table happens after the change notifications, so handlers see
				// the new ActiveItem before the highlight moves.
				SelectActiveItem(activeItem);
			}
		}

		public T SelectedItem
		{
			get { return selectedItem; }
			set
			{
				if (selectedItem == value)
				{
					return;
				}

				selectedItem = value;
				// Going through the ActiveItem setter also moves the table highlight to the new
				// selection.
				ActiveItem = value;

				OnPropertyChanged("SelectedItem");
			}
		}

		public Binding SelectedItemBinding
		{
			get { return selectedItemBinding; }
			set
			{
				if (selectedItemBinding == value)
				{
					return;
				}

				if (selectedItemBinding != null)
				{
					selectedItemBinding.Dispose();
				}
				selectedItemBinding = value;
				if (selectedItemBinding != null)
				{
					// The binding drives SelectedItem on this control; UpdateTarget applies the
					// source's current value at once, after the previous binding was disposed.
					selectedItemBinding.Target = this;
					selectedItemBinding.TargetPath = "SelectedItem";

					selectedItemBinding.UpdateTarget();
				}

				OnPropertyChanged("SelectedItemBinding");
			}
		}

		#endregion

		#region Items

		public Binding ItemTitleBinding
		{
			get { return itemTitleBinding; }
			set
			{
				if (itemTitleBinding == value)
				{
					return;
				}

				itemTitleBinding = value;
				OnPropertyChanged("ItemTitleBinding");
			}
		}

		public MBFont ItemTitleFont
		{
			get { return itemTitleFont; }
			set
			{
				if (itemTitleFont == value)
				{
					return;
				}

				itemTitleFont = value;
				OnPropertyChanged("ItemTitleFont");
			}
		}

		public MBTextFlow ItemTitleTextFlow
		{
			get { return itemTitleTextFlow; }
			set
			{
				if (itemTitleTextFlow == value)
				{
					return;
				}

				itemTitleTextFlow = value;
				OnPropertyChanged("ItemTitleTextFlow");
			}
		}

		public Binding ItemDetailsBinding
		{
			get { return itemDetailsBinding; }
			set
			{
				if (itemDetailsBinding == value)
				{
					return;
				}

				itemDetailsBinding = value;
				OnPropertyChanged("ItemDetailsBinding");
			}
		}

		public MBTextFlow ItemDetailsTextFlow
		{
			get { return itemDetailsTextFlow; }
			set
			{
				if (itemDetailsTextFlow == value)
				{
					return;
				}

				itemDetailsTextFlow = value;
				OnPropertyChanged("ItemDetailsWrapping");
			}
		}

		public int ItemDetailsMaxLines
		{
			get { return itemDetailsMaxLines; }
			set
			{
				if (itemDetailsMaxLines == value)
				{
					return;
				}

				itemDetailsMaxLines = value;
				OnPropertyChanged("ItemDetailsMaxLines");
			}
		}

		public BindingBase ItemImageBinding
		{
			get { return itemImageBinding; }
			set
			{
				if (itemImageBinding == value)
				{
					return;
				}

				itemImageBinding = value;
				OnPropertyChanged("ItemImageBinding");
			}
		}

		#endregion

		#region Appearance

		public virtual int RowHeight
		{
			get
			{
				// -1 means unset, so a fresh picker reports 60 until RowHeight is assigned.
				if (rowHeight != -1)
				{
					return rowHeight;
				}

				return 60;
			}
			set
			{
				if (rowHeight == value)
				{
					return;
				}

				rowHeight = value;
				if (table != null)
				{
					table.RowHeight = RowHeight;
				}

				OnPropertyChanged("RowHeight");
			}
		}

		public TableViewEmpty EmptyView
		{
			get { return emptyView; }
			set
			{
				if (emptyView == value)
				{
					return;
				}

				emptyView = value;
				if (table != null)
				{
					table.EmptyView = value;
				}

				OnPropertyChanged("EmptyView");
			}
		}

		#endregion

		protected virtual void OnActiveItemChanged()
		{
		}

		protected override void OnCompleted()
		{
			// Writes the field rather than the setter, skipping the round trip through ActiveItem
			// and the table; the notification still lets bindings see the committed value.
			selectedItem = ActiveItem;
			OnPropertyChanged("SelectedItem");

			base.OnCompleted();
		}

		protected override void OnDisposed()
		{
			SelectedItemBinding = null;
			base.OnDisposed();
		}

		protected virtual void OnItemRendered(TableViewCell cell, object item)
		{
			// Row taps set the activeItem field directly, so SelectActiveItem is not called back
			// into the table and no equality check runs.
			cell.Command = new Command<T>(i =>
			{
				activeItem = i;
				OnActiveItemChanged();
				OnPropertyChanged("ActiveItem");
			});

			cell.AdornerImage = new MBImage("Images/cell_icon_check_small");
			cell.AdornerImageColor = Colors.Theme;
			cell.AdornerImagePressColor = Colors.Theme;

			cell.TextFlow = itemTitleTextFlow;
			// The check adorner, theme text colour and bold font all follow the cell's IsSelected
			// state.
			cell.UpdateIsAdornerImageVisibleBinding(cell, "IsSelected");
			cell.UpdateTextColorBinding(
				cell, "IsSelected",
				new BooleanToColorConverter(Colors.Theme, Colors.BlackText));
			cell.UpdateTextFontBinding(cell, "IsSelected",
				new BooleanToFontConverter(itemTitleFont.AsBold(), itemTitleFont));

			// Only Binding and ThreadedBinding are applied to images; a MultiBinding throws
			// NotSupportedException, and any other BindingBase is ignored.
			if (itemImageBinding != null)
			{
				var binding = itemImageBinding as Binding;
				if (binding != null)
				{
					cell.UpdateImageBinding(item, binding.SourcePath, binding.Converter);
				}
				else if (itemImageBinding is MultiBinding)
				{
					throw new NotSupportedException();
				}
				else
				{
					var threadedBinding = itemImageBinding as ThreadedBinding;
					if (threadedBinding != null)
					{
						cell.UpdateImageBinding(item, threadedBinding.SourcePath, threadedBinding.Converter);
					}
				}
			}

			if (itemTitleBinding != null)
			{
				cell.UpdateTextBinding(item, itemTitleBinding.SourcePath, itemTitleBinding.Converter);
			}
			else
			{
				// Without a title binding, the row shows the item's ToString.
				cell.Text = item.ToString();
			}

			// Details text, flow and max lines are applied only when a details binding is set.
			if (itemDetailsBinding != null)
			{
				cell.DetailsTextFlow = itemDetailsTextFlow;
				cell.DetailsMaxLines = itemDetailsMaxLines;
				cell.UpdateDetailsTextBinding(item, itemDetailsBinding.SourcePath,
					itemDetailsBinding.Converter);
			}
		}

		#region Private Table

		private void SelectActiveItem(T item)
		{
			if (table == null)
			{
				return;
			}

			table.SelectedItem = item;
		}

		#endregion

		#region Theme

		private void InitializeTheme()
		{
			itemDetailsMaxLines = 1;
			itemTitleFont = Fonts.FontMediumLarge;
			itemTitleTextFlow = MBTextFlow.Truncate;
			// These defaults are set before table.RowHeight reads RowHeight below, which yields 60
			// here.
			rowHeight = -1;

			if (table == null)
			{
				table = new TableView<T>();
			}

			table.BackgroundColor = Colors.Transparent;
			table.RenderedCallback = OnItemRendered;
			table.RowHeight = RowHeight;
			table.SelectionStyle = MBTableViewSelectionStyle.Picker;

			AddControl(table);

			MBPickerPopupOverlay view = View;
			view.AddContent(table.View);
			view.DoneText = Strings.CommandDone;

			// Done follows whether ActiveItem is null, converted by NullToBooleanConverter.
			IsDoneEnabledBinding = new Binding(this,
				"ActiveItem", new NullToBooleanConverter());
		}

		#endregion

		#region Fields

		private TableView<T> table;
		private Binding itemTitleBinding;
		private MBFont itemTitleFont;
		private MBTextFlow itemTitleTextFlow;
		private Binding itemDetailsBinding;
		private MBTextFlow itemDetailsTextFlow;
		private int itemDetailsMaxLines;
		private BindingBase itemImageBinding;
		private int rowHeight;
		private T selectedItem;
		private Binding selectedItemBinding;
		private T activeItem;
		private TableViewEmpty emptyView;

		#endregion
	}

	/// <summary>
	/// Picker over plain values wrapped in PickerItemViewModel&lt;T&gt;. The base constructor
	/// themes the table first, then this class sets the header text and a title binding on Value.
	/// </summary>
	internal class SimplePickerPopupOverlay<T> : PickerPopupOverlay<PickerItemViewModel<T>>
	{
		public SimplePickerPopupOverlay() : this(null)
		{
		}

		public SimplePickerPopupOverlay(TableView<PickerItemViewModel<T>> table) : base(table)
		{
			InitializeTheme();
		}

		public IValueConverter ItemTitleConverter
		{
			get { return itemTitleConverter; }
			set
			{
				if (itemTitleConverter == value)
				{
					return;
				}

				itemTitleConverter = value;
				// The converter is written into the current ItemTitleBinding; a title binding
				// assigned later does not receive it.
				ItemTitleBinding.Converter = value;
				OnPropertyChanged("ItemTitleConverter");
			}
		}

		#region Theme

		private void InitializeTheme()
		{
			HeaderText = Strings.Choose;

			ItemTitleBinding = new Binding
			{
				SourcePath = "Value"
			};
		}

		#endregion

		#region Fields

		private IValueConverter itemTitleConverter;

		#endregion
	}

	internal class SimplePickerStringTableView : TableView<PickerItemViewModel<string>>
	{
		protected override TableViewSource<PickerItemViewModel<string>> CreateSource()
		{
			return new SimplePickerStringTableViewSource(this);
		}

		#region TableViewSource

		private class SimplePickerStringTableViewSource : TableViewSource<PickerItemViewModel<string>>
		{
			public SimplePickerStringTableViewSource(SimplePickerStringTableView table) : base(table)
			{
			}

			public override int GetViewHeight(int position)
			{
				PickerItemViewModel<string> item = GetItem(position);
				MBTableView view = Table.View;

				var rect = view.MeasureText(item.Value, Fonts.FontMedium,
					view.Width - MBMetrics.Scale(13, 13), MBTextFlow.WordWrap);
				// Height is measured in FontMedium, wrapped to the table width less a scaled
				// inset, then unscaled, rounded up to a 15-unit step, plus 30, with 60 as the
				// minimum: 20 gives 2 steps and 60, while 50 gives 4 steps and 90.
				var height = Math.Ceiling(MBMetrics.Unscale(rect.Height)/15f)*15d + 30;
				return Math.Max((int) height, 60);
			}
		}

		#endregion
	}

	/// <summary>
	/// View type for pickers; it adds nothing to MBSimplePopupOverlay, and the picker's View
	/// property casts the base view to it.
	/// </summary>
	internal class MBPickerPopupOverlay : MBSimplePopupOverlay
	{
	}
}
