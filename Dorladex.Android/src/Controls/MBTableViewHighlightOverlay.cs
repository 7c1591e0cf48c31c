using System;
using Android.Views;

namespace Dorladex.Controls
{
	/// <summary>
	/// Helper view for highlighting a <see cref="MBTableView" /> cell.
	/// </summary>
	class MBTableViewHighlightOverlay : MBPageOverlay, IMBGestureDetectorListener
	{
		#region Events

		/// <summary>
		/// Called when this overlay has been dismissed.
		/// </summary>
		public event EventHandler<MBGenericEventArgs<bool>> Dismissed;
		#endregion

		#region Fields

		/// <summary>
		/// Target table view cell
		/// </summary>
		private MBTableViewCell target;
		/// <summary>
		/// Some description text
		/// </summary>
		private string description;
		/// <summary>
		/// Some title text
		/// </summary>
		private string title;

		/// <summary>
		/// Target rectangle
		/// </summary>
		private MBRectangleF rectTarget;
		/// <summary>
		/// Title rectangle
		/// </summary>
		private MBRectangleF rectTitle;
		/// <summary>
		/// Description rectangle
		/// </summary>
		private MBRectangleF rectDescription;

		/// <summary>
		/// Dismiss button
		/// </summary>
		private MBTextButton button;
		/// <summary>
		/// Touch image view
		/// </summary>
		private MBAnimatedImageView image;

		/// <summary>
		/// Gesture detector for tap detection
		/// </summary>
		private MBGestureDetector detector;

		/// <summary>
		/// Padding
		/// </summary>
		private static readonly float Padding = MBMetrics.Scale(50f);
		/// <summary>
		/// Spacing from above to image
		/// </summary>
		private static readonly float SpacingImage = MBMetrics.Scale(25f);
		/// <summary>
		/// Spacing between elements
		/// </summary>
		private static readonly float Spacing = MBMetrics.Scale(15f);
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public MBTableViewHighlightOverlay()
			: base()
		{
			InitializeTheme();
		}

