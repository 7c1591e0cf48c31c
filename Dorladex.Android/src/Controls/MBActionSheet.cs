/*
 * Draws the action sheet panel itself. A title band HeightTitle high holds the title text, an
 * optional tinted image to its left and a help button at its right. Item rows are stacked below
 * it, followed by a footer gap. Rows are child views alongside the help button, so measuring and
 * layout skip the help button when summing or placing rows. IsActionSheetShown raises
 * ActionSheetShown or ActionSheetHidden on change, which is how the wrapping control learns of a
 * dismissal.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
	internal class MBActionSheet : MBView
	{
		#region Static Fields

		private static readonly float HeightLine = MBMetrics.Scale(0.5f);
		private static readonly float HeightTitle = MBMetrics.Scale(40);

		/// <summary>
		/// Footer is taller when DeviceInfo.IsIPhoneX is set, leaving extra space under the last
		/// row.
		/// </summary>
		private static readonly float HeightFooter =
			DeviceInfo.IsIPhoneX ? MBMetrics.Scale(30f) : MBMetrics.Scale(10f);
		
		private static readonly float SpacingImage = MBMetrics.Scale(5);
		private static readonly float PaddingHelpButton = MBMetrics.Scale(12);

		#endregion

		#region Members

		private MBImage image;
		/// <summary>
		/// Created only by the parameterless constructor; the JNI handle constructor leaves it
		/// null.
		/// </summary>
		private MBButton helpButton;
		private string title;
		private bool isShown;
		private bool isAnimating;
		private bool isHelpVisible;

		private MBRectangleF rectImage;
		private MBRectangleF rectTitle;

		#endregion

		#region Constructors

		public MBActionSheet() { InitializeTheme(); }

		public MBActionSheet(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership) { }

		#endregion

		#region Handlers

		public event EventHandler ActionSheetHidden;

		public event EventHandler ActionSheetShown;

		public event EventHandler HelpClicked;

		#endregion

		#region Properties

		public MBImage Image
		{
			get { return image; }
			set
			{
				if (!MBImage.Equals(image, value))
				{
					image = value;
					this.SetNeedsLayout();
					SetNeedsDisplay();
				}
			}
		}

		public bool IsHelpVisible
		{
			get { return isHelpVisible; }
			set
			{
				if (isHelpVisible != value)
				{
					isHelpVisible = value;

					helpButton.SetVisibility(value);
					this.SetNeedsLayout();
				}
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

					this.SetNeedsLayout();
					SetNeedsDisplay();
				}
			}
		}

		public bool IsActionSheetShown
		{
			get { return isShown; }
			set
			{
				// Events fire only on an actual change, so setting the same value twice raises
				// nothing.
				if (isShown != value)
				{
					isShown = value;

					if (value)
					{
						EventHandler handler = ActionSheetShown;
						if (handler != null)
						{
							handler(this, EventArgs.Empty);
						}

					}
					else
					{
						EventHandler handler = ActionSheetHidden;
						if (handler != null)
						{
							handler(this, EventArgs.Empty);
						}
					}
				}
			}
		}

		public bool IsAnimating
		{
			get { return isAnimating; }
		}

		#endregion

		#region Methods

		public void SetItems(MBActionSheetItem[] items, bool animated)
		{
			if (animated)
			{
				MBRectangleF actionSheetFrame = GetRelativeFrame();
				// Existing row count, relying on the help button being a child; compared with
				// items.Length to choose whether the sheet grows, shrinks or keeps its size.
				int childCount = ChildCount - 1; // Subtract 1 for the helpButton

				float heightCurrent = 0f;
				for (int i = 0; i < ChildCount; i++)
				{
					MBView child = GetChildAt(i);
					if (child != helpButton)
					{
						MBSizeF childSize = child.Measure(actionSheetFrame.Size);
						heightCurrent += childSize.Height;
					}
				}

				float heightNew = 0f;
				for (int i = 0; i < items.Length; i++)
				{
					MBSizeF itemSize = items[i].Measure(actionSheetFrame.Size);
					heightNew += itemSize.Height;
				}

				// Height change of the row area. Example: three 44-pixel rows replaced by two
				// gives 88 - 132 = -44.
				float diff = heightNew - heightCurrent;

				MBAnimationChain chain = new MBAnimationChain();

				// Fades the old rows out over 250 ms. On completion it removes them and adds the
				// new rows fully transparent. If the row count grows, it enlarges the frame by
				// diff before anything moves.
				chain.StartWith(() =>
				{
					TimeSpan duration = TimeSpan.FromMilliseconds(250);

					MBAnimationSet animations = new MBAnimationSet();

					foreach (MBView child in GetChildViews())
					{
						if (child != helpButton)
						{
							animations.Add(MBAnimation.FadeOutView(child, duration));
						}
					}

					return animations;
				}, () =>
				{
					foreach (MBView child in GetChildViews())
					{
						if (child != helpButton)
						{
							child.RemoveFromSuperview();
						}
					}

					for (int i = 0, l = items.Length; i < l; i++)
					{
						items[i].Opacity = 0;
					}

					AddSubviews(items);

					if (childCount < items.Length)
					{
						MBRectangleF frame = GetFrame();
						frame.Height += diff;
						SetFrame(frame, false);
					}
				});

				// The sheet moves by (0, -diff) only when the row count changes; for the example
				// above that is (0, 44). A shrinking sheet reduces its frame after this move. With
				// equal counts the frame is untouched even if diff is not zero.
				if (childCount != items.Length)
				{
					chain.Then(() =>
					{
						return MBAnimation.MoveView(this,
							new MBPointF(0f, -diff),
							TimeSpan.FromMilliseconds(250));
					}, () =>
					{
						if (childCount > items.Length)
						{
							MBRectangleF frame = GetFrame();
							frame.Height += diff;
							SetFrame(frame, false);
						}
					});
				}

				chain.Then(() =>
				{
					TimeSpan duration = TimeSpan.FromMilliseconds(250);

					MBAnimationSet animations = new MBAnimationSet();

					foreach (MBView view in items)
					{
						animations.Add(MBAnimation.FadeInView(view, duration));
					}

					return animations;
				});

				isAnimating = true;
				// Both callbacks given to Execute clear isAnimating, so it resets however the
				// chain ends.
				chain.Execute(() => isAnimating = false, () => isAnimating = false);
			}
			else
			{
				// Without animation the rows are swapped at once and the frame is not changed
				// here.
				foreach (MBView child in GetChildViews())
				{
					if (child != helpButton)
					{
						child.RemoveFromSuperview();
					}
				}
				AddSubviews(items);
			}
		}

		#endregion

		#region Layout

		/// <summary>
		/// Height is the rows plus the title band plus the footer: two 44-pixel rows give 88 +
		/// HeightTitle + HeightFooter. Width passes through unchanged.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			float height = 0f;
			for (int i = 0; i < ChildCount; i++)
			{
				MBView child = GetChildAt(i);
				if (child != helpButton)
				{
					MBSizeF childSize = child.Measure(size);
					height += childSize.Height;
				}
			}
			height += HeightTitle;
			height += HeightFooter;

			return new MBSizeF(size.Width, height);
		}

		protected override void OnLayout(bool changed)
		{
			MBRectangleF actionSheetFrame = GetRelativeFrame();
			MBSizeF actionSheetSize = actionSheetFrame.Size;

			// Title is truncated to the sheet width, centered horizontally and in the title band,
			// then shifted down one scaled unit.
			MBTextSizeF titleSize = MeasureText(title, Fonts.FontNormalBold, actionSheetSize.Width, MBTextFlow.Truncate);
			rectTitle = new MBRectangleF(
				(actionSheetSize.Width).Center(titleSize.Width),
				HeightTitle.Center(titleSize.Height) + MBMetrics.Scale(1),
				titleSize.Width,
				titleSize.Height);

			if (image != null)
			{
				MBSizeF imageSize = image.IntrinsicSize;
				// Image sits left of the title with a SpacingImage gap, vertically centered in the
				// band; this rectangle is only refreshed while an image is set.
				rectImage = new MBRectangleF(
					rectTitle.X - imageSize.Width - SpacingImage,
					HeightTitle.Center(imageSize.Height),
					imageSize.Width,
					imageSize.Height);
			}

			// Rows start below the title band, take the full width and are each as tall as their
			// measured height.
			float top = HeightTitle;

			for (int i = 0, l = ChildCount; i < l; i++)
			{
				MBView child = GetChildAt(i);
				MBSizeF childSize = child.Measure(actionSheetSize);

				if (child != helpButton)
				{
					child.SetFrame(new MBRectangleF(0, top, actionSheetSize.Width, childSize.Height), false);
					top += childSize.Height;
				}
			}

			if (helpButton != null)
			{
				helpButton.SetNeedsLayout();

				MBSizeF helpSize = helpButton.Measure(actionSheetFrame.Size);
				// Help button is right-aligned with PaddingHelpButton and vertically centered in
				// the title band.
				helpButton.SetFrame(new MBRectangleF(
					actionSheetSize.Width - helpSize.Width - PaddingHelpButton,
					HeightTitle.Center(helpSize.Height),
					helpSize.Width,
					helpSize.Height), false);
			}
		}

		#endregion

		#region Drawing

		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF frame = GetRelativeFrame();

			// Background is painted first, then separator, title and image, and child views last
			// through base.OnDraw so rows paint over the background.
			DrawBackground(frame, canvas);
			DrawLines(frame, canvas);
			DrawTitle(frame, canvas);
			DrawImage(frame, canvas);

			base.OnDraw(canvas);
		}

		private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SetFillColor(Colors.White);
			canvas.FillRect(rect);
		}

		private void DrawLines(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SetFillColor(Colors.ActionSheetLine);
			// Separator is a HeightLine-thick strip along the bottom edge of the title band.
			canvas.FillRect(new MBRectangleF(0, HeightTitle - HeightLine, rect.Width, HeightLine));
		}

		private void DrawTitle(MBRectangleF rect, MBCanvas canvas)
		{
			DrawText(canvas, title, Fonts.FontNormalBold, Colors.BlackText, rectTitle, MBTextFlow.Truncate);
		}

		private void DrawImage(MBRectangleF rect, MBCanvas canvas)
		{
			if (image != null)
			{
				image.AddMask(Colors.ActionSheetImage);
				image.SetBounds(rectImage);
				image.Draw(canvas);
			}
		}
		
		#endregion

		#region DIspose and Events

		protected override void OnDisposed()
		{
			if (helpButton != null)
			{
				// Detaches the click handler before removing and disposing the button.
				helpButton.Clicked -= OnButtonClicked;
				helpButton.RemoveFromSuperviewAndDispose();
				helpButton = null;
			}

			base.OnDisposed();
		}

		private void OnButtonClicked(object sender, EventArgs e)
		{
			HelpClicked?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region Theme

		private void InitializeTheme()
		{
			SetDrawingEnabled(true);

			helpButton = new MBButton(MBButtonStyle.None)
			{
				BackgroundColor = Colors.Transparent,
				BackgroundPressColor = Colors.Transparent,

				BorderThickness = MBThickness.Empty,

				Image = new MBImage("Images/command_tip_help"),
				ImageColor = Colors.ActionSheetImage,
				ImagePressColor = Colors.ThemeDark,
				ImagePadding = MBThickness.Empty,
				
				Padding = MBThickness.Empty
			};

			AddSubview(helpButton);
			// Stays hidden until IsHelpVisible is set to true.
			helpButton.SetVisibility(false);

			helpButton.Clicked += OnButtonClicked;
		}

		#endregion
	}
}
