/*
 * Wraps an Android image for drawing on an MBCanvas. The image is either loaded lazily from an
 * "Images/" drawable resource path or held as a Bitmap, and an MBImageRenderer strategy decides
 * how the drawable is painted. Callers set bounds with SetBounds and then call Draw or
 * DrawWithCorners; the latter renders offscreen and cuts the corners with a cached mask bitmap.
 * The Add*Mask methods swap in mask, grayscale or dark-blur renderers, which share the image's
 * single drawable and alter it through color filters or a blurred copy. MBTextImage draws centered
 * text over the image, and FromData, FromPath and Resize rescale by decoding bitmaps with density
 * options.
 */
using System;
using System.IO;
using Dorladex;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content.Res;
using Android.Support.V8.Renderscript;
using DrawablePath = Android.Graphics.Path;

namespace Dorladex.Controls {
	class MBImage: IDisposable {
		/// <summary>
		/// Resource path; only values starting with "Images/" resolve to a drawable, and anything
		/// else leaves the image without one.
		/// </summary>
		string path;
		Bitmap bitmap;
		/// <summary>
		/// Cached corner mask sized to the rect of the first rounded draw; it is reused until
		/// SetBounds changes the bounds or the image is disposed.
		/// </summary>
		Bitmap bitmapRoundedMask;
		/// <summary>
		/// Path images get this lazily from LoadDrawable; bitmap images get a wrapper around the
		/// bitmap at construction and again after Resize.
		/// </summary>
		Drawable drawable;

		/// <summary>
		/// When set, Dispose does nothing at all.
		/// </summary>
		bool disposeDisabled;
		/// <summary>
		/// When false, Dispose and Resize only drop the reference to the bitmap and leave disposing
		/// it to whoever supplied it.
		/// </summary>
		bool disposeBitmap;
		/// <summary>
		/// Set by Dispose; both OnDraw overloads then return without drawing.
		/// </summary>
		bool disposed;
		MBRectangleF bounds;
		MBImageTileMode tileX, tileY;
		MBImageType type;
		MBImageRenderer renderer;
		/// <summary>
		/// Intrinsic size of a path image, filled by LoadDrawableForSize or CreateDrawable; it
		/// stays empty for bitmap images, which read the bitmap instead.
		/// </summary>
		MBSizeF size;

		public MBImage (string path) : this (path, MBImageType.None) {}

		public MBImage (string path, MBImageType type) : this (path, type, MBImageTileMode.None, MBImageTileMode.None) {}

		public MBImage (string path, MBImageType type, MBImageTileMode tileX, MBImageTileMode tileY) {
			this.path = path;
			// Every image starts with the default renderer, which paints the drawable unchanged.
			this.renderer = new MBImageDefaultRenderer (this);
			this.tileX = tileX;
			this.tileY = tileY;
			this.type = type;
		}

		/// <summary>
		/// Bitmap images have their drawable ready at once and no path, so LoadDrawable never
		/// replaces it.
		/// </summary>
		public MBImage (Bitmap bitmap) {
			this.bitmap = bitmap;
			this.drawable = new BitmapDrawable (Application.Context.Resources, this.bitmap);
			this.renderer = new MBImageDefaultRenderer (this);
			this.type = MBImageType.None;
		}

		public bool DisposeDisabled {
			get => disposeDisabled;
			set => disposeDisabled = value;
		}

		public bool DisposeBitmap {
			get => disposeBitmap;
			set => disposeBitmap = value;
		}

		public Drawable Drawable {
			get {
				LoadDrawable ();
				return drawable;
			}
		}

		/// <summary>
		/// Bitmap images report bitmap pixels; path images decode only the resource's bounds, once,
		/// and cache them in size.
		/// </summary>
		public int IntrinsicHeight {
			get {
				if (bitmap != null) {
					return bitmap.Height;
				} else {
					LoadDrawableForSize ();
					return (int)size.Height;
				}
			}
		}

		public MBSizeF IntrinsicSize {
			get {
				if (bitmap != null) {
					return new MBSizeF (bitmap.Width, bitmap.Height);
				} else {
					LoadDrawableForSize ();
					return size;
				}
			}
		}

		public int IntrinsicWidth {
			get {
				if (bitmap != null) {
					return bitmap.Width;
				} else {
					LoadDrawableForSize ();
					return (int)size.Width;
				}
			}
		}

