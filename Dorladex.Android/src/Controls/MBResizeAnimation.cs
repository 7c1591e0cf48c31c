/*
 * Animates a view's size toward a target size as progress goes from 0 to 1. Each frame lays the
 * view out at its frame origin, growing its width and height by the change since the last frame.
 * Options can also redraw the view, shift the siblings that follow it in the parent, or resize the
 * child whose bottom edge is lowest.
 */
using System;
using Android.Views;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// Resize animation.
	/// </summary>
	internal class MBResizeAnimation : MBBaseAnimation
	{
		#region Fields

		System.Drawing.Size size;
		Android.Views.View view;
		Android.Views.View viewLast;
		int stepWidth;
		int stepHeight;
		int diffHeight;
		int diffWidth;
		MBResizeAnimationOptions options;
		
		System.Drawing.Rectangle rect;
		System.Drawing.Rectangle rectLast;
		
		#endregion

		#region Constructors
		
		public MBResizeAnimation (Android.Views.View view, MBSizeF size, MBResizeAnimationOptions options)
		{
			this.options = options;
			this.size = (System.Drawing.Size)size;
			this.view = view;
		}

		public MBResizeAnimation (IntPtr handle, JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		#endregion
		
		#region MBBaseAnimation overrides

		protected override void OnStarted ()
		{
			// Save the diff we need to adjust.
			MBRectangleF rectF = view.GetRelativeFrame ();
			// Example: a target height of 200 and a current height of 150 give a diffHeight of 50,
			// spread across the animation.
			diffHeight = size.Height - (int)rectF.Height;
			diffWidth = size.Width - (int)rectF.Width;

			rect = (System.Drawing.Rectangle)view.GetFrame ();

			// See if we have the bottom child option and if so, attempt to find it.
			if (options.HasFlag (MBResizeAnimationOptions.ResizeBottomChild)) {

				var viewGroup = view as ViewGroup;
				if (viewGroup != null && viewGroup.ChildCount > 0) {

					var bottom = int.MinValue;
					Android.Views.View last = null;

					for (int i = 0, count = viewGroup.ChildCount; i < count; i++) {

						var child = viewGroup.GetChildAt (i);
						// The strict comparison keeps the earliest child when several share the
						// lowest bottom edge.
						if (child.Bottom > bottom) {
							bottom = child.Bottom;
							last = child;
						}

					}

					rectLast = (System.Drawing.Rectangle)last.GetFrame ();
					viewLast = last;

				} else {
					// With no children the option is cleared, so OnUpdate never touches the unset
					// viewLast.
					options &= ~MBResizeAnimationOptions.ResizeBottomChild;
				}
			}

		}

		protected override void OnUpdate (float progress)
		{
			var stepH = (int)(diffHeight * (float)progress);
			var stepW = (int)(diffWidth * (float)progress);

			// Only the increment since the previous frame is applied. Because it comes from
			// truncated running totals, the increments add up exactly to the full diff. Example:
			// with a diff of 50, progress 0.3 gives stepH 15, and if the last stepH was 10 then dh
			// is 5.
			var dh = stepH - stepHeight;
			var dw = stepW - stepWidth;

			this.stepHeight = stepH;
			this.stepWidth = stepW;

			// Adjust the bounds.
			rect.Height += dh;
			rect.Width += dw;

			// Layout
			view.Layout (rect.X, rect.Y, rect.Right, rect.Bottom);

			if (options.HasFlag (MBResizeAnimationOptions.Redraw)) {
				view.SetNeedsDisplay ();
			}

			// Move adjacent siblings.
			if (options.HasFlag (MBResizeAnimationOptions.MoveSiblingsVertical)) {
				// When both options are set, the vertical sibling move takes precedence.
				ForEachSibling ((child) => child.TranslationY += dh);
			} else if (options.HasFlag (MBResizeAnimationOptions.MoveSiblingsHorizontal)) {
				ForEachSibling ((child) => child.TranslationX += dw);
			}

			if (options.HasFlag (MBResizeAnimationOptions.ResizeBottomChild)) {
				rectLast.Height += dh;
				rectLast.Width += dw;
				viewLast.Layout (rectLast.X, rectLast.Y, rectLast.Right, rectLast.Bottom);
			}

		}

		#endregion

		void ForEachSibling (Action<Android.Views.View> callback)
		{
			// The view's parent must be a ViewGroup; only the children after the view's own index
			// are visited.
			var parent = (ViewGroup)view.Parent;
			for (int i = parent.IndexOfChild (view) + 1, count = parent.ChildCount; i < count; i++) {

				callback (parent.GetChildAt (i));

			}
		}
	}
}
