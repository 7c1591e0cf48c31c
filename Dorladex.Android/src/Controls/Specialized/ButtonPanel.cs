/*
 * Builds a horizontal row of equal-width buttons, one for each element of Items, with fixed gaps
 * between them. ButtonTextBinding and ButtonDefaultBinding act only as templates. Their SourcePath
 * is copied into new per-item bindings that supply each button's text and, through a converter,
 * its style. Each button's command is bound back to this panel's ButtonCommand, with the item as
 * the parameter. Only assigning a different Items reference rebuilds the row, so both templates
 * must be set before Items.
 */
using System;
using System.Collections.Generic;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	internal class ButtonPanel<T> : HorizontalGrid
	{
		public ButtonPanel()
		{

		}


		private ICommand buttonCommand;
		public ICommand ButtonCommand
		{
			get => buttonCommand;
			set
			{
				if (buttonCommand != value)
				{
					buttonCommand = value;
					OnPropertyChanged(nameof(ButtonCommand));
				}
			}
		}

		private Binding buttonCommandBinding;
		public Binding ButtonCommandBinding
		{
			get => buttonCommandBinding;
			set
			{
				if (buttonCommandBinding != value)
				{
					if (buttonCommandBinding != null) { buttonCommandBinding.Dispose(); }
					buttonCommandBinding = value;
					if (buttonCommandBinding != null)
					{
						buttonCommandBinding.Target = this;
						buttonCommandBinding.TargetPath = nameof(ButtonCommand);
						buttonCommandBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ButtonCommandBinding));
				}
			}
		}


		/// <summary>
		/// This binding is never targeted, updated or disposed here; only its SourcePath is read
		/// when buttons are created. Changing it leaves existing buttons as they are.
		/// </summary>
		private Binding buttonDefaultBinding;
		public Binding ButtonDefaultBinding
		{
			get => buttonDefaultBinding;
			set
			{
				if (buttonDefaultBinding != value)
				{
					buttonDefaultBinding = value;
					OnPropertyChanged(nameof(ButtonDefaultBinding));
				}
			}
		}


		private Binding buttonTextBinding;
		public Binding ButtonTextBinding
		{
			get => buttonTextBinding;
			set
			{
				if (buttonTextBinding != value)
				{
					buttonTextBinding = value;
					OnPropertyChanged(nameof(ButtonTextBinding));
				}
			}
		}


		private IEnumerable<T> items;
		public IEnumerable<T> Items
		{
			get => items;
			set
			{
				// This is a reference comparison. Re-assigning the same collection instance does
				// nothing, so changes made inside that collection do not rebuild the buttons.
				if (items != value)
				{
					items = value;
					UpdateButtons();
					OnPropertyChanged(nameof(Items));
				}
			}
		}

		private Binding itemsBinding;
		public Binding ItemsBinding
		{
			get => itemsBinding;
			set
			{
				if (itemsBinding != value)
				{
					if (itemsBinding != null) { itemsBinding.Dispose(); }
					itemsBinding = value;
					if (itemsBinding != null)
					{
						itemsBinding.Target = this;
						itemsBinding.TargetPath = nameof(Items);
						itemsBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(ItemsBinding));
				}
			}
		}


		protected override void OnDisposed()
		{
			ItemsBinding = null;
			base.OnDisposed();
		}

		private void UpdateButtons()
		{
			// Existing cells are cleared first. If either template or Items is null, the panel is
			// left empty.
			RemoveAll();
			if (buttonTextBinding != null && buttonDefaultBinding != null && items != null)
			{
				bool first = true;
				foreach (var item in items)
				{
					Button button = CreateButton(item);
					if (!first)
					{
						// A gap goes before every button except the first. Example: three items
						// give button, 10 gap, button, 10 gap, button, which is five cells. The
						// three star cells share the remaining width equally.
						Add(MBGridSizing.Fixed, 10);
					}
					first = false;
					Add(MBGridSizing.Star, 1, button);
				}
			}
		}

		private Button CreateButton(T item)
		{
			var textBinding = new Binding
			{
				Source = item,
				SourcePath = buttonTextBinding.SourcePath
			};
			var defaultBinding = new Binding
			{
				Converter = new ButtonPanelDefaultToStyleConverter(),
				Source = item,
				SourcePath = buttonDefaultBinding.SourcePath,
			};
			return new Button
			{
				CommandBinding = new Binding(this, nameof(ButtonCommand)),
				CommandParameter = item,
				StyleBinding = defaultBinding,
				TextBinding = textBinding,
				TextFont = Fonts.FontMediumNarrowBold,
			};
		}
	}
}
