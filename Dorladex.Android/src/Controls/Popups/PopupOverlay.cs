/*
 * Wraps an MBPopupOverlay view in a bindable controller. Each appearance property reads and writes
 * the view directly and raises a change notification only when the value differs. Each matching
 * Binding property disposes the previous binding, targets the new one at the same-named property
 * on this controller and calls UpdateTarget, so the source value applies immediately. The view's
 * CancelClicked event, raised by the close button or a tap outside, reaches OnCanceled, which runs
 * CancelCommand. OnDisposed clears every binding and unhooks the event before the base teardown.
 */
using System;
using Dorladex.Data;
using MBPopupOverlay = Dorladex.Controls.Popups.MBPopupOverlay;

namespace Dorladex.Controls.Popups
{
	internal class PopupOverlay : PageOverlay
	{
		public PopupOverlay() : this(new MBPopupOverlay())
		{
		}

		/// <summary>
		/// Subclasses pass their own view here; View casts the base view back to MBPopupOverlay, so
		/// it must be one.
		/// </summary>
		protected PopupOverlay(MBPopupOverlay overlay) : base(overlay)
		{
			InitializeTheme();
		}

		/// <summary>
		/// Hides the base View with the concrete type so the forwarding properties can reach popup
		/// members.
		/// </summary>
		public new MBPopupOverlay View
		{
			get { return (MBPopupOverlay)base.View; }
		}

		#region Overlay

		public ICommand CancelCommand
		{
			get { return cancelCommand; }
			set
			{
				// Compared by reference; assigning the same command again raises no notification.
				if (cancelCommand == value)
				{
					return;
				}

				cancelCommand = value;
				OnPropertyChanged("CancelCommand");
			}
		}

		public bool IsCancelOnTapOutsideEnabled
		{
			// There is no backing field: the view holds the state, so a change made on the view
			// directly shows here but raises no notification from this controller.
			get { return View.IsCancelOnTapOutsideEnabled; }
			set
			{
				if (View.IsCancelOnTapOutsideEnabled == value)
				{
					return;
				}

				View.IsCancelOnTapOutsideEnabled = value;

				OnPropertyChanged("IsCancelOnTapOutsideEnabled");
			}
		}

		public Binding IsCancelOnTapOutsideEnabledBinding
		{
			get { return isCancelOnTapOutsideEnabledBinding; }
			set
			{
				if (isCancelOnTapOutsideEnabledBinding == value)
				{
					return;
				}

				// Same pattern as every Binding property here: the old binding is disposed, then
				// the new one is aimed at IsCancelOnTapOutsideEnabled on this controller.
				// Assigning null only disposes.
				if (isCancelOnTapOutsideEnabledBinding != null)
				{
					isCancelOnTapOutsideEnabledBinding.Dispose();
				}
				isCancelOnTapOutsideEnabledBinding = value;
				if (isCancelOnTapOutsideEnabledBinding != null)
				{
					isCancelOnTapOutsideEnabledBinding.Target = this;
					isCancelOnTapOutsideEnabledBinding.TargetPath = "IsCancelOnTapOutsideEnabled";

					// Applies the source's current value right away rather than waiting for the
					// source to change.
					isCancelOnTapOutsideEnabledBinding.UpdateTarget();
				}

				OnPropertyChanged("IsCancelOnTapOutsideEnabledBinding");
			}
		}

		public bool IsCloseVisible
		{
			get { return View.IsCloseVisible; }
			set
			{
				if (View.IsCloseVisible == value)
				{
					return;
				}

				View.IsCloseVisible = value;

				OnPropertyChanged("IsCloseVisible");
			}
		}

		public Binding IsCloseVisibleBinding
		{
			get { return isCloseVisibleBinding; }
			set
			{
				if (isCloseVisibleBinding == value)
				{
					return;
				}

				if (isCloseVisibleBinding != null)
				{
					isCloseVisibleBinding.Dispose();
				}
				isCloseVisibleBinding = value;
				if (isCloseVisibleBinding != null)
				{
					isCloseVisibleBinding.Target = this;
					isCloseVisibleBinding.TargetPath = "IsCloseVisible";
					isCloseVisibleBinding.UpdateTarget();
				}

				OnPropertyChanged("IsCloseVisibleBinding");
			}
		}

