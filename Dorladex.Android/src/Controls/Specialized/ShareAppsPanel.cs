/*
 * Shows one image button for each share-app item in a horizontal row, with equal gaps between
 * them. Tapping a button runs Command with that button's item as the parameter. The Items setter
 * and every collection change rebuild all the buttons, and an optional ItemsBinding pushes its
 * source value into Items. Buttons copy Command when they are built, so Command should be set
 * before Items. MBShareAppsPanel measures to the given width and the tallest child's height, then
 * spaces the children evenly.
 */
using System;
using System.Collections.ObjectModel;
using Dorladex.Data;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
	internal class ShareAppsPanel : Control<MBShareAppsPanel>
	{
		public ShareAppsPanel() : base(new MBShareAppsPanel())
		{
		}

		public Dorladex.ICommand Command {
			get
			{
				return command;
			}

			set
			{
				if (command != value)
				{
					command = value;
					OnPropertyChanged("Command");
				}
			}
		}

		public ObservableCollection<ShareAppViewModel> Items {
			get
			{
				return items;
			}

			set
			{
				// Reference comparison: assigning the same collection again does nothing, so no
				// rebuild happens.
				if (items != value)
				{
					if (items != null)
					{
						// The handler is removed first so the old collection can no longer rebuild
						// this panel, and then its buttons are dropped.
						items.CollectionChanged -= OnItemsCollectionChanged;
						RemoveAllButtons();
					}

					items = value;

					if (items != null)
					{
						items.CollectionChanged += OnItemsCollectionChanged;
						AddAllButtons();
					}

					OnPropertyChanged("Items");
				}
			}
		}

		public Dorladex.Data.Binding ItemsBinding {
			get
			{
				return itemsBinding;
			}

			set
			{
				if (itemsBinding != value)
				{
					if (itemsBinding != null)
					{
						itemsBinding.Dispose();
					}

					itemsBinding = value;

					if (itemsBinding != null)
					{
						itemsBinding.Target = this;
						// Aims the binding at the Items property; UpdateTarget copies the source
						// value in immediately.
						itemsBinding.TargetPath = "Items";
						itemsBinding.UpdateTarget();
					}

					OnPropertyChanged("ItemsBinding");
				}
			}
		}

		protected override void OnDisposed()
		{
			// Going through the setter disposes the binding before the collection is unhooked.
			ItemsBinding = null;

			if (items != null)
			{
				items.CollectionChanged -= OnItemsCollectionChanged;
				items = null;
			}

			base.OnDisposed();
		}

		void OnItemsCollectionChanged(object sender, EventArgs e)
		{
			// Any change, even a single add, rebuilds every button; individual items are not
			// tracked.
			RemoveAllButtons();
			AddAllButtons();
		}

		void RemoveAllButtons()
		{
			RemoveAllControls();
		}

		void AddAllButtons()
		{
			foreach (var item in items)
			{
				// The image comes from the item's Type through AppTypeToImageConverter. Pressing
				// shows a translucent black tint instead of a background change.
				var button = new Button
				{
					BackgroundColor = Colors.Transparent,
					BackgroundPressColor = Colors.Transparent,
					BorderThickness = MBThickness.Empty,
					Command = command,
					CommandParameter = item,
					Corners = MBCorners.None,
					ImageBinding = new Dorladex.Data.Binding(item, "Type", new AppTypeToImageConverter()),
					ImagePressColor = MBColor.FromArgb(0.2f, 0, 0, 0)
				};

				AddControlView(button);
			}
		}

		Dorladex.Data.Binding itemsBinding;
		ObservableCollection<ShareAppViewModel> items;
		Dorladex.ICommand command;
	}

	internal class MBShareAppsPanel : MBView
	{
		public MBShareAppsPanel()
		{
		}

		public MBShareAppsPanel(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// With no children the measured height stays 0.
			var height = 0.0f;

			for (int i = 0, count = ChildCount; i < count; i++)
			{
				// Measure the child for the given size and track the maximum height encountered.
				var childSize = GetChildAt(i).Measure(size);
				height = Math.Max(height, childSize.Height);
			}

			// Return the measured size.
			return new MBSizeF(size.Width, height);
		}

		protected override void OnLayout(bool changed)
		{
			// Retrieve the usable frame of this view.
			var frame = GetRelativeFrame();
			// Padding is removed from both sides; the children are measured against the remaining
			// width.
			frame.Width -= Padding * 2.0f;

			// Measure each child view and keep track of the width required.
			var sizes = new MBSizeF[ChildCount];
			var childrenWidth = 0.0f;

			for (int i = 0, count = sizes.Length; i < count; i++)
			{
				var childSize = GetChildAt(i).Measure(frame.Size);
				sizes[i] = childSize;
				childrenWidth += childSize.Width;
			}

			// Calculate the space between each child view.
			var spacing = (frame.Width - childrenWidth) / (sizes.Length + 1);

			// Layout each child view with the calculated space between them.
			var x = Padding;

			// Gaps come before the first child, between children and after the last one. Example:
			// a 360-wide panel with 20 padding leaves 320; three 40-wide children use 120, so each
			// of the four gaps is 50. The children land at 70, 160 and 250, and the last ends at
			// 290, one gap short of 360 minus 20. If the children are wider than 320, the spacing
			// turns negative.
			for (int i = 0, count = sizes.Length; i < count; i++)
			{
				x += spacing;
				// Every child is top-aligned at y 0 at its measured size.
				GetChildAt(i).SetFrame(new MBRectangleF(x, 0.0f, sizes[i].Width, sizes[i].Height), false);
				x += sizes[i].Width;
			}

			// Complete the layout.
			base.OnLayout(changed);
		}

		static readonly float Padding = MBMetrics.Scale(20);
	}
}
