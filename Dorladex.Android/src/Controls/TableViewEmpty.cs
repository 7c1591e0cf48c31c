/*
 * Wraps an MBTableViewEmpty view as a control whose IsBoxed flag is forwarded to the view and
 * announced only on a real change. A binding assigned to IsBoxedBinding drives that flag, and
 * disposing the control drops the binding before base disposal.
 */
using Android.Content.Res;
using Android.Widget;
using Dorladex.Data;

namespace Dorladex.Controls
{
	internal class TableViewEmpty : Control<MBTableViewEmpty>
	{
		private Binding isBoxedBinding;

		/* Constructors */
		public TableViewEmpty() : base(new MBTableViewEmpty()) { }

		/* Properties */
		public Binding IsBoxedBinding
		{
			get { return isBoxedBinding; }
			set
			{
				// The old binding is disposed before the swap, so at most one binding targets this
				// control; reassigning the same binding does nothing.
				if (isBoxedBinding != value)
				{
					if (isBoxedBinding != null)
						isBoxedBinding.Dispose();

					isBoxedBinding = value;

					if (isBoxedBinding != null)
					{
						isBoxedBinding.Target = this;
						isBoxedBinding.TargetPath = "IsBoxed";
						// The bound value is pushed right away, so IsBoxed reflects the source as
						// soon as the binding is attached.
						isBoxedBinding.UpdateTarget();
					}

					OnPropertyChanged("IsBoxedBinding");
				}
			}
		}
		public bool IsBoxed
		{
			get { return View.IsBoxed; }
			set
			{
				if (View.IsBoxed != value)
				{
					View.IsBoxed = value;
					OnPropertyChanged("IsBoxed");
				}
			}
		}

		/* Methods */
		protected override void OnDisposed()
		{
			IsBoxedBinding = null;
			base.OnDisposed();
		}
	}
}
