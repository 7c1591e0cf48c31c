/*
 * A navigation bar button view that measures, draws and handles touches according to a button type
 * fixed at construction: an image with an optional pill-shaped text badge, a back arrow for a Back
 * button without text, a sync spinner hosted as a subview, or otherwise a text label. Property
 * setters store a new value and request a redraw only when it differs from the current one.
 * OnMeasure gives every type the same content height, and OnDraw picks colors or image masks from
 * the enabled, pressed and transparent flags. Touch events keep the pressed flag current, and a
 * click hides the keyboard, plays the sound, then raises Clicked.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace Dorladex.Controls
{
	class MBNavigationBarButton : MBView
	{
		// Public Static Fields

		public static readonly float MenuButtonWidth = MBMetrics.Scale (42.0f);

		// Private Static Fields

		private static readonly float SyncSize = MBMetrics.Scale (30);

		// Private Fields

		private MBNavigationBarButtonPosition position;
		/// <summary>
		/// Has no setter, so it decides measuring, drawing, the default sound and whether a
		/// progress circle exists for the whole life of the button.
		/// </summary>
		private MBNavigationBarButtonType type;
		private MBSound sound;

		private MBImage image;
		/// <summary>
		/// Created in InitializeTheme for every type, but drawn only for a Back button whose text
		/// is empty.
		/// </summary>
		private MBImage imageBack;
		private MBThickness padding;
		private bool isPressed;
		private bool isTransparent;
		private string text;

		/// <summary>
		/// Exists only for the Synchronize type; OnLayout and OnVisibilityChanged touch it only in
		/// that case.
		/// </summary>
		private MBProgressCircle progress;

		// Public Constructors

		public MBNavigationBarButton (MBNavigationBarButtonType type)
		{
			this.type = type;

			// Must run after type is assigned, because it chooses the sound and creates the
			// progress circle from it.
			InitializeTheme ();
		}

		/// <summary>
		/// This constructor sets no type and skips InitializeTheme, so imageBack, sound, padding
		/// and progress stay unset.
		/// </summary>
		public MBNavigationBarButton (IntPtr ptr, JniHandleOwnership ownership)
			: base (ptr, ownership)
		{
		}

		public event EventHandler Clicked;

		// Public Properties

		public bool IsEnabled {
			get { return GetEnabled (); }
			set {
				if (IsEnabled != value) {
					SetEnabled (value);
					SetNeedsDisplay ();
				}
			}
		}

		public bool IsPressed {
			get { return isPressed; }
		}

		public bool IsTransparent {
			get { return isTransparent; }
			set {
				if (value != isTransparent) {
					isTransparent = value;
					SetNeedsDisplay ();
				}
			}
		}

		public MBNavigationBarButtonPosition Position {
			get { return position; }
			set {
				if (value != position) {
					position = value;
					SetNeedsDisplay ();
				}
			}
		}

		public MBSound Sound {
			get { return sound; }
			set {
				if (sound != value) {
					sound = value;
				}
			}

		}

		public MBImage Image {
			get { return image; }
			set {
				// Every type except Image rejects assignment, including a wrapper's Image property
				// or a binding that writes it.
				if (type != MBNavigationBarButtonType.Image)
					throw new InvalidOperationException ("Cannot update images for this type.");

				// The replaced image is disposed here, so the button owns whatever image it is
				// given and a caller must not keep using the previous one.
				if (!MBImage.Equals(image, value)) {
					if (image != null)
						image.Dispose ();

					image = value;

					SetNeedsDisplay ();
				}
			}
		}

		public string Text {
			get { return text; }
			set {
				if (text != value) {
					text = value;
					SetNeedsDisplay ();
				}
			}
		}

		public MBNavigationBarButtonType Type {
			get { return type; }
		}

		// Protected Methods

		protected override void OnDisposed ()
		{
			if (image != null) {
				image.Dispose ();
				image = null;
			}

			if (imageBack != null) {
				imageBack.Dispose ();
				imageBack = null;
			}

			if (progress != null) {
				progress.RemoveFromSuperview();
				progress.Dispose();
				progress = null;
			}

			sound = null;

			base.OnDisposed ();
		}

		protected override MBSizeF OnMeasure (MBSizeF size)
		{
			// The height is the bar height minus its border and shadow, and it is the same for
			// every type.
			float height = MBNavigationBar.NavigationBarHeight - MBNavigationBar.NavigationBarBorderHeight - MBNavigationBar.NavigationBarShadowHeight;
			float width = 0;

			if (type == MBNavigationBarButtonType.Image) {
				// The button is at least square; a badge adds half the text width minus 2 scaled
				// units, e.g. height 44, image 24, text 20 gives max(44, 24) + 10 - 2 = 52 before
				// scaling.
				width = Math.Max (height, image.IntrinsicWidth);

				if (!string.IsNullOrEmpty (text)) {
					MBTextSizeF rectText = MeasureText ();
					width += (rectText.Width / 2.0f) - MBMetrics.Scale (2);
				}
			} else if (type == MBNavigationBarButtonType.Back && string.IsNullOrEmpty (text))
				width = Math.Max (height, imageBack.IntrinsicWidth);
			else {
				// Synchronize also lands here; with empty text this is the padding width plus the
				// right padding a second time.
				width = MeasureText ().Width;
				width += padding.ScaledWidth;

				if (string.IsNullOrEmpty(text))
					width += padding.ScaledRight;
			}

			return new MBSizeF (width, height);
		}

		protected override void OnLayout (bool changed)
		{
			if (type == MBNavigationBarButtonType.Synchronize) {
				MBRectangleF rect = GetRelativeFrame ();

				progress.SetFrame (new MBRectangleF (rect.Width.Center (SyncSize), rect.Height.Center (SyncSize), SyncSize, SyncSize), false);
			}

			base.OnLayout (changed);
		}

		protected override void OnDraw (MBCanvas canvas)
		{
			// The spinner subview renders itself, so nothing is drawn for this type.
			if (type == MBNavigationBarButtonType.Synchronize)
				return;

			MBRectangleF rect = GetRelativeFrame ();

			DrawBackground (rect, canvas);

			if (type == MBNavigationBarButtonType.Image) {
				DrawImage (rect, canvas);
				DrawImageTextOverlay (rect, canvas);
			} else if (type == MBNavigationBarButtonType.Back && string.IsNullOrEmpty (text))
				DrawBack (rect, canvas);
			else
				DrawText (rect, canvas);
		}

		protected override bool OnTouchEvent (MBTouchEvent e)
		{
			bool isPressedFirst = isPressed;

			isPressed = e.IsPressed (this);

			// True only when a press has just begun; a release or an unchanged state passes false.
			var hasPressedChanged = isPressed && !(isPressed == isPressedFirst);
			SetNeedsDisplay (hasPressedChanged);

			return base.OnTouchEvent (e);
		}

		protected override void OnClicked (object sender, EventArgs e)
		{
			this.HideKeyboard ();
			PlaySound (); // Play the sound no matter what, not just when something is bound to onClicked event

			// Raised after the sound and before the base handler runs.
			if (Clicked != null)
				Clicked (this, EventArgs.Empty);

			base.OnClicked (sender, e);
		}

		protected override void OnVisibilityChanged ()
		{
			// Keeps the spinner's visibility in step with the button's own.
			if (type == MBNavigationBarButtonType.Synchronize)
				progress.SetVisibility (GetVisibility ());

			base.OnVisibilityChanged ();
		}

		// Private Methods

		private void PlaySound ()
		{
			if (sound != null)
				sound.Play ();
		}

		private void DrawBackground (MBRectangleF rect, MBCanvas canvas)
		{
			// Don't show the pressed interaction if the button is hidden from rotation
			if (isPressed && Rotation % 90 == 0) {
				canvas.SaveState ();

				canvas.SetFillColor (Colors.NavigationBarButtonTransparentPressBackground);
				canvas.FillRect (rect);

				canvas.RestoreState ();
			}
		}

		private void DrawBack (MBRectangleF rect, MBCanvas canvas)
		{
			// The disabled mask takes precedence over the pressed masks; an enabled, unpressed
			// arrow has its mask cleared.
			if (!IsEnabled)
				imageBack.AddMask (Colors.NavigationBarButtonDisabledImage);
			// Don't show the pressed interaction if the button is hidden from rotation
			else if (isPressed && Rotation % 90 == 0) {
				if (isTransparent)
					imageBack.AddMask (Colors.NavigationBarButtonTransparentPressImage);
				else
					imageBack.AddMask (Colors.NavigationBarButtonPressImage);
			} else
				imageBack.ClearMask ();

			// The arrow is drawn at its intrinsic size, centered in the button.
			imageBack.SetBounds (new MBRectangleF (rect.Width.Center (imageBack.IntrinsicWidth), rect.Height.Center (imageBack.IntrinsicHeight), imageBack.IntrinsicWidth, imageBack.IntrinsicHeight));
			imageBack.Draw (canvas);
		}

		private void DrawText (MBRectangleF rect, MBCanvas canvas)
		{
			MBTextSizeF rectText = MeasureText ();

			float left = rect.Width.Center (rectText.Width);

			MBColor color = Colors.Transparent;

			// On a transparent button the pressed state does not change the text color; only the
			// enabled state does.
			if (isTransparent) {
				if (IsEnabled)
					color = Colors.NavigationBarButtonTransparentText;
				else
					color = Colors.NavigationBarButtonTransparentDisabledText;
			} else {
				if (IsEnabled) {
					// Don't show the pressed interaction if the button is hidden from rotation
					if (isPressed && Rotation % 90 == 0)
						color = Colors.NavigationBarButtonPressText;
					else
						color = Colors.NavigationBarButtonText;
				} else
					color = Colors.NavigationBarButtonDisabledText;
			}

			DrawText (canvas, text, Fonts.FontNormalBold, color, new MBRectangleF (left, rect.Y + rect.Height.Center (rectText.Height), rectText.Width, rectText.Width));
		}

		private void DrawImage (MBRectangleF rect, MBCanvas canvas)
		{
			// This is the stored image itself, so the mask set here stays on it; unlike the back
			// arrow, an enabled, unpressed image gets the normal image mask instead of a cleared
			// one.
			var bitmap = image;
			if (!IsEnabled) {
				bitmap.AddMask (Colors.NavigationBarButtonDisabledImage);
			} 
			// Don't show the pressed interaction if the button is hidden from rotation
			else if (isPressed && Rotation % 90 == 0) {
				if (isTransparent)
					bitmap.AddMask (Colors.NavigationBarButtonTransparentPressImage);
				else
					bitmap.AddMask (Colors.NavigationBarButtonPressImage);
			} else
				bitmap.AddMask (Colors.NavigationBarButtonImage);

			bitmap.SetBounds (new MBRectangleF (rect.Width.Center (bitmap.IntrinsicWidth), rect.Height.Center (bitmap.IntrinsicHeight), bitmap.IntrinsicWidth, bitmap.IntrinsicHeight));
			bitmap.Draw (canvas);
		}

		private void DrawImageTextOverlay (MBRectangleF rect, MBCanvas canvas)
		{
			if (!string.IsNullOrEmpty (text)) {
				var point = image.IntrinsicSize;

				MBTextSizeF rectText = MeasureText ();

				// The badge is at least 20 scaled units wide, e.g. text 30 gives 40, text 5 gives
				// max(20, 15) = 20, and it sits at the top-left, 3 units down.
				float width = Math.Max (MBMetrics.Scale (20), rectText.Width + MBMetrics.Scale (10));
				MBRectangleF rectBackground = new MBRectangleF (0, MBMetrics.Scale (3), width, MBMetrics.Scale (20));

				canvas.SaveState ();

				DrawImageTextOverlayBackground (rect, canvas, rectBackground);

				// Centers the text inside the badge on both axes.
				MBRectangleF rectTextActual = new MBRectangleF (rectBackground.X + rectBackground.Width.Center (rectText.Width), rectBackground.Y + rectBackground.Height.Center (rectText.Height), rectText.Width, rectText.Height);

				DrawText (canvas, text, Fonts.FontSmallBold, Colors.NavigationBarButtonOverlayText, rectTextActual);

				canvas.RestoreState ();
			}
		}

		private void DrawImageTextOverlayBackground (MBRectangleF rect, MBCanvas canvas, MBRectangleF rectText)
		{
			// A corner radius of half the height rounds the ends into a pill.
			Path path = canvas.CreateRoundedPath (rectText, rectText.Height / 2, MBCorners.All, true);

			canvas.SaveState ();

			canvas.SetFillColor (Colors.NavigationBarButtonOverlayBackground);
			canvas.AddPath (path);
			canvas.FillPath ();

			canvas.RestoreState ();
		}

		private MBTextSizeF MeasureText ()
		{
			// Empty text measures as empty; the Image type uses the small font so the size matches
			// the badge text drawn by DrawImageTextOverlay.
			if (string.IsNullOrEmpty (text))
				return MBTextSizeF.Empty;
			else if (type == MBNavigationBarButtonType.Image)
				return MeasureText (text, Fonts.FontSmallBold);

			return MeasureText (text, Fonts.FontNormalBold);
		}

		// Private Methods

		private void InitializeTheme ()
		{
			SetDrawingEnabled (true);
			AddInteractions (MBViewInteractions.Click);

			imageBack = new MBImage ("Images/arrow_back");
			// Back buttons default to the back sound and all others to the button sound; Sound can
			// replace either.
			sound = type == MBNavigationBarButtonType.Back ? Sounds.Back : Sounds.Button;
			if (type == MBNavigationBarButtonType.Synchronize) {
				progress = new MBProgressCircle { ColorSync = Colors.NavigationBarButtonImage, Style = MBProgressCircleStyle.Sync };
				progress.SetVisibility (true);
				AddSubview (progress);
			}

			padding = new MBThickness(0, 15, 0, 15);
		}
	}
}
