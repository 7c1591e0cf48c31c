/*
 * Control over an MBScrollView that forces a redraw of all views when it becomes visible and fits
 * each added child to the scroll view's relative frame.
 */
using Android.Graphics;

namespace Dorladex.Controls {
	class ScrollView : Control<MBScrollView> {
		public ScrollView () : base (new MBScrollView ()) {}

		public ScrollView (MBColor color) : base (new MBScrollView (color)) {}

		public override bool IsVisible {
			get { return base.IsVisible; }
			set {
				if (base.IsVisible != value) {
					base.IsVisible = value;
					if (value) {
						// Only a change to visible triggers the redraw.
						View.SetNeedsDisplayOnAllViews ();
					}
				}
			}
		}

		public bool IsBounceEnabled {
			get { return View.Bounces; }
			set {
				bool changed = View.Bounces != value;
				// Handed on even when equal: a new view's flag is false while its overscroll is on.
				View.Bounces = value;
				// The notification uses the view's property name Bounces, not IsBounceEnabled.
				if (changed)
					OnPropertyChanged ("Bounces");
			}
		}

		protected override void OnControlViewAdded (Control control) {
			base.OnControlViewAdded (control);
			control.UIView.SetFrame (View.GetRelativeFrame (), false);
		}
	}
}
