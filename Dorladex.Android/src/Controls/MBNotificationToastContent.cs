/*
 * Draws the body of a notification toast: a rounded, shadowed card with a level icon at top left,
 * a bold truncated title, a word-wrapped subtitle below it, and a small reversed countdown circle
 * on the right. OnMeasure and OnLayout compute the same text width from the padding, icon and
 * circle sizes. OnLayout caches the rectangles that OnDraw paints, so drawing relies on an earlier
 * layout. Level picks the icon, Duration lives on the circle, and the shown flag toggles the
 * circle's visibility, which starts or stops its countdown.
 */
using System;
using Dorladex.Models;

namespace Dorladex.Controls
{
	// Notification toast. All elements on it, from the content down to the labels, progress indicator or icons
	// are elements of this control.
	// Used by MBNotificationToast.
	internal class MBNotificationToastContent : MBView
	{
		#region Static

        private static readonly float PaddingWidth = MBMetrics.Scale(10);
		private static readonly float PaddingHeight = MBMetrics.Scale(12);
		private static readonly float SpacingImage = MBMetrics.Scale(10);
		private static readonly float MinimumHeight = MBMetrics.Scale(100);

		#endregion
		#region Variables

		private MBPage container;

		private bool isShown;

		private MBImage image;
		private string title;
		private string subtitle;

		private MBRectangleF rectTitle;
		private MBRectangleF rectSubtitle;
		private MBRectangleF rectImage;
		private MBRectangleF rectContainer;

		private NotificationLevel level;

		private MBDeterminateProgressCircle progress;

		#endregion
		#region Construction

		public MBNotificationToastContent(MBPage container)
		{
			this.container = container;
			InitializeTheme();
		}

