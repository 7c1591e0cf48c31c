/*
 * Lays out and draws a fixed-height navigation bar. It shows a background image under a tinted
 * fill and, outside material design, a bottom border. On top it draws either a title with a
 * subtitle or a row of step markers, or a centred logo when no title is set. Left buttons, or the
 * back button when none are given, are placed from the left edge and right buttons from the right
 * edge. The title area is sized from the widest button. An optional progress strip is created on
 * the first change to IsBusy and placed along the top.
 */
using System;
using System.Linq;
using Android.Graphics;

namespace Dorladex.Controls
{
	class MBNavigationBar : MBView
	{
		public static readonly float NavigationBarHeight = MBMetrics.Scale (45);
		public static readonly float NavigationBarBorderHeight = MBMetrics.Scale (1);
		public static readonly float NavigationBarShadowHeight = 0f;
		static readonly float StepDotHeight = MBMetrics.Scale (6);
		static readonly float StepLineHeight = MBMetrics.Scale (2);
		static readonly float StepLineSlantWidth = MBMetrics.Scale (2);
		static readonly float StepLineWidth = MBMetrics.Scale (24);
		static readonly float StepGapWidth = MBMetrics.Scale (1);

		/// <summary>
		/// Static and shared by all bars; OnDisposed never disposes it, unlike the per-instance
		/// logo.
		/// </summary>
		static readonly MBImage BackgroundImage = new MBImage ("Images/background_header") {
			DisposeDisabled = true
		};
		bool isHidden;
		bool isLogoEnabled;
		bool isLogoPlus;
		bool isTransparent;
		bool isBackEnabled;
		/// <summary>
		/// InitializeTheme sets titleStep and titleSteps to -1, which means no step row. Any other
		/// pair reserves dot height in the title layout, but steps are drawn only when titleSteps
		/// is above zero, a title is set and there is no subtitle.
		/// </summary>
		int titleStep;
		int titleSteps;
		string title;
		string subtitle;
		/// <summary>
		/// Loaded on first use in DrawLogo and released when IsLogoPlus changes, so the next draw
		/// loads the matching image.
		/// </summary>
		MBImage logo;
		MBNavigationBarButton[] buttonsLeft;
		MBNavigationBarButton[] buttonsRight;
		MBNavigationBarButton buttonBack;
		MBNavigationBarProgress progress;
		bool isBusy;

		/// <summary>
		/// Computed in PositionViews and read by the draw methods. A text change must reposition
		/// before redrawing, which is why the Title and Subtitle setters call PositionViews first.
		/// </summary>
		MBRectangleF rectTitle;
		MBRectangleF rectSubtitle;

		public MBNavigationBar ()
		{
			InitializeTheme ();
		}

