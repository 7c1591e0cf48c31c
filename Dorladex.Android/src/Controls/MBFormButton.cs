/*
 * Draws a form-grid field that acts as a tappable button. It paints an optional leading image, a
 * placeholder label, a value text, a subtitle and a trailing adorner image straight onto a canvas.
 * PositionViews serves both sizing passes: OnMeasure calls it with position false to get a height
 * only, and OnLayout calls it with position true to store the rectangles that the draw helpers
 * later read. Setters ask for a redraw, and those that change size also ask the superviews for
 * layout. Touch events drive IsPressed, which switches most colours to their press variants; a
 * non-empty ErrorText switches colours as the ErrorAppearence flags allow.
 */
using System;

namespace Dorladex.Controls
{
	internal class MBFormButton : MBView, IMBFormGridField
	{
		/// <summary>
		/// Horizontal gap between the leading image and the text column, scaled once when the type
		/// is first used.
		/// </summary>
		private static readonly float SpacingImage = MBMetrics.Scale(10f);

		private MBColor backgroundColor;

		private MBColor backgroundPressColor;

		private MBColor borderColor;

		private MBColor borderPressColor;

		private MBColor borderFocusColor;

		private MBFormBorderStyle borderStyle;

		private MBThickness borderThickness;

		private MBThickness padding;

		private MBImage adornerImage;

		private MBColor adornerColor;

		private MBColor adornerPressColor;

		private bool isAdornerVisible;

		private bool isGrayedOutWhenDisabled;

		private MBImage image;

		private MBColor imageColor;

		private MBColor imagePressColor;

		private string text;

		private MBFont textFont;

		private MBColor textColor;

		private MBColor textPressColor;

		/// <summary>
		/// Read by every draw helper to choose between normal and press colours; changed only
		/// through IsPressed.
		/// </summary>
		private bool isPressed;

		private bool isKeyboardHiddenOnClick;

		private bool isBackgroundClearEnabled;

		private bool isEnabled;

		private MBSound sound;

		/// <summary>
		/// Its Top, Center and Bottom flags choose which border strips DrawBorder paints.
		/// </summary>
		private MBFormGridFieldPosition position;

		private bool isNextSiblingPressed;

		private bool isPreviousSiblingPressed;

		private bool isNextSiblingFocused;

		private bool isPreviousSiblingFocused;

		private string placeholderText;

		private MBFormPlaceholderMode placeholderMode;

		private MBColor placeholderTextColor;

		private MBTextFlow placeholderTextFlow;

		private int placeholderTextMaxLines;

		/// <summary>
		/// Set by PositionViews when a word-wrapped placeholder at textFont is taller than two
		/// lines; DrawText then draws it with the smaller font, so a layout pass must run before
		/// drawing for this to be current.
		/// </summary>
		private bool isPlaceholderLargeFontSmaller;

		private MBFormButtonErrorAppearence errorAppearence;

		private MBColor errorBackgroundColor;

		private MBColor errorBackgroundPressColor;

		private MBColor errorBorderColor;

		private MBColor errorImageColor;

		private MBColor errorTextColor;

		private string errorText;

		private string subtitle;

		private MBColor subtitleColor;

		private MBColor subtitlePressColor;

		private MBFont subtitleFont;

		private MBTextFlow subtitleTextFlow;

		/// <summary>
		/// These rectangles are written only by PositionViews with position true (from OnLayout)
		/// and read by the draw helpers in OnDraw.
		/// </summary>
		private MBRectangleF rectText;

		private MBRectangleF rectSubtitle;

		private MBRectangleF rectPlaceholder;

		private MBRectangleF rectAdorner;

		private MBRectangleF rectImage;

		public bool IsEdgeToEdge => true;

		public bool IsVisible => GetVisibility();

		public bool IsVisuallyVisible => GetVisualVisibility();