		public MBRectangleF Bounds => bounds;

		public MBImageType Type => type;

		protected MBImageRenderer Renderer => renderer;

		/// <summary>
		/// Decodes the bytes and scales both sides through MBMetrics.Scale, returning a new bitmap
		/// that outlives the decoded one.
		/// </summary>
		public static MBImage FromData (byte[] data) {
			using (var bitmap = BitmapFactory.DecodeByteArray (data, 0, data.Length)) {
				var b = Bitmap.CreateScaledBitmap (bitmap, (int) MBMetrics.Scale (bitmap.Width), (int) MBMetrics.Scale (bitmap.Height), true);
				// CreateScaledBitmap hands back the source itself when the size is unchanged, and
				// that source is disposed at the end of the using block, so a mutable copy is
				// taken instead.
				if (b == bitmap) {
					b = bitmap.Copy (bitmap.GetConfig (), true);
				}
				return new MBImage (b);
			}
		}

		/// <summary>
		/// Example: a 200x100 image with ByHeight and size 50 gives scale 0.5 and Resize(100, 50),
		/// which scales again through MBMetrics.Scale because its scale flag defaults to true. Any
		/// other scaleBy value returns the image unscaled.
		/// </summary>
		public static MBImage FromData (byte[] data, MBImageScaleBy scaleBy, float size) {
			var mbImageSize = new MBImage(BitmapFactory.DecodeByteArray(data, 0, data.Length));

			if (scaleBy == MBImageScaleBy.ByHeight) {
				if (mbImageSize.IntrinsicHeight != size) {
					var scale = size / mbImageSize.IntrinsicHeight;
					mbImageSize.Resize (mbImageSize.IntrinsicWidth * scale, size);
				}
			} else if (scaleBy == MBImageScaleBy.ByWidth) {
				if (mbImageSize.IntrinsicWidth != size) {
					var scale = size / mbImageSize.IntrinsicWidth;
					mbImageSize.Resize (size, mbImageSize.IntrinsicHeight * scale);
				}
			}
			return mbImageSize;
		}

		/// <summary>
		/// Decodes twice: the first pass reads only the dimensions into OutWidth, and the second
		/// rescales by setting InDensity to the source width and InTargetDensity to the scaled
		/// target width, so the factor is target over source and height keeps the aspect ratio.
		/// </summary>
		public static MBImage FromData (byte[] data, MBSizeF size) {
			var options = new BitmapFactory.Options {
							  InJustDecodeBounds = true
						  };
			BitmapFactory.DecodeByteArray (data, 0, data.Length, options);
			options.InJustDecodeBounds = false;
			options.InScaled = true;
			options.InDensity = options.OutWidth;
			options.InTargetDensity = (int) MBMetrics.Scale (size.Width);

			return new MBImage (BitmapFactory.DecodeStream (new MemoryStream (data), null, options));
		}

		/// <summary>
		/// Same two-pass density scaling as FromData with a size, applied to the drawable resource
		/// named by path.
		/// </summary>
		public static MBImage FromPath (string path, MBSizeF size) {
			var options = new BitmapFactory.Options {
							  InJustDecodeBounds = true
						  };

			int drawableId = GetDrawableId (path);
			Android.Content.Res.Resources resources = Application.Context.Resources;
			BitmapFactory.DecodeResource (resources, drawableId, options);
			options.InJustDecodeBounds = false;
			options.InScaled = true;
			options.InDensity = options.OutWidth;
			options.InTargetDensity = (int) MBMetrics.Scale (size.Width);

			return new MBImage(BitmapFactory.DecodeResource (resources, drawableId, options));
		}

		/// <summary>
		/// Bitmap images serialize the bitmap, and path images load their drawable first; the
		/// result is null when neither exists, as for an unresolved path.
		/// </summary>
		public byte[] GetData () {
			if (bitmap != null) {
				return bitmap.GetData ();
			}
			LoadDrawable ();
			if (drawable != null) {
				return drawable.GetData ();
			}
			return null;
		}

		public string GetPngDataUrl () {
			if (bitmap != null) {
				return bitmap.GetPngDataUrl ();
			}
			LoadDrawable ();
			if (drawable != null) {
				return drawable.GetPngDataUrl ();
			}
			return null;
		}

