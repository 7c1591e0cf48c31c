/*
 * A welcome screen that stacks three background images down the horizontal center, with an
 * animated image laid over the middle one. Below the top of the bottom image it lays out a column
 * of title, body text, three text buttons and a contact line, with a back button in the top-left
 * corner. Each button's Clicked event is forwarded as a public event whose sender is this view.
 * OnLayout computes every frame, and OnDraw then draws the images and the three text blocks into
 * those stored rectangles. The buttons and the animation are subviews, and OnDisposed unsubscribes
 * and disposes them.
 */
using System;
using System.Linq;
using static Dorladex.Resources.Strings;

namespace Dorladex.Controls.Specialized {
	internal class MBWelcomeMessageView : MBView {

		private MBImage topImage;
		private MBRectangleF topRect;

		private MBAnimatedImageView astronautAnimation;

		private MBImage centerImage;
		private MBRectangleF middleRect;

		private MBImage bottomImage;
		private MBRectangleF bottomRect;

		private MBButton backButton;

		private MBTextButton payBillButton;
		private MBTextButton themeButton;
		private MBTextButton addBillButton;

		private MBRectangleF titleFrame;
		private MBRectangleF mainTextFrame;
		private MBRectangleF contactUsFrame;

		public event EventHandler Clicked;
		public event EventHandler BillButtonClicked;
		public event EventHandler ThemeButtonClicked;
		public event EventHandler AddBillButtonClicked;

		public MBWelcomeMessageView() {
			InitializeTheme();
		}

		private void OnBackButtonClicked(object sender, EventArgs e) {
			Clicked?.Invoke(this, EventArgs.Empty);
		}

		private void OnBillButtonClicked(object sender, EventArgs e) {
			BillButtonClicked?.Invoke(this, EventArgs.Empty);
		}

		private void OnThemeButtonClicked(object sender, EventArgs e) {
			ThemeButtonClicked?.Invoke(this, EventArgs.Empty);
		}

		private void OnAddBillButtonClicked(object sender, EventArgs e) {
			AddBillButtonClicked?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Height is the larger of the three image heights and the text column. The column starts
		/// with top plus center image heights plus 80, matching OnLayout, where the title starts 80
		/// below the bottom image's top. Body text wraps at width - 60, the same width the layout
		/// uses. Each entry adds its height plus a 20 margin, with a double margin after the
		/// contact text. Example: images 200 + 300 + 150 = 650, and if the column totals 900, the
		/// result is 900.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size) {
			int intrinsicHeight = topImage.IntrinsicHeight + centerImage.IntrinsicHeight + bottomImage.IntrinsicHeight;

			float margin = MBMetrics.Scale(20);
			float backStackHeight = topImage.IntrinsicHeight + centerImage.IntrinsicHeight + MBMetrics.Scale(80);
			backStackHeight += MeasureText(WelcomeV2Title, Fonts.FontMediumBold).Height + MBMetrics.Scale(10);
			backStackHeight += MeasureText(WelcomeV2MainText, Fonts.FontSmall, size.Width - MBMetrics.Scale(60), MBTextFlow.WordWrap).Height + margin;
			backStackHeight += MeasureText(WelcomeV2AddMoreBills, Fonts.FontSmallBold).Height + margin;
			backStackHeight += MeasureText(WelcomeV2CustomizeTheme, Fonts.FontSmallBold).Height + margin;
			backStackHeight += MeasureText(WelcomeV2PayBill, Fonts.FontSmallBold).Height + margin;
			backStackHeight += MeasureText(WelcomeV2ContactUs, Fonts.FontSmall).Height + margin * 2;

			return new MBSizeF(size.Width, Math.Max(intrinsicHeight, backStackHeight));
		}

		protected override void OnLayout(bool changed) {
			var rectangleF = GetRelativeFrame();

			MBSizeF topImageSize = topImage.IntrinsicSize;
			this.topRect = new MBRectangleF(IntExtensions.Center(rectangleF.Width, topImageSize.Width), (float) 0, topImageSize.Width, topImageSize.Height);

			MBSizeF centerImageSize = this.centerImage.IntrinsicSize;
			// Each image is centered horizontally and placed directly below the previous one.
			middleRect = new MBRectangleF(IntExtensions.Center(rectangleF.Width, centerImageSize.Width), topRect.Bottom, centerImageSize.Width, centerImageSize.Height);

			MBSizeF bottomImageSize = bottomImage.IntrinsicSize;
			bottomRect = new MBRectangleF(IntExtensions.Center(rectangleF.Width, bottomImageSize.Width), middleRect.Bottom, bottomImageSize.Width, bottomImageSize.Height);

			// Back stack frames

			var rect = GetFrame();
			// The column has a 30 left inset and width - 60, which leaves 30 on each side.
			var widthCenter = rect.Width - MBMetrics.Scale(60);
			var heightMargin = MBMetrics.Scale(20);

			titleFrame = new MBRectangleF(MBMetrics.Scale(30), bottomRect.Y + MBMetrics.Scale(80), widthCenter, MeasureText(WelcomeV2Title, Fonts.FontMediumBold).Height);
			mainTextFrame = new MBRectangleF(titleFrame.X, titleFrame.Bottom + MBMetrics.Scale(10), widthCenter, MeasureText(WelcomeV2MainText, Fonts.FontSmall, widthCenter, MBTextFlow.WordWrap).Height);

			// Each button keeps its own measured size and is stacked 20 below the element above
			// it, so the order add, theme, pay has to stay in step with these Bottom references.
			var textAddMoreSize = this.addBillButton.Measure(rectangleF.Size);
			addBillButton.SetFrame(new MBRectangleF(titleFrame.X, mainTextFrame.Bottom + heightMargin, textAddMoreSize.Width, textAddMoreSize.Height), false);

			// Theme button text

			var themeButtonSize = themeButton.Measure(rectangleF.Size);
			themeButton.SetFrame(new MBRectangleF(titleFrame.X, addBillButton.Bottom + heightMargin, themeButtonSize.Width, themeButtonSize.Height), false);

			// Pay bill button

			var payBillButtonSize = payBillButton.Measure(rectangleF.Size);
			payBillButton.SetFrame(new MBRectangleF(titleFrame.X, themeButton.Bottom + heightMargin, payBillButtonSize.Width, payBillButtonSize.Height), false);

			// Contact us
			contactUsFrame = new MBRectangleF(titleFrame.X, payBillButton.Bottom + heightMargin, widthCenter, MeasureText(WelcomeV2ContactUs, Fonts.FontSmall).Height);

			// The back button covers its arrow image plus 30 horizontal and 20 vertical padding,
			// anchored at the top-left.
			backButton.SetFrame(new MBRectangleF(rectangleF.X, rectangleF.Y, backButton.Image.IntrinsicWidth + MBMetrics.Scale(30), backButton.Image.IntrinsicHeight + MBMetrics.Scale(20)), false);

			// The animation takes the middle image's rectangle, so it moves and sizes with that
			// image.
			astronautAnimation.SetFrame(middleRect, false);
		}

