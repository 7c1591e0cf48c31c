/*
 * Wraps a native MBReviewOverlay in a popup overlay. Its prompt, satisfied, unsatisfied and
 * support sections are filled with FormGrid controls and shown or hidden through three flags. The
 * flags live on the native view and raise PropertyChanged only on a real change. Each flag has a
 * Binding property that disposes the binding it replaces, targets the flag and pulls its value at
 * once. Disposal clears all three bindings before the base overlay disposes.
 */
using Dorladex.Controls.Popups;
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
	internal class ReviewOverlay : PopupOverlay
	{
		public ReviewOverlay() : base(new MBReviewOverlay())
		{

		}

		/// <summary>
		/// This hides the base View with a typed version. The cast holds because the constructor
		/// hands the base an MBReviewOverlay.
		/// </summary>
		public new MBReviewOverlay View => (MBReviewOverlay)base.View;

		public bool IsSatisfiedVisible
		{
			get => View.IsSatisfiedVisible;
			set
			{
				if (View.IsSatisfiedVisible != value)
				{
					View.IsSatisfiedVisible = value;
					OnPropertyChanged(nameof(IsSatisfiedVisible));
				}
			}
		}


		private Binding isSatisfiedVisibleBinding;
		public Binding IsSatisfiedVisibleBinding
		{
			get => isSatisfiedVisibleBinding;
			set
			{
				if (isSatisfiedVisibleBinding != value)
				{
					if (isSatisfiedVisibleBinding != null) { isSatisfiedVisibleBinding.Dispose(); }
					isSatisfiedVisibleBinding = value;
					if (isSatisfiedVisibleBinding != null)
					{
						isSatisfiedVisibleBinding.Target = this;
						isSatisfiedVisibleBinding.TargetPath = nameof(IsSatisfiedVisible);
						isSatisfiedVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsSatisfiedVisibleBinding));
				}
			}
		}


		public bool IsUnsatisfiedVisible
		{
			get => View.IsUnsatisfiedVisible;
			set
			{
				if (View.IsUnsatisfiedVisible != value)
				{
					View.IsUnsatisfiedVisible = value;
					OnPropertyChanged(nameof(IsUnsatisfiedVisible));
				}
			}
		}

		private Binding isUnsatisfiedVisibleBinding;
		public Binding IsUnsatisfiedVisibleBinding
		{
			get => isUnsatisfiedVisibleBinding;
			set
			{
				if (isUnsatisfiedVisibleBinding != value)
				{
					if (isUnsatisfiedVisibleBinding != null) { isUnsatisfiedVisibleBinding.Dispose(); }
					isUnsatisfiedVisibleBinding = value;
					if (isUnsatisfiedVisibleBinding != null)
					{
						isUnsatisfiedVisibleBinding.Target = this;
						isUnsatisfiedVisibleBinding.TargetPath = nameof(IsUnsatisfiedVisible);
						isUnsatisfiedVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsUnsatisfiedVisibleBinding));
				}
			}
		}


		public bool IsSupportVisible
		{
			get => View.IsSupportVisible;
			set
			{
				if (View.IsSupportVisible != value)
				{
					View.IsSupportVisible = value;
					OnPropertyChanged(nameof(IsSupportVisible));
				}
			}
		}

		private Binding isSupportVisibleBinding;
		public Binding IsSupportVisibleBinding
		{
			get => isSupportVisibleBinding;
			set
			{
				if (isSupportVisibleBinding != value)
				{
					if (isSupportVisibleBinding != null) { isSupportVisibleBinding.Dispose(); }
					isSupportVisibleBinding = value;
					if (isSupportVisibleBinding != null)
					{
						isSupportVisibleBinding.Target = this;
						isSupportVisibleBinding.TargetPath = nameof(IsSupportVisible);
						isSupportVisibleBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(IsSupportVisibleBinding));
				}
			}
		}


		/// <summary>
		/// Each Add method first calls AddControl on this overlay, then passes the control's View
		/// to the matching section of the native view. The prompt section has no visibility flag in
		/// this class.
		/// </summary>
		public void AddPrompt(FormGrid control)
		{
			AddControl(control);
			View.AddPrompt(control.View);
		}

		public void AddSatisfied(FormGrid control)
		{
			AddControl(control);
			View.AddSatisfied(control.View);
		}

		public void AddUnsatisfied(FormGrid control)
		{
			AddControl(control);
			View.AddUnsatisfied(control.View);
		}

		public void AddSupport(FormGrid control)
		{
			AddControl(control);
			View.AddSupport(control.View);
		}

		/// <summary>
		/// Each binding is cleared through its setter, which disposes it and raises a change. The
		/// three are independent, so their order here does not matter.
		/// </summary>
		protected override void OnDisposed()
		{
			IsSatisfiedVisibleBinding = null;
			IsSupportVisibleBinding = null;
			IsUnsatisfiedVisibleBinding = null;
			base.OnDisposed();
		}
	}
}