		public MBColor CloseColor
		{
			get { return View.CloseColor; }
			set
			{
				if (MBColor.Equals(View.CloseColor, value))
				{
					return;
				}

				View.CloseColor = value;

				OnPropertyChanged("CloseColor");
			}
		}

		public Binding CloseColorBinding
		{
			get { return closeColorBinding; }
			set
			{
				if (closeColorBinding == value)
				{
					return;
				}

				if (closeColorBinding != null)
				{
					closeColorBinding.Dispose();
				}
				closeColorBinding = value;
				if (closeColorBinding != null)
				{
					closeColorBinding.Target = this;
					closeColorBinding.TargetPath = "CloseColor";

					closeColorBinding.UpdateTarget();
				}

				OnPropertyChanged("CloseColorBinding");
			}
		}

		public MBColor ClosePressColor
		{
			get { return View.ClosePressColor; }
			set
			{
				if (MBColor.Equals(View.ClosePressColor, value))
				{
					return;
				}

				View.ClosePressColor = value;

				OnPropertyChanged("ClosePressColor");
			}
		}

		public Binding ClosePressColorBinding
		{
			get { return closePressColorBinding; }
			set
			{
				if (closePressColorBinding == value)
				{
					return;
				}

				if (closePressColorBinding != null)
				{
					closePressColorBinding.Dispose();
				}
				closePressColorBinding = value;
				if (closePressColorBinding != null)
				{
					closePressColorBinding.Target = this;
					closePressColorBinding.TargetPath = "ClosePressColor";

					closePressColorBinding.UpdateTarget();
				}

				OnPropertyChanged("ClosePressColorBinding");
			}
		}

		public MBColor OverlayColor
		{
			get { return View.OverlayColor; }
			set
			{
				if (MBColor.Equals(View.OverlayColor, value))
				{
					return;
				}

				View.OverlayColor = value;

				OnPropertyChanged("OverlayColor");
			}
		}

		public Binding OverlayColorBinding
		{
			get { return overlayColorBinding; }
			set
			{
				if (overlayColorBinding == value)
				{
					return;
				}

				if (overlayColorBinding != null)
				{
					overlayColorBinding.Dispose();
				}
				overlayColorBinding = value;
				if (overlayColorBinding != null)
				{
					overlayColorBinding.Target = this;
					overlayColorBinding.TargetPath = "OverlayColor";
					overlayColorBinding.UpdateTarget();
				}

				OnPropertyChanged("OverlayColorBinding");
			}
		}

		public MBImage OverlayBackgroundImage
		{
			get { return View.OverlayBackgroundImage; }
			set
			{
				if (MBImage.Equals(View.OverlayBackgroundImage, value))
				{
					return;
				}

				// The view disposes the image it held before, so an image replaced through this
				// property should not be reused.
				View.OverlayBackgroundImage = value;

				OnPropertyChanged("OverlayBackgroundImage");
			}
		}

		public Binding OverlayBackgroundImageBinding
		{
			get { return overlayBackgroundImageBinding; }
			set
			{
				if (overlayBackgroundImageBinding == value)
				{
					return;
				}

				if (overlayBackgroundImageBinding != null)
				{
					overlayBackgroundImageBinding.Dispose();
				}
				overlayBackgroundImageBinding = value;
				if (overlayBackgroundImageBinding != null)
				{
					overlayBackgroundImageBinding.Target = this;
					overlayBackgroundImageBinding.TargetPath = "OverlayBackgroundImage";

					overlayBackgroundImageBinding.UpdateTarget();
				}

				OnPropertyChanged("OverlayBackgroundImageBinding");
			}
		}