		/// <summary>
		/// An existing mask renderer only takes the new color; any other renderer is disposed
		/// first, which for the grayscale renderer clears its color filter from the shared
		/// drawable.
		/// </summary>
		public void AddMask (MBColor color) {
			var maskedRenderer = renderer as MBImageMaskRenderer;
			if (maskedRenderer != null) {
				maskedRenderer.Color = color;
			} else {
				renderer.Dispose ();
				maskedRenderer = new MBImageMaskRenderer (this);
				maskedRenderer.Color = color;
				renderer = maskedRenderer;
			}
		}

		/// <summary>
		/// No-op when grayscale is already active; AddDarkBlurMask and ClearMask follow the same
		/// dispose-then-replace pattern.
		/// </summary>
		public void AddGrayScaleMask () {
			var maskedRenderer = renderer as MBImageGrayscaleRenderer;
			if (maskedRenderer == null) {
				renderer.Dispose ();
				maskedRenderer = new MBImageGrayscaleRenderer (this);
				renderer = maskedRenderer;
			}
		}

		public void AddDarkBlurMask () {
			var maskedRenderer = renderer as MBImageDarkBlurRenderer;
			if (maskedRenderer == null) {
				renderer.Dispose ();
				maskedRenderer = new MBImageDarkBlurRenderer (this);
				renderer = maskedRenderer;
			}
		}

		public void ClearMask () {
			var defaultRenderer = renderer as MBImageDefaultRenderer;
			if (defaultRenderer == null) {
				renderer.Dispose ();
				defaultRenderer = new MBImageDefaultRenderer (this);
				renderer = defaultRenderer;
			}
		}

		public void Draw (MBCanvas canvas) {
			OnDraw (canvas);
		}

		public void DrawWithCorners (MBCanvas canvas, MBRectangleF rect, float radius, MBCorners corners, bool scale = true) {
			OnDraw (canvas, rect, radius, corners, scale);
		}

		/// <summary>
		/// Only a real change of bounds discards the rounded mask, so repeated calls with the same
		/// rectangle keep the cache.
		/// </summary>
		public void SetBounds (MBRectangleF rect) {
			if (!Equals (bounds, rect)) {
				bounds = rect;
				if (bitmapRoundedMask != null) {
					bitmapRoundedMask.Dispose ();
					bitmapRoundedMask = null;
				}
			}
		}

		/// <summary>
		/// Both points are coordinates inside the new bitmap, which is as wide and tall as the
		/// union of the two placed rectangles. Example: a 10x10 image at (0,0) and a 10x10 image at
		/// (5,5) give a 15x15 bitmap.
		/// </summary>
		public static MBImage Combine (MBImage image1, MBPointF image1Point, MBImage image2, MBPointF image2Point) {
			image1.LoadDrawable ();
			image2.LoadDrawable ();
			var rect = MBRectangleF.Union (
				new MBRectangleF (image1Point, image1.IntrinsicSize),
				new MBRectangleF (image2Point, image2.IntrinsicSize));
			var bitmap = Bitmap.CreateBitmap ((int) rect.Width, (int) rect.Height, Bitmap.Config.Argb8888);
			using (var c = new Canvas (bitmap)) {
				var mbCanvas = new MBCanvas (c);
				// Draw skips images with empty bounds, so bounds are set here; both source images
				// keep these new bounds afterwards.
				image1.SetBounds (new MBRectangleF (image1Point, image1.IntrinsicSize));
				image2.SetBounds (new MBRectangleF (image2Point, image2.IntrinsicSize));
				image1.Draw (mbCanvas);
				image2.Draw (mbCanvas);
			}
			return new MBImage (bitmap);
		}

		/// <summary>
		/// Round-trips the current pixels through encoded bytes and redecodes them with InDensity
		/// set to the source width and InTargetDensity to the target width. Example: a 200x100
		/// image resized to width 50 with scale false becomes 50x25.
		/// </summary>
		public void Resize (float width, float height, bool scale = true) {
			byte[] data = null;
			if (bitmap != null) {
				data = bitmap.GetData ();
			} else if (drawable != null) {
				data = drawable.GetData ();
			}

			// My solution is to clear out the rendering components when resizing.
			if (bitmap != null) {
				if (disposeBitmap) {
					bitmap.Dispose ();
				}
				bitmap = null;
			}
			if (drawable != null) {
				drawable.Dispose ();
				drawable = null;
			}

			// With neither bitmap nor drawable, as for a path image not yet loaded, nothing is
			// decoded, and a later LoadDrawable loads the resource at its own size.
			if (data != null) {
				var options = new BitmapFactory.Options {
								  InJustDecodeBounds = true
							  };
				BitmapFactory.DecodeByteArray (data, 0, data.Length, options);
				options.InJustDecodeBounds = false;
				options.InScaled = true;
				options.InDensity = options.OutWidth;
				options.InTargetDensity = scale ? (int) MBMetrics.Scale (width) : (int) width;
				bitmap = BitmapFactory.DecodeStream (new MemoryStream (data), null, options);
				// From here the image behaves as a bitmap image: the intrinsic size properties
				// read this bitmap.
				drawable = new BitmapDrawable (Application.Context.Resources, bitmap);
			}
		}

