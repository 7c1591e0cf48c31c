/*
 * Draws a filled triangular arrow pointing left or right inside a box a third of the button's
 * width and height, using a separate colour while the button is pressed.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Lang;
using Math = System.Math;

namespace Dorladex.Controls
{
    internal class MBCalendarArrowButton : MBButton
    {
        private MBCalendarArrowButtonDirection direction;
        public MBCalendarArrowButton(MBCalendarArrowButtonDirection direction) : base()
        {
            this.direction = direction;
            SetDrawingEnabled(true);
        }

        public MBCalendarArrowButton(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }
        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF f = GetRelativeFrame();
            // For a 40 by 40 frame, dx and dy are both 13, and the tip sits Math.Round(6.5) = 6
            // below midY, because Math.Round rounds halves to even.
            float dy = (float) Math.Round(f.Height/3);
            float dx = (float) Math.Round(f.Width/3);
            float midY = f.Height.Center(dy);
            float midX = f.Width.Center(dx);
            MBPath path = new MBPath();
            if (direction == MBCalendarArrowButtonDirection.Left)
            {
                // For the left arrow, the path starts at the box's right edge, goes to the tip on
                // its left side, then runs back along the right edge and closes.
                path.OpenPath(midX + dx, midY);
                path.AddLineTo(midX, midY + (float) Math.Round(dy/2));
                path.AddLineTo(midX + dx, midY + dy);
                path.AddLineTo(midX + dx, midY);
                path.ClosePath();
            }
            else
            {
                // The right arrow mirrors this, with the tip on the right side.
                path.OpenPath(midX, midY);
                path.AddLineTo(midX + dx, midY + (float) Math.Round(dy/2));
                path.AddLineTo(midX, midY + dy);
                path.AddLineTo(midX, midY);
                path.ClosePath();
            }
            canvas.SaveState();
            canvas.SetFillColor(IsPressed ? Colors.CalendarArrowButtonPress : Colors.CalendarArrowButton);
            canvas.AddPath(path);
            canvas.FillPath();
            canvas.RestoreState();
        }
    }
}
