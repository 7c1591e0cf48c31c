/*
 * Defines a list control that hands its items to a ListViewSource and mirrors the native view's
 * stuck-at-bottom flag. Items and IsStuckAtBottom can each be driven by a Binding, which this
 * control disposes when it is replaced or when the control is disposed.
 */
using System.Collections.ObjectModel;

using Dorladex.Data;

namespace Dorladex.Controls
{
	/// <summary>
	/// Control showing an observable collection through a source made by CreateSource, which both
	/// constructors create.
	/// </summary>
	abstract class ListView<T>: Control<MBListView>
	{
		Binding itemsBinding;
		Binding isStuckAtBottomBinding;
		ObservableCollection<T> items;
		ListViewSource<T> source;

		public ListView()
			: this(new MBListView())
		{
		}

		/// <summary>
		/// CreateSource is abstract and called from this constructor, so a subclass override runs
		/// before the subclass's own constructor body and cannot rely on state set there.
		/// </summary>
		protected ListView(MBListView view): base(view)
		{
			InitializeTheme();
		}

		public bool IsStuckAtBottom
		{
			get
			{
				return View.IsStuckAtBottom;
			}
			set
			{
				if (View.IsStuckAtBottom == value)
					return;

				View.IsStuckAtBottom = value;
				OnPropertyChanged("IsStuckAtBottom");
			}
		}

		public Binding IsStuckAtBottomBinding
		{
			get
			{
				return isStuckAtBottomBinding;
			}
			set
			{
				if (isStuckAtBottomBinding == value)
					return;

				if (isStuckAtBottomBinding != null)
					isStuckAtBottomBinding.Dispose();

				isStuckAtBottomBinding = value;

				if (isStuckAtBottomBinding != null)
				{
					isStuckAtBottomBinding.Target = this;
					isStuckAtBottomBinding.TargetPath = "IsStuckAtBottom";
					isStuckAtBottomBinding.UpdateTarget();
				}

				OnPropertyChanged("IsStuckAtBottomBinding");
			}
		}

		public ObservableCollection<T> Items
		{
			get
			{
				return items;
			}
			set
			{
				if (items == value)
					return;

				items = value;
				// The source is assumed non-null here; after disposal it is null and setting Items
				// would throw.
				source.Items = value;
			}
		}

		public Binding ItemsBinding
		{
			get
			{
				return itemsBinding;
			}
			set
			{
				if (itemsBinding == value)
					return;

				if (itemsBinding != null)
					itemsBinding.Dispose();

				itemsBinding = value;

				if (itemsBinding != null)
				{
					itemsBinding.Target = this;
					itemsBinding.TargetPath = "Items";
					itemsBinding.UpdateTarget();
				}

				OnPropertyChanged("ItemsBinding");
			}
		}

		/// <summary>
		/// Bindings are released before the source is disposed, so no binding update reaches a
		/// disposed source.
		/// </summary>
		protected override void OnDisposed()
		{
			IsStuckAtBottomBinding = null;
			ItemsBinding = null;
			if (source != null)
			{
				source.Dispose();
				source = null;
			}
			base.OnDisposed();
		}

		protected abstract ListViewSource<T> CreateSource();

		void InitializeTheme()
		{
			source = CreateSource();
			View.Source = source;
		}
	}
}
