/*
 * Base for popup pickers that list objects in a table, show a checkmark and a highlighted title on
 * the selected row, and report the outcome through done and cancel commands. Each property keeps
 * its value in a field and raises a change notification. Header, footer and items also reach the
 * table, but only once OnInitialized has created it. SelectedItem is the committed choice that
 * bindings read and write. ActiveItem is the row highlighted in the table: setting SelectedItem
 * also sets ActiveItem, and OnCompleted copies ActiveItem back into SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;

namespace Dorladex.Controllers {
	/// <summary>
	/// Subclasses can change behaviour through CreateTable, OnItemRendered, OnActiveItemChanged,
	/// OnShown, OnCompleted and OnCanceled.
	/// </summary>
	internal abstract class PickerController : PopupController {
		private string headerText;
		private ICommand commandDone;
		private string cancelText;
		private ICommand commandCancel;
		private BindingBase itemTitleBinding;
		private MBFont itemTitleFont;
		private MBTextFlow itemTitleTextFlow;
		private Binding itemDetailsBinding;
		private MBTextFlow itemDetailsTextFlow;
		private int itemDetailsMaxLines;
		private BindingBase itemImageBinding;
		/// <summary>
		/// Committed selection, exposed as SelectedItem and written by SelectedItemBinding.
		/// </summary>
		private object selectedItem;
		private Binding selectedItemBinding;
		/// <summary>
		/// Row currently highlighted in the table, which can differ from selectedItem until
		/// OnCompleted commits it.
		/// </summary>
		private object activeItem;
		private IEnumerable<object> items;
		private Binding itemsBinding;
		private TableView<object> table;
		private TableViewHeader header;
		private TableViewFooter footer;
		private BooleanToColorConverter converterTitleColor;
		private BooleanToFontConverter converterTitleFont;
		/// <summary>
		/// -1 means no explicit height, so RowHeight falls back to a default.
		/// </summary>
		private int rowHeight;

		protected PickerController(ViewModel model)
			: base(model) {
			// Defaults: localized cancel text, one details line, a medium-large title font and
			// truncated titles.
			cancelText			  = Dorladex.Resources.Strings.CommandCancel;
			itemDetailsMaxLines = 1;
			itemTitleFont		  = Fonts.FontMediumLarge;
			itemTitleTextFlow	  = MBTextFlow.Truncate;
			rowHeight			  = -1;
		}

		protected PickerController()
			: this(null) {
		}

		public TableViewHeader Header {
			get {
				return header;
			}
			set {
				// Before OnInitialized the table is null, so the header is only stored here and
				// applied later in OnInitialized.
				if (header != value) {
					header = value;
					if (table != null) {
						table.HeaderView = value;
					}

					OnPropertyChanged("Header");
				}
			}
		}

		public TableViewFooter Footer {
			get {
				return footer;
			}
			set {
				if (footer != value) {
					footer = value;
					if (table != null) {
						table.FooterView = value;
					}

					OnPropertyChanged("Footer");
				}
			}
		}

		public string HeaderText {
			get {
				return headerText;
			}
			set {
				if (headerText != value) {
					headerText = value;
					OnPropertyChanged("HeaderText");
				}
			}
		}

		public ICommand DoneCommand {
			get {
				return commandDone;
			}
			set {
				if (commandDone != value) {
					commandDone = value;
					OnPropertyChanged("DoneCommand");
				}
			}
		}

		public string CancelText {
			get {
				return cancelText;
			}
			set {
				if (cancelText != value) {
					cancelText = value;
					OnPropertyChanged("CancelText");
				}
			}
		}

		public ICommand CancelCommand {
			get {
				return commandCancel;
			}
			set {
				if (commandCancel != value) {
					commandCancel = value;
					OnPropertyChanged("CancelCommand");
				}
			}
		}

		public BindingBase ItemTitleBinding {
			get {
				return itemTitleBinding;
			}
			set {
				if (itemTitleBinding != value) {
					itemTitleBinding = value;
					OnPropertyChanged("ItemTitleBinding");
				}
			}
		}

		public MBFont ItemTitleFont {
			get {
				return itemTitleFont;
			}
			set {
				// The casts make this a reference comparison, which bypasses any == overload on
				// MBFont.
				if ((object)itemTitleFont != (object)value) {
					itemTitleFont = value;
					OnPropertyChanged("ItemTitleFont");
				}
			}
		}

		public MBTextFlow ItemTitleTextFlow {
			get {
				return itemTitleTextFlow;
			}
			set {
				if (itemTitleTextFlow != value) {
					itemTitleTextFlow = value;
					OnPropertyChanged("ItemTitleTextFlow");
				}
			}
		}

		public Binding ItemDetailsBinding {
			get {
				return itemDetailsBinding;
			}
			set {
				if (itemDetailsBinding != value) {
					itemDetailsBinding = value;
					OnPropertyChanged("ItemDetailsBinding");
				}
			}
		}

		public MBTextFlow ItemDetailsTextFlow {
			get {
				return itemDetailsTextFlow;
			}
			set {
				if (itemDetailsTextFlow != value) {
					itemDetailsTextFlow = value;
					OnPropertyChanged("ItemDetailsWrapping");
				}
			}
		}

		public int ItemDetailsMaxLines {
			get {
				return itemDetailsMaxLines;
			}
			set {
				if (itemDetailsMaxLines != value) {
					itemDetailsMaxLines = value;
					OnPropertyChanged("ItemDetailsMaxLines");
				}
			}
		}

		public BindingBase ItemImageBinding {
			get {
				return itemImageBinding;
			}
			set {
				if (itemImageBinding != value) {
					itemImageBinding = value;
					OnPropertyChanged("ItemImageBinding");
				}
			}
		}

		public object SelectedItem {
			get {
				return selectedItem;
			}
			set {
				// Setting SelectedItem also sets ActiveItem, so a value arriving from the model
				// highlights the matching row as well.
				if (selectedItem != value) {
					selectedItem = value;
					ActiveItem = value;
					OnPropertyChanged("SelectedItem");
				}
			}
		}

		public Binding SelectedItemBinding {
			get {
				return selectedItemBinding;
			}
			set {
				if (selectedItemBinding != value) {
					// The old binding is disposed before it is replaced. The new one is pointed at
					// this controller's SelectedItem property, and UpdateTarget pulls the current
					// source value into it at once.
					if (selectedItemBinding != null) {
						selectedItemBinding.Dispose();
					}

					selectedItemBinding = value;
					if (selectedItemBinding != null) {
						selectedItemBinding.Target = this;
						selectedItemBinding.TargetPath = "SelectedItem";
						selectedItemBinding.UpdateTarget();
					}

					OnPropertyChanged("SelectedItemBinding");
				}
			}
		}

		public object ActiveItem {
			get {
				return activeItem;
			}
			set {
				if (activeItem != value) {
					activeItem = value;
					OnActiveItemChanged();
					OnPropertyChanged("ActiveItem");
					SelectActiveItem(activeItem);
				}
			}
		}

		public IEnumerable<object> Items {
			get {
				return items;
			}
			set {
				// The comparison is by reference, so setting the same collection again does
				// nothing.
				if (items != value) {
					items = value;
					if (table != null) {
						// The table receives a copy in a new ObservableCollection, so later
						// changes to the source enumerable reach the table only when Items is set
						// to a different reference.
						table.Items = value != null ? new ObservableCollection<object>(value) : null;
					}

					OnPropertyChanged("Items");
				}
			}
		}

		public Binding ItemsBinding {
			get {
				return itemsBinding;
			}
			set {
				if (itemsBinding != value) {
					if (itemsBinding != null) {
						itemsBinding.Dispose();
					}

					itemsBinding = value;
					if (itemsBinding != null) {
						itemsBinding.Target = this;
						itemsBinding.TargetPath = "Items";
						itemsBinding.UpdateTarget();
					}

					OnPropertyChanged("ItemsBinding");
				}
			}
		}

		public int RowHeight {
			get {
				if (rowHeight != -1) {
					return rowHeight;
				}

				// Example: with rowHeight -1 and no details binding the result is 55, and with a
				// details binding it is 60. The table reads this value only once, in
				// OnInitialized.
				return itemDetailsBinding != null ? 60 : 55;
			}
			set {
				if (rowHeight != value) {
					rowHeight = value;
					OnPropertyChanged("RowHeight");
				}
			}
		}

		protected virtual void OnActiveItemChanged() {
		}

		protected virtual void OnShown() {
		}

		protected virtual void OnCompleted() {
			// Writes the field directly rather than through the setter, so ActiveItem is not
			// reassigned. The change notification still tells listeners about the committed value.
			selectedItem = ActiveItem;
			OnPropertyChanged("SelectedItem");
			if (commandDone != null) {
				// The done command receives null here, while a row tap passes the tapped item.
				commandDone.Execute(null);
			}
		}

		protected virtual void OnCanceled() {
			if (commandCancel != null) {
				commandCancel.Execute(null);
			}
		}

		protected override void OnInitialized() {
			// The table does not exist yet, so this only sets the field and fires
			// OnActiveItemChanged. The row is selected at the end of this method.
			ActiveItem				   = selectedItem;
			// Falls back to the localized "Choose" string when HeaderText is null.
			Title					   = HeaderText ?? Dorladex.Resources.Strings.Choose;
			OnShown();
			// The converters map a cell's IsSelected to the theme colour and a bold font, and to
			// black text and the regular font otherwise. They must exist before rows render,
			// because OnItemRendered uses them.
			converterTitleColor		   = new BooleanToColorConverter(Colors.Theme, Colors.BlackText);
			converterTitleFont		   = new BooleanToFontConverter(itemTitleFont.AsBold(), itemTitleFont);
			table					   = CreateTable();
			table.IsStandalone		   = true;
			table.RenderedCallback	   = OnItemRendered;
			table.RowHeight			   = RowHeight;
			table.SelectionStyle	   = MBTableViewSelectionStyle.Picker;
			AddControlView(table);
			table.HeaderView		   = header;
			table.FooterView		   = footer;
			table.Items				   = items != null ? new ObservableCollection<object>(items) : null;
			// The active row is selected only after the items have been assigned to the table.
			SelectActiveItem(activeItem);
			// The cancel button's label follows CancelText through a binding, and tapping it runs
			// OnCanceled.
			AddLeftBarButton(new NavigationBarTextButton { Command = new Command(OnCanceled), TextBinding = new Binding(this, "CancelText") });
		}

		protected override void OnPhysicalBackButtonPressed() {
			// When a cancel command is set, the back button runs it instead of the base behaviour.
			if (commandCancel != null) {
				commandCancel.Execute(null);
			} else {
				base.OnPhysicalBackButtonPressed();
			}
		}

		protected override void OnDisposed() {
			// Assigning null through the setters disposes the items and selected-item bindings.
			// The title and details bindings are only cleared.
			ItemsBinding		= null;
			ItemDetailsBinding  = null;
			ItemTitleBinding	= null;
			SelectedItemBinding = null;
			base.OnDisposed();
		}

		protected virtual void OnItemRendered(TableViewCell cell, object item) {
			// A tap writes the activeItem field directly, so SelectActiveItem is not called and
			// the highlight is left to the table. The done command then runs with the tapped item.
			cell.Command					   = new Command<object>(i => {
				activeItem = i;
				OnActiveItemChanged();
				OnPropertyChanged("ActiveItem");
				if (commandDone != null) {
					commandDone.Execute(i);
				}
			});
			cell.AdornerImage				   = new MBImage("Images/cell_icon_check_small");
			cell.AdornerImageColor			   = Colors.Theme;
			cell.AdornerImagePressColor		   = Colors.Theme;
			cell.TextFlow					   = itemTitleTextFlow;
			// The cell's own IsSelected drives the checkmark's visibility, the title colour and
			// the title font.
			cell.UpdateIsAdornerImageVisibleBinding(cell, "IsSelected");
			cell.UpdateTextColorBinding(cell, "IsSelected", converterTitleColor);
			cell.UpdateTextFontBinding(cell, "IsSelected", converterTitleFont);
			if (itemImageBinding != null) {
				Binding bv;
				// A Binding or ThreadedBinding is reapplied to this item with the same source path
				// and converter. A MultiBinding throws NotSupportedException, and any other type
				// leaves the cell without an image.
				if ((bv = itemImageBinding as Binding) != null) {
					cell.UpdateImageBinding(item, bv.SourcePath, bv.Converter);
				} else if (itemImageBinding is MultiBinding) {
					throw new NotSupportedException();
				} else if (itemImageBinding is ThreadedBinding bt) {
					cell.UpdateImageBinding(item, bt.SourcePath, bt.Converter);
				}
			}

			if (itemTitleBinding != null) {
				MultiBinding bm;
				// A MultiBinding is rebuilt for each item: each Binding is rebound to the item on
				// the same path, each ValueBinding is copied, and any other kind becomes a null
				// entry.
				if ((bm = itemTitleBinding as MultiBinding) != null) {
					cell.TextBinding = new MultiBinding(
						bm.Bindings.Select<BindingBase, BindingBase>(
								b => {
									Binding binding;
									if ((binding = b as Binding) != null) {
										return new Binding(item, binding.SourcePath);
									}

									ValueBinding valueBinding;
									if ((valueBinding = b as ValueBinding) != null) {
										return new ValueBinding(valueBinding.Value);
									}

									return null;
								}
							)
							.ToArray(),
						bm.Converter
					);
				} else {
					// Any title binding that is not a MultiBinding must be a Binding, since any
					// other BindingBase makes this cast throw InvalidCastException.
					Binding bv   = (Binding)itemTitleBinding;
					cell.UpdateTextBinding(item, bv.SourcePath, bv.Converter);
				}
			} else {
				// With no title binding, the row shows the item's ToString().
				cell.Text		 = item.ToString();
			}

			// Details appear only when a details binding is set, which also raises the default row
			// height to 60.
			if (itemDetailsBinding != null) {
				cell.DetailsTextFlow		= itemDetailsTextFlow;
				cell.DetailsMaxLines		= itemDetailsMaxLines;
				cell.UpdateDetailsTextBinding(item, itemDetailsBinding.SourcePath, itemDetailsBinding.Converter);
			}
		}

		protected virtual TableView<object> CreateTable() {
			return new TableView<object>();
		}

		private void SelectActiveItem(object item) {
			// Does nothing until OnInitialized has created the table.
			if (table == null) {
				return;
			}

			table.SelectedItem = item;
		}
	}
}