		public MBNotificationToastContent(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		#endregion
		#region Public API

		public bool IsNotificationToastShown
		{
			get
			{
				return isShown;
			}
			set
			{
				if (isShown != value)
				{
					isShown = value;

					if (value)
					{
						// The circle was created in timer mode, so making it visible starts its
						// countdown from zero.
						progress.SetVisibility(true);

						// ready animation
						SetNeedsDisplay();
					}
					else
					{
						progress.SetVisibility(false);
					}
				}
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				if (title != value)
				{
					title = value;
					SetNeedsDisplay();
					SetNeedsLayout();
				}
			}
		}

		public string Subtitle
		{
			get
			{
				return subtitle;
			}
			set
			{
				if (subtitle != value)
				{
					subtitle = value;
					SetNeedsDisplay();
					SetNeedsLayout();
				}
			}
		}

		public NotificationLevel Level
		{
			get
			{
				return level;
			}
			set
			{
				if (level != value)
				{
					level = value;
					UpdateLevelImage();

					SetNeedsDisplay();
					SetNeedsLayout();
				}
			}
		}

		public TimeSpan Duration
		{
			get
			{
				return progress.Duration;
			}
			set
			{
				progress.Duration = value;
			}
		}

		#endregion
		#region MBView overrides

		protected override void OnDisposed()
		{
			container = null;

			if (image != null)
			{
				image.Dispose();
				image = null;
			}

			if (progress != null)
			{
				progress.RemoveFromSuperview();
				progress.Dispose();
				progress = null;
			}

			base.OnDisposed();
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			MBSizeF effectiveSize = size;
			effectiveSize.Height -= (PaddingHeight * 2);
			effectiveSize.Width -= (PaddingWidth * 2);

			// InitializeTheme loads an icon for the default level, so image is set before any
			// measure.
			MBSizeF imageSize = image.IntrinsicSize;
			float progressSize = MBMetrics.Scale(16);

			effectiveSize.Width -= imageSize.Width;
			effectiveSize.Width -= progressSize;
			effectiveSize.Width -= SpacingImage;

			// Text width is the width minus both side paddings, the icon width, the 16-unit circle
			// and one image spacing. At scale 1 with a 24-wide icon, 320 gives 320-20-24-16-10 =
			// 250.
			var titleSize = MeasureText(title, Fonts.FontNormalNarrowBold, effectiveSize.Width, MBTextFlow.Truncate);
			var subtitleSize = MeasureText(subtitle, Fonts.FontSmall, effectiveSize.Width, MBTextFlow.WordWrap);

			float height = titleSize.Height + subtitleSize.Height;
			height += (PaddingHeight * 2);
			height += MBMetrics.Scale(6);
			// Height is title plus subtitle plus top and bottom padding plus 6 scaled units,
			// raised to MinimumHeight. At scale 1, 20 + 30 + 24 + 6 = 80 becomes 100.
			height = Math.Max(height, MinimumHeight);

			return new MBSizeF(size.Width, height);
		}

		protected override void OnLayout(bool changed)
		{
			MBRectangleF rect = GetRelativeFrame();

			MBSizeF effectiveSize = rect.Size;
			effectiveSize.Height -= (PaddingHeight * 2);
			effectiveSize.Width -= (PaddingWidth * 2);

			// we need some extra room
			rectContainer = new MBRectangleF(
				rect.X,
				rect.Y,
				rect.Width - PaddingWidth,
				rect.Height - PaddingHeight);

            float imageX = PaddingWidth;
            float imageY = PaddingHeight;
            imageY -= MBMetrics.Scale(4);

			float maxWidth = effectiveSize.Width;

			MBSizeF imageSize = image.IntrinsicSize;
			rectImage = new MBRectangleF(imageX, imageY, imageSize.Width, imageSize.Height);

			// progress is on the right
			float progressSize = MBMetrics.Scale(16);
			progress.SquareSize = progressSize;
			// The stroke is a seventh of the 16-unit size. The circle's left edge sits at the
			// effective width minus its size, so its right edge is two paddings in from the
			// frame's right.
			progress.Stroke = progressSize / 7.0f;
            progress.SetFrame(new MBRectangleF(effectiveSize.Width - progressSize, imageY, progressSize, progressSize), false);

			imageX += imageSize.Width;
			imageX += SpacingImage;
			maxWidth -= imageSize.Width;
			maxWidth -= SpacingImage;
			// This is the same width as in OnMeasure, and the title gets a further SpacingImage
			// less.
			maxWidth -= progressSize;

			MBTextSizeF titleSize = MeasureText(title, Fonts.FontNormalNarrowBold, maxWidth - SpacingImage, MBTextFlow.Truncate);
			MBTextSizeF subtitleSize = MeasureText(subtitle, Fonts.FontSmall, maxWidth, MBTextFlow.WordWrap);

			// The title is offset from the icon's top by what Center returns for the icon and
			// title heights. The subtitle starts 4 unscaled units below the title's bottom.
			imageY += imageSize.Height.Center(titleSize.Height);

			rectTitle = new MBRectangleF(
				imageX,
				imageY,
				titleSize.Width,
				titleSize.Height);

			rectSubtitle = new MBRectangleF(
				imageX,
                rectTitle.Bottom + 4,
				subtitleSize.Width,
				subtitleSize.Height);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF rect = GetRelativeFrame();
			// Painting order gives the layering: shadow first, then the card over it, then text
			// and icon on top.
			DrawShadow(rect, canvas);
			DrawContainer(rect, canvas);
			DrawText(rect, canvas);
			DrawImage(rect, canvas);

			base.OnDraw(canvas);
		}

		#endregion
		#region Drawing Helpers

		private void DrawShadow(MBRectangleF rect, MBCanvas canvas)
		{
			MBRectangleF r = rectContainer;
			// Fills a rounded copy of the card rect in black with a shadow attached. DrawContainer
			// paints the card over it afterwards.
			r = r.Adjust(new MBThickness(1.0f));
			var path = canvas.CreateRoundedPath(r, 5.0f, MBCorners.All, true);

			canvas.SaveState();

            // iOS and Android has a different shadow style
            float x = Dorladex.DeviceInfo.IsIOS ? 5.0f : 7.0f;
            float radius = Dorladex.DeviceInfo.IsIOS ? 10.0f : 5.0f;
            canvas.AddShadow(new MBPointF(MBMetrics.Scale(x), MBMetrics.Scale(x)), MBMetrics.Scale(radius));

			canvas.SetFillColor(Colors.Black);
			canvas.AddPath(path);
			canvas.FillPath();

			canvas.RestoreState();
		}

		private void DrawContainer(MBRectangleF rect, MBCanvas canvas)
		{
			var path = canvas.CreateRoundedPath(rectContainer, 5.0f, MBCorners.All, true);

			canvas.SetFillColor(Colors.NotificationToastBackground);
			canvas.AddPath(path);
			canvas.FillPath();
		}

		private void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			DrawText(canvas, title, Fonts.FontNormalNarrowBold, Colors.Black, rectTitle, MBTextFlow.Truncate);
			DrawText(canvas, subtitle, Fonts.FontSmall, Colors.GrayText, rectSubtitle, MBTextFlow.WordWrap);
		}

		private void DrawImage(MBRectangleF rect, MBCanvas canvas)
		{
			image.SetBounds(rectImage);
			image.Draw(canvas);
		}

		#endregion
		#region Image

		private void UpdateLevelImage()
		{
			// The previous icon is disposed before the icon for the new level is loaded.
			if (image != null)
				image.Dispose();

			switch (level)
			{
				case NotificationLevel.Information:
					image = new MBImage("Images/toast_info");
					break;

				case NotificationLevel.Success:
					image = new MBImage("Images/toast_success");
					break;

				case NotificationLevel.Error:
					image = new MBImage("Images/toast_error");
					break;

				case NotificationLevel.Warning:
					image = new MBImage("Images/toast_warning");
					break;

				case NotificationLevel.Silent:
					image = new MBImage("Images/toast_passive");
					break;
			}
		}

		#endregion
		#region Theme

		private void InitializeTheme()
		{
			SetBackground(Colors.Transparent);
			SetDrawingEnabled(true);
			SetSoftwareLayerIfNeeded();

			// The circle starts hidden in reversed timer mode with a four-second run;
			// IsNotificationToastShown makes it visible.
			progress = new MBDeterminateProgressCircle(false);
			progress.Duration = TimeSpan.FromSeconds(4);
			progress.Reverse = true;
			progress.Timer = true;
			AddSubview(progress);

			// The field is set directly, bypassing the Level setter, so UpdateLevelImage is called
			// here to load the default icon.
			level = NotificationLevel.Information;
			UpdateLevelImage();
		}

		#endregion
	}
}