		public bool IsNextSiblingPressed {
			get {
				return isNextSiblingPressed;
			}
			set {
				if (value != isNextSiblingPressed) {
					isNextSiblingPressed = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool IsPreviousSiblingPressed {
			get {
				return isPreviousSiblingPressed;
			}
			set {
				if (value != isPreviousSiblingPressed) {
					isPreviousSiblingPressed = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool IsPreviousSiblingFocused {
			get
			{
				return isPreviousSiblingFocused;
			}
			set
			{
				if (isPreviousSiblingFocused != value) {
					isPreviousSiblingFocused = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool IsNextSiblingFocused {
			get
			{
				return isNextSiblingFocused;
			}
			set
			{
				if (isNextSiblingFocused != value) {
					isNextSiblingFocused = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBFormGridFieldPosition Position {
			get {
				return position;
			}
			set {
				if (value != position) {
					position = value;
					SetNeedsDisplay();
				}
			}
		}

		/// <summary>
		/// Always reports -1 and discards assigned values, so this field never joins the tab order.
		/// </summary>
		public int TabIndex {
			get {
				return -1;
			}
			set {
			}
		}

		/// <summary>
		/// Opacity follows the same rule as IsGrayedOutWhenDisabled: 0.5 only while disabled with
		/// graying on, otherwise 1.
		/// </summary>
		public bool IsEnabled {
			get {
				return isEnabled;
			}
			set {
				if (isEnabled != value) {
					isEnabled = value;
					SetEnabled(value);
					Opacity = (isGrayedOutWhenDisabled && !value) ? 0.5f : 1f;
				}
			}
		}

		/// <summary>
		/// The view owns the assigned image: the previous one is disposed on replacement, and the
		/// current one is disposed in OnDisposed, so callers must not dispose it or share it
		/// elsewhere.
		/// </summary>
		public MBImage AdornerImage {
			get {
				return adornerImage;
			}
			set {
				if (!MBImage.Equals(adornerImage, value)) {
					if (adornerImage != null) {
						adornerImage.Dispose();
					}
					adornerImage = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor AdornerColor {
			get {
				return adornerColor;
			}
			set {
				adornerColor = value;
				SetNeedsDisplay();
			}
		}

		public MBColor AdornerPressColor {
			get {
				return adornerPressColor;
			}
			set {
				if (value != adornerPressColor) {
					adornerPressColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool IsAdornerVisible {
			get {
				return isAdornerVisible;
			}
			set {
				if (value != isAdornerVisible) {
					isAdornerVisible = value;
					SetNeedsDisplay();
				}
			}
		}

		/// <summary>
		/// Recomputes opacity at once, so toggling this on an already disabled button grays or
		/// restores it immediately.
		/// </summary>
		public bool IsGrayedOutWhenDisabled {
			get {
				return isGrayedOutWhenDisabled;
			}
			set {
				if (value != isGrayedOutWhenDisabled) {
					isGrayedOutWhenDisabled = value;
					Opacity = ((value && !isEnabled) ? 0.5f : 1f);
					SetNeedsDisplay();
				}
			}
		}

		public MBColor BackgroundColor {
			get {
				return backgroundColor;
			}
			set {
				backgroundColor = value;
				SetNeedsDisplay();
			}
		}

		public MBColor BackgroundPressColor {
			get {
				return backgroundPressColor;
			}
			set {
				backgroundPressColor = value;
				SetNeedsDisplay();
			}
		}

		/// <summary>
		/// Only a redraw is requested, because the border is painted over the existing area and
		/// does not change the measured size.
		/// </summary>
		public MBThickness BorderThickness {
			get {
				return borderThickness;
			}
			set {
				borderThickness = value;
				SetNeedsDisplay();
			}
		}

		public MBColor BorderColor {
			get {
				return borderColor;
			}
			set {
				if (value != borderColor) {
					borderColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor BorderPressColor {
			get {
				return borderPressColor;
			}
			set {
				if (value != borderPressColor) {
					borderPressColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor BorderFocusColor {
			get {
				return borderFocusColor;
			}
			set {
				if (!MBColor.Equals(borderFocusColor, value)) {
					borderFocusColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBFormBorderStyle BorderStyle {
			get {
				return borderStyle;
			}
			set {
				if (borderStyle != value) {
					borderStyle = value;
					SetNeedsDisplay();
				}
			}
		}

		/// <summary>
		/// Padding feeds the width and height sums in PositionViews, so the superviews must lay out
		/// again.
		/// </summary>
		public MBThickness Padding {
			get {
				return padding;
			}
			set {
				padding = value;
				SetNeedsDisplay();
				this.SetNeedsLayoutOnSuperviews();
			}
		}

		public MBFont Font {
			get {
				return textFont;
			}
			set {
				textFont = value;
				SetNeedsDisplay();
				this.SetNeedsLayoutOnSuperviews();
			}
		}

		/// <summary>
		/// On a change, PressChanged is raised first, then FieldTouchDown or FieldTouchUp. This
		/// branch runs only when the value changes, so wasPressed always differs from value and
		/// needsLayout is true exactly when the button becomes pressed.
		/// </summary>
		public virtual bool IsPressed {
			get {
				return isPressed;
			}
			set {
				if (isPressed != value) {
					bool wasPressed = isPressed;
					isPressed = value;
					EventHandler pressChanged = this.PressChanged;
					if (pressChanged != null) {
						pressChanged(this, EventArgs.Empty);
					}
					if (value) {
						OnTouchDown();
					} else {
						OnTouchUp();
					}
					bool needsLayout = value && value != wasPressed;
					SetNeedsDisplay(needsLayout);
				}
			}
		}

		public MBSound Sound {
			get {
				return sound;
			}
			set {
				if (sound != value) {
					sound = value;
				}
			}
		}

		/// <summary>
		/// The old image is disposed as with AdornerImage; layout is requested because the image
		/// width and spacing shift the text column.
		/// </summary>
		public MBImage Image {
			get {
				return image;
			}
			set {
				if (!MBImage.Equals(image, value)) {
					if (image != null) {
						image.Dispose();
					}
					image = value;
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}

		public MBColor ImageColor {
			get {
				return imageColor;
			}
			set {
				if (!MBColor.Equals(imageColor, value)) {
					imageColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor ImagePressColor {
			get {
				return imagePressColor;
			}
			set {
				if (!MBColor.Equals(imagePressColor, value)) {
					imagePressColor = value;
					SetNeedsDisplay();
				}
			}
		}

		/// <summary>
		/// Null and empty are handled alike by layout and drawing: either one shows the placeholder
		/// alone in place of the value.
		/// </summary>
		public string Text {
			get {
				return text;
			}
			set {
				if (value != text) {
					text = value;
					SetNeedsDisplay();
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}

		public MBColor TextColor {
			get {
				return textColor;
			}
			set {
				if (textColor != value) {
					textColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor TextPressColor {
			get {
				return textPressColor;
			}
			set {
				if (textPressColor != value) {
					textPressColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool IsKeyboardHiddenOnClick {
			get {
				return isKeyboardHiddenOnClick;
			}
			set {
				isKeyboardHiddenOnClick = value;
			}
		}

		public bool IsBackgroundClearEnabled {
			get {
				return isBackgroundClearEnabled;
			}
			set {
				isBackgroundClearEnabled = value;
			}
		}

		public string PlaceholderText {
			get {
				return placeholderText;
			}
			set {
				if (placeholderText != value) {
					placeholderText = value;
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}

		public MBFormPlaceholderMode PlaceholderMode {
			get {
				return placeholderMode;
			}
			set {
				if (placeholderMode != value) {
					placeholderMode = value;
					this.SetNeedsLayout();
					SetNeedsDisplay();
				}
			}
		}

		public MBColor PlaceholderTextColor {
			get {
				return placeholderTextColor;
			}
			set {
				if (!MBColor.Equals(placeholderTextColor, value)) {
					placeholderTextColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBTextFlow PlaceholderTextFlow {
			get {
				return placeholderTextFlow;
			}
			set {
				if (placeholderTextFlow != value) {
					placeholderTextFlow = value;
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}

		public int PlaceholderTextMaxLines {
			get {
				return placeholderTextMaxLines;
			}
			set {
				if (placeholderTextMaxLines != value) {
					placeholderTextMaxLines = value;
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}

		public MBFormButtonErrorAppearence ErrorAppearence {
			get {
				return errorAppearence;
			}
			set {
				if (errorAppearence != value) {
					errorAppearence = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor ErrorBackgroundColor {
			get {
				return errorBackgroundColor;
			}
			set {
				if (!MBColor.Equals(errorBackgroundColor, value)) {
					errorBackgroundColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor ErrorBackgroundPressColor {
			get {
				return errorBackgroundPressColor;
			}
			set {
				if (!MBColor.Equals(errorBackgroundPressColor, value)) {
					errorBackgroundPressColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor ErrorBorderColor {
			get {
				return errorBorderColor;
			}
			set {
				if (!MBColor.Equals(errorBorderColor, value)) {
					errorBorderColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor ErrorImageColor {
			get {
				return errorImageColor;
			}
			set {
				if (!MBColor.Equals(errorImageColor, value)) {
					errorImageColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor ErrorTextColor {
			get {
				return errorTextColor;
			}
			set {
				if (!MBColor.Equals(errorTextColor, value)) {
					errorTextColor = value;
					SetNeedsDisplay();
				}
			}
		}

		/// <summary>
		/// A non-empty value switches to the error colours in the draw helpers; only a redraw is
		/// needed, because the size does not depend on it.
		/// </summary>
		public string ErrorText {
			get {
				return errorText;
			}
			set {
				if (errorText != value) {
					errorText = value;
					SetNeedsDisplay();
				}
			}
		}

		public string Subtitle {
			get {
				return subtitle;
			}
			set {
				if (subtitle != value) {
					subtitle = value;
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}

		public MBColor SubtitleColor {
			get {
				return subtitleColor;
			}
			set {
				if (!MBColor.Equals(subtitleColor, value)) {
					subtitleColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor SubtitlePressColor {
			get {
				return subtitlePressColor;
			}
			set {
				if (!MBColor.Equals(subtitlePressColor, value)) {
					subtitlePressColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBFont SubtitleFont {
			get {
				return subtitleFont;
			}
			set {
				if (subtitleFont != value) {
					subtitleFont = value;
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}

		public MBTextFlow SubtitleTextFlow {
			get {
				return subtitleTextFlow;
			}
			set {
				if (subtitleTextFlow != value) {
					subtitleTextFlow = value;
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}

		public event EventHandler Clicked;

		public event EventHandler PressChanged;

		public event EventHandler FieldCompleted;

		public event EventHandler FieldGotFocus;

		public event EventHandler FieldLostFocus;

		public event EventHandler FieldTouchDown;

		public event EventHandler FieldTouchUp;

		/// <summary>
		/// Applies the default theme; the JNI-handle constructor below skips this, leaving every
		/// field at its default.
		/// </summary>
		public MBFormButton()
		{
			InitializeTheme();
		}

		public MBFormButton(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		/// <summary>
		/// Returns the content size for the given bounds and, when position is true, also stores
		/// the draw rectangles. Width available to the text is the bounds minus the padding, the
		/// image with its gap, and the adorner. Example at scale 1 with padding 15 on each side, a
		/// 24-wide image and a 12-wide adorner in 320: 320-30=290, 290-24-10=256, 256-12=244, and
		/// the text starts at x=15+24+10=49.
		/// </summary>
		public virtual MBSizeF PositionViews(MBSizeF size, bool position)
		{
			MBSizeF availableSize = size;
			availableSize.Width -= padding.ScaledWidth;
			MBRectangleF imageRect = MBRectangleF.Empty;
			float textX = padding.ScaledLeft;
			if (image != null) {
				MBSizeF intrinsicSize = image.IntrinsicSize;
				imageRect = new MBRectangleF(padding.ScaledLeft, size.Height.Center(intrinsicSize.Height), intrinsicSize.Width, intrinsicSize.Height);
				// The image and its gap are taken from the text width, and textX moves the text
				// start past them. The adorner below takes only its own width, with no gap.
				availableSize.Width -= imageRect.Width;
				availableSize.Width -= SpacingImage;
				textX += intrinsicSize.Width;
				textX += SpacingImage;
				if (position) {
					rectImage = imageRect;
				}
			}
			MBRectangleF adornerRect = MBRectangleF.Empty;
			if (isAdornerVisible && adornerImage != null) {
				MBSizeF adornerSize = adornerImage.IntrinsicSize;
				adornerRect = new MBRectangleF(size.Width - padding.ScaledRight - adornerSize.Width, size.Height.Center(adornerSize.Height), adornerSize.Width, adornerSize.Height);
				availableSize.Width -= adornerRect.Width;
				if (position) {
					rectAdorner = adornerRect;
				}
			}
			// An empty value is measured as a single space, so the height still reserves one line
			// of textFont.
			string text = string.IsNullOrEmpty(this.text) ? " " : this.text;
			MBTextSizeF textSize = MeasureText(text, textFont, availableSize.Width);
			// The text width is forced to the full available width so the text rectangle spans the
			// column; the placeholder size starts as a copy of it.
			textSize.Width = availableSize.Width;
			MBTextSizeF placeholderSize = textSize;
			MBTextSizeF subtitleSize = MBTextSizeF.Empty;
			if (!string.IsNullOrEmpty(subtitle)) {
				subtitleSize = MeasureText(subtitle, subtitleFont, availableSize.Width, subtitleTextFlow);
			}
			float height = textSize.Height + subtitleSize.Height + padding.ScaledHeight;
			// Only a word-wrapping placeholder is measured separately. If it is taller than two
			// lines at textFont, it is measured again with the smaller font. Its height then
			// competes with the text-based height using a third of the vertical padding: with 40
			// of padding, it gets about 13.3.
			if (placeholderTextFlow.HasFlag(MBTextFlow.WordWrap)) {
				placeholderSize = MeasureText(placeholderText, textFont, availableSize.Width, placeholderTextFlow, placeholderTextMaxLines);
				if (placeholderSize.Height > textFont.GetLineHeight() * 2f) {
					placeholderSize = MeasureText(placeholderText, textFont.AsSmaller(), availableSize.Width, placeholderTextFlow, placeholderTextMaxLines);
					isPlaceholderLargeFontSmaller = true;
				} else {
					isPlaceholderLargeFontSmaller = false;
				}
				height = Math.Max(height, subtitleSize.Height + placeholderSize.Height + padding.ScaledHeight / 3f);
			}
			if (position) {
				// With no value, the placeholder alone is centred vertically. With a value, the
				// placeholder is remeasured in the extra-small bold font as a label, and the
				// label, value and subtitle are centred as one stack.
				if (string.IsNullOrEmpty(this.text)) {
					rectPlaceholder = new MBRectangleF(textX, size.Height.Center(placeholderSize.Height), placeholderSize.Width, placeholderSize.Height);
					rectText = MBRectangleF.Empty;
				} else {
					placeholderSize = MeasureText(placeholderText, Fonts.FontExtraExtraSmallBold, availableSize.Width, placeholderTextFlow, placeholderTextMaxLines);
					float contentHeight = placeholderSize.Height + textSize.Height + subtitleSize.Height;
					rectPlaceholder = new MBRectangleF(textX, size.Height.Center(contentHeight), placeholderSize.Width, placeholderSize.Height);
					rectText = new MBRectangleF(textX, rectPlaceholder.Bottom, textSize.Width, textSize.Height);
				}
				if (!string.IsNullOrEmpty(subtitle)) {
					// The subtitle sits under the lower of text and placeholder; when the value is
					// empty, rectText is Empty, so the placeholder bottom is used.
					rectSubtitle = new MBRectangleF(textX, Math.Max(rectText.Bottom, rectPlaceholder.Bottom), subtitleSize.Width, subtitleSize.Height);
				}
			}
			// Width is always the incoming width; only the height is computed.
			return new MBSizeF(size.Width, height);
		}

		public void Focus()
		{
		}

		public void RemoveFocus()
		{
		}

		/// <summary>
		/// Disposes both owned images and drops the sound reference before the base teardown.
		/// </summary>
		protected override void OnDisposed()
		{
			if (adornerImage != null) {
				adornerImage.Dispose();
				adornerImage = null;
			}
			if (image != null) {
				image.Dispose();
				image = null;
			}
			sound = null;
			base.OnDisposed();
		}

		/// <summary>
		/// Every touch event recomputes the pressed state; the IsPressed setter ignores repeats, so
		/// events and redraws fire only on transitions.
		/// </summary>
		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			IsPressed = e.IsPressed(this);
			return base.OnTouchEvent(e);
		}

		/// <summary>
		/// Unconstrained dimensions get 65535 as an effectively unbounded size. The result is then
		/// set to the exact size or capped by the at-most size.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
		{
			MBSizeF availableSize = size;
			if (modeWidth != MBMeasureMode.AtMost && modeWidth != MBMeasureMode.Exactly) {
				availableSize.Width = 65535f;
			}
			if (modeHeight != MBMeasureMode.AtMost && modeHeight != MBMeasureMode.Exactly) {
				availableSize.Height = 65535f;
			}
			MBSizeF result = PositionViews(availableSize, false);
			if (modeWidth == MBMeasureMode.Exactly) {
				result.Width = size.Width;
			} else if (modeWidth == MBMeasureMode.AtMost) {
				result.Width = Math.Min(result.Width, size.Width);
			}
			if (modeHeight == MBMeasureMode.Exactly) {
				result.Height = size.Height;
			} else if (modeHeight == MBMeasureMode.AtMost) {
				result.Height = Math.Min(result.Height, size.Height);
			}
			return result;
		}

		/// <summary>
		/// Runs PositionViews against this view's own frame size so the stored rectangles match
		/// what OnDraw paints.
		/// </summary>
		protected override void OnLayout(bool changed)
		{
			MBRectangleF relativeFrame = GetRelativeFrame();
			MBSizeF size = relativeFrame.Size;
			PositionViews(size, true);
		}

		/// <summary>
		/// Paint order matters: background and border come first, then text, then both images on
		/// top.
		/// </summary>
		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF relativeFrame = GetRelativeFrame();
			DrawContainer(relativeFrame, canvas);
			DrawText(relativeFrame, canvas);
			DrawAdornerImage(relativeFrame, canvas);
			DrawImage(relativeFrame, canvas);
		}

		private void DrawContainer(MBRectangleF rect, MBCanvas canvas)
		{
			DrawBackground(rect, canvas);
			DrawBorder(rect, canvas);
		}

		/// <summary>
		/// Chooses a fill colour, with the error border colour overriding it, then paints strips
		/// according to the position flags. In the Center branch and in the top strip of the Bottom
		/// branch, the line starts at the left padding, so it lines up with the text column. It
		/// spans full width instead when this button or the previous sibling is pressed, or when
		/// the border style is Bottom.
		/// </summary>
		private void DrawBorder(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SetFillColor(isPressed ? borderPressColor : borderColor);
			if (!string.IsNullOrEmpty(errorText) && errorAppearence.HasFlag(MBFormButtonErrorAppearence.BorderIndicator)) {
				canvas.SetFillColor(errorBorderColor);
			}
			bool isBottomStyle = borderStyle == MBFormBorderStyle.Bottom;
			// rect is reused and changed for each strip, so frame keeps the original width and
			// height for the later widths and the bottom offset.
			MBRectangleF frame = rect;
			if (!isBottomStyle && position.HasFlag(MBFormGridFieldPosition.Top)) {
				rect.X = 0f;
				rect.Y = 0f;
				rect.Height = borderThickness.ScaledTop;
				canvas.FillRect(rect);
			}
			// Example: with left padding 15 in a 320-wide frame and nothing pressed, this top
			// separator runs from x=15 for 305 units.
			if (position.HasFlag(MBFormGridFieldPosition.Center)) {
				rect.X = (isPressed || isPreviousSiblingPressed | isBottomStyle) ? 0 : padding.ScaledLeft;
				rect.Y = 0f;
				rect.Height = borderThickness.ScaledTop;
				rect.Width = frame.Width - rect.X;
				canvas.FillRect(rect);
			}
			// A full-width bottom line is always drawn here; a field that is not also flagged Top
			// gets a top separator as well.
			if (position.HasFlag(MBFormGridFieldPosition.Bottom)) {
				rect.Height = borderThickness.ScaledBottom;
				rect.X = 0f;
				rect.Y = frame.Height - rect.Height;
				canvas.FillRect(rect);
				if (!position.HasFlag(MBFormGridFieldPosition.Top)) {
					rect.Height = borderThickness.ScaledTop;
					// In Bottom style, a focused previous sibling is marked by drawing this top
					// line four times as thick in the focus colour.
					if (isBottomStyle && isPreviousSiblingFocused) {
						rect.Height *= 4f;
						canvas.SetFillColor(borderFocusColor);
					}
					rect.X = (isPressed || isPreviousSiblingPressed | isBottomStyle) ? 0 : padding.ScaledLeft;
					rect.Y = 0f;
					rect.Width = frame.Width - rect.X;
					canvas.FillRect(rect);
				}
			}
		}

		/// <summary>
		/// The error background, with its own press variant, replaces the normal fill only when
		/// ErrorAppearence includes BackgroundIndicator and ErrorText is non-empty.
		/// </summary>
		private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SetFillColor(isPressed ? backgroundPressColor : backgroundColor);
			if (!string.IsNullOrEmpty(errorText) && errorAppearence.HasFlag(MBFormButtonErrorAppearence.BackgroundIndicator)) {
				canvas.SetFillColor(isPressed ? errorBackgroundPressColor : errorBackgroundColor);
			}
			canvas.SetShouldAntialias(true);
			canvas.FillRect(rect);
		}

		/// <summary>
		/// With an error, label, value and subtitle all use errorTextColor. When pressed without an
		/// error, the label takes textPressColor and the subtitle its press colour, while the value
		/// keeps textColor.
		/// </summary>
		private void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			MBColor labelColor = placeholderTextColor;
			MBColor color = subtitleColor;
			MBColor valueColor = textColor;
			if (!string.IsNullOrEmpty(errorText)) {
				valueColor = color = labelColor = errorTextColor;
			} else if (isPressed) {
				labelColor = textPressColor;
				color = subtitlePressColor;
			}
			// These branches match the placement in PositionViews: the placeholder at full or
			// smaller size when there is no value, otherwise an extra-small bold label above the
			// value.
			if (string.IsNullOrEmpty(text)) {
				DrawText(canvas, placeholderText, isPlaceholderLargeFontSmaller ? textFont.AsSmaller() : textFont, labelColor, rectPlaceholder, MBTextAlignment.Left, placeholderTextFlow, placeholderTextMaxLines);
			} else {
				DrawText(canvas, placeholderText, Fonts.FontExtraExtraSmallBold, labelColor, rectPlaceholder, MBTextAlignment.Left, placeholderTextFlow, placeholderTextMaxLines);
				DrawText(canvas, text, textFont, valueColor, rectText);
			}
			if (!string.IsNullOrEmpty(subtitle)) {
				DrawText(canvas, subtitle, subtitleFont, color, rectSubtitle, MBTextAlignment.Left, subtitleTextFlow);
			}
		}

		/// <summary>
		/// Drawn only when visible and present, tinted with the error text colour while ErrorText
		/// is set and with the normal or press colour otherwise, at the rectangle stored by the
		/// last layout.
		/// </summary>
		private void DrawAdornerImage(MBRectangleF rect, MBCanvas canvas)
		{
			if (isAdornerVisible) {
				MBImage adorner = adornerImage;
				if (adorner != null) {
					if (!string.IsNullOrEmpty(errorText)) {
						adorner.AddMask(errorTextColor);
					} else {
						adorner.AddMask(isPressed ? adornerPressColor : adornerColor);
					}
					adorner.SetBounds(rectAdorner);
					adorner.Draw(canvas);
				}
			}
		}

		/// <summary>
		/// The leading image is tinted with the normal or press colour only; it has no error tint.
		/// </summary>
		private void DrawImage(MBRectangleF rect, MBCanvas canvas)
		{
			MBImage leadingImage = image;
			if (leadingImage != null) {
				leadingImage.AddMask(isPressed ? imagePressColor : imageColor);
				leadingImage.SetBounds(rectImage);
				leadingImage.Draw(canvas);
			}
		}

		/// <summary>
		/// Order on click: hide the keyboard if configured, play the sound, raise Clicked, then let
		/// the base class handle the click.
		/// </summary>
		protected override void OnClicked(object sender, EventArgs e)
		{
			if (isKeyboardHiddenOnClick) {
				this.HideKeyboard();
			}
			PlaySound();
			EventHandler clicked = this.Clicked;
			if (clicked != null) {
				clicked(this, e);
			}
			base.OnClicked(sender, e);
		}

		/// <summary>
		/// Fields are assigned directly rather than through setters, so no redraw, layout or image
		/// disposal happens during setup. The adorner image created here is owned and later
		/// disposed by the view.
		/// </summary>
		private void InitializeTheme()
		{
			this.SetBackground(Colors.Transparent);
			SetDrawingEnabled(true);
			SetSoftwareLayerIfNeeded();
			placeholderMode = MBFormPlaceholderMode.Default;
			placeholderTextColor = Colors.GrayText;
			placeholderTextFlow = MBTextFlow.None;
			placeholderTextMaxLines = 1;
			position = MBFormGridFieldPosition.Standalone;
			adornerColor = Colors.ButtonAdorner;
			adornerImage = new MBImage("Images/arrow_picker");
			adornerPressColor = Colors.ButtonFormPressAdorner;
			backgroundColor = Colors.ButtonFormBackground;
			backgroundPressColor = Colors.ButtonFormPressBackground;
			borderColor = Colors.ButtonFormBorder;
			borderFocusColor = Colors.ButtonFormFocusBorder;
			borderPressColor = Colors.ButtonFormPressBorder;
			borderThickness = new MBThickness(0.5f, 0f, 0.5f, 0f);
			errorImageColor = Colors.ErrorText;
			errorBackgroundColor = Colors.ButtonFormErrorBackground;
			errorBackgroundPressColor = Colors.ButtonFormErrorPressBackground;
			errorBorderColor = Colors.ButtonFormErrorBorder;
			errorTextColor = Colors.ErrorText;
			textColor = Colors.ButtonFormText;
			textFont = Fonts.FontMediumLarge;
			textPressColor = Colors.ButtonFormPressText;
			subtitleColor = Colors.ButtonDetailsText;
			subtitlePressColor = Colors.ButtonDetailsPressText;
			subtitleFont = Fonts.FontNormal;
			subtitleTextFlow = MBTextFlow.Truncate;
			padding = new MBThickness(15f, 20f, 15f, 20f);
			AddInteractions(MBViewInteractions.Click);
			isAdornerVisible = true;
			isEnabled = true;
			isGrayedOutWhenDisabled = true;
			isKeyboardHiddenOnClick = true;
			isBackgroundClearEnabled = true;
		}

		private void PlaySound()
		{
			if (sound != null) {
				sound.Play();
			}
		}

		/// <summary>
		/// Raised from the IsPressed setter, after PressChanged, when the button becomes pressed.
		/// </summary>
		private void OnTouchDown()
		{
			EventHandler fieldTouchDown = this.FieldTouchDown;
			if (fieldTouchDown != null) {
				fieldTouchDown(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raised from the IsPressed setter, after PressChanged, when the button is released.
		/// </summary>
		private void OnTouchUp()
		{
			EventHandler fieldTouchUp = this.FieldTouchUp;
			if (fieldTouchUp != null) {
				fieldTouchUp(this, EventArgs.Empty);
			}
		}
	}
}
