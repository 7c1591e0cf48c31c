/*
 * Fills shapes with a sweep gradient that runs around the centre of the target rectangle, from the
 * first colour to the second. Ellipses and paths are filled by clipping to the current canvas path
 * and then filling the whole rectangle. The shader is cleared after each fill, so later fills are
 * plain.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
    internal class MBAngleGradient : IMBGradient, IDisposable
    {
        private MBColor color1, color2;

        public MBAngleGradient(MBColor color1, MBColor color2)
        {
            this.color1 = color1;
            this.color2 = color2;
        }

        public void Dispose()
        {
        }

        public void FillEllipse(MBCanvas canvas, MBRectangleF rect)
        {
            var path = new Path();

            path.AddOval(rect, Path.Direction.Cw);

            canvas.AddPath(path);

            this.FillPath(canvas, rect);
        }

        public void FillPath(MBCanvas canvas, MBRectangleF rect)
        {
            canvas.ClipToPath();
            this.FillRect(canvas, rect);
        }

        public void FillRect(MBCanvas canvas, MBRectangleF rect)
        {
            var centerX = rect.X + rect.Width / 2;
            var centerY = rect.Y + rect.Height / 2;
            // The centre of a rect at (10, 20) sized 100 by 40 is (60, 40).
            var shader = new SweepGradient(centerX, centerY, this.color1, this.color2);

            canvas.AndroidSetFillShader(shader);
            canvas.FillRect(rect);
            canvas.AndroidSetFillShader(null);
        }
    }
}
