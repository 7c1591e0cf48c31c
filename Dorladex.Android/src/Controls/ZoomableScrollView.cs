/*
 * Wraps the zoomable scroll view as a control. It redraws all views when the control becomes
 * visible, maps a bounce switch onto the view's Bounces flag, and gives each added child view the
 * scroll view's relative frame.
 */
namespace Dorladex.Controls
{
    internal class ZoomableScrollView : Control<MBZoomableScrollView>
    {
        public ZoomableScrollView()
            : base(new MBZoomableScrollView())
        {
        }

        public ZoomableScrollView(MBColor color)
            : base(new MBZoomableScrollView(color))
        {
        }

        public override bool IsVisible
        {
            get { return base.IsVisible; }
            set
            {
                if (base.IsVisible != value)
                {
                    base.IsVisible = value;

                    if (value)
                    {
                        // Redraws every view under this one once it is shown again.
                        View.SetNeedsDisplayOnAllViews();
                    }
                }
            }
        }

        public bool IsBounceEnabled
        {
            get
            {
                return View.Bounces;
            }
            set
            {
                bool changed = View.Bounces != value;
                // Handed on even when equal: a new view's flag is false while its overscroll is on.
                View.Bounces = value;
                if (changed)
                    OnPropertyChanged("Bounces");
            }
        }

        protected override void OnControlViewAdded(Control control)
        {
            base.OnControlViewAdded(control);
            // The child starts with the frame this view's GetRelativeFrame returns; the view's
            // matrix then pans and zooms it.
            control.UIView.SetFrame(View.GetRelativeFrame(), false);
        }
    }
}