		public MBImageScaling OverlayBackgroundImageScaling
		{
			get { return View.OverlayBackgroundImageScaling; }
			set
			{
				if (View.OverlayBackgroundImageScaling == value)
				{
					return;
				}

				View.OverlayBackgroundImageScaling = value;

				OnPropertyChanged("OverlayBackgroundImageScaling");
			}
		}

		public Binding OverlayBackgroundImageScalingBinding
		{
			get { return overlayBackgroundImageScalingBinding; }
			set
			{
				if (overlayBackgroundImageScalingBinding == value)
				{
					return;
				}

				if (overlayBackgroundImageScalingBinding != null)
				{
					overlayBackgroundImageScalingBinding.Dispose();
				}
				overlayBackgroundImageScalingBinding = value;
				if (overlayBackgroundImageScalingBinding != null)
				{
					overlayBackgroundImageScalingBinding.Target = this;
					overlayBackgroundImageScalingBinding.TargetPath = "OverlayBackgroundImageScaling";

					overlayBackgroundImageScalingBinding.UpdateTarget();
				}

				OnPropertyChanged("OverlayBackgroundImageScalingBinding");
			}
		}

		public bool FillBottomEdge
		{
			get { return View.FillBottomEdge; }
			set
			{
				if (View.FillBottomEdge == value)
				{
					return;
				}

				// Changes where the view's background image ends relative to its rounded fill at
				// the bottom; the view redraws itself.
				View.FillBottomEdge = value;

				OnPropertyChanged("FillBottomEdge");
			}
		}

		public Binding FillBottomEdgeBinding
		{
			get { return fillBottomEdgeBinding; }
			set
			{
				if (fillBottomEdgeBinding == value)
				{
					return;
				}

				if (fillBottomEdgeBinding != null)
				{
					fillBottomEdgeBinding.Dispose();
				}
				fillBottomEdgeBinding = value;
				if (fillBottomEdgeBinding != null)
				{
					fillBottomEdgeBinding.Target = this;
					fillBottomEdgeBinding.TargetPath = "FillBottomEdge";

					fillBottomEdgeBinding.UpdateTarget();
				}

				OnPropertyChanged("FillBottomEdgeBinding");
			}
		}

		/// <summary>
		/// The command runs with a null parameter; with no command set, cancelling does nothing
		/// here.
		/// </summary>
		protected virtual void OnCanceled()
		{
			if (cancelCommand != null)
			{
				cancelCommand.Execute(null);
			}
		}

		protected override void OnDisposed()
		{
			// Assigning null through each setter disposes its binding; this runs before the event
			// is unhooked and before the base disposal.
			CloseColorBinding = null;
			ClosePressColorBinding = null;
			IsCancelOnTapOutsideEnabledBinding = null;
			IsCloseVisibleBinding = null;
			OverlayBackgroundImageBinding = null;
			OverlayColorBinding = null;
			OverlayBackgroundImageScalingBinding = null;
			FillBottomEdgeBinding = null;
			// Unhooking stops the view's event from still pointing at this disposed controller.
			View.CancelClicked -= OnCancelClicked;

			base.OnDisposed();
		}

		#endregion

		#region Event Handlers

		private void OnCancelClicked(object sender, EventArgs e)
		{
			OnCanceled();
		}

		#endregion

		#region Theme

		private void InitializeTheme()
		{
			// Subscribed once during construction and removed in OnDisposed.
			View.CancelClicked += OnCancelClicked;
		}

		#endregion

		#region Fields

		/// <summary>
		/// The Binding fields below belong to this controller; each is disposed when replaced or on
		/// disposal.
		/// </summary>
		private ICommand cancelCommand;
		private Binding isCancelOnTapOutsideEnabledBinding;
		private Binding isCloseVisibleBinding;
		private Binding overlayColorBinding;
		private Binding closeColorBinding;
		private Binding closePressColorBinding;
		private Binding overlayBackgroundImageBinding;
		private Binding overlayBackgroundImageScalingBinding;
		private Binding fillBottomEdgeBinding;

		#endregion
	}
}
