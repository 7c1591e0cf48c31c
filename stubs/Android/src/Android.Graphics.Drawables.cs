// Stands in for Mono.Android: Android.Graphics.Drawables (Drawable with bounds, state and color filter;
// BitmapDrawable, ColorDrawable, StateListDrawable).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        private Rect bounds = new Rect();
        private int[] state = new int[0];

        protected Drawable()
        {
        }

        protected Drawable(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Rect Bounds
        {
            get { return bounds; }
            set { SetBounds(value.Left, value.Top, value.Right, value.Bottom); }
        }

        public virtual int IntrinsicWidth { get { return -1; } }
        public virtual int IntrinsicHeight { get { return -1; } }
        public virtual int Alpha { get; set; } = 255;
        public ColorFilter ColorFilter { get; private set; }
        public bool IsVisible { get; private set; } = true;

        public void SetBounds(int left, int top, int right, int bottom)
        {
            if (bounds.Left != left || bounds.Top != top || bounds.Right != right || bounds.Bottom != bottom)
            {
                bounds = new Rect(left, top, right, bottom);
                OnBoundsChange(bounds);
            }
        }

        protected virtual void OnBoundsChange(Rect bounds)
        {
        }

        public abstract void Draw(Canvas canvas);

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            SetColorFilter(new PorterDuffColorFilter(color, mode));
        }

        public virtual void SetColorFilter(ColorFilter colorFilter)
        {
            ColorFilter = colorFilter;
        }

        public void ClearColorFilter()
        {
            SetColorFilter(null);
        }

        public virtual Drawable Mutate()
        {
            return this;
        }

        public virtual bool IsStateful { get { return false; } }

        public int[] GetState() { return state; }

        public bool SetState(int[] stateSet)
        {
            if (!state.SequenceEqual(stateSet ?? new int[0]))
            {
                state = stateSet ?? new int[0];
                return OnStateChange(state);
            }

            return false;
        }

        protected virtual bool OnStateChange(int[] state)
        {
            return false;
        }

        public bool SetVisible(bool visible, bool restart)
        {
            var changed = IsVisible != visible;
            IsVisible = visible;
            return changed;
        }
    }

    public class BitmapDrawable : Drawable
    {
        private readonly int targetDensity;

        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
            targetDensity = res?.DisplayMetrics.DensityDpi ?? 160;
        }

        public Bitmap Bitmap { get; }
        public Paint Paint { get; } = new Paint(PaintFlags.FilterBitmap);
        public Shader.TileMode TileModeX { get; private set; }
        public Shader.TileMode TileModeY { get; private set; }

        /// <summary>The bitmap's size at the screen density (a bitmap of density 480 on a 480 dpi screen keeps its size).</summary>
        public override int IntrinsicWidth
        {
            get { return Bitmap == null ? -1 : Scale(Bitmap.Width); }
        }

        public override int IntrinsicHeight
        {
            get { return Bitmap == null ? -1 : Scale(Bitmap.Height); }
        }

        private int Scale(int size)
        {
            var density = Bitmap.Density;
            return density == 0 || density == targetDensity ? size : (size * targetDensity + density / 2) / density;
        }

        public void SetTileModeXY(Shader.TileMode xmode, Shader.TileMode ymode)
        {
            TileModeX = xmode;
            TileModeY = ymode;
        }

        /// <summary>
        /// TileModeX and TileModeY are stored but never used when drawing; Android fills the bounds
        /// with a repeating shader when they are set.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            if (Bitmap != null)
            {
                canvas.DrawBitmap(Bitmap, null, Bounds, Paint);
            }
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable()
        {
        }

        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override void Draw(Canvas canvas)
        {
            canvas.DrawRect(Bounds, new Paint { Color = Color });
        }
    }

    /// <summary>Shows the first drawable whose state set matches the current state (negative ids mean "not in that state").</summary>
    public class StateListDrawable : Drawable
    {
        private readonly List<(int[] States, Drawable Drawable)> entries = new List<(int[], Drawable)>();

        public StateListDrawable()
        {
        }

        public override bool IsStateful { get { return true; } }

        public Drawable Current
        {
            get
            {
                var state = GetState();
                return entries.FirstOrDefault(e => e.States.All(s => s > 0 ? state.Contains(s) : !state.Contains(-s))).Drawable;
            }
        }

        public void AddState(int[] stateSet, Drawable drawable)
        {
            if (drawable != null)
            {
                entries.Add((stateSet ?? new int[0], drawable));
            }
        }

        public override int IntrinsicWidth { get { return Current?.IntrinsicWidth ?? -1; } }
        public override int IntrinsicHeight { get { return Current?.IntrinsicHeight ?? -1; } }

        /// <summary>
        /// This returns true for every state change, even when the same drawable stays selected;
        /// Android returns true only when the new state changes what is shown.
        /// </summary>
        protected override bool OnStateChange(int[] state)
        {
            return true;
        }

        protected override void OnBoundsChange(Rect bounds)
        {
            foreach (var entry in entries)
            {
                entry.Drawable.Bounds = bounds;
            }
        }

        public override void SetColorFilter(ColorFilter colorFilter)
        {
            base.SetColorFilter(colorFilter);

            foreach (var entry in entries)
            {
                entry.Drawable.SetColorFilter(colorFilter);
            }
        }

        public override void Draw(Canvas canvas)
        {
            Current?.Draw(canvas);
        }
    }
}