		/// <summary>
		/// The image bounds come from the rectangles stored by OnLayout, so the layout must run
		/// before the first draw. The buttons draw themselves as subviews.
		/// </summary>
		protected override void OnDraw(MBCanvas canvas) {
			topImage.SetBounds(this.topRect);
			topImage.Draw(canvas);

			centerImage.SetBounds(middleRect);
			centerImage.Draw(canvas);

			bottomImage.SetBounds(this.bottomRect);
			bottomImage.Draw(canvas);

			DrawText(canvas, WelcomeV2Title, Fonts.FontMediumBold, Colors.BlackText, titleFrame);
			DrawText(canvas, WelcomeV2MainText, Fonts.FontSmall, Colors.BlackText, mainTextFrame, MBTextAlignment.Left, MBTextFlow.WordWrap);
			DrawText(canvas, WelcomeV2ContactUs, Fonts.FontSmall, Colors.BlackText, contactUsFrame, MBTextAlignment.Center, MBTextFlow.WordWrap);
		}

		/// <summary>
		/// Each subview is unsubscribed before being removed and disposed, and the field is then
		/// nulled. The null checks make a second call do nothing.
		/// </summary>
		protected override void OnDisposed() {
			if (backButton != null) {
				backButton.Clicked -= OnBackButtonClicked;
				backButton.RemoveFromSuperviewAndDispose();
				backButton = null;
			}

			if (addBillButton != null) {
				addBillButton.Clicked -= OnAddBillButtonClicked;
				addBillButton.RemoveFromSuperviewAndDispose();
				addBillButton = null;
			}
			
			if (themeButton != null) {
				themeButton.Clicked -= OnThemeButtonClicked;
				themeButton.RemoveFromSuperviewAndDispose();
				themeButton = null;
			}

			if (payBillButton != null) {
				payBillButton.Clicked -= OnBillButtonClicked;
				payBillButton.RemoveFromSuperviewAndDispose();
				payBillButton = null;
			}

			if (astronautAnimation != null) {
				astronautAnimation.RemoveFromSuperviewAndDispose();
				astronautAnimation = null;
			}
		}

		/// <summary>
		/// Loads the images and creates the animated view with looping playback. Each button is
		/// added as a subview and its Clicked event is wired to the matching forwarding handler.
		/// </summary>
		private void InitializeTheme() {
			topImage = new MBImage("Images/background_welcome_top");
			centerImage = new MBImage("Images/background_welcome_center");
			astronautAnimation = new MBAnimatedImageView("Images/background_welcome_man", 4, 10);
			astronautAnimation.AutomaticPlayback = true;
			astronautAnimation.Repeats = true;

			bottomImage = new MBImage("Images/background_welcome_bottom");
			// All colors are transparent, so only the arrow image shows in any state.
			backButton = new MBButton() {
				BackgroundColor = Colors.Transparent, BackgroundPressColor = Colors.Transparent,
				BorderColor = Colors.Transparent, BorderPressColor = Colors.Transparent,
				Image = new MBImage("Images/arrow_back")
			};
			AddSubview(backButton);

			backButton.Clicked += OnBackButtonClicked;
			
			addBillButton = new MBTextButton() {
				Text = WelcomeV2AddMoreBills, Font = Fonts.FontSmallBold,
				TextColor = Colors.BlackText, TextPressColor = Colors.TextButtonWelcomePagePressText,
			};
			AddSubview(addBillButton);

			addBillButton.Clicked += OnAddBillButtonClicked;

			themeButton = new MBTextButton() {
				Text = WelcomeV2CustomizeTheme, Font = Fonts.FontSmallBold,
				TextColor = Colors.BlackText, TextPressColor = Colors.TextButtonWelcomePagePressText,
			};
			AddSubview(themeButton);

			themeButton.Clicked += OnThemeButtonClicked;
			
			payBillButton = new MBTextButton() {
				Text = WelcomeV2PayBill, Font = Fonts.FontSmallBold,
				TextColor = Colors.BlackText, TextPressColor = Colors.TextButtonWelcomePagePressText,
			};
			AddSubview(payBillButton);

			payBillButton.Clicked += OnBillButtonClicked;

			this.AddSubview(astronautAnimation);

			SetDrawingEnabled(true);
		}

	}

}
