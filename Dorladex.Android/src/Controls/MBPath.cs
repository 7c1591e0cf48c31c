/*
 * Thin wrapper around an Android Path that builds shapes through move, line, arc, rectangle and
 * close calls, and converts implicitly to Path for canvas use.
 */
using Android.Graphics;

namespace Dorladex.Controls
{
    internal class MBPath
    {
        private Path path;

        public MBPath()
        {
            this.path = new Path();
        }

        public void AddArc(float x, float y, float radius, float angleStart, float angleEnd, bool clockwise)
        {
            // Square bounds of the circle: centre 10, 10 with radius 5 gives left 5, top 5, right
            // 15, bottom 15.
            var rect = new RectF(x - radius, y - radius, x + radius, y + radius);

            this.path.AddArc(rect, angleStart, angleEnd);
        }

        public void AddLineTo(float x, float y)
        {
            this.path.LineTo(x, y);
        }

        public void AddRect(MBRectangleF rect)
        {
            // NOTE: MBRectangleF implicitly converts to RectF.
            this.path.AddRect(rect, Path.Direction.Cw);
        }

        public void ClosePath()
        {
            this.path.Close();
        }

        public void OpenPath(float x, float y)
        {
            this.path.MoveTo(x, y);
        }

        public static implicit operator Path(MBPath path) => path.path;
    }
}