		/// <summary>
		/// The renderer is disposed before the drawable is released, so mask renderers can still
		/// clear their color filter on it.
		/// </summary>
		public void Dispose () {
			if (!disposeDisabled) {
				disposed = true;
				if (renderer != null) {
					renderer.Dispose ();
				}
				if (drawable != null) {
					drawable.Dispose ();
					drawable = null;
				}
				if (bitmap != null) {
					if (disposeBitmap) {
						bitmap.Dispose ();
					}
					bitmap = null;
				}
				if (bitmapRoundedMask != null) {
					bitmapRoundedMask.Dispose ();
					bitmapRoundedMask = null;
				}
			}
		}

		/// <summary>
		/// Same reference, including both null, is equal; otherwise a null first argument is
		/// unequal, and all other cases go to the instance Equals.
		/// </summary>
		public static bool Equals (MBImage a, MBImage b) {
			if (Object.ReferenceEquals (a, b)) {
				return true;
			}
			if (a == null) {
				return false;
			}
			return a.Equals (b);
		}

		/// <summary>
		/// Requires the same renderer instance, no bitmap on either side, and equal paths; it
		/// returns false whenever either image holds a bitmap.
		/// </summary>
		public override bool Equals (Object obj) {
			var image = obj as MBImage;
			if (image == null) {
				return false;
			}
			if (renderer != image.renderer) {
				return false;
			}
			if (bitmap != null || image.bitmap != null) {
				return false;
			}
			return string.Equals (path, image.path);
		}

		public override int GetHashCode () {
			if (bitmap != null) {
				return bitmap.GetHashCode ();
			}
			return path.GetHashCode ();
		}

		/// <summary>
		/// Nothing is drawn after disposal or while the bounds have zero or negative width or
		/// height.
		/// </summary>
		protected virtual void OnDraw (MBCanvas canvas) {
			if (disposed) {
				return;
			}
			if (bounds.Width <= 0 || bounds.Height <= 0) {
				return;
			}
			LoadDrawable ();
			if (drawable != null) {
				if (tileX != MBImageTileMode.None || tileY != MBImageTileMode.None) {
					// For tiled images the drawable is placed at the origin and the canvas is
					// shifted to the bounds corner and back afterwards, so the tile pattern starts
					// at the image's corner.
					if (bounds.X != 0 || bounds.Y != 0) {
						var newBound = bounds;
						newBound.X = 0;
						newBound.Y = 0;
						drawable.Bounds = newBound;
						canvas.AndroidTranslate (bounds.X, bounds.Y);
						renderer.Draw (canvas);
						canvas.AndroidTranslate (-bounds.X, -bounds.Y);
					} else {
						drawable.Bounds = bounds;
						renderer.Draw (canvas);
					}
				} else {
					drawable.Bounds = bounds;
					renderer.Draw (canvas);
				}
			}
		}

