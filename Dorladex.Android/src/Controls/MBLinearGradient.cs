/*
 * Fills shapes with a linear gradient that runs diagonally from the top-left to the bottom-right
 * of the given rectangle and repeats beyond it. The shader is built for each call from that
 * rectangle and removed after the fill. Paths are filled through the canvas's current path; an
 * ellipse is first added to that path as an oval.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
    internal class MBLinearGradient : IMBGradient, IDisposable
    {
        private MBColor colorStart, colorEnd;

        public MBLinearGradient(MBColor colorStart, MBColor colorEnd)
        {
            this.colorEnd = colorEnd;
            this.colorStart = colorStart;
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
            canvas.AndroidSetFillShader(CreateLinearGradient(rect));
            canvas.FillPath();
            canvas.AndroidSetFillShader(null);
        }

        public void FillRect(MBCanvas canvas, MBRectangleF rect)
        {
            canvas.AndroidSetFillShader(CreateLinearGradient(rect));
            canvas.FillRect(rect);
            canvas.AndroidSetFillShader(null);
        }

        private Shader CreateLinearGradient(MBRectangleF rect)
        {
            // For a rect at 0, 0 sized 100 by 50, the gradient goes from (0, 0) to (100, 50).
            return new LinearGradient(rect.X, rect.Y, rect.Right, rect.Bottom, colorStart, colorEnd, Shader.TileMode.Repeat);
        }
    }
}
