/*
 * A custom-drawn button view whose setters store appearance values and then request a redraw, a
 * relayout, or a relayout of the superviews. Layout runs through PositionViews in two modes.
 * OnMeasure calls it with position false only to learn the needed size. OnLayout calls it with
 * position true, which also stores the text, image and adorner rectangles and places the progress
 * circle. OnDraw reads those stored rectangles, so drawing shows the result of the last layout
 * pass. Touch events drive IsPressed, which picks the press colors; clicks hide the keyboard, play
 * the sound and raise Clicked.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.Widget;


namespace Dorladex.Controls
{
	/// <summary>
	/// A control that shows an action button to the user. The properties of this class control whether it has a specific style 
	/// (eg. Gray)
	/// </summary>
	internal class MBButton : MBView
	{
		#region Constants

		/// <summary>
		/// Normal-state colors; each has a press counterpart that the draw methods pick instead
		/// while IsPressed is true.
		/// </summary>
		private MBColor backgroundColor;
		private MBColor backgroundPressColor;
		private MBColor borderColor;
		private MBColor borderPressColor;
		private MBThickness borderThickness;
		private MBTextAlignment contentAlignment;
		private MBCorners corners;
		/// <summary>
		/// cornerRadius shapes the background path and the adorner clip, while cornerBorderRadius
		/// shapes the border path drawn beneath it; the theme defaults are 5 and 7.
		/// </summary>
		private float cornerRadius;
		private float cornerBorderRadius;
		private MBThickness padding;

		/// <summary>
		/// The adorner image is laid out against the right edge and drawn only when
		/// isAdornerImageVisible is true; isAdornerImageCentered picks between vertical centering
		/// and a top offset of 0.
		/// </summary>
		private MBImage adornerImage;
		private MBColor adornerImageColor;
		private MBColor adornerImagePressColor;
		private bool isAdornerImageVisible;
		private bool isAdornerImageCentered;

		private MBImage image;
		private MBImage imagePress;
		private MBTextAlignment imageAlignment;
		private MBColor imageColor;
		private MBColor imagePressColor;
		private MBThickness imagePadding;
		/// <summary>
		/// When set, this replaces the image's IntrinsicSize in layout; null means the intrinsic
		/// size is used.
		/// </summary>
		private MBSizeF? imageSize;

		/// <summary>
		/// While true, OnDraw skips images and text, and the opacity formula keeps the button at
		/// 1.0 even when it is disabled.
		/// </summary>
		private bool isProgressVisible;

		private string text;
		private MBFont textFont;
		private MBColor textColor;
		private MBColor textPressColor;
		private MBThickness textPadding;
		private MBTextFlow textFlow;
		private MBTextFormat textFormat;

		/// <summary>
		/// Created lazily the first time IsProgressVisible changes, so it stays null until then and
		/// the progress setters must check for null.
		/// </summary>
		private MBProgressCircle progress;
		private MBProgressCircleStyle progressStyle;
		private MBColor progressColor;

		/// <summary>
		/// -1 is the marker for no minimum; any other value raises the measured width in OnMeasure
		/// before the mode clamps are applied.
		/// </summary>
		private float minWidth = -1;

		#region ProgressCircle specific
		private MBColor progressStartColor;
		private MBColor progressEndColor;
		#endregion

		#endregion

		#region Fields

		/// <summary>
		/// Selects the layout path in PositionViews and the draw path in OnDraw, and decides which
		/// defaults UpdateStyle applies.
		/// </summary>
		private MBButtonStyle style;

		/// <summary>
		/// Written only by PositionViewsRegular when position is true; the draw methods read these
		/// without recomputing them.
		/// </summary>
		private MBRectangleF rectText;
		private MBRectangleF rectImage;
		private MBRectangleF rectAdornerImage;

		private bool isPressed;
		private bool isKeyboardHiddenOnClick;
		private bool isEnabled;
		private bool isGrayedOutWhenDisabled;

		private MBSound sound;

		#endregion

		#region Constructors

		/// <summary>
		/// The style is stored before InitializeTheme because that method ends with UpdateStyle,
		/// which reads it to apply the style values over the base theme.
		/// </summary>
		public MBButton (MBButtonStyle style) : base ()
		{
			this.style = style;
			InitializeTheme ();
		}

		/// <summary>
		/// MBButtonStyle.None has no case in UpdateStyle, so a button built this way keeps only the
		/// base theme values.
		/// </summary>
		public MBButton () : this (MBButtonStyle.None)
		{

		}

		/// <summary>
		/// This constructor does not call InitializeTheme, so every field keeps its language
		/// default here, including isEnabled false and minWidth -1.
		/// </summary>
		public MBButton (IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{

		}

		#endregion

		#region Events

		public event EventHandler Clicked;



		public event EventHandler PressChanged;

		#endregion

		#region Properties



		/// <summary>
		/// A new style is applied through UpdateStyle's public setters, which overwrites only the
		/// values that style's case sets; values set by an earlier style, such as TableView's left
		/// alignment and missing corners, are kept.
		/// </summary>
		public MBButtonStyle Style {
			get {
				return this.style;
			}
			set {
				if (value != this.style) {
					this.style = value;
					this.UpdateStyle ();
				}
			}
		}

		/// <summary>
		/// Opacity drops to 0.5 only when the button is disabled, no progress is shown, and
		/// gray-out is on; for example, a disabled button with progress visible stays at 1.0.
		/// </summary>
		public bool IsEnabled {
			get {
				return this.isEnabled;
			}
			set {
				if (this.isEnabled != value) {
					this.isEnabled = value;

					this.SetEnabled (value);

					this.Opacity = this.isEnabled || this.isProgressVisible || !this.isGrayedOutWhenDisabled ? 1.0f : 0.5f;
				}
			}
		}

		/// <summary>
		/// The same opacity formula is recomputed here so that toggling gray-out takes effect on an
		/// already disabled button.
		/// </summary>
		public bool IsGrayedOutWhenDisabled {
			get {
				return this.isGrayedOutWhenDisabled;
			}
			set {
				if (this.isGrayedOutWhenDisabled != value) {
					this.isGrayedOutWhenDisabled = value;

					this.Opacity = this.isEnabled || this.isProgressVisible || !this.isGrayedOutWhenDisabled ? 1.0f : 0.5f;
				}
			}
		}

		/// <summary>
		/// Superview layout is invalidated as well as the display, because the text width feeds the
		/// measured size that PositionViewsRegular returns.
		/// </summary>
		public string Text {
			get {
				return this.text;
			}
			set {
				if (value != this.text) {
					this.text = value;

					this.SetNeedsDisplay ();
					this.SetNeedsLayoutOnSuperviews ();
				}
			}
		}

		public MBTextFormat TextFormat {
			get {
				return this.textFormat;
			}
			set {
				if (this.textFormat != value) {
					this.textFormat = value;

					this.SetNeedsDisplay ();
					this.SetNeedsLayoutOnSuperviews ();
				}
			}
		}

		/// <summary>
		/// The button owns the assigned image: a replaced image is disposed here and the current
		/// one is disposed in OnDisposed, so callers must not keep using an image after replacing
		/// it.
		/// </summary>
		public MBImage AdornerImage {
			get {
				return this.adornerImage;
			}
			set {
				if (!MBImage.Equals (this.adornerImage, value)) {
					if (this.adornerImage != null) {
						this.adornerImage.Dispose ();
					}
					this.adornerImage = value;

					this.SetNeedsDisplay ();
				}
			}
		}

		/// <summary>
		/// Unlike most setters, this one has no equality check, so it redraws even when the color
		/// is unchanged.
		/// </summary>
		public MBColor AdornerImageColor {
			get {
				return this.adornerImageColor;
			}
			set {
				this.adornerImageColor = value;
				this.SetNeedsDisplay ();
			}
		}

		public MBColor AdornerImagePressColor {
			get {
				return this.adornerImagePressColor;
			}
			set {
				if (value != this.adornerImagePressColor) {
					this.adornerImagePressColor = value;
					this.SetNeedsDisplay ();
				}
			}
		}

		public bool IsAdornerImageVisible {
			get {
				return this.isAdornerImageVisible;
			}
			set {
				if (value != this.isAdornerImageVisible) {
					this.isAdornerImageVisible = value;

					this.SetNeedsDisplay ();
				}
			}
		}

		public bool IsAdornerImageCentered {
			get {
				return this.isAdornerImageCentered;
			}
			set {
				if (value != this.isAdornerImageCentered) {
					this.isAdornerImageCentered = value;

					this.SetNeedsDisplay ();
				}
			}
		}

		/// <summary>
		/// On the first change, the progress circle is created, given the stored colors and style,
		/// and added as a subview. The layout request is needed because only PositionViewsRegular
		/// sizes and places the circle. The opacity uses the same rule as IsEnabled.
		/// </summary>
		public bool IsProgressVisible {
			get {
				return this.isProgressVisible;
			}
			set {
				if (this.isProgressVisible != value) {
					if (this.progress == null) {
						this.progress = new MBProgressCircle ();

						this.progress.ColorEnd = this.progressEndColor;
						this.progress.ColorStart = this.progressStartColor;
						this.progress.ColorSync = this.progressColor;
						this.progress.Style = this.progressStyle;
						this.AddSubview (this.progress);
					}

					this.isProgressVisible = value;
					this.progress.SetVisibility (value);
					this.Opacity = this.isEnabled || value || !this.isGrayedOutWhenDisabled ? 1.0f : 0.5f;

					this.SetNeedsDisplay ();
					this.SetNeedsLayout ();
				}
			}
		}

		/// <summary>
		/// Before the circle exists, the value is only stored; it is copied into the circle when
		/// IsProgressVisible creates it.
		/// </summary>
		public MBColor ProgressStartColor {
			get {
				return this.progressStartColor;
			}
			set {
				if (!MBColor.Equals (this.progressStartColor, value)) {
					this.progressStartColor = value;
					if (this.progress != null) {
						this.progress.ColorStart = value;
					}
				}
			}
		}

		public MBColor ProgressEndColor {
			get {
				return this.progressEndColor;
			}
			set {
				if (!MBColor.Equals (this.progressEndColor, value)) {
					this.progressEndColor = value;
					if (this.progress != null) {
						this.progress.ColorEnd = value;
					}
				}
			}
		}

		public MBProgressCircleStyle ProgressStyle {
			get {
				return this.progressStyle;
			}
			set {
				if (this.progressStyle != value) {
					this.progressStyle = value;
					if (this.progress != null) {
						this.progress.Style = value;
					}
				}
			}
		}

		/// <summary>
		/// InitializeTheme never sets this color, so the circle gets the field's default unless a
		/// caller assigns one first.
		/// </summary>
		public MBColor ProgressColor {
			get {
				return this.progressColor;
			}
			set {
				if (this.progressColor != value) {
					this.progressColor = value;

					if (this.progress != null) {
						this.progress.ColorSync = value;
					}
				}
			}
		}

		public MBColor BackgroundColor {
			get {
				return this.backgroundColor;
			}
			set {
				this.backgroundColor = value;
				this.SetNeedsDisplay ();
			}
		}

		public MBColor BackgroundPressColor {
			get {
				return this.backgroundPressColor;
			}
			set {
				this.backgroundPressColor = value;
				this.SetNeedsDisplay ();
			}
		}

		/// <summary>
		/// An empty thickness makes DrawBorder skip the border entirely, and DrawBackground insets
		/// the background rectangle by this thickness.
		/// </summary>
		public MBThickness BorderThickness {
			get {
				return this.borderThickness;
			}
			set {
				this.borderThickness = value;
				this.SetNeedsDisplay ();
			}
		}

		public MBColor BorderColor {
			get {
				return this.borderColor;
			}
			set {
				if (value != this.borderColor) {
					this.borderColor = value;
					this.SetNeedsDisplay ();
				}
			}
		}

		public MBColor BorderPressColor {
			get {
				return this.borderPressColor;
			}
			set {
				if (value != this.borderPressColor) {
					this.borderPressColor = value;
					this.SetNeedsDisplay ();
				}
			}
		}

		public MBCorners Corners {
			get {
				return this.corners;
			}
			set {
				if (value != this.corners) {
					this.corners = value;
					this.SetNeedsDisplay ();
				}
			}
		}

		public float CornerRadius {
			get {
				return this.cornerRadius;
			}
			set {
				if (value != this.cornerRadius) {
					this.cornerRadius = value;
					this.SetNeedsDisplay ();
				}
			}
		}

		public float CornerBorderRadius {
			get {
				return this.cornerBorderRadius;
			}
			set {
				if (value != this.cornerBorderRadius) {
					this.cornerBorderRadius = value;
					this.SetNeedsDisplay ();
				}
			}
		}

		/// <summary>
		/// The flow is used only when measuring; DrawText always draws with MBTextFlow.Truncate.
		/// </summary>
		public MBTextFlow TextFlow {
			get {
				return this.textFlow;
			}
			set {
				if (this.textFlow != value) {
					this.textFlow = value;

					this.SetNeedsLayoutOnSuperviews ();
					this.SetNeedsDisplay ();
				}
			}
		}

		/// <summary>
		/// Only Left and Right move the image relative to the text; any other value leaves the
		/// image at its initial left image padding.
		/// </summary>
		public MBTextAlignment ImageAlignment {
			get {
				return this.imageAlignment;
			}
			set {
				if (this.imageAlignment != value) {
					this.imageAlignment = value;

					this.SetNeedsLayout ();
					this.SetNeedsDisplay ();
				}
			}
		}

		public MBThickness ImagePadding {
			get {
				return this.imagePadding;
			}
			set {
				this.imagePadding = value;

				this.SetNeedsLayout ();
				this.SetNeedsDisplay ();
			}
		}

		public MBColor ImageColor {
			get {
				return this.imageColor;
			}
			set {
				this.imageColor = value;
				this.SetNeedsDisplay ();
			}
		}

		public MBColor ImagePressColor {
			get {
				return this.imagePressColor;
			}
			set {
				this.imagePressColor = value;
				this.SetNeedsDisplay ();
			}
		}

		/// <summary>
		/// In PositionViewsRegular only the padding's ScaledWidth reduces the width available for
		/// text, while both its width and height are added to the returned size.
		/// </summary>
		public MBThickness Padding {
			get {
				return this.padding;
			}
			set {
				this.padding = value;
				this.SetNeedsDisplay ();
				this.SetNeedsLayoutOnSuperviews ();
			}
		}

		public MBThickness TextPadding {
			get {
				return this.textPadding;
			}
			set {
				this.textPadding = value;
				this.SetNeedsDisplay ();
				this.SetNeedsLayoutOnSuperviews ();
			}
		}

		public MBFont TextFont {
			get {
				return this.textFont;
			}
			set {
				this.textFont = value;
				this.SetNeedsDisplay ();
				this.SetNeedsLayoutOnSuperviews ();
			}
		}

		/// <summary>
		/// PressChanged is raised before the redraw is requested. Inside this branch value always
		/// differs from oldValue, so the flag passed to SetNeedsDisplay is true exactly when the
		/// button becomes pressed.
		/// </summary>
		public bool IsPressed {
			get {
				return this.isPressed;
			}
			set {
				if (this.isPressed != value) {
					bool oldValue = this.isPressed;
					this.isPressed = value;

					var handler = this.PressChanged;
					if (handler != null) {
						handler (this, EventArgs.Empty);
					}

					bool hasImageWithModifiedAlpha = value && value != oldValue;

					this.SetNeedsDisplay (hasImageWithModifiedAlpha);
				}
			}
		}

		/// <summary>
		/// A null sound just means nothing plays on click.
		/// </summary>
		public MBSound Sound {
			get {
				return this.sound;
			}
			set {
				if (this.sound != value) {
					this.sound = value;
				}
			}
		}

		public MBImage Image {
			get {
				return this.image;
			}
			set {
				if (!MBImage.Equals (this.image, value)) {
					if (this.image != null) {
						this.image.Dispose ();
					}
					this.image = value;

					this.SetNeedsDisplay ();
					this.SetNeedsLayoutOnSuperviews ();
				}
			}
		}

		/// <summary>
		/// Drawn only while pressed; when it is null, DrawImage falls back to Image.
		/// </summary>
		public MBImage ImagePress {
			get {
				return this.imagePress;
			}
			set {
				if (!MBImage.Equals (this.imagePress, value)) {
					if (this.imagePress != null) {
						this.imagePress.Dispose ();
					}
					this.imagePress = value;

					this.SetNeedsDisplay ();
					this.SetNeedsLayoutOnSuperviews ();
				}
			}
		}

		public MBSizeF? ImageSize {
			get {
				return this.imageSize;
			}
			set {
				this.imageSize = value;

				this.SetNeedsDisplay ();
				this.SetNeedsLayoutOnSuperviews ();
			}
		}

		public MBColor TextColor {
			get {
				return this.textColor;
			}
			set {
				if (this.textColor != value) {
					this.textColor = value;
					this.SetNeedsDisplay ();
				}
			}
		}

		public MBColor TextPressColor {
			get {
				return this.textPressColor;
			}
			set {
				if (this.textPressColor != value) {
					this.textPressColor = value;
					this.SetNeedsDisplay ();
				}
			}
		}

		public bool IsKeyboardHiddenOnClick {
			get {
				return this.isKeyboardHiddenOnClick;
			}
			set {
				this.isKeyboardHiddenOnClick = value;
			}
		}

		public float MinWidth {
			get {
				return this.minWidth;
			}
			set {
				if (this.minWidth != value) {
					this.minWidth = value;

					this.SetNeedsLayoutOnSuperviews ();
				}
			}
		}

		/// <summary>
		/// PositionViewsRegular handles Center, Left and Right and throws NotSupportedException for
		/// any other value.
		/// </summary>
		public MBTextAlignment ContentAlignment {
			get {
				return this.contentAlignment;
			}
			set {
				if (this.contentAlignment != value) {
					this.contentAlignment = value;
					this.SetNeedsDisplay ();
					this.SetNeedsLayoutOnSuperviews ();
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Content and ContentTransparent size the button around its first child view; every other
		/// style lays out its own image, text and adorner. With position false, no frames or
		/// rectangles are changed.
		/// </summary>
		public MBSizeF PositionViews (MBSizeF size, bool position)
		{
			switch (this.style) {
			case MBButtonStyle.Content:
			case MBButtonStyle.ContentTransparent:
				return this.PositionViewsContent (size, position);
			default:
				return this.PositionViewsRegular (size, position);
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Owned images are disposed and cleared, and the progress circle is detached before it is
		/// disposed. The sound is only dropped, not disposed.
		/// </summary>
		protected override void OnDisposed ()
		{
			if (this.image != null) {
				this.image.Dispose ();
				this.image = null;
			}

			if (this.imagePress != null) {
				this.imagePress.Dispose ();
				this.imagePress = null;
			}

			if (this.adornerImage != null) {
				this.adornerImage.Dispose ();
				this.adornerImage = null;
			}

			if (this.progress != null) {
				this.progress.RemoveFromSuperview ();
				this.progress.Dispose ();
				this.progress = null;
			}

			this.sound = null;

			base.OnDisposed ();
		}

		/// <summary>
		/// The press state is updated from every touch event before the base class handles it.
		/// </summary>
		protected override bool OnTouchEvent (MBTouchEvent e)
		{
			this.IsPressed = e.IsPressed (this);
			return base.OnTouchEvent (e);
		}

		/// <summary>
		/// Dimensions whose mode is neither AtMost nor Exactly are measured against UInt16.MaxValue
		/// (65535) as an effectively unbounded limit. The minimum width is applied before the mode
		/// clamps, so Exactly and AtMost still win. For example, with minWidth 120, a content width
		/// of 80 and an AtMost width of 100, the width goes 80, then 120, then 100.
		/// </summary>
		protected override MBSizeF OnMeasure (MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
		{
			MBSizeF measureSize = size;
			if (modeWidth != MBMeasureMode.AtMost && modeWidth != MBMeasureMode.Exactly) {
				measureSize.Width = UInt16.MaxValue;
			}
			if (modeHeight != MBMeasureMode.AtMost && modeHeight != MBMeasureMode.Exactly) {
				measureSize.Height = UInt16.MaxValue;
			}

			var result = this.PositionViews (measureSize, false);
			if (this.minWidth != -1) {
				result.Width = Math.Max (result.Width, this.minWidth);
			}

			if (modeWidth == MBMeasureMode.Exactly) {
				result.Width = size.Width;
			} else if (modeWidth == MBMeasureMode.AtMost) {
				result.Width = Math.Min (result.Width, size.Width);
			}
			if (modeHeight == MBMeasureMode.Exactly) {
				result.Height = size.Height;
			} else if (modeHeight == MBMeasureMode.AtMost) {
				result.Height = Math.Min (result.Height, size.Height);
			}

			return result;
		}

		/// <summary>
		/// Positions the content within the button's own frame size, which stores the rectangles
		/// that OnDraw uses next.
		/// </summary>
		protected override void OnLayout (bool changed)
		{
			var r = this.GetRelativeFrame ();

			var size = r.Size;

			this.PositionViews (size, true);
		}

		/// <summary>
		/// ContentTransparent draws no container. Both content styles draw nothing else, because
		/// their child view renders itself. Regular styles hide images and text while progress is
		/// shown, leaving the progress subview visible on the container.
		/// </summary>
		protected override void OnDraw (MBCanvas canvas)
		{
			var rect = this.GetRelativeFrame ();

			if (this.style != MBButtonStyle.ContentTransparent) {
				this.DrawContainer (rect, canvas);
			}

			switch (this.style) {
			case MBButtonStyle.Content:
			case MBButtonStyle.ContentTransparent:
				// Don't add another image
				break;
			default:
				if (!this.IsProgressVisible) {
					this.DrawImages (rect, canvas);
					this.DrawText (rect, canvas);
				}
				break;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Only the first child is used. It is measured against the full size, without removing
		/// padding, and placed at the padding's left and top offset. It is set to ignore touches so
		/// that presses reach the button. With no children, the size is empty.
		/// </summary>
		MBSizeF PositionViewsContent (MBSizeF size, bool position)
		{
			if (this.ChildCount > 0) {
				var view = this.GetChildAt (0);
				var contentSize = view.Measure (size);
				if (position) {
					view.SetFrame (new MBRectangleF (
						this.padding.ScaledLeft,
						this.padding.ScaledTop,
						contentSize.Width,
						contentSize.Height
					), false);

					view.SetIgnoreTouches (true);
				}

				return new MBSizeF (
					contentSize.Width + this.padding.ScaledWidth,
					contentSize.Height + this.padding.ScaledHeight
				);
			} else {
				return MBSizeF.Empty;
			}
		}

		/// <summary>
		/// The available text width is the width minus the padding width, the image width plus
		/// image padding width, and the adorner width. Text is measured in that width, then the
		/// image and text rectangles are arranged by image alignment, shifted by content alignment,
		/// and centered vertically.
		/// </summary>
		MBSizeF PositionViewsRegular (MBSizeF size, bool position)
		{
			var availableSize = size;

			availableSize.Width -= this.padding.ScaledWidth;

			var rectImage = MBRectangleF.Empty;
			var rectAdornerImage = MBRectangleF.Empty;

			if (this.image != null) {
				MBSizeF imageSize = this.image.IntrinsicSize;
				if (this.imageSize.HasValue) {
					imageSize = this.imageSize.Value;
				}
				rectImage = new MBRectangleF (
					this.imagePadding.ScaledLeft,
					size.Height.Center (imageSize.Height),
					imageSize.Width,
					imageSize.Height
				);

				// Example: a width of 300, padding width 30, image width 24, image padding width 8
				// and adorner width 16 leave 222 for the text.
				availableSize.Width -= imageSize.Width;
				availableSize.Width -= this.imagePadding.ScaledWidth;
			}

			if (this.adornerImage != null && this.isAdornerImageVisible) {
				MBSizeF adornerImageSize = this.adornerImage.IntrinsicSize;
				rectAdornerImage = new MBRectangleF (
					size.Width - adornerImageSize.Width,
					this.isAdornerImageCentered ? size.Height.Center (adornerImageSize.Height) : 0,
					adornerImageSize.Width,
					adornerImageSize.Height
				);

				availableSize.Width -= adornerImageSize.Width;
			}

			var textMeasureSize = this.MeasureText (this.text, this.textFont, availableSize.Width, this.textFlow, -1, this.textFormat);

			var rectText = new MBRectangleF (
				this.textPadding.ScaledLeft,
				this.textPadding.ScaledTop,
				textMeasureSize.Width + this.textPadding.ScaledWidth,
				textMeasureSize.Height + this.textPadding.ScaledHeight
			);

			// With Left alignment, the image X gets the left image padding a second time, and the
			// text moves right past the image width and the full image padding width. With Right
			// alignment, the image starts at the text's right edge plus the left image padding.
			if (this.image != null) {
				if (this.imageAlignment == MBTextAlignment.Left) {
					rectImage.X += this.imagePadding.ScaledLeft;
					rectText.X += rectImage.Width + this.imagePadding.ScaledWidth;
				} else if (this.imageAlignment == MBTextAlignment.Right) {
					rectImage.X = rectText.Right + this.imagePadding.ScaledLeft;
				}
			}

			var combined = MBRectangleF.Union (rectText, rectImage);

			if (this.contentAlignment == MBTextAlignment.Center) {
				float delta = size.Width.Center (combined.Width);

				if (this.image != null) {
					rectImage.X += delta;
					rectText.X += delta;
				} else {
					rectText.X += delta;
				}
			} else if (this.contentAlignment == MBTextAlignment.Left) {
				rectImage.X += this.padding.ScaledLeft;
				rectText.X += this.padding.ScaledLeft;
			} else if (this.contentAlignment == MBTextAlignment.Right) {
				// Puts the text at the image's former X and then moves the image past the text,
				// keeping the gap that separated them; this swaps their order before the left
				// padding is added to both.
				float delta = rectText.X;

				rectText.X = rectImage.X;
				rectImage.X += rectText.Width + (delta - rectImage.Right);

				rectText.X += this.padding.ScaledLeft;
				rectImage.X += this.padding.ScaledLeft;
			} else {
				throw new NotSupportedException ();
			}

			// First the whole content block is centered in the height, then the text is centered
			// within the block, so a text shorter than the image sits in the image's vertical
			// middle.
			rectText.Y += size.Height.Center (combined.Height);

			// center single line texts
			rectText.Y += combined.Height.Center (rectText.Height);

			if (position) {
				this.rectAdornerImage = rectAdornerImage;
				this.rectImage = rectImage;
				this.rectText = rectText;

				if (this.progress != null) {
					// The circle side is the smaller of 60% of the height and the text height plus
					// a scaled 5. For example, with a height of 50, a text height of 20 and a
					// scaled 5 of 5, the side is min(30, 25) = 25 and the stroke is about 3.57.
					float paddingY = rectText.Height + MBMetrics.Scale (5);
					float deltaY = Math.Min (size.Height * 0.6f, paddingY);
					float progressSize = deltaY;
					this.progress.SquareSize = progressSize;
					this.progress.Stroke = progressSize / 7;

					this.progress.SetFrame (new MBRectangleF (
						size.Width.Center (progressSize),
						size.Height.Center (progressSize),
						progressSize, progressSize
					), false);
				}
			}

			// The returned width leaves out the adorner. For example, text 100x20 with no text
			// padding, padding width 30, and a 24x24 image with image padding width 8 gives 162 by
			// 24.
			float maxHeight = this.image != null ? rectImage.Height : 0;

			float height = Math.Max (textMeasureSize.Height, maxHeight);
			height += this.padding.ScaledHeight + this.textPadding.ScaledHeight;

			float width = textMeasureSize.Width + this.textPadding.ScaledWidth;
			width += this.padding.ScaledWidth;

			if (this.image != null) {
				width += rectImage.Width;
				width += this.imagePadding.ScaledWidth;
			}

			return new MBSizeF (width, height);
		}

		/// <summary>
		/// The border is drawn first as a filled shape over the whole rectangle, and the inset
		/// background is then drawn over it, so only the ring exposed by the thickness shows the
		/// border color.
		/// </summary>
		private void DrawContainer (MBRectangleF rect, MBCanvas canvas)
		{
			this.DrawBorder (rect, canvas);
			this.DrawBackground (rect, canvas);
		}

		private void DrawImages (MBRectangleF rect, MBCanvas canvas)
		{
			if (this.adornerImage != null && this.isAdornerImageVisible) {
				this.DrawAdornerImage (rect, canvas, this.rectAdornerImage);
			}
			if (this.image != null) {
				this.DrawImage (rect, canvas, this.rectImage);
			}
		}

		private void DrawText (MBRectangleF rect, MBCanvas canvas)
		{
			this.DrawText (canvas, this.text, this.textFont, this.IsPressed ? this.textPressColor : this.textColor,
				this.rectText, MBTextAlignment.Left, MBTextFlow.Truncate, -1, this.textFormat);
		}

		/// <summary>
		/// Fills the whole rectangle, not an outline; the visible border comes from DrawBackground
		/// covering its inner part.
		/// </summary>
		private void DrawBorder (MBRectangleF rect, MBCanvas canvas)
		{
			if (!this.borderThickness.IsEmpty) {
				var borderPath = canvas.CreateRoundedPath (rect, this.cornerBorderRadius, this.corners, true);

				canvas.SaveState ();

				canvas.AddPath (borderPath);
				canvas.SetFillColor (this.IsPressed ? this.borderPressColor : this.borderColor);
				canvas.SetShouldAntialias (true);
				canvas.FillPath ();
				canvas.RestoreState ();
			}
		}

		private void DrawBackground (MBRectangleF rect, MBCanvas canvas)
		{
			// Shrinks the rectangle by the total horizontal and vertical thickness and moves it by
			// the left and top thickness, so the background sits inside the border.
			rect.Height -= this.borderThickness.ScaledHeight;
			rect.Width -= this.borderThickness.ScaledWidth;
			rect.X += this.borderThickness.ScaledLeft;
			rect.Y += this.borderThickness.ScaledTop;

			var path = canvas.CreateRoundedPath (rect, this.cornerRadius, this.corners, true);

			canvas.SaveState ();

			canvas.AddPath (path);
			canvas.SetFillColor (this.IsPressed ? this.backgroundPressColor : this.backgroundColor);
			canvas.SetShouldAntialias (true);
			canvas.ClearPath ();
			canvas.FillPath ();
			canvas.RestoreState ();
		}

		/// <summary>
		/// While pressed, the press image is used if it is set, otherwise the normal image. The
		/// mask color for the current state is applied on every draw, before the bounds are set
		/// from the stored layout rectangle.
		/// </summary>
		private void DrawImage (MBRectangleF rect, MBCanvas canvas, MBRectangleF rectImage)
		{
			MBImage imageToDraw = null;

			if (this.IsPressed) {
				imageToDraw = this.imagePress ?? this.image;
				imageToDraw.AddMask (this.imagePressColor);
			} else {
				imageToDraw = this.image;
				imageToDraw.AddMask (this.imageColor);
			}

			imageToDraw.SetBounds (rectImage);

			imageToDraw.Draw (canvas);
		}

		/// <summary>
		/// The adorner is drawn with the button rectangle and corner radius, keeping only the
		/// TopRight flag from the corners; for example, MBCorners.All yields TopRight and
		/// MBCorners.None yields no corners.
		/// </summary>
		private void DrawAdornerImage (MBRectangleF rect, MBCanvas canvas, MBRectangleF rectAdorner)
		{
			MBImage imageToDraw = this.adornerImage;

			imageToDraw.AddMask (this.IsPressed ? this.adornerImagePressColor : this.adornerImageColor);

			imageToDraw.SetBounds (rectAdorner);
			imageToDraw.DrawWithCorners (canvas, rect, this.cornerRadius, this.corners & MBCorners.TopRight, true);
		}

		/// <summary>
		/// Runs the keyboard hide, the sound and the Clicked subscribers in that order, then lets
		/// the base class finish handling the click.
		/// </summary>
		protected override void OnClicked (object sender, EventArgs e)
		{
			if (this.isKeyboardHiddenOnClick) {
				this.HideKeyboard ();
			}

			this.PlaySound ();

			var handler = this.Clicked;
			if (handler != null) {
				handler (this, e);
			}

			base.OnClicked (sender, e);
		}

		/// <summary>
		/// The fields are written directly, so no per-field invalidation happens. One layout and
		/// display request follows, and UpdateStyle then goes through the public setters so that
		/// style values override these defaults. The Click interaction is registered here, and
		/// OnClicked depends on it.
		/// </summary>
		private void InitializeTheme ()
		{
			this.SetBackground (Colors.Transparent);
			this.SetDrawingEnabled (true);
			this.SetSoftwareLayerIfNeeded ();
			this.AddInteractions (MBViewInteractions.Click);

			this.adornerImageColor = Colors.ButtonAdorner;
			this.adornerImagePressColor = Colors.ButtonPressAdorner;

			this.backgroundColor = Colors.ButtonBackground;
			this.backgroundPressColor = Colors.ButtonPressBackground;

			this.borderColor = Colors.ButtonBorder;
			this.borderPressColor = Colors.ButtonPressBorder;
			this.borderThickness = new MBThickness (0, 0, 2, 0);

			this.contentAlignment = MBTextAlignment.Center;
			this.corners = MBCorners.All;

			this.cornerRadius = 5;
			this.cornerBorderRadius = 7;

			this.imageAlignment = MBTextAlignment.Left;
			this.imagePadding = MBThickness.Empty;

			this.imageColor = Colors.ButtonImage;
			this.imagePressColor = Colors.ButtonPressImage;

			this.isEnabled = true;
			this.isGrayedOutWhenDisabled = true;

			this.textColor = Colors.ButtonText;
			this.textPressColor = Colors.ButtonPressText;
			this.padding = MBThickness.Empty; this.textPadding = MBThickness.Empty;

			this.isKeyboardHiddenOnClick = true;

			this.progressEndColor = Colors.ProgressCircleWhiteEnd;
			this.progressStartColor = Colors.ProgressCircleWhiteStart;
			this.progressStyle = MBProgressCircleStyle.Stroke;

			this.minWidth = -1;
			this.SetNeedsLayout ();
			this.SetNeedsDisplay ();
			this.UpdateStyle ();
		}

		private void PlaySound ()
		{
			if (this.sound != null) {
				this.sound.Play ();
			}
		}

		/// <summary>
		/// Styles with no case here, such as None, Content and ContentTransparent, keep the theme
		/// defaults. Only Theme, WhiteOutline and TableView assign a sound; the other styles leave
		/// the current sound unchanged. Gray and Theme clear the border thickness, so DrawBorder
		/// draws nothing for them.
		/// </summary>
		private void UpdateStyle ()
		{
			switch (this.style) {
			case MBButtonStyle.Gray:
				this.BackgroundColor = Colors.ButtonGrayBackground;
				this.BackgroundPressColor = Colors.ButtonGrayPressBackground;
				this.BorderThickness = MBThickness.Empty;
				this.TextFont = Fonts.FontMediumLargeBold;
				this.Padding = new MBThickness (15, 0, 15, 0);
				this.TextColor = Colors.ButtonGrayText;
				this.TextPressColor = Colors.ButtonGrayPressText;
				break;
			case MBButtonStyle.Theme:
				this.Sound = Sounds.Button;
				this.BackgroundColor = Colors.ButtonGreenBackground;
				this.BackgroundPressColor = Colors.ButtonGreenPressBackground;
				this.BorderThickness = MBThickness.Empty;
				this.TextFont = Fonts.FontMediumLargeBold;
				this.Padding = new MBThickness (15, 0, 15, 0);
				this.TextColor = Colors.ButtonGreenText;
				this.TextPressColor = Colors.ButtonGreenPressText;
				break;
			case MBButtonStyle.Transparent:
				this.BackgroundColor = Colors.ButtonTransparentBackground;
				this.BackgroundPressColor = Colors.ButtonTransparentPressBackground;
				this.BorderColor = Colors.ButtonTransparentBorder;
				this.BorderPressColor = Colors.ButtonTransparentPressBorder;
				this.BorderThickness = new MBThickness (2, 2, 2, 2);
				this.TextFont = Fonts.FontMediumLargeBold;
				this.Padding = new MBThickness (15, 0, 15, 0);
				this.TextColor = Colors.ButtonTransparentText;
				this.TextPressColor = Colors.ButtonTransparentPressText;
				break;
			case MBButtonStyle.WhiteOutline:
				this.Sound = Sounds.Button;
				this.BackgroundColor = Colors.ButtonWhiteOutlineBackground;
				this.BackgroundPressColor = Colors.ButtonWhiteOutlinePressBackground;
				this.BorderColor = Colors.ButtonWhiteOutlineBorder;
				this.BorderPressColor = Colors.ButtonWhiteOutlinePressBorder;
				this.BorderThickness = new MBThickness (2, 2, 2, 2);
				this.TextFont = Fonts.FontMediumLargeBold;
				this.Padding = new MBThickness (15, 0, 15, 0);
				this.TextColor = Colors.ButtonWhiteOutlineText;
				this.TextPressColor = Colors.ButtonWhiteOutlinePressText;
				break;
			// TableView aligns content to the left, removes the rounded corners, and always shows
			// a vertically centered adorner image with a transparent press color.
			case MBButtonStyle.TableView:
				this.Sound = Sounds.TableView;
				this.AdornerImagePressColor = Colors.Transparent;
				this.BackgroundColor = Colors.TableViewCellBackground;
				this.BackgroundPressColor = Colors.TableViewCellPressBackground;
				this.BorderColor = Colors.TableViewCellBorder;
				this.BorderPressColor = Colors.TableViewCellPressBorder;
				this.BorderThickness = new MBThickness (0, 0, 1, 0);
				this.ContentAlignment = MBTextAlignment.Left;
				this.Corners = MBCorners.None;
				this.TextFont = Fonts.FontMediumLarge;
				this.ImagePressColor = Colors.Transparent;
				this.IsAdornerImageCentered = true;
				this.IsAdornerImageVisible = true;
				this.Padding = new MBThickness (15, 13, 15, 13);
				this.TextColor = Colors.BlackText;
				this.TextPressColor = Colors.BlackText;
				break;
			}
		}

		#endregion
	}
}