		/// <summary>
		/// Renders into an offscreen bitmap, then clears everything outside a rounded path. Zero
		/// radius or no corners falls back to a plain draw.
		/// </summary>
		protected virtual void OnDraw (MBCanvas canvas, MBRectangleF rect, float cornerRadius, MBCorners corners, bool scale) {
			if (disposed) {
				return;
			}
			// Fractions are truncated, so a rect narrower or shorter than one pixel draws nothing.
			int height = (int) rect.Height;
			int width = (int) rect.Width;
			if (width == 0 || height == 0) {
				return;
			}
			if (cornerRadius == 0 || corners == MBCorners.None) {
				OnDraw (canvas);
				return;
			}
			LoadDrawable ();
			if (drawable != null) {
				var drawableBounds = new MBRectangleF (0, 0, width, height);

				// The mask is an opaque fill with the rounded path XOR-ed out, which leaves it
				// opaque only in the corners; its color does not matter because the DstOut step
				// uses only alpha.
				if (bitmapRoundedMask == null) {
					bitmapRoundedMask = Bitmap.CreateBitmap (width, height, Bitmap.Config.Argb8888);

					using (var c = new Canvas (bitmapRoundedMask)) {
						var p = canvas.CreateRoundedPath (drawableBounds, cornerRadius, corners, scale);
						var paint = new Paint (PaintFlags.AntiAlias);
						paint.Color = Android.Graphics.Color.Cyan;

						c.DrawRect (0, 0, width, height, paint);

						paint.SetXfermode (new PorterDuffXfermode (PorterDuff.Mode.Xor));
						c.DrawPath (p, paint);
					}
				}

				// The drawable's bounds are moved to the offscreen bitmap's origin here; the plain
				// OnDraw resets them from bounds before each draw.
				using (var bitmap = Bitmap.CreateBitmap (width, height, Bitmap.Config.Argb8888)) {
					using (var c = new Canvas (bitmap)) {
						drawable.Bounds = drawableBounds;
						renderer.Draw(new MBCanvas(c));

						var paint = new Paint (PaintFlags.AntiAlias);
						// Drawing the mask with DstOut clears the image pixels lying outside the
						// rounded path, leaving the corners transparent.
						paint.SetXfermode (new PorterDuffXfermode (PorterDuff.Mode.DstOut));
						c.DrawBitmap (bitmapRoundedMask, 0, 0, paint);
					}
					canvas.AndroidDrawBitmap (bitmap, rect.X, rect.Y, null);
				}
			}
		}

		/// <summary>
		/// Only path images load here; bitmap images already have a drawable, and an unresolved
		/// path leaves it null.
		/// </summary>
		void LoadDrawable () {
			if (drawable == null && !string.IsNullOrEmpty (path)) {
				drawable = CreateDrawable ();
			}
		}

		void LoadDrawableForSize () {
			if (size.IsEmpty && !string.IsNullOrEmpty (path)) {
				int drawableId = GetDrawableId (path);
				if (drawableId != 0) {
					BitmapFactory.Options options = new BitmapFactory.Options {
														InJustDecodeBounds = true
													};
					BitmapFactory.DecodeResource (Application.Context.Resources, drawableId, options);
					// With InJustDecodeBounds the reported size is already density-scaled.
					size = new MBSizeF (options.OutWidth, options.OutHeight);
				}
			}
		}

		/// <summary>
		/// Returns null for unresolved paths. Pattern images must be bitmap drawables so their tile
		/// modes can be set, and otherwise this throws. Mutate gives this image its own drawable
		/// state, so color filters added by mask renderers do not reach other uses of the same
		/// resource.
		/// </summary>
		Drawable CreateDrawable () {
			int drawableId = GetDrawableId (path);
			if (drawableId == 0) {
				return null;
			}
			var drawable = ResourcesCompat.GetDrawable (Application.Context.Resources, drawableId, null);
			if (type == MBImageType.Pattern) {
				if (!(drawable is BitmapDrawable)) {
					throw new InvalidOperationException ("Cannot create pattern image from '" + drawable.GetType () + "'");
				}
				((BitmapDrawable) drawable).SetTileModeXY (
					tileX.ToShaderTileMode (),
					tileY.ToShaderTileMode ());
			}
			size = new MBSizeF (drawable.IntrinsicWidth, drawable.IntrinsicHeight);
			return drawable.Mutate ();
		}

		/// <summary>
		/// "Images/icon" becomes the drawable resource named "icon" in the app package; other paths
		/// and unknown names yield 0.
		/// </summary>
		static int GetDrawableId (string path) {
			if (path.StartsWith ("Images/")) {
				var context = Application.Context;
				Android.Content.Res.Resources resources = context.Resources;
				string name = path.Substring ("Images/".Length);
				return resources.GetIdentifier (name, "drawable", context.PackageName);
			}
			return 0;
		}
	}

	/// <summary>
	/// Image that paints centered text over itself after the image is drawn, in both plain and
	/// rounded draws.
	/// </summary>
	class MBTextImage : MBImage {
		string text;
		MBColor textColor;
		float textOffset;
		MBFont font;
		bool isMaskEnabled;