		/// <summary>
		/// This constructor skips InitializeTheme, so the back button and the button arrays are not
		/// created on this path.
		/// </summary>
		public MBNavigationBar (IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
		{
		}

		public bool IsBackEnabled {
			get {
				return isBackEnabled;
			}
			set {
				if (isBackEnabled != value) {
					isBackEnabled = value;
					// Only the visibility changes; LayoutLeftButtons skips invisible buttons the
					// next time layout runs.
					buttonBack.SetVisibility (value);
				}
			}
		}

		public bool IsBusy {
			get {
				return isBusy;
			}
			set {
				if (isBusy != value) {
					isBusy = value;
					// The progress view is created and positioned only on the first change of
					// IsBusy; later changes just start or stop it.
					if (progress == null) {
						progress = new MBNavigationBarProgress ();
						AddSubview (progress);
						PositionViews ();
					}
					if (isBusy) {
						progress.Start ();
					} else {
						progress.Stop ();
					}
				}
			}
		}

		public bool IsHidden {
			get {
				return isHidden;
			}
			set {
				if (isHidden != value) {
					isHidden = value;
					SetVisibility (!value);
					// Hiding changes the space the bar takes, so the containing views are asked to
					// lay out again.
					this.SetNeedsLayoutOnSuperviews ();
				}
			}
		}

		public bool IsLogoEnabled {
			get {
				return isLogoEnabled;
			}
			set {
				if (isLogoEnabled != value) {
					isLogoEnabled = value;
					SetNeedsDisplay ();
				}
			}
		}

		public bool IsLogoPlus {
			get {
				return isLogoPlus;
			}
			set {
				if (isLogoPlus != value) {
					isLogoPlus = value;
					if (logo != null) {
						logo.Dispose ();
						logo = null;
					}
					SetNeedsDisplay ();
				}
			}
		}

		public bool IsTransparent {
			get {
				return isTransparent;
			}
			set {
				if (isTransparent != value) {
					isTransparent = value;
					// Besides the view background, a transparent bar skips background and border
					// drawing in OnDraw, and its buttons receive the same flag.
					if (isTransparent) {
						SetBackground (Colors.Transparent);
					} else {
						SetBackground (Colors.Black);
					}
					UpdateTransparentFlagOnButtons ();
					SetNeedsDisplay ();
					this.SetNeedsLayoutOnSuperviews ();
				}
			}
		}

		public int TitleStep {
			get {
				return titleStep;
			}
			set {
				if (titleStep != value) {
					titleStep = value;
					SetNeedsDisplay ();
				}
			}
		}

		public int TitleSteps {
			get {
				return titleSteps;
			}
			set {
				if (titleSteps != value) {
					titleSteps = value;
					SetNeedsDisplay ();
				}
			}
		}

		public string Title {
			get {
				return title;
			}
			set {
				if (title != value) {
					title = value;
					PositionViews ();
					SetNeedsDisplay ();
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
					PositionViews ();
					SetNeedsDisplay ();
				}
			}
		}


		/// <summary>
		/// Clears the field directly rather than through IsBusy, so no progress view is created
		/// when none exists. The forced stop cancels the animation at once instead of letting the
		/// current sweep finish.
		/// </summary>
		public void OnDisappearing ()
		{
			if (isBusy) {
				isBusy = false;
				if (progress != null) {
					progress.Stop (true);
				}
			}
		}
		/// <summary>
		/// buttons must not be null. An empty array puts the back button in the left slot, and a
		/// non-empty one replaces it. The old left buttons and the back button are both detached
		/// first, so neither stays attached alongside the new set.
		/// </summary>
		public void SetLeftButtons (MBNavigationBarButton[] buttons)
		{
			RemoveButtons (buttonsLeft);
			RemoveButtons (buttonBack);
			buttonsLeft = buttons;
			if (buttons.Length == 0) {
				AddButtons (MBNavigationBarButtonPosition.Left, buttonBack);
			} else {
				AddButtons (MBNavigationBarButtonPosition.Left, buttonsLeft);
			}
			SetNeedsLayout ();
			SetNeedsDisplay ();
		}

		/// <summary>
		/// Pass an empty array rather than null, because GetMaximumButtonWidth and
		/// GetTotalButtonWidth iterate buttonsRight.
		/// </summary>
		public void SetRightButtons (MBNavigationBarButton[] buttons)
		{
			RemoveButtons (buttonsRight);
			buttonsRight = buttons;
			AddButtons (MBNavigationBarButtonPosition.Right, buttonsRight);
			SetNeedsLayout ();
			SetNeedsDisplay ();
		}

		/// <summary>
		/// The back handler is unhooked before the button is disposed. The left and right arrays
		/// are only dereferenced here, not disposed.
		/// </summary>
		protected override void OnDisposed ()
		{
			if (logo != null) {
				logo.Dispose ();
				logo = null;
			}
			if (buttonBack != null) {
				buttonBack.Clicked -= OnBackClicked;
				buttonBack.Dispose ();
				buttonBack = null;
			}
			if (progress != null) {
				progress.RemoveFromSuperviewAndDispose ();
				progress = null;
			}
			buttonsLeft = null;
			buttonsRight = null;
			base.OnDisposed ();
		}

		protected override MBSizeF OnMeasure (MBSizeF size)
		{
			// The height is always NavigationBarHeight whatever is offered; the width is taken as
			// given.
			return new MBSizeF (size.Width, NavigationBarHeight);
		}

		protected override void OnLayout (bool changed)
		{
			PositionViews ();

			base.OnLayout (changed);
		}

		protected override void OnDraw (MBCanvas canvas)
		{
			var rect = GetRelativeFrame ();
			if (!isTransparent) {
				DrawBackground (rect, canvas);
				DrawBorder (rect, canvas);
			}
			if (!string.IsNullOrEmpty (title)) {
				DrawTitle (rect, canvas);
				if (!string.IsNullOrEmpty (subtitle)) {
					DrawSubtitle (rect, canvas);
				} else if (titleSteps > 0) {
					DrawTitleSteps (rect, canvas);
				}
			} else if (isLogoEnabled) {
				DrawLogo (rect, canvas);
			}

			base.OnDraw (canvas);
		}

		/// <summary>
		/// Does nothing until the frame is non-empty. Setters may call it before the first layout,
		/// so OnLayout runs it again once a size exists.
		/// </summary>
		void PositionViews ()
		{
			var rect = GetRelativeFrame ();
			var size = rect.Size;

			if (!size.IsEmpty) {

				var maximumButtonWidth = GetMaximumButtonWidth ();
				var x = 0f;

				// x ends at the right edge of the last visible left button. The material-design
				// title starts 10 scaled units after it, or 20 from the edge when x is zero.
				if (buttonsLeft.Length > 0) {
					x = LayoutLeftButtons (size, maximumButtonWidth, buttonsLeft);
				} else if (buttonBack != null) {
					x = LayoutLeftButtons (size, maximumButtonWidth, buttonBack);
				}

				LayoutRightButtons (size, maximumButtonWidth, buttonsRight);

				rectSubtitle = MBRectangleF.Empty;
				rectTitle = MBRectangleF.Empty;
				var sizeSubtitle = MBTextSizeF.Empty;
				var sizeTitle = MBTextSizeF.Empty;
				var stepHeight = 0f;

				if (!string.IsNullOrEmpty (subtitle)) {
					sizeSubtitle = MeasureText (subtitle, Fonts.FontExtraExtraSmall);
				}

				if (!string.IsNullOrEmpty (title)) {
					sizeTitle = MeasureText (title, Fonts.FontTitle);
				}

				if (titleStep != -1 && titleSteps != -1) {
					stepHeight = StepDotHeight;
				}

				// Twice the widest button is reserved for each visible button on the busier side,
				// with the left side counted as at least one. For example, widest 40 with two
				// visible right buttons and no left ones reserves 40 * 2 * 2 = 160, leaving 200 of
				// a 360-wide bar for the title.
				var totalButtonWidth = GetTotalButtonWidth ();
				var titleWidth = size.Width - totalButtonWidth;
				var titleTotalHeight = sizeTitle.Height + sizeSubtitle.Height;

				// With a step row, the block grows by the dot height minus a 3-unit overlap.
				// Title, subtitle and steps are then centred vertically as one block.
				if (titleStep != -1 && titleSteps != -1) {
					titleTotalHeight += stepHeight;
					titleTotalHeight -= MBMetrics.Scale (3);
				}

				if (DeviceInfo.IsMaterialDesign) {
					rectTitle = new MBRectangleF (x == 0 ? MBMetrics.Scale (20) : x + MBMetrics.Scale (10), size.Height.Center (titleTotalHeight), titleWidth, sizeTitle.Height);
					// The subtitle starts 3 scaled units above the title's bottom so the two lines
					// sit close together.
					rectSubtitle = new MBRectangleF (rectTitle.X, rectTitle.Bottom - MBMetrics.Scale (3), titleWidth, sizeSubtitle.Height);
				} else {
					rectTitle = new MBRectangleF (size.Width.Center (titleWidth), size.Height.Center (titleTotalHeight), titleWidth, sizeTitle.Height);
					rectSubtitle = new MBRectangleF (size.Width.Center (titleWidth), rectTitle.Bottom - MBMetrics.Scale (3), titleWidth, sizeSubtitle.Height);
				}

				if (progress != null) {
					var progressSize = progress.Measure (rect.Size);
					// Placed at the top-left at the measured size, which
					// MBNavigationBarProgress.OnMeasure sets to the full width and its own strip
					// height.
					progress.SetFrame (new MBRectangleF (0, 0, progressSize.Width, progressSize.Height));
				}
			}
		}

		/// <summary>
		/// Outside material design, the fill stops above the border and shadow strip. The image
		/// rectangle starts the status bar height above the bar and is that much taller. The tinted
		/// fill covers only the bar itself.
		/// </summary>
		void DrawBackground (MBRectangleF rect, MBCanvas canvas)
		{
			if (!DeviceInfo.IsMaterialDesign) {
				rect.Height -= NavigationBarBorderHeight;
				rect.Height -= NavigationBarShadowHeight;
			}
			var rectBack = rect;
			rectBack.Height = MBDevice.GetStatusBarHeight () + NavigationBarHeight;
			rectBack.Y -= MBDevice.GetStatusBarHeight ();
			canvas.SaveState ();
			var image = BackgroundImage;
			image.SetBounds (rectBack);
			image.Draw (canvas);
			canvas.SetFillColor (Colors.NavigationBarBackground.Transparent (0.65f));
			canvas.FillRect (rect);
			canvas.RestoreState ();
		}

		void DrawBorder (MBRectangleF rect, MBCanvas canvas)
		{
			if (!DeviceInfo.IsMaterialDesign) {
				var borderY = rect.Height - NavigationBarBorderHeight;
				borderY -= NavigationBarShadowHeight;
				canvas.SaveState ();
				canvas.SetFillColor (Colors.NavigationBarBorder);
				canvas.FillRect (new MBRectangleF (rect.X, borderY, rect.Width, NavigationBarBorderHeight));
				canvas.RestoreState ();
			}
		}

		/// <summary>
		/// The logo is created on the first draw after a reset and centred at its intrinsic size.
		/// </summary>
		void DrawLogo (MBRectangleF rect, MBCanvas canvas)
		{
			if (logo == null) {
				if (isLogoPlus) {
					logo = new MBImage ("Images/logo_nav_plus");
				} else {
					logo = new MBImage ("Images/logo_nav");
				}
			}
			logo.SetBounds (new MBRectangleF (
				rect.Width.Center (logo.IntrinsicWidth),
				rect.Height.Center (logo.IntrinsicHeight),
				logo.IntrinsicWidth,
				logo.IntrinsicHeight
			));
			logo.Draw (canvas);
		}

		void DrawTitle (MBRectangleF rect, MBCanvas canvas)
		{
			DrawText (
				canvas,
				title,
				Fonts.FontTitle,
				Colors.NavigationBarTitle,
				rectTitle,
				DeviceInfo.IsMaterialDesign ? MBTextAlignment.Left : MBTextAlignment.Center	,
				MBTextFlow.Truncate
			);
		}

		void DrawSubtitle (MBRectangleF rect, MBCanvas canvas)
		{
			DrawText (
				canvas,
				subtitle,
				Fonts.FontExtraExtraSmall,
				Colors.NavigationBarSubtitle,
				rectSubtitle,
				DeviceInfo.IsMaterialDesign ? MBTextAlignment.Left : MBTextAlignment.Center,
				MBTextFlow.Truncate
			);
		}

		/// <summary>
		/// Each step draws a slanted bar and a dot, in the completed colour up to titleStep. Take
		/// MBMetrics.Scale as identity, with bar width 24, gap 1 and dot radius ra = 3. For 3 steps
		/// the row is 3 * 24 + 2 * 1 = 74 wide, bars start at 0, 25 and 50, and dots start at 0, 34
		/// and 68. The first and last dots therefore sit at the row's ends and the middle dot is
		/// centred on its bar.
		/// </summary>
		void DrawTitleSteps (MBRectangleF rect, MBCanvas canvas)
		{
			var width = titleSteps * StepLineWidth + (titleSteps - 1) * StepGapWidth;
			var height = StepDotHeight;
			var x = DeviceInfo.IsMaterialDesign ? rectTitle.X : rect.Width.Center (width);
			var y = rect.Height - (height * 1.75f);
			var ra = StepDotHeight / 2;
			// The bar is offset by the dot radius less one so it runs through the dot's middle.
			var op = ra - 1;
			var dx = x;
			var xf = x;
			for (var step = 1; step <= titleSteps; step++) {
				var path = new MBPath ();
				path.OpenPath (xf, y + op);
				path.AddLineTo (xf + StepLineWidth - StepLineSlantWidth, y + op);
				path.AddLineTo (xf + StepLineWidth, y + op + StepLineHeight);
				path.AddLineTo (xf + StepLineSlantWidth, y + op + StepLineHeight);
				path.AddLineTo (xf, y + op);
				path.ClosePath ();
				canvas.SaveState ();
				canvas.SetFillColor (step <= titleStep ? Colors.NavigationBarStepCompleted : Colors.NavigationBarStep);
				canvas.AddPath ((Android.Graphics.Path)path);
				canvas.FillPath ();
				canvas.RestoreState ();
				var pathArc = new MBPath ();
				pathArc.OpenPath (0, 0);
				pathArc.AddArc (ra + dx, ra + y, ra, 0, 360, true);
				pathArc.ClosePath ();
				canvas.SaveState ();
				canvas.AddPath ((Android.Graphics.Path)pathArc);
				// Each dot is filled first with the bar background and then with the step colour.
				canvas.SetFillColor (Colors.NavigationBarBackground);
				canvas.FillPath ();
				canvas.AddPath ((Android.Graphics.Path)pathArc);
				canvas.SetFillColor (step <= titleStep ? Colors.NavigationBarStepCompleted : Colors.NavigationBarStep);
				canvas.FillPath ();
				canvas.RestoreState ();
				var first = step == 1;
				// This is true when the step after this one is the final step, so the gap before
				// the final dot gets the end adjustment. For two steps, both flags hold and dx
				// advances 24 * 2 - 6 + 1 = 43, so the second dot ends at 49, the row width.
				var last = step + 1 == titleSteps;
				xf += StepLineWidth;
				xf += StepGapWidth;
				if (first && last) {
					dx += (float)StepLineWidth * 2 - ra - ra;
				} else if (first || last) {
					dx += StepLineWidth + StepLineWidth / 2f - ra;
				} else {
					dx += StepLineWidth;
				}
				dx += StepGapWidth;
			}
		}

		void RemoveButtons (params MBNavigationBarButton[] buttons)
		{
			if (buttons != null) {
				for (var i = 0; i < buttons.Length; i++) {
					buttons [i].RemoveFromSuperview ();
				}
			}
		}

		/// <summary>
		/// params allows the single back button to be passed alone. Each button's position is set
		/// before it is added, and the transparent flag is then copied onto it.
		/// </summary>
		void AddButtons (MBNavigationBarButtonPosition position, params MBNavigationBarButton[] buttons)
		{
			if (buttons != null) {
				for (var i = 0; i < buttons.Length; i++) {
					var button = buttons [i];
					if (button != null) {
						button.Position = position;
					}
					AddSubview (buttons [i]);
				}
				UpdateTransparentFlagOnButtons (buttons);
			}
		}

		/// <summary>
		/// Buttons sit edge to edge from x = 0 and are centred vertically in the height left after
		/// subtracting MBMetrics.Scale of the border and shadow heights. Returns the right edge of
		/// the last visible button, or 0 if none is visible.
		/// </summary>
		float LayoutLeftButtons (MBSizeF size, float spacing, params MBNavigationBarButton[] buttons)
		{
			var x = 0f;
			for (var i = 0; i < buttons.Length; i++) {
				if (buttons [i].GetVisibility ()) {
					var buttonSize = buttons [i].Measure (size);
					var y = (size.Height - MBMetrics.Scale (NavigationBarBorderHeight, NavigationBarShadowHeight) - buttonSize.Height) / 2f;
					buttons [i].SetFrame (new MBRectangleF (x, y, buttonSize.Width, buttonSize.Height));
					x += buttonSize.Width;
				}
			}
			return x;
		}

		/// <summary>
		/// Placement runs leftward from the right edge in array order, so the first button ends up
		/// rightmost.
		/// </summary>
		void LayoutRightButtons (MBSizeF size, float spacing, params MBNavigationBarButton[] buttons)
		{
			var x = size.Width;
			for (var i = 0; i < buttons.Length; i++) {
				if (buttons [i].GetVisibility ()) {
					var buttonSize = buttons [i].Measure (size);
					var y = (size.Height - MBMetrics.Scale (NavigationBarBorderHeight, NavigationBarShadowHeight) - buttonSize.Height) / 2f;
					buttons[i].SetFrame (new MBRectangleF (x - buttonSize.Width, y, buttonSize.Width, buttonSize.Height));
					x -= buttonSize.Width;
				}
			}
		}

		void UpdateTransparentFlagOnButtons ()
		{
			UpdateTransparentFlagOnButtons (buttonBack);
			UpdateTransparentFlagOnButtons (buttonsLeft);
			UpdateTransparentFlagOnButtons (buttonsRight);
		}

		void UpdateTransparentFlagOnButtons (params MBNavigationBarButton[] buttons)
		{
			if (buttons != null) {
				for (int i = 0, c = buttons.Length; i < c; i++) {
					buttons [i].IsTransparent = isTransparent;
				}
			}
		}

		/// <summary>
		/// The back button is always measured, even when hidden or replaced, so the width reserved
		/// per slot never drops below it. buttonBack must already exist.
		/// </summary>
		float GetMaximumButtonWidth ()
		{
			var rect = GetRelativeFrame ();
			var size = rect.Size;
			var sizeBack = buttonBack.Measure (size);
			var widest = sizeBack.Width;
			foreach (var button in buttonsLeft) {
				var sizeButton = button.Measure (size);
				widest = Math.Max (widest, sizeButton.Width);
			}
			foreach (var button in buttonsRight) {
				var sizeButton = button.Measure (size);
				widest = Math.Max (widest, sizeButton.Width);
			}
			return widest;
		}

		float GetTotalButtonWidth ()
		{
			var widest = GetMaximumButtonWidth ();
			var leftCount = buttonsLeft.Count (b => b.GetVisibility());
			// With no visible left buttons, one slot is still counted for the back button.
			if (leftCount == 0) {
				leftCount = 1;
			}
			var rightCount = buttonsRight.Count (b => b.GetVisibility());
			return widest * Math.Max (leftCount, rightCount) * 2;
		}

		void OnBackClicked (object sender, EventArgs e)
		{
            DorladexApplication.Current.Navigator.Back ();
		}

		/// <summary>
		/// The step fields are set to -1 before any layout can read them. The back button must
		/// exist before SetLeftButtons is called with an empty array, so that it is added as the
		/// left button.
		/// </summary>
		void InitializeTheme ()
		{
			SetBackground (Colors.AppBackground);

			SetDrawingEnabled (true);

			isBackEnabled = true;
			titleStep = -1;
			titleSteps = -1;

			buttonBack = new MBNavigationBarButton (MBNavigationBarButtonType.Back);
			buttonBack.Clicked += OnBackClicked;
			SetLeftButtons (new MBNavigationBarButton[] {
			});
			SetRightButtons (new MBNavigationBarButton[] {
			});
		}
	}
}
