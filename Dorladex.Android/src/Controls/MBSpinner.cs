/*
 * A Spinner that shows an object array as MBLabel views through an inner ArrayAdapter, with a
 * themed state background. The spinner keeps the items, formatter and font in its fields. The
 * adapter reads these fields directly every time it builds a view, so a change of formatter or
 * font only needs a data-changed notification. Setting Items also refills the adapter's own list,
 * which drives the item count.
 */
namespace Dorladex.Controls
{
	using System;
	using System.Drawing;
	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using DeviceName = Android.OS.Build;
	using OS = Android.OS.Build.VERSION;


	internal class MBSpinner : Android.Widget.Spinner
	{
		object[] items;
		MBFont font;
		Func<object, string> itemFormatter;


		/// <summary>
		/// The base receives the application Controller as its context, through a static helper,
		/// because the base call needs it before any instance code can run.
		/// </summary>
		public MBSpinner() : base(GetContext())
		{
			InitializeTheme();
		}
		/// <summary>
		/// This constructor does not run InitializeTheme, so no MBSpinnerAdapter is assigned and
		/// the property setters that cast Adapter depend on one being present.
		/// </summary>
		public MBSpinner
		(
			IntPtr ptr,
			JniHandleOwnership ownership
		) : base(ptr, ownership) { }


		public object[] Items
		{
			get
			{
				return this.items;
			}
			set
			{
				// The comparison is by reference, so putting back the same array after changing
				// its contents does not refresh the adapter.
				if(value != this.items)
				{
					this.items = value;
					var adapter = (MBSpinnerAdapter)this.Adapter;
					// Update adapter
					adapter.Clear();
					// A null array leaves the adapter empty after Clear.
					if(null != this.items)
					{
						adapter.AddAll(this.items);
						adapter.NotifyDataSetChanged();
					}
				}
			}
		}
        public Object SelectedItem
        {
            get
            {
                if (null != this.items)
                {
                    // Check range
                    var pos = this.SelectedItemPosition;
                    // Returns null when no array is set or the position is out of range, for
                    // example -1 when nothing is selected.
                    if (pos >= 0 && pos < this.items.Length)
                        return this.items[pos];
                }
                return null;
            }
        }
		public Func<object, string> ItemFormatter
		{
			get
			{
				return this.itemFormatter;
			}
			set
			{
				if(value != this.itemFormatter)
				{
					this.itemFormatter = value;
					((MBSpinnerAdapter)this.Adapter).NotifyDataSetChanged();
				}
			}
		}
		public MBFont Font
		{
			get
			{
				return this.font;
			}
			set
			{
				if(value != this.font)
				{
					this.font = value;
					((MBSpinnerAdapter)this.Adapter).NotifyDataSetChanged();
				}
			}
		}


        /// <summary>
        /// Disposes the adapter this spinner created and clears it before the base dispose.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Dispose adapater
                if (null != this.Adapter)
                {
                    this.Adapter.Dispose();
                    this.Adapter = null!;
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeTheme()
		{
			// Assign adapter
			this.Adapter = new MBSpinnerAdapter(this);
			// StateListDrawable checks entries in the order they were added and uses the first
			// match, so the stateless default has to come last.
			using(var drawable = new StateListDrawable())
			{
				// A negative attribute means that state must be absent, so this entry matches
				// focused but not pressed.
				drawable.AddState("Images/spinner_focused", global::Android.Resource.Attribute.StateFocused, -global::Android.Resource.Attribute.StatePressed);
				drawable.AddState("Images/spinner_pressed", global::Android.Resource.Attribute.StatePressed);
				drawable.AddState("Images/spinner_disabled", -global::Android.Resource.Attribute.StateEnabled);
				drawable.AddState("Images/spinner_default");
				this.Background = drawable;
			}
		}
		private static Android.Content.Context GetContext()
			=> DorladexApplication.Current.Controller!;

		private class MBSpinnerAdapter : Android.Widget.ArrayAdapter
		{
			private MBSpinner spinner;


			public MBSpinnerAdapter(MBSpinner spinner) : base(Android.App.Application.Context, 0)
			{
				this.spinner = spinner;
			}
			/// <summary>
			/// The item comes from the spinner's array by position, not from the adapter's copy. An
			/// existing MBLabel is reused when offered, and the formatter falls back to ToString
			/// when it is not set.
			/// </summary>
			public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
			{
				// Create label
				var item = this.spinner.items[position];
				var format = this.spinner.itemFormatter;
				MBLabel view = (convertView as MBLabel) ?? new MBLabel();
				// Remove focus from item
				view.Focusable = false;
				view.FocusableInTouchMode = false;
				// Assign values
				view.Font = this.spinner.font;
				view.Text = null != format ? format(item) : item.ToString();
				view.TextColor = Colors.BlackText;
				view.TextFlow = MBTextFlow.None;
				return view;
			}
			/// <summary>
			/// Builds the same label as the closed view, then adds padding of 3 on every side and
			/// white text for the open list.
			/// </summary>
			public override Android.Views.View GetDropDownView(int position, Android.Views.View convertView, ViewGroup parent)
			{
				var view = (MBLabel)GetView(position, convertView, parent);
				view.Padding = new MBThickness(3, 3, 3, 3);
				view.TextColor = Colors.WhiteText;
				return view;
			}
		}
	}
}