		public MBTextImage (string path) : base (path, MBImageType.Text) {
			isMaskEnabled = true;
		}

		public string Text {
			get { return text; }
			set { text = value; }
		}

		public MBColor TextColor {
			get { return textColor; }
			set { textColor = value; }
		}

		public float TextOffset {
			get { return textOffset; }
			set { textOffset = value; }
		}

		public MBFont Font {
			get { return font; }
			set { font = value; }
		}

		public bool IsMaskEnabled {
			get { return isMaskEnabled; }
			set { isMaskEnabled = value; }
		}

		public override bool Equals (Object obj) {
			var image = obj as MBTextImage;
			if (image != null) {
				// Text, color and offset must match before the base comparison runs.
				if (image.text != text || image.textColor != textColor || image.textOffset != textOffset) {
					return false;
				}
				return base.Equals (obj);
			}
			return false;
		}

		/// <summary>
		/// Equal texts contribute equal values, which keeps hashes consistent with Equals for that
		/// field.
		/// </summary>
		public override int GetHashCode () {
			int hash = base.GetHashCode ();
			if (!string.IsNullOrEmpty (text)) {
				hash ^= text.GetHashCode ();
			}
			return hash;
		}

		protected override void OnDraw (MBCanvas canvas) {
			base.OnDraw (canvas);
			DrawText (canvas);
		}

		protected override void OnDraw (MBCanvas canvas, MBRectangleF rect, float radius, MBCorners corners, bool scale) {
			base.OnDraw (canvas, rect, radius, corners, scale);
			DrawText (canvas);
		}

		/// <summary>
		/// While the mask is enabled, a non-transparent mask color replaces TextColor so the text
		/// takes the same tint as the image. Text is placed against Bounds, including after a
		/// rounded draw at another rect.
		/// </summary>
		void DrawText (MBCanvas canvas) {
			if (!string.IsNullOrEmpty (text)) {
				var color = textColor;
				if (isMaskEnabled) {
					var maskedRenderer = Renderer as MBImageMaskRenderer;
					if (maskedRenderer != null) {
						var maskColor = maskedRenderer.Color;
						if (maskColor != null && maskColor.A != 0) {
							color = maskColor;
						}
					}
				}
				canvas.AndroidSetTextColor (color);
				canvas.AndroidSetTextFont (font);

				var r = Bounds;
				var widths = canvas.AndroidGetTextWidths (text);
				int width = canvas.AndroidGetTextWidth (text, widths);
				int height = font.GetLineHeight ();
				var metrics = font.GetMetrics ();
				// Negative Ascent plus half the leading moves from the top of the centered line
				// box down to the baseline inside it.
				var fontOffset = -metrics.Ascent + metrics.Leading / 2;
				canvas.AndroidDrawText (text, r.X + IntExtensions.Center (r.Width, width), r.Y + IntExtensions.Center (r.Height, height) +
										fontOffset + textOffset);
			}
		}
	}

	/// <summary>
	/// Paints a blurred, darkened copy of a bitmap drawable, built on the first draw and kept until
	/// disposed; non-bitmap drawables are drawn unchanged.
	/// </summary>
	class MBImageDarkBlurRenderer : MBImageRenderer {
		Drawable masked;

		public MBImageDarkBlurRenderer (MBImage image) : base (image) {}

		public override void Dispose () {
			if (masked != null) {
				masked.Dispose ();
				masked = null;
			}
		}

		public override void Draw (MBCanvas canvas) {
			var underlying = Image.Drawable;
			if (masked == null) {
				var drawable = underlying as BitmapDrawable;
				if (drawable != null) {
					var blurredBitmap = ApplyBlurToBitmap (drawable.Bitmap);
					masked = new BitmapDrawable (Application.Context.Resources, blurredBitmap);
				}
			}
			if (masked == null) {
				DrawImage (canvas, underlying);
			} else {
				// The copy follows the underlying drawable's current bounds on every draw.
				masked.Bounds = underlying.Bounds;
				DrawImage (canvas, masked);
			}
		}

