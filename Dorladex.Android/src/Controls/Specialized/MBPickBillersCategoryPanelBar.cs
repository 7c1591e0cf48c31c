/*
 * Draws a fixed-width strip filled with the panel color. The panel measures it and places it along
 * its right edge, at full height.
 */
using System;
namespace Dorladex.Controls.Specialized
{
    internal class MBPickBillersCategoryPanelBar : MBView
    {
        /// <summary>
        /// Only the width is fixed. OnMeasure always returns this width and the full height it is
        /// offered.
        /// </summary>
        static readonly float BarWidth = ((float)(MBMetrics.Scale(10)));
        private MBColor color;
        public MBPickBillersCategoryPanelBar() : base()
        {
            SetDrawingEnabled(true);
        }
        public MBPickBillersCategoryPanelBar(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }
        public MBColor Color
        {
            get
            {
                return (color);
            }
            set
            {
                // Compared by reference, and only a redraw is requested, since the color does not
                // change the size.
                if (((object)color != (object)value))
                {
                    color = value;
                    this.SetNeedsDisplay();
                }
            }
        }
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return (new MBSizeF(BarWidth, size.Height));
        }
        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF rect = this.GetRelativeFrame();
            canvas.SaveState();
            canvas.SetFillColor((color));
            // The whole relative frame is filled, so the strip is exactly as large as the frame
            // the panel gives it.
            canvas.FillRect((rect));
            canvas.RestoreState();
            base.OnDraw(canvas);
        }
    }
}
