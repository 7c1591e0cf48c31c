/*
 * Draws a modal message box as a rounded panel holding a word-wrapped title, body text and one or
 * two buttons, placed inside whatever frame the view is given. Changing Title, Text, CancelText or
 * ConfirmText requests both a redraw and a layout. PositionViews then measures the text to size
 * the box and place the buttons. Clicks do not close the box themselves: each hands its callback
 * to the owning MBPage's HideMessageBox.
 */
using System;
using Android.Content;
using Android.Runtime;

namespace Dorladex.Controls
{
	class MBMessageBox
		: MBView
	{
		/// <summary>
		/// Scaled metrics shared by PositionViews. BoxInnerWidth is the box width minus padding on
		/// both sides, and it is also the wrap width for the title and body text.
		/// </summary>
		static readonly float BoxPadding = MBMetrics.Scale(20);
		static readonly float BoxWidth = MBMetrics.Scale(300);
		static readonly float BoxInnerWidth = BoxWidth - BoxPadding * 2;
		static readonly float SpacingButtons = MBMetrics.Scale(10);
		static readonly float SpacingTextButtons = MBMetrics.Scale(25);
		static readonly float SpacingText = MBMetrics.Scale(20);
		static readonly float ButtonHeight = MBMetrics.Scale(35);

		MBPage page;

		string title;
		string text;

		MBRectangleF rectTitle;
		MBRectangleF rectText;
		MBRectangleF rectBox;

		MBButton buttonConfirm;
		MBButton buttonCancel;

		Action confirmCallback;
		Action cancelCallback;
		Action hiddenCallback;

		bool isShown;

		public MBMessageBox(MBPage page)
		{
			this.page = page;
			InitializeTheme();
		}

		public MBMessageBox(IntPtr ptr, JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		public bool IsMessageBoxShown
		{
			get { return isShown; }
			set
			{
				isShown = value;
			}
		}

		public string Title
		{
			get { return title; }
			set
			{
				if (title != value)
				{
					title = value;
					SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		public string Text
		{
			get { return text; }
			set
			{
				if (text != value)
				{
					text = value;
					SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		public Action CancelCallback
		{
			get { return cancelCallback; }
			set { cancelCallback = value; }
		}

		public string CancelText
		{
			get { return buttonCancel.Text; }
			set
			{
				if (buttonCancel.Text != value)
				{
					// Visibility follows the text, so null or empty hides the cancel button.
					// PositionViews then gives the confirm button the full inner width.
					buttonCancel.SetVisibility(!String.IsNullOrEmpty(value));
					buttonCancel.Text = value;
					SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		public Action ConfirmCallback
		{
			get { return confirmCallback; }
			set { confirmCallback = value; }
		}

		public string ConfirmText
		{
			get { return buttonConfirm.Text; }
			set
			{
				if (buttonConfirm.Text != value)
				{
					buttonConfirm.Text = value;
					SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		public Action HiddenCallback
		{
			get { return hiddenCallback; }
			set { hiddenCallback = value; }
		}

		/// <summary>
		/// The buttons are null-checked because the JNI constructor never runs InitializeTheme.
		/// Handlers are detached before each button is disposed, and page is cleared first.
		/// </summary>
		protected override void OnDisposed()
		{
			page = null;

			if (buttonCancel != null)
			{
				buttonCancel.RemoveFromSuperview();
				buttonCancel.Clicked -= OnCancelClicked;
				buttonCancel.Dispose();
				buttonCancel = null;
			}

			if (buttonConfirm != null)
			{
				buttonConfirm.RemoveFromSuperview();
				buttonConfirm.Clicked -= OnConfirmClicked;
				buttonConfirm.Dispose();
				buttonConfirm = null;
			}

			base.OnDisposed();
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			// The background is filled before the title and text so the text is painted on top of
			// it. The buttons are subviews and are not drawn here.
			MBRectangleF frame = GetRelativeFrame();

			DrawBackground(frame, canvas);
			DrawTitle(frame, canvas);
			DrawText(frame, canvas);
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// Accepts the full offered size, so the view covers its whole frame and the box is
			// placed inside it.
			return size;
		}

		protected override void OnLayout(bool changed)
		{
			PositionViews();
		}

		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			// Every touch is reported as handled, including touches outside the box.
			return true;
		}

		void PositionViews()
		{
			MBRectangleF frame = GetRelativeFrame();
			MBSizeF fitSize = new MBSizeF(BoxInnerWidth, frame.Height);

			var titleText = MeasureText(title, Fonts.FontMediumLargeNarrowBold, fitSize.Width, MBTextFlow.WordWrap);
			var bodyText = MeasureText(text, Fonts.FontNormal, fitSize.Width, MBTextFlow.WordWrap);
			// For example, if the title measures 30, the body measures 60 and Scale returned its
			// input, the box height is 40 padding + 30 + 60 + 20 + 35 button + 25 = 210.
			var heightOfText = titleText.Height + bodyText.Height + SpacingText;

			float height = (BoxPadding * 2) + heightOfText + ButtonHeight + SpacingTextButtons;

			rectBox = new MBRectangleF(frame.Width.Center(BoxWidth), frame.Height.Center(height), BoxWidth, height);

			var x = rectBox.X + BoxPadding;
			var y = rectBox.Y + BoxPadding;

			rectTitle = new MBRectangleF(x, y, BoxInnerWidth, titleText.Height);

			y = rectTitle.Bottom + SpacingText;
			rectText = new MBRectangleF(x, y, BoxInnerWidth, bodyText.Height);

			y = rectText.Bottom + SpacingTextButtons;

			float width = BoxInnerWidth;

			// With a visible cancel button, the inner width minus one spacing is split in half.
			// For an inner width of 260 and a spacing of 10, each button is 125 wide, with confirm
			// at x and cancel at x + 135.
			if (buttonCancel.GetVisibility())
			{
				width -= SpacingButtons;
				width = width / 2;

				buttonCancel.SetFrame(new MBRectangleF(x + width + SpacingButtons, y, width, ButtonHeight), false);
			}

			buttonConfirm.SetFrame(new MBRectangleF(x, y, width, ButtonHeight), false);
		}

		void DrawBackground(MBRectangleF rect, MBCanvas canvas)
		{
			// The corner radius of 5 is passed unscaled. SaveState and RestoreState keep the fill
			// color from carrying into later drawing.
			var path = canvas.CreateRoundedPath(rectBox, 5, MBCorners.All, true);

			canvas.SaveState();
			canvas.SetFillColor(Colors.MessageBoxBackground);
			canvas.AddPath(path);
			canvas.FillPath();
			canvas.RestoreState();
		}

		void DrawTitle(MBRectangleF rect, MBCanvas canvas)
		{
			DrawText(canvas, title, Fonts.FontMediumLargeNarrowBold, Colors.BlackText, rectTitle, MBTextAlignment.Center, MBTextFlow.WordWrap);
		}

		void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			DrawText(canvas, text, Fonts.FontNormal, Colors.BlackText, rectText, MBTextAlignment.Center, MBTextFlow.WordWrap);
		}

		void OnCancelClicked(object sender, EventArgs e)
		{
			// The page hides the box with animation and receives the cancel callback;
			// HideMessageBox decides when that callback runs.
			page.HideMessageBox(true, cancelCallback);
		}

		void OnConfirmClicked(object sender, EventArgs e)
		{
			page.HideMessageBox(true, confirmCallback);
		}

		void InitializeTheme()
		{
			SetDrawingEnabled(true);

			// Cancel starts hidden and only appears once CancelText is set to a non-empty value.
			buttonCancel = new MBButton(MBButtonStyle.Gray);
			buttonCancel.Clicked += OnCancelClicked;
			buttonCancel.TextFont = Fonts.FontMediumLargeNarrowBold;
			buttonCancel.SetVisibility(false);

			buttonConfirm = new MBButton(MBButtonStyle.Theme);
			buttonConfirm.Sound = null;
			buttonConfirm.Clicked += OnConfirmClicked;
			buttonConfirm.TextFont = Fonts.FontMediumNarrowBold;

			AddSubview(buttonCancel);
			AddSubview(buttonConfirm);
		}
	}
}