		/// <summary>
		/// The result starts as a new bitmap with the input's size and config; the blur fills it,
		/// and a black overlay with alpha 76 of 255 darkens it. If RenderScript throws, the overlay
		/// alpha becomes 200 instead.
		/// </summary>
		Bitmap ApplyBlurToBitmap (Bitmap input) {
			var result = Bitmap.CreateBitmap (input.Width, input.Height, input.GetConfig ());

			int darkValue = 76;
			try {
				ApplyRenderScriptToBitmap (input, result);
			} catch {
				// Just in case there might be problems on some devices
				darkValue = 200;
			}

			using (var canvas = new Canvas (result)) {
				var paint = new Paint ();
				paint.AntiAlias = false;
				paint.Color = Android.Graphics.Color.Argb (darkValue, 0, 0, 0);
				canvas.DrawRect (0, 0, input.Width, input.Height, paint);
			}

			return result;
		}

		/// <summary>
		/// Runs the intrinsic blur at radius 25 twice, the second pass over the first pass's
		/// output, and then copies the output back into the bitmap.
		/// </summary>
		void ApplyRenderScriptToBitmap (Bitmap input, Bitmap result) {
			using (var rs = RenderScript.Create (Dorladex.DorladexApplication.Current.ApplicationContext)) {
				Allocation allocationIn = Allocation.CreateFromBitmap (rs, input);
				Allocation allocationOut = Allocation.CreateFromBitmap (rs, result);

				var intrinsicBlur = ScriptIntrinsicBlur.Create (rs, allocationIn.Element);
				intrinsicBlur.SetRadius (25);
				intrinsicBlur.SetInput (allocationIn);
				intrinsicBlur.ForEach (allocationOut);
				intrinsicBlur.SetInput (allocationOut);
				intrinsicBlur.ForEach (allocationOut);
				allocationOut.CopyTo (result);
			}
		}
	}

	class MBImageDefaultRenderer : MBImageRenderer {
		public MBImageDefaultRenderer (MBImage image) : base (image) {}

		public override void Dispose () {
		}


		public override void Draw (MBCanvas canvas) {
			DrawImage (canvas, Image.Drawable);
		}
	}

	/// <summary>
	/// Applies a grayscale color filter to the shared drawable once, on the first draw; Dispose
	/// clears the filter so the next renderer starts from the plain drawable.
	/// </summary>
	class MBImageGrayscaleRenderer : MBImageRenderer {
		bool isMaskApplied;

		/// <summary>
		/// Renderer for grayscale images
		/// </summary>
		/// <param name="image">Image.</param>
		public MBImageGrayscaleRenderer (MBImage image) : base (image) {}

		public override void Dispose () {
			var drawable = Image.Drawable;
			if (drawable != null) {
				drawable.ClearColorFilter ();
			}
		}

		public override void Draw (MBCanvas canvas) {
			var underlying = Image.Drawable;
			if (!isMaskApplied) {
				isMaskApplied = true;
				underlying.AddGrayscaleMask();
			}
			DrawImage (canvas, underlying);
		}
	}

	/// <summary>
	/// Tints the shared drawable with Color; the filter is reapplied on the next draw only after
	/// Color changes, and a transparent color clears it instead.
	/// </summary>
	class MBImageMaskRenderer : MBImageRenderer {
		MBColor color;
		bool isMaskApplied;

		public MBImageMaskRenderer (MBImage image) : base (image) {
			color = Colors.Transparent;
		}

		public MBColor Color {
			get {
				return color;
			}
			set {
				if (!MBColor.Equals (color, value)) {
					color = value;
					isMaskApplied = false;
				}
			}
		}

		public override void Dispose () {
			var drawable = Image.Drawable;
			if (drawable != null) {
				drawable.ClearColorFilter ();
			}
		}

		public override void Draw (MBCanvas canvas) {
			var underlying = Image.Drawable;
			if (color != null && !isMaskApplied) {
				isMaskApplied = true;
				if (color.A != 0) {
					underlying.AddMask ((Android.Graphics.Color) color);
				} else {
					underlying.ClearColorFilter ();
				}
			}
			DrawImage (canvas, underlying);
		}
	}

	/// <summary>
	/// Base for the drawing strategies; each holds the image it draws and reads the drawable
	/// through Image.Drawable, which loads it on demand.
	/// </summary>
	abstract class MBImageRenderer : IDisposable {
		MBImage image;

		protected MBImageRenderer (MBImage image) {
			this.image = image;
		}

		public MBImage Image => image;

		protected void DrawImage (MBCanvas canvas, Drawable underlying) {
			underlying.Draw (canvas);
		}

		public abstract void Dispose ();

		public abstract void Draw (MBCanvas canvas);
	}
}
