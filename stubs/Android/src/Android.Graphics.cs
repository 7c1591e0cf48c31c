// Stands in for Mono.Android: Android.Graphics. Bitmaps hold real ARGB pixels (blank unless set) and encode to
// PNG; decoding reads an image's size (PNG, JPEG, GIF) and gives a blank bitmap of that size. Canvas draws
// nothing but remembers the text drawn into each view (see View.DrawnText); Paint measures text with a fixed
// width per character (half the text size) and fixed font metrics.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Android.Views;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b)
            : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
        }

        public byte A { get { return (byte)((argb >> 24) & 0xff); } }
        public byte R { get { return (byte)((argb >> 16) & 0xff); } }
        public byte G { get { return (byte)((argb >> 8) & 0xff); } }
        public byte B { get { return (byte)(argb & 0xff); } }

        public static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }
        public static Color White { get { return new Color(unchecked((int)0xFFFFFFFF)); } }
        public static Color Transparent { get { return new Color(0); } }
        public static Color Red { get { return new Color(unchecked((int)0xFFFF0000)); } }
        public static Color Green { get { return new Color(unchecked((int)0xFF00FF00)); } }
        public static Color Blue { get { return new Color(unchecked((int)0xFF0000FF)); } }
        public static Color Cyan { get { return new Color(unchecked((int)0xFF00FFFF)); } }
        public static Color Gray { get { return new Color(unchecked((int)0xFF888888)); } }

        public static Color Argb(int alpha, int red, int green, int blue) { return new Color(red, green, blue, alpha); }
        public static Color Rgb(int red, int green, int blue) { return Argb(255, red, green, blue); }
        public static int GetAlphaComponent(int color) { return (color >> 24) & 0xff; }
        public static int GetRedComponent(int color) { return (color >> 16) & 0xff; }
        public static int GetGreenComponent(int color) { return (color >> 8) & 0xff; }
        public static int GetBlueComponent(int color) { return color & 0xff; }

        public int ToArgb()
        {
            return argb;
        }

        /// <summary>Hue (0-360), saturation and value (0-1) of an RGB color.</summary>
        public static void ColorToHSV(Color color, float[] hsv)
        {
            float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
            var max = Math.Max(r, Math.Max(g, b));
            var min = Math.Min(r, Math.Min(g, b));
            var delta = max - min;
            float h = 0;

            if (delta > 0)
            {
                if (max == r) h = 60 * (((g - b) / delta) % 6);
                else if (max == g) h = 60 * (((b - r) / delta) + 2);
                else h = 60 * (((r - g) / delta) + 4);
            }

            if (h < 0) h += 360;
            hsv[0] = h;
            hsv[1] = max == 0 ? 0 : delta / max;
            hsv[2] = max;
        }

        public static Color HSVToColor(float[] hsv)
        {
            return HSVToColor(255, hsv);
        }

        public static Color HSVToColor(int alpha, float[] hsv)
        {
            var h = ((hsv[0] % 360) + 360) % 360;
            var s = Math.Max(0, Math.Min(1, hsv[1]));
            var v = Math.Max(0, Math.Min(1, hsv[2]));
            var c = v * s;
            var x = c * (1 - Math.Abs((h / 60) % 2 - 1));
            var m = v - c;
            float r, g, b;

            if (h < 60) { r = c; g = x; b = 0; }
            else if (h < 120) { r = x; g = c; b = 0; }
            else if (h < 180) { r = 0; g = c; b = x; }
            else if (h < 240) { r = 0; g = x; b = c; }
            else if (h < 300) { r = x; g = 0; b = c; }
            else { r = c; g = 0; b = x; }

            return new Color((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255), alpha);
        }

        /// <summary>
        /// Only #RRGGBB (made opaque) and #AARRGGBB are read. Android also accepts color names such
        /// as red or gray, which throw here. Bad hex digits give .NET's FormatException, not
        /// IllegalArgumentException.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            if (colorString != null && colorString.StartsWith("#", StringComparison.Ordinal) && (colorString.Length == 7 || colorString.Length == 9))
            {
                var value = Convert.ToUInt32(colorString.Substring(1), 16);
                return new Color(unchecked((int)(colorString.Length == 7 ? 0xFF000000 | value : value)));
            }

            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public bool Equals(Color other) { return argb == other.argb; }
        public override bool Equals(object obj) { return obj is Color other && Equals(other); }
        public override int GetHashCode() { return argb; }
        public static bool operator ==(Color a, Color b) { return a.argb == b.argb; }
        public static bool operator !=(Color a, Color b) { return a.argb != b.argb; }
        public static implicit operator int(Color color) { return color.argb; }

        public override string ToString()
        {
            return "Color [A=" + A + ", R=" + R + ", G=" + G + ", B=" + B + "]";
        }
    }

    public class Point : Java.Lang.Object
    {
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
        public void Set(int x, int y) { X = x; Y = y; }
        public override string ToString() { return "Point(" + X + ", " + Y + ")"; }
    }

    public sealed class Rect : Java.Lang.Object
    {
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public Rect(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom) { }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public int Width() { return Right - Left; }
        public int Height() { return Bottom - Top; }
        public int CenterX() { return (Left + Right) >> 1; }
        public int CenterY() { return (Top + Bottom) >> 1; }
        public bool IsEmpty { get { return Left >= Right || Top >= Bottom; } }
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public bool Contains(int x, int y) { return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom; }
        public void Offset(int dx, int dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }

        public override bool Equals(object obj) { return obj is Rect r && r.Left == Left && r.Top == Top && r.Right == Right && r.Bottom == Bottom; }
        public override int GetHashCode() { return ((Left * 31 + Top) * 31 + Right) * 31 + Bottom; }
        public override string ToString() { return "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")"; }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom) { }
        public RectF(RectF r) : this(r.Left, r.Top, r.Right, r.Bottom) { }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        public float Width() { return Right - Left; }
        public float Height() { return Bottom - Top; }
        public float CenterX() { return (Left + Right) * 0.5f; }
        public float CenterY() { return (Top + Bottom) * 0.5f; }
        public void Set(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public bool Contains(float x, float y) { return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom; }
        public override string ToString() { return "RectF(" + Left + ", " + Top + ", " + Right + ", " + Bottom + ")"; }
    }

    /// <summary>A 3×3 affine transform (row-major: scaleX, skewX, transX, skewY, scaleY, transY, persp0, persp1, persp2).</summary>
    public class Matrix : Java.Lang.Object
    {
        public const int MscaleX = 0, MskewX = 1, MtransX = 2, MskewY = 3, MscaleY = 4, MtransY = 5, Mpersp0 = 6, Mpersp1 = 7, Mpersp2 = 8;

        private float[] values = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

        public Matrix() { }
        public Matrix(Matrix src) { values = (float[])src.values.Clone(); }

        public bool IsIdentity
        {
            get { return values.SequenceEqual(new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 }); }
        }

        public void Reset() { values = new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 }; }
        public void GetValues(float[] v) { Array.Copy(values, v, 9); }
        public void SetValues(float[] v) { Array.Copy(v, values, 9); }
        public void Set(Matrix src) { values = (float[])src.values.Clone(); }

        private static float[] Multiply(float[] a, float[] b)
        {
            var r = new float[9];
            for (var i = 0; i < 3; i++)
                for (var j = 0; j < 3; j++)
                    r[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
            return r;
        }

        public bool PostScale(float sx, float sy) { values = Multiply(new float[] { sx, 0, 0, 0, sy, 0, 0, 0, 1 }, values); return true; }
        public bool PostScale(float sx, float sy, float px, float py) { PostTranslate(-px, -py); PostScale(sx, sy); return PostTranslate(px, py); }
        public bool PostTranslate(float dx, float dy) { values = Multiply(new float[] { 1, 0, dx, 0, 1, dy, 0, 0, 1 }, values); return true; }
        public bool PreTranslate(float dx, float dy) { values = Multiply(values, new float[] { 1, 0, dx, 0, 1, dy, 0, 0, 1 }); return true; }
        public bool PreScale(float sx, float sy) { values = Multiply(values, new float[] { sx, 0, 0, 0, sy, 0, 0, 0, 1 }); return true; }
        public bool PostConcat(Matrix other) { values = Multiply(other.values, values); return true; }
        public bool PreConcat(Matrix other) { values = Multiply(values, other.values); return true; }

        public bool PostRotate(float degrees, float px, float py)
        {
            var rad = degrees * Math.PI / 180;
            var c = (float)Math.Cos(rad);
            var s = (float)Math.Sin(rad);
            PostTranslate(-px, -py);
            values = Multiply(new float[] { c, -s, 0, s, c, 0, 0, 0, 1 }, values);
            return PostTranslate(px, py);
        }

        /// <summary>
        /// Only the affine part is used, so the perspective entries (6 to 8) are ignored; Android
        /// divides each point by the perspective row.
        /// </summary>
        public void MapPoints(float[] pts)
        {
            for (var i = 0; i + 1 < pts.Length; i += 2)
            {
                var x = pts[i];
                var y = pts[i + 1];
                pts[i] = values[0] * x + values[1] * y + values[2];
                pts[i + 1] = values[3] * x + values[4] * y + values[5];
            }
        }

        /// <summary>
        /// The inverse is built from the top two rows alone, and its last row is set to 0, 0, 1, so
        /// perspective values are dropped; Android inverts the full 3×3 matrix.
        /// </summary>
        public bool Invert(Matrix inverse)
        {
            var a = values;
            var det = a[0] * a[4] - a[1] * a[3];

            if (Math.Abs(det) < 1e-12)
            {
                return false;
            }

            inverse.values = new[]
            {
                a[4] / det, -a[1] / det, (a[1] * a[5] - a[4] * a[2]) / det,
                -a[3] / det, a[0] / det, (a[3] * a[2] - a[0] * a[5]) / det,
                0, 0, 1,
            };
            return true;
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            private readonly string name;

            private Mode(string name)
            {
                this.name = name;
            }

            public static Mode Clear { get; } = new Mode("CLEAR");
            public static Mode Src { get; } = new Mode("SRC");
            public static Mode Dst { get; } = new Mode("DST");
            public static Mode SrcOver { get; } = new Mode("SRC_OVER");
            public static Mode DstOver { get; } = new Mode("DST_OVER");
            public static Mode SrcIn { get; } = new Mode("SRC_IN");
            public static Mode DstIn { get; } = new Mode("DST_IN");
            public static Mode SrcOut { get; } = new Mode("SRC_OUT");
            public static Mode DstOut { get; } = new Mode("DST_OUT");
            public static Mode SrcAtop { get; } = new Mode("SRC_ATOP");
            public static Mode DstAtop { get; } = new Mode("DST_ATOP");
            public static Mode Xor { get; } = new Mode("XOR");
            public static Mode Multiply { get; } = new Mode("MULTIPLY");
            public static Mode Screen { get; } = new Mode("SCREEN");

            public override string ToString()
            {
                return name;
            }
        }
    }

    public class Xfermode : Java.Lang.Object
    {
    }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode)
        {
            Mode = mode;
        }

        internal PorterDuff.Mode Mode { get; }
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        internal Color Color { get; }
        internal PorterDuff.Mode Mode { get; }
    }

    /// <summary>A 4×5 color matrix (row-major).</summary>
    public class ColorMatrix : Java.Lang.Object
    {
        private readonly float[] array = { 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0 };

        public ColorMatrix() { }

        public float[] GetArray() { return array; }

        public void SetSaturation(float sat)
        {
            var invSat = 1 - sat;
            var r = 0.213f * invSat;
            var g = 0.715f * invSat;
            var b = 0.072f * invSat;
            var m = new[] { r + sat, g, b, 0, 0, r, g + sat, b, 0, 0, r, g, b + sat, 0, 0, 0, 0, 0, 1, 0 };
            Array.Copy(m, array, 20);
        }
    }

    public class ColorMatrixColorFilter : ColorFilter
    {
        public ColorMatrixColorFilter(ColorMatrix matrix)
        {
            Matrix = (float[])matrix.GetArray().Clone();
        }

        public ColorMatrixColorFilter(float[] array)
        {
            Matrix = (float[])array.Clone();
        }

        internal float[] Matrix { get; }
    }

    public class Shader : Java.Lang.Object
    {
        public sealed class TileMode : Java.Lang.Object
        {
            private readonly string name;
            private TileMode(string name) { this.name = name; }
            public static TileMode Clamp { get; } = new TileMode("CLAMP");
            public static TileMode Repeat { get; } = new TileMode("REPEAT");
            public static TileMode Mirror { get; } = new TileMode("MIRROR");
            public override string ToString() { return name; }
        }

        public void SetLocalMatrix(Matrix localM)
        {
            LocalMatrix = localM == null ? null : new Matrix(localM);
        }

        internal Matrix LocalMatrix { get; private set; }
    }

    public class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, Shader.TileMode tile)
        {
            Colors = colors;
            Positions = positions;
            Tile = tile;
        }

        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, Shader.TileMode tile)
            : this(x0, y0, x1, y1, new int[] { color0, color1 }, null, tile)
        {
        }

        internal int[] Colors { get; }
        internal float[] Positions { get; }
        internal Shader.TileMode Tile { get; }
    }

    public class SweepGradient : Shader
    {
        public SweepGradient(float cx, float cy, int[] colors, float[] positions)
        {
            CenterX = cx;
            CenterY = cy;
            Colors = colors;
            Positions = positions;
        }

        public SweepGradient(float cx, float cy, Color color0, Color color1)
            : this(cx, cy, new int[] { color0, color1 }, null)
        {
        }

        internal float CenterX { get; }
        internal float CenterY { get; }
        internal int[] Colors { get; }
        internal float[] Positions { get; }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string family, TypefaceStyle style)
        {
            Family = family;
            Style = style;
        }

        internal string Family { get; }

        public TypefaceStyle Style { get; }

        public bool IsBold { get { return (Style & TypefaceStyle.Bold) != 0; } }

        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

        public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold);

        /// <summary>A typeface from a font file among the app's assets (named by the file; glyphs are never drawn here).</summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            if (mgr == null)
            {
                throw new Java.Lang.NullPointerException("mgr");
            }

            // The asset is never opened, so a path that names no font still gives a typeface, with
            // the file name as its family; Android throws a RuntimeException when the font asset
            // is not found.
            return new Typeface(System.IO.Path.GetFileNameWithoutExtension(path), TypefaceStyle.Normal);
        }

        public static Typeface Create(Typeface family, TypefaceStyle style)
        {
            return new Typeface((family ?? Default).Family, style);
        }

        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface(familyName ?? Default.Family, style);
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
        UnderlineText = 8,
        StrikeThruText = 16,
        FakeBoldText = 32,
        LinearText = 64,
        SubpixelText = 128,
    }

    /// <summary>Drawing state. Text measures CharWidth × text size per character.</summary>
    public class Paint : Java.Lang.Object
    {
        /// <summary>Width of each character as a fraction of the text size.</summary>
        internal const float CharWidth = 0.5f;

        private Style style;

        public Paint()
        {
            Reset();
        }

        public Paint(PaintFlags flags)
        {
            Reset();
            Flags = flags;
        }

        public Paint(Paint paint)
        {
            Set(paint);
        }

        public PaintFlags Flags { get; set; }
        public Color Color { get; set; }
        public int Alpha { get { return Color.A; } set { Color = new Color(Color.R, Color.G, Color.B, value); } }
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; }
        public Align TextAlign { get; set; }
        public Typeface Typeface { get; private set; }
        public Shader Shader { get; private set; }
        public Xfermode Xfermode { get; private set; }
        public ColorFilter ColorFilter { get; set; }
        internal (float Radius, float Dx, float Dy, Color Color) ShadowLayer { get; private set; }

        public bool AntiAlias
        {
            get { return (Flags & PaintFlags.AntiAlias) != 0; }
            set { Flags = value ? Flags | PaintFlags.AntiAlias : Flags & ~PaintFlags.AntiAlias; }
        }

        public float FontSpacing
        {
            get { var m = GetFontMetrics(); return m.Descent - m.Ascent + m.Leading; }
        }

        public void Reset()
        {
            Flags = PaintFlags.LinearText;
            Color = Color.Black;
            StrokeWidth = 0;
            TextSize = 12;
            TextAlign = Align.Left;
            Typeface = null;
            Shader = null;
            Xfermode = null;
            ColorFilter = null;
            style = Style.Fill;
            ShadowLayer = default;
        }

        public void Set(Paint src)
        {
            Flags = src.Flags;
            Color = src.Color;
            StrokeWidth = src.StrokeWidth;
            TextSize = src.TextSize;
            TextAlign = src.TextAlign;
            Typeface = src.Typeface;
            Shader = src.Shader;
            Xfermode = src.Xfermode;
            ColorFilter = src.ColorFilter;
            style = src.style;
            ShadowLayer = src.ShadowLayer;
        }

        public Style GetStyle() { return style; }
        public void SetStyle(Style value) { style = value; }
        public Typeface SetTypeface(Typeface typeface) { Typeface = typeface; return typeface; }
        public Shader SetShader(Shader shader) { Shader = shader; return shader; }
        public Xfermode SetXfermode(Xfermode xfermode) { Xfermode = xfermode; return xfermode; }
        public ColorFilter SetColorFilter(ColorFilter filter) { ColorFilter = filter; return filter; }
        public void SetShadowLayer(float radius, float dx, float dy, Color shadowColor) { ShadowLayer = (radius, dx, dy, shadowColor); }
        public void ClearShadowLayer() { ShadowLayer = default; }

        public FontMetrics GetFontMetrics()
        {
            var metrics = new FontMetrics();
            GetFontMetrics(metrics);
            return metrics;
        }

        public float GetFontMetrics(FontMetrics metrics)
        {
            metrics.Top = -1.06f * TextSize;
            metrics.Ascent = -0.93f * TextSize;
            metrics.Descent = 0.24f * TextSize;
            metrics.Bottom = 0.27f * TextSize;
            metrics.Leading = 0;
            return metrics.Descent - metrics.Ascent + metrics.Leading;
        }

        public float MeasureText(string text)
        {
            return text.Length * CharWidth * TextSize;
        }

        public float MeasureText(string text, int start, int end)
        {
            return (end - start) * CharWidth * TextSize;
        }

        public int GetTextWidths(string text, float[] widths)
        {
            return GetTextWidths(text, 0, text.Length, widths);
        }

        public int GetTextWidths(string text, int start, int end, float[] widths)
        {
            // Bad ranges throw .NET's IndexOutOfRangeException rather than the Java index
            // exceptions that Android throws.
            if (start < 0 || end > text.Length || start > end || widths.Length < end - start)
            {
                throw new IndexOutOfRangeException();
            }

            for (var i = 0; i < end - start; i++)
            {
                widths[i] = CharWidth * TextSize;
            }

            return end - start;
        }

        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            var m = GetFontMetrics();
            // The bounds come from the fixed metrics, not from glyph shapes. At text size 20,
            // three characters give left 0, top -18 (−18.6 truncated), right 30 and bottom 5 (4.8
            // rounded up). Android measures the ink of the actual glyphs.
            bounds.Set(0, (int)m.Ascent, (int)Math.Ceiling(MeasureText(text, start, end)), (int)Math.Ceiling(m.Descent));
        }

        public sealed class Align : Java.Lang.Object
        {
            private readonly string name;
            private Align(string name) { this.name = name; }
            public static Align Left { get; } = new Align("LEFT");
            public static Align Center { get; } = new Align("CENTER");
            public static Align Right { get; } = new Align("RIGHT");
            public override string ToString() { return name; }
        }

        public sealed class Style : Java.Lang.Object
        {
            private readonly string name;
            private Style(string name) { this.name = name; }
            public static Style Fill { get; } = new Style("FILL");
            public static Style Stroke { get; } = new Style("STROKE");
            public static Style FillAndStroke { get; } = new Style("FILL_AND_STROKE");
            public override string ToString() { return name; }
        }

        public class FontMetrics : Java.Lang.Object
        {
            public float Ascent { get; set; }
            public float Bottom { get; set; }
            public float Descent { get; set; }
            public float Leading { get; set; }
            public float Top { get; set; }
        }
    }

    /// <summary>A path: its outline is kept as a list of operations (and bounds), never rasterised.</summary>
    public class Path : Java.Lang.Object
    {
        private readonly List<string> operations = new List<string>();
        private float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;

        public Path() { }
        public Path(Path src) { operations.AddRange(src.operations); left = src.left; top = src.top; right = src.right; bottom = src.bottom; }

        public bool IsEmpty { get { return operations.Count == 0; } }

        private void Include(float x, float y)
        {
            left = Math.Min(left, x); top = Math.Min(top, y); right = Math.Max(right, x); bottom = Math.Max(bottom, y);
        }

        public void Reset() { operations.Clear(); left = top = float.MaxValue; right = bottom = float.MinValue; }
        public void Rewind() { Reset(); }
        public void MoveTo(float x, float y) { operations.Add("M " + x + " " + y); Include(x, y); }
        public void LineTo(float x, float y) { operations.Add("L " + x + " " + y); Include(x, y); }
        public void QuadTo(float x1, float y1, float x2, float y2) { operations.Add("Q"); Include(x1, y1); Include(x2, y2); }
        public void CubicTo(float x1, float y1, float x2, float y2, float x3, float y3) { operations.Add("C"); Include(x1, y1); Include(x2, y2); Include(x3, y3); }
        public void Close() { operations.Add("Z"); }
        public void AddRect(RectF rect, Direction dir) { AddRect(rect.Left, rect.Top, rect.Right, rect.Bottom, dir); }
        public void AddRect(float l, float t, float r, float b, Direction dir) { operations.Add("R"); Include(l, t); Include(r, b); }
        public void AddOval(RectF oval, Direction dir) { operations.Add("O"); Include(oval.Left, oval.Top); Include(oval.Right, oval.Bottom); }
        public void AddCircle(float x, float y, float radius, Direction dir) { operations.Add("O"); Include(x - radius, y - radius); Include(x + radius, y + radius); }
        public void AddArc(RectF oval, float startAngle, float sweepAngle) { operations.Add("A"); Include(oval.Left, oval.Top); Include(oval.Right, oval.Bottom); }
        public void ArcTo(RectF oval, float startAngle, float sweepAngle) { AddArc(oval, startAngle, sweepAngle); }

        public void AddRoundRect(RectF rect, float[] radii, Direction dir)
        {
            if (radii == null || radii.Length < 8)
            {
                throw new Java.Lang.ArrayIndexOutOfBoundsException("radii[] needs 8 values");
            }

            AddRect(rect, dir);
        }

        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) { AddRect(rect, dir); }
        public void AddPath(Path src) { operations.AddRange(src.operations); if (!src.IsEmpty) { Include(src.left, src.top); Include(src.right, src.bottom); } }

        public void ComputeBounds(RectF bounds, bool exact)
        {
            if (IsEmpty) bounds.Set(0, 0, 0, 0); else bounds.Set(left, top, right, bottom);
        }

        public sealed class Direction : Java.Lang.Object
        {
            private readonly string name;
            private Direction(string name) { this.name = name; }
            public static Direction Cw { get; } = new Direction("CW");
            public static Direction Ccw { get; } = new Direction("CCW");
            public override string ToString() { return name; }
        }
    }

    /// <summary>ARGB pixels (all transparent until set).</summary>
    public sealed class Bitmap : Java.Lang.Object, Android.OS.IParcelable
    {
        /// <summary>
        /// Every config keeps full 32-bit ARGB values, so Rgb565, Argb4444 and Alpha8 bitmaps read
        /// back exactly what was written; Android stores fewer bits for those configs and loses
        /// precision.
        /// </summary>
        private readonly int[] pixels;
        private Config config;

        private Bitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
            {
                throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            }

            Width = width;
            Height = height;
            this.config = config ?? Config.Argb8888;
            pixels = new int[width * height];
        }

        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }
        public int Density { get; set; } = 160;
        public bool IsMutable { get; private set; } = true;
        /// <summary>
        /// Any config but Argb8888 counts 2 bytes per pixel, so an Alpha8 bitmap reports twice
        /// Android's 1 byte per pixel.
        /// </summary>
        public int ByteCount { get { return Width * Height * (config == Config.Argb8888 ? 4 : 2); } }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(width, height, config);
        }

        public static Bitmap CreateBitmap(Bitmap src)
        {
            return src.Copy(src.config, false);
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || x + width > source.Width || y + height > source.Height)
            {
                throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width()");
            }

            // The crop is mutable here; Android returns an immutable bitmap from this overload.
            var result = new Bitmap(width, height, source.config);

            for (var row = 0; row < height; row++)
            {
                Array.Copy(source.pixels, (y + row) * source.Width + x, result.pixels, row * width, width);
            }

            return result;
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var cropped = CreateBitmap(source, x, y, width, height);

            if (m == null || m.IsIdentity)
            {
                return cropped;
            }

            var values = new float[9];
            m.GetValues(values);
            // Only the scale entries are used, as absolute values. A 2× scale of a 10×10 crop
            // gives 20×20, and a mirroring scale of −1 keeps the crop's size and pixel order.
            // Android applies the whole matrix, including rotation, skew and mirroring.
            return CreateScaledBitmap(cropped, Math.Max(1, (int)Math.Round(Math.Abs(width * values[0]))), Math.Max(1, (int)Math.Round(Math.Abs(height * values[4]))), filter);
        }

        public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config)
        {
            // The result is mutable here, while Android returns an immutable bitmap built from a
            // color array.
            var result = new Bitmap(width, height, config);
            Array.Copy(colors, result.pixels, width * height);
            return result;
        }

        /// <summary>Nearest-neighbour scaling.</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // The filter flag is ignored, where Android smooths the result when it is true. A new
            // bitmap is made even when the size is unchanged.
            var result = new Bitmap(dstWidth, dstHeight, src.config);

            for (var y = 0; y < dstHeight; y++)
            {
                var sy = y * src.Height / dstHeight;

                for (var x = 0; x < dstWidth; x++)
                {
                    result.pixels[y * dstWidth + x] = src.pixels[sy * src.Width + x * src.Width / dstWidth];
                }
            }

            return result;
        }

        public Config GetConfig() { return config; }

        public Bitmap Copy(Config config, bool isMutable)
        {
            // The copy keeps the default Density of 160 instead of the source's density; Android
            // carries the density over to the copy.
            var result = new Bitmap(Width, Height, config);
            Array.Copy(pixels, result.pixels, pixels.Length);
            result.IsMutable = isMutable;
            return result;
        }

        /// <summary>
        /// There is no range check, here or in SetPixel. On a 10-pixel-wide bitmap, x = 10 reads
        /// pixel (0, y + 1), and a point past the end gives .NET's IndexOutOfRangeException.
        /// Android throws IllegalArgumentException for any point outside the bitmap.
        /// </summary>
        public int GetPixel(int x, int y) { return pixels[y * Width + x]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (!IsMutable)
            {
                throw new Java.Lang.IllegalStateException("Can't call setPixel() on an immutable bitmap");
            }

            pixels[y * Width + x] = color;
        }

        public void GetPixels(int[] result, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
            {
                Array.Copy(pixels, (y + row) * Width + x, result, offset + row * stride, width);
            }
        }

        /// <summary>
        /// This writes even into an immutable bitmap; Android throws IllegalStateException for
        /// that.
        /// </summary>
        public void SetPixels(int[] source, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
            {
                Array.Copy(source, offset + row * stride, pixels, (y + row) * Width + x, width);
            }
        }

        /// <summary>
        /// This fills even an immutable bitmap; Android throws IllegalStateException for that.
        /// </summary>
        public void EraseColor(Color color)
        {
            Array.Fill(pixels, (int)color);
        }

        /// <summary>
        /// Recycling only sets the flag: pixel reads and writes still work, and Compress and
        /// Canvas.DrawBitmap are what check it. Android throws from pixel access on a recycled
        /// bitmap.
        /// </summary>
        public void Recycle()
        {
            IsRecycled = true;
        }

        /// <summary>Writes the pixels as a PNG (the only format encoded here; JPEG and WebP also write PNG data).</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (IsRecycled)
            {
                throw new Java.Lang.IllegalStateException("Can't compress a recycled bitmap");
            }

            var raw = new byte[Height * (Width * 4 + 1)];

            for (var y = 0; y < Height; y++)
            {
                var row = y * (Width * 4 + 1);

                for (var x = 0; x < Width; x++)
                {
                    var p = pixels[y * Width + x];
                    var o = row + 1 + x * 4;
                    raw[o] = (byte)(p >> 16);
                    raw[o + 1] = (byte)(p >> 8);
                    raw[o + 2] = (byte)p;
                    raw[o + 3] = (byte)(p >> 24);
                }
            }

            byte[] compressed;

            using (var buffer = new MemoryStream())
            {
                using (var zlib = new ZLibStream(buffer, CompressionLevel.Optimal, true))
                {
                    zlib.Write(raw, 0, raw.Length);
                }

                compressed = buffer.ToArray();
            }

            stream.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var header = new byte[13];
            WriteInt(header, 0, Width);
            WriteInt(header, 4, Height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(stream, "IHDR", header);
            WriteChunk(stream, "IDAT", compressed);
            WriteChunk(stream, "IEND", new byte[0]);
            return true;
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var length = new byte[4];
            WriteInt(length, 0, data.Length);
            stream.Write(length, 0, 4);
            var typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            stream.Write(typeBytes, 0, 4);
            stream.Write(data, 0, data.Length);
            var crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32(typeBytes.Concat(data).ToArray()));
            stream.Write(crc, 0, 4);
        }

        private static uint Crc32(byte[] bytes)
        {
            var crc = 0xFFFFFFFFu;

            foreach (var b in bytes)
            {
                crc ^= b;

                for (var k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }

            return ~crc;
        }

        public sealed class Config : Java.Lang.Object
        {
            private readonly string name;
            private Config(string name) { this.name = name; }
            public static Config Alpha8 { get; } = new Config("ALPHA_8");
            public static Config Rgb565 { get; } = new Config("RGB_565");
            public static Config Argb4444 { get; } = new Config("ARGB_4444");
            public static Config Argb8888 { get; } = new Config("ARGB_8888");
            public override string ToString() { return name; }
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            private readonly string name;
            private CompressFormat(string name) { this.name = name; }
            public static CompressFormat Jpeg { get; } = new CompressFormat("JPEG");
            public static CompressFormat Png { get; } = new CompressFormat("PNG");
            public static CompressFormat Webp { get; } = new CompressFormat("WEBP");
            public override string ToString() { return name; }
        }
    }

    /// <summary>Decodes images: the size comes from the data (PNG, JPEG, GIF headers); the pixels are blank.</summary>
    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public bool InScaled { get; set; } = true;
            public int InDensity { get; set; }
            public int InTargetDensity { get; set; }
            public int InSampleSize { get; set; }
            public bool InMutable { get; set; }
            public Bitmap.Config InPreferredConfig { get; set; } = Bitmap.Config.Argb8888;
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
            public string OutMimeType { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            return DecodeByteArray(data, offset, length, null);
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            // Only PNG, JPEG and GIF headers are recognised, so WebP, BMP and other data that
            // Android can decode give null here.
            var size = ReadPngSize(bytes) ?? ReadJpegSize(bytes) ?? ReadGifSize(bytes);

            if (size == null)
            {
                if (opts != null)
                {
                    opts.OutWidth = opts.OutHeight = -1;
                }

                return null;
            }

            return Finish(size.Value.Width, size.Value.Height, opts, 160);
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            return DecodeStream(stream, null, null);
        }

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                var bytes = buffer.ToArray();
                return DecodeByteArray(bytes, 0, bytes.Length, opts);
            }
        }

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            return DecodeResource(res, id, null);
        }

        /// <summary>A drawable resource is a blank bitmap (see Resources), scaled from mdpi to the screen's density.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts)
        {
            var blank = res.DecodeBlank(id);

            if (opts != null && opts.InDensity == 0)
            {
                opts.InDensity = 160;
            }

            if (opts != null && opts.InTargetDensity == 0)
            {
                opts.InTargetDensity = res.DisplayMetrics.DensityDpi;
            }

            return Finish(blank.Width, blank.Height, opts ?? new Options { InDensity = 160, InTargetDensity = res.DisplayMetrics.DensityDpi }, 160);
        }

        private static Bitmap Finish(int width, int height, Options opts, int defaultDensity)
        {
            if (opts != null)
            {
                // The sample size is used as given, so 3 turns a 300-pixel width into 100. Android
                // rounds the sample size down to a power of two and would give 150.
                if (opts.InSampleSize > 1)
                {
                    width = Math.Max(1, width / opts.InSampleSize);
                    height = Math.Max(1, height / opts.InSampleSize);
                }

                if (opts.InScaled && opts.InDensity != 0 && opts.InTargetDensity != 0 && opts.InDensity != opts.InTargetDensity)
                {
                    width = Math.Max(1, (int)(width * (float)opts.InTargetDensity / opts.InDensity + 0.5f));
                    height = Math.Max(1, (int)(height * (float)opts.InTargetDensity / opts.InDensity + 0.5f));
                }

                // OutMimeType is never filled in; Android sets it to the decoded image's type.
                opts.OutWidth = width;
                opts.OutHeight = height;

                if (opts.InJustDecodeBounds)
                {
                    return null;
                }
            }

            // InMutable is ignored and the result is always mutable; Android returns an immutable
            // bitmap unless InMutable is set.
            var bitmap = Bitmap.CreateBitmap(width, height, opts?.InPreferredConfig ?? Bitmap.Config.Argb8888);
            bitmap.Density = opts != null && opts.InTargetDensity != 0 ? opts.InTargetDensity : defaultDensity;
            return bitmap;
        }

        internal static (int Width, int Height)? ReadPngSize(byte[] data)
        {
            if (data.Length < 24 || data[0] != 0x89 || data[1] != 0x50 || data[2] != 0x4E || data[3] != 0x47)
            {
                return null;
            }

            int Read(int o) => (data[o] << 24) | (data[o + 1] << 16) | (data[o + 2] << 8) | data[o + 3];
            return (Read(16), Read(20));
        }

        private static (int Width, int Height)? ReadJpegSize(byte[] data)
        {
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return null;
            }

            var i = 2;

            while (i + 9 < data.Length)
            {
                if (data[i] != 0xFF)
                {
                    return null;
                }

                var marker = data[i + 1];
                var length = (data[i + 2] << 8) | data[i + 3];

                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    return ((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
                }

                i += 2 + length;
            }

            return null;
        }

        private static (int Width, int Height)? ReadGifSize(byte[] data)
        {
            if (data.Length < 10 || data[0] != 'G' || data[1] != 'I' || data[2] != 'F')
            {
                return null;
            }

            return (data[6] | (data[7] << 8), data[8] | (data[9] << 8));
        }
    }

    /// <summary>
    /// Draws nothing. It keeps the matrix and clip stack, and records each text drawn into the view being drawn
    /// (View.Draw sets it), so the device can read a screen's text.
    /// </summary>
    public class Canvas : Java.Lang.Object
    {
        private readonly Stack<Matrix> saved = new Stack<Matrix>();
        private Matrix matrix = new Matrix();

        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap)
        {
            if (!bitmap.IsMutable)
            {
                throw new Java.Lang.IllegalStateException("Immutable bitmap passed to Canvas constructor");
            }

            Bitmap = bitmap;
        }

        internal Bitmap Bitmap { get; }

        /// <summary>The view whose Draw is running, which receives recorded text.</summary>
        internal View CurrentView { get; set; }

        public int Width { get { return Bitmap?.Width ?? 0; } }
        public int Height { get { return Bitmap?.Height ?? 0; } }
        public int SaveCount { get { return saved.Count + 1; } }

        public Matrix Matrix { get { return new Matrix(matrix); } }

        public int Save()
        {
            saved.Push(new Matrix(matrix));
            return saved.Count;
        }

        public void Restore()
        {
            if (saved.Count == 0)
            {
                throw new Java.Lang.IllegalStateException("Underflow in restore - more restores than saves");
            }

            matrix = saved.Pop();
        }

        public void RestoreToCount(int saveCount)
        {
            // A count below 1 empties the stack without complaint; Android throws
            // IllegalArgumentException for it.
            while (saved.Count >= saveCount && saved.Count > 0)
            {
                matrix = saved.Pop();
            }
        }

        public void Translate(float dx, float dy) { matrix.PreTranslate(dx, dy); }
        public void Scale(float sx, float sy) { matrix.PreScale(sx, sy); }
        public void Rotate(float degrees) { Rotate(degrees, 0, 0); }

        public void Rotate(float degrees, float px, float py)
        {
            var rotation = new Matrix();
            rotation.PostRotate(degrees, px, py);
            matrix.PreConcat(rotation);
        }

        public void Concat(Matrix m)
        {
            if (m != null)
            {
                matrix.PreConcat(m);
            }
        }

        /// <summary>
        /// Every clip call reports a non-empty clip and changes nothing. Android returns false when
        /// the clip becomes empty and limits later drawing to the clip.
        /// </summary>
        public bool ClipRect(Rect rect) { return true; }
        public bool ClipRect(RectF rect) { return true; }
        public bool ClipRect(float left, float top, float right, float bottom) { return true; }
        public bool ClipRect(int left, int top, int right, int bottom) { return true; }
        public bool ClipPath(Path path) { return true; }

        public void DrawColor(Color color) { }
        public void DrawARGB(int a, int r, int g, int b) { }
        public void DrawRect(Rect r, Paint paint) { }
        public void DrawRect(RectF rect, Paint paint) { }
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
        public void DrawOval(RectF oval, Paint paint) { }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
        public void DrawPath(Path path, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { CheckBitmap(bitmap); }
        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) { CheckBitmap(bitmap); }
        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint) { CheckBitmap(bitmap); }
        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) { CheckBitmap(bitmap); }

        public void DrawText(string text, float x, float y, Paint paint)
        {
            Record(text);
        }

        public void DrawText(string text, int start, int end, float x, float y, Paint paint)
        {
            if (start < 0 || end > text.Length || start > end)
            {
                throw new IndexOutOfRangeException();
            }

            Record(text.Substring(start, end - start));
        }

        public void DrawText(char[] text, int index, int count, float x, float y, Paint paint)
        {
            Record(new string(text, index, count));
        }

        private void Record(string text)
        {
            CurrentView?.RecordText(text);
        }

        private static void CheckBitmap(Bitmap bitmap)
        {
            if (bitmap.IsRecycled)
            {
                throw new Java.Lang.RuntimeException("Canvas: trying to use a recycled bitmap " + bitmap);
            }
        }
    }
}
