// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Support.V8.Renderscript (RenderScript's
// blur, which really blurs the bitmap's pixels).
using System;
using Android.Content;
using Android.Graphics;

namespace Android.Support.V8.Renderscript
{
    public class RSIllegalArgumentException : Java.Lang.RuntimeException
    {
        public RSIllegalArgumentException(string message) : base(message) { }
    }

    public class RenderScript : Java.Lang.Object
    {
        private RenderScript()
        {
        }

        /// <summary>
        /// Here Create makes no context and ignores its argument, and Destroy does nothing. In
        /// RenderScript, Create starts a context and Destroy releases it.
        /// </summary>
        public static RenderScript Create(Context ctx)
        {
            return new RenderScript();
        }

        public void Destroy()
        {
        }
    }

    public class Element : Java.Lang.Object
    {
        internal Element()
        {
        }
    }

    /// <summary>ARGB pixels of a bitmap, copied in and out.</summary>
    public class Allocation : Java.Lang.Object
    {
        private Allocation(int width, int height)
        {
            Width = width;
            Height = height;
            Pixels = new int[width * height];
        }

        internal int Width { get; }
        internal int Height { get; }
        internal int[] Pixels { get; }

        public Element Element { get; } = new Element();

        public static Allocation CreateFromBitmap(RenderScript rs, Bitmap b)
        {
            var allocation = new Allocation(b.Width, b.Height);
            b.GetPixels(allocation.Pixels, 0, b.Width, 0, 0, b.Width, b.Height);
            return allocation;
        }

        public void CopyTo(Bitmap b)
        {
            if (b.Width != Width || b.Height != Height)
            {
                throw new RSIllegalArgumentException("Cannot update allocation from bitmap, sizes mismatch");
            }

            b.SetPixels(Pixels, 0, Width, 0, 0, Width, Height);
        }
    }

    /// <summary>A blur over each channel (three box passes, close to a Gaussian of the radius).</summary>
    public class ScriptIntrinsicBlur : Java.Lang.Object
    {
        private float radius = 5;
        private Allocation input;

        private ScriptIntrinsicBlur()
        {
        }

        /// <summary>
        /// The element is ignored here. RenderScript's Create throws RSIllegalArgumentException for
        /// any element other than U8 or U8_4.
        /// </summary>
        public static ScriptIntrinsicBlur Create(RenderScript rs, Element e)
        {
            return new ScriptIntrinsicBlur();
        }

        public void SetRadius(float radius)
        {
            if (radius <= 0 || radius > 25)
            {
                throw new RSIllegalArgumentException("Radius out of range (0 < r <= 25).");
            }

            this.radius = radius;
        }

        public void SetInput(Allocation ain)
        {
            input = ain;
        }

        public void ForEach(Allocation aout)
        {
            if (input == null || input.Width != aout.Width || input.Height != aout.Height)
            {
                throw new RSIllegalArgumentException("Input and output allocations must match.");
            }

            var pixels = (int[])input.Pixels.Clone();
            // This stub does no true Gaussian blur. It runs three horizontal-then-vertical box
            // passes of half-width radius/1.7, rounded, with a minimum of 1. For example, the
            // default 5 gives 3, so each output averages up to 7 pixels per pass, and fewer near
            // the edges.
            var box = Math.Max(1, (int)Math.Round(radius / 1.7));

            for (var pass = 0; pass < 3; pass++)
            {
                pixels = Box(pixels, input.Width, input.Height, box, true);
                pixels = Box(pixels, input.Width, input.Height, box, false);
            }

            Array.Copy(pixels, aout.Pixels, pixels.Length);
        }

        private static int[] Box(int[] source, int width, int height, int r, bool horizontal)
        {
            var result = new int[source.Length];
            var lines = horizontal ? height : width;
            var length = horizontal ? width : height;

            for (var line = 0; line < lines; line++)
            {
                for (var i = 0; i < length; i++)
                {
                    long a = 0, red = 0, g = 0, b = 0;
                    var count = 0;

                    for (var k = Math.Max(0, i - r); k <= Math.Min(length - 1, i + r); k++)
                    {
                        var p = horizontal ? source[line * width + k] : source[k * width + line];
                        a += (p >> 24) & 0xff;
                        red += (p >> 16) & 0xff;
                        g += (p >> 8) & 0xff;
                        b += p & 0xff;
                        count++;
                    }

                    var value = (int)((a / count) << 24 | (red / count) << 16 | (g / count) << 8 | (b / count));
                    result[horizontal ? line * width + i : i * width + line] = value;
                }
            }

            return result;
        }
    }
}