		/// <summary>
		/// Constructor to be used by Android through reflection.
		/// </summary>
		/// <param name="ptr">The handle.</param>
		/// <param name="ownership">The <c>Android.Runtime.JniHandleOwnership</c> of <c>ptr</c>.</param>
		public MBTableViewHighlightOverlay(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the target table view cell.
		/// </summary>
		public MBTableViewCell Target
		{
			get { return target; }
			set { target = value; }
		}

		/// <summary>
		/// Gets or sets the dismiss text.
		/// </summary>
		public string DismissText
		{
			get { return button.Text; }
			set
			{
				if (button.Text != value)
				{
					button.Text = value;
					this.SetNeedsLayout();
				}
			}
		}
		/// <summary>
		/// Gets or sets optional description.
		/// </summary>
		public string Description
		{
			get { return description; }
			set
			{
				if (description != value)
				{
					description = value;
					SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}
		/// <summary>
		/// Gets or sets optional title.
		/// </summary>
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

		/// <summary>
		/// Gets value indicating whether background overlay should be hidden.
		/// </summary>
		public override bool IsBackgroundOverlayHidden
		{
			// This overlay paints its own dimming around the target row in OnDraw.
			get { return true; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Animate this overlay showing.
		/// </summary>
		/// <param name="animated">Whether to animate the transition.</param>
		/// <param name="callback">Callback to call when the animation has completed.</param>
		public override void Show(bool animated, Action callback)
		{
			// Without a target nothing is shown and the callback is never called.
			if (target != null)
			{
				// Absolute coordinates are used because touch handlers test absolute positions
				// against this rectangle.
				rectTarget = target.GetAbsoluteFrame();
				SetNeedsDisplay();
				this.SetNeedsLayout();

				base.Show(animated, () =>
				{
					// The tap hint starts only after the show transition completes.
					image.Start();

					if (callback != null)
					{
						callback();
					}
				});
			}
		}
		/// <summary>
		/// Animate this overlay dismissing.
		/// </summary>
		/// <param name="callback">Callback to call when the animation has completed.</param>
		public override void Hide(Action callback)
		{
			base.Hide(() =>
			{
				// The hint stops once the overlay has finished hiding.
				image.Stop();

				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// Called when the gesture detector wants to cancel the gesture.
		/// </summary>
		/// <param name="x">Absolute X touch.</param>
		/// <param name="y">Absolute Y touch.</param>
		/// <returns>Whether the gesture was handled.</returns>
		public bool OnTouchCancel(float x, float y)
		{
			// The touch handlers assume Target is non-null.
			target.IsHighlighted = false;

			return true;
		}
		/// <summary>
		/// Called when the touch goes down.
		/// </summary>
		/// <param name="x">Absolute X touch.</param>
		/// <param name="y">Absolute Y touch.</param>
		/// <returns>Whether the gesture was handled.</returns>
		public bool OnTouchDown(float x, float y)
		{
			// The row is highlighted only while the press is inside it.
			target.IsHighlighted = rectTarget.Contains(x, y);

			return true;
		}
		/// <summary>
		/// Called when the touch flings.
		/// </summary>
		/// <param name="velocityX">Horizontal velocity.</param>
		/// <param name="velocityY">Vertical velocity.</param>
		/// <returns>Whether the gesture was handled.</returns>
		public bool OnTouchFling(float velocityX, float velocityY)
		{
			return true;
		}
		/// <summary>
		/// Called when the touch scrolls.
		/// </summary>
		/// <param name="x">Absolute X touch.</param>
		/// <param name="y">Absolute Y touch.</param>
		/// <param name="distanceX">Horizontal distance.</param>
		/// <param name="distanceY">Vertical distance.</param>
		/// <returns>Whether the gesture was handled.</returns>
		public bool OnTouchScroll(float x, float y, float distanceX, float distanceY)
		{
			return true;
		}
		/// <summary>
		/// Called when the touch tab.
		/// </summary>
		/// <param name="x">Absolute X touch.</param>
		/// <param name="y">Absolute Y touch.</param>
		/// <returns>Whether the gesture was handled.</returns>
		public bool OnTouchTap(float x, float y)
		{
			// Tapping the highlighted row dismisses with true; the button dismisses with false.
			if (rectTarget.Contains(x, y))
			{
				Hide(() =>
				{
					if (Dismissed != null)
					{
						Dismissed(this, new MBGenericEventArgs<bool>(true));
					}
				});
			}

			return true;
		}
		/// <summary>
		/// Called when the touch goes up.
		/// </summary>
		/// <param name="x">Absolute X touch.</param>
		/// <param name="y">Absolute Y touch.</param>
		/// <returns>Whether the gesture was handled.</returns>
		public bool OnTouchUp(float x, float y)
		{
			target.IsHighlighted = false;

			return true;
		}

		/// <summary>
		/// Receive a touch event.
		/// </summary>
		/// <param name="e">Touch event.</param>
		/// <returns>Whether the event was consumed.</returns>
		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			// Returns false for the handle constructor, which never creates the detector.
			return detector != null && detector.OnTouchEvent(e);
		}
		/// <summary>
		/// Called when the view is disposed.
		/// </summary>
		protected override void OnDisposed()
		{
			if (button != null)
			{
				button.RemoveFromSuperviewAndDispose();
				button = null;
			}

			if (image != null)
			{
				image.RemoveFromSuperviewAndDispose();
				image = null;
			}

			base.OnDisposed();
		}

		/// <summary>
		/// Measure this view.
		/// </summary>
		/// <param name="size">Desired size.</param>
		/// <returns>Measured size.</returns>
		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// Since we'll match parent the measured size doesn't matter
			return size;
		}
		/// <summary>
		/// Called to layout this view.
		/// </summary>
		/// <param name="changed">Whether the size changed.</param>
		protected override void OnLayout(bool changed)
		{
			MBRectangleF rect = GetRelativeFrame();
			MBSizeF size = rect.Size;

			// Padding is taken from both sides to get the content width.
			size.Width -= Padding * 2;

			// The hint, title, description and button stack below the target row.
			float top = rectTarget.Bottom + SpacingImage;

			// Layout the image
			MBSizeF imageSize = image.Measure(size);
			image.SetFrame(new MBRectangleF(rect.Width.Center(imageSize.Width), top, imageSize.Width, imageSize.Height));

			top += imageSize.Height;
			top += SpacingImage;

			// Layout (but don't position) the title and description
			MBTextSizeF titleSize = MeasureText(title, Fonts.FontMediumLargeNarrowBold, size.Width, MBTextFlow.WordWrap);
			MBTextSizeF descriptionSize = MeasureText(description, Fonts.FontNormal, size.Width, MBTextFlow.WordWrap);

			rectTitle = new MBRectangleF(rect.Width.Center(titleSize.Width), top, titleSize.Width, titleSize.Height);
			top += titleSize.Height;
			top += Spacing;

			rectDescription = new MBRectangleF(rect.Width.Center(descriptionSize.Width), top, descriptionSize.Width, descriptionSize.Height);
			top += descriptionSize.Height;
			top += Spacing;

			// Layout the button
			MBSizeF buttonSize = button.Measure(size);
			button.SetFrame(new MBRectangleF(rect.Width.Center(buttonSize.Width), top, buttonSize.Width, buttonSize.Height));

			// Check if the title and description overlap with the target
			if (button.Bottom >= rect.Height)
			{
				// The shift is the whole stack height below the target plus the target height plus
				// three spacings.
				float offset = (Spacing * 3) + rectTarget.Height + (top - rectTarget.Bottom);
				image.OffsetTopAndBottom((int)-offset);

				rectTitle.Y -= offset;
				rectDescription.Y -= offset;
				button.OffsetTopAndBottom((int)-offset);
			}
		}
		/// <summary>
		/// Called to draw this view.
		/// </summary>
		/// <param name="canvas">The canvas to draw the view on.</param>
		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF rect = GetRelativeFrame();

			canvas.SaveState();
			canvas.SetFillColor(Colors.PageOverlay);
			// Fills above and below the target, leaving the row itself undimmed.
			canvas.FillRect(new MBRectangleF(0f, 0f, rect.Width, rectTarget.Y));
			canvas.FillRect(new MBRectangleF(0f, rectTarget.Bottom, rect.Width, rect.Height - rectTarget.Bottom));
			canvas.RestoreState();

			DrawTitle(rect, canvas);
			DrawDescription(rect, canvas);
		}

		/// <summary>
		/// Draw the title.
		/// </summary>
		/// <param name="rect">Area to draw in.</param>
		/// <param name="canvas">The canvas to draw on.</param>
		private void DrawTitle(MBRectangleF rect, MBCanvas canvas)
		{
			DrawText(canvas, title, Fonts.FontMediumLargeNarrowBold, Colors.WhiteText, rectTitle, MBTextAlignment.Center, MBTextFlow.WordWrap);
		}
		/// <summary>
		/// Draw the description.
		/// </summary>
		/// <param name="rect">Area to draw in.</param>
		/// <param name="canvas">The canvas to draw on.</param>
		private void DrawDescription(MBRectangleF rect, MBCanvas canvas)
		{
			DrawText(canvas, description, Fonts.FontNormal, Colors.WhiteText, rectDescription, MBTextAlignment.Center, MBTextFlow.WordWrap);
		}

		/// <summary>
		/// Called when the dismiss button is tapped.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event args.</param>
		private void OnButtonClicked(object sender, EventArgs e)
		{
			Hide(() =>
			{
				if (Dismissed != null)
				{
					// Passes the button as sender, unlike the target tap, which passes this
					// overlay.
					Dismissed(sender, new MBGenericEventArgs<bool>(false));
				}
			});
		}

		/// <summary>
		/// Initialize the theme.
		/// </summary>
		private void InitializeTheme()
		{
			// Create the button
			button = new MBTextButton
			{
				Font = Fonts.FontNormalBold,
				TextColor = Colors.WhiteText,
				TextPressColor = Colors.WhiteTransparentText
			};

			// The overlay subscribes to its own button and never detaches; disposal removes the
			// button instead.
			button.Clicked += OnButtonClicked;
			AddSubview(button);

			// Create the image
			image = new MBAnimatedImageView
			{
				Image = new MBAnimatedImage("Images/anim_touch", 29)
			};

			AddSubview(image);

			// Create the gesture detector
			detector = new MBGestureDetector(this);
		}
		#endregion
	}
}
