/*
 * Draws a popup on a page overlay. Content views are stretched to the overlay width minus Margin
 * on each side, sized to the tallest visible one and centred vertically. They sit on a rounded
 * fill or an optional background image, with a close button at the content's top-right corner.
 * InitializeTheme adds the background image view and the close button before any content, and
 * OnLayout then brings the close button to the front, so DrawContainer and OnTouchTap treat child
 * 1 as the first content view once there are more than two children. Both the close button and a
 * tap outside the content raise CancelClicked.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.Content;
using Android.Graphics;
using Math = System.Math;

namespace Dorladex.Controls.Popups
{
	[SuppressMessage("ReSharper", "VirtualMemberCallInContructor")]
	internal class MBPopupOverlay : MBPageOverlay, IMBGestureDetectorListener
	{
		public MBPopupOverlay()
		{
			InitializeTheme();
		}

		/// <summary>
		/// Wraps an existing native peer without calling InitializeTheme, so the detector, close
		/// button and background image view stay null here, and OnTouchEvent returns false.
		/// </summary>
		public MBPopupOverlay(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		public event EventHandler CancelClicked;

		public MBColor CloseColor
		{
			get { return closeColor; }
			set
			{
				if (MBColor.Equals(closeColor, value))
				{
					return;
				}

				closeColor = value;
				close.ImageColor = value;
			}
		}

		public MBColor ClosePressColor
		{
			get { return closePressColor; }
			set
			{
				if (MBColor.Equals(closePressColor, value))
				{
					return;
				}

				closePressColor = value;
				close.ImagePressColor = value;
			}
		}

		public bool IsCancelOnTapOutsideEnabled
		{
			get { return isCancelOnTapOutsideEnabled; }
			set { isCancelOnTapOutsideEnabled = value; }
		}

		public bool IsCloseVisible
		{
			get { return isCloseVisible; }
			set
			{
				if (isCloseVisible == value)
				{
					return;
				}

				isCloseVisible = value;
				close.SetVisibility(value);
			}
		}

		public bool FillBottomEdge
		{
			get { return fillBottomEdge; }
			set
			{
				if (fillBottomEdge == value)
				{
					return;
				}

				fillBottomEdge = value;
				SetNeedsDisplay();
			}
		}

		public MBImage OverlayBackgroundImage
		{
			get { return overlayBackgroundImageView.Image; }
			set
			{
				if (MBImage.Equals(overlayBackgroundImageView.Image, value))
				{
					return;
				}

				// The view owns its background image and disposes the previous one when it is
				// replaced, so a swapped-out image must not be used again.
				if (overlayBackgroundImageView.Image != null)
				{
					overlayBackgroundImageView.Image.Dispose();
				}
				overlayBackgroundImageView.Image = value;
				if (overlayBackgroundImageView.Image != null)
				{
					SetSoftwareLayerIfNeeded();
				}

				SetNeedsDisplay();
			}
		}

		public MBImageScaling OverlayBackgroundImageScaling
		{
			get { return overlayBackgroundImageView.Scaling; }
			set
			{
				if (overlayBackgroundImageView.Scaling == value)
				{
					return;
				}

				overlayBackgroundImageView.Scaling = value;
				SetNeedsDisplay();
			}
		}

		public MBColor OverlayColor
		{
			get { return overlayColor; }
			set
			{
				if (MBColor.Equals(overlayColor, value))
				{
					return;
				}

				overlayColor = value;
				SetNeedsDisplay();
			}
		}

		protected MBButton Close
		{
			get { return close; }
		}

		#region Gestures

		public virtual bool OnTouchCancel(float x, float y)
		{
			return true;
		}

		public virtual bool OnTouchDown(float x, float y)
		{
			return true;
		}

		public virtual bool OnTouchFling(float velocityX, float velocityY)
		{
			return false;
		}

		public virtual bool OnTouchScroll(float x, float y, float distanceX, float distanceY)
		{
			return false;
		}

		public virtual bool OnTouchTap(float x, float y)
		{
			// More than two children means there is content besides the background image view and
			// the close button; after PositionClose moves close to the front, index 1 is the first
			// content view.
			if (ChildCount > 2)
			{
				var child = GetChildAt(1);

				// The hit area matches the rounded container in DrawContainer, reaching
				// CornerRadius above and below the child: a child at top 100, 200 high, with
				// radius 5 gives a band from 95 to 305.
				var content = new MBRectangleF(
					MBPopupOverlay.Margin,
					child.Top - MBPopupOverlay.CornerRadius,
					child.Width,
					child.Height + (MBPopupOverlay.CornerRadius * 2));

				if (IsTouchOutsideContent(x, y, content))
				{
					// A tap outside first closes an open keyboard; the popup is dismissed only
					// when HideKeyboard returns false and tap-to-cancel is enabled.
					if (!this.HideKeyboard() && isCancelOnTapOutsideEnabled)
					{
						Dismiss();
					}

					return true;
				}

				this.HideKeyboard();
			}

			return true;
		}

		public virtual bool OnTouchUp(float x, float y)
		{
			return true;
		}

		#endregion

		#region Overrides

		protected override void OnDisposed()
		{
			if (close != null)
			{
				close.Clicked -= OnCloseClicked;
				close.RemoveFromSuperviewAndDispose();
				close = null;
			}

			if (detector != null)
			{
				detector.Dispose();
				detector = null;
			}

			base.OnDisposed();
		}

		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			return detector != null && detector.OnTouchEvent(e);
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return size;
		}

		protected override void OnLayout(bool changed)
		{
			var rect = GetRelativeFrame();

			var size = rect.Size;
			// Content width is the overlay width less Margin on each side, e.g. 400 wide with a
			// margin of 30 leaves 340 for measuring.
			size.Width -= MBPopupOverlay.Margin * 2;

			var maxHeight = 0f;
			// The first pass finds the tallest visible content child; the close button and
			// background image are skipped because they are framed separately.
			for (int i = 0, iLen = ChildCount; i < iLen; i++)
			{
				var child = GetChildAt(i);
				if (child == close || child == overlayBackgroundImageView || !child.GetVisibility())
				{
					continue;
				}

				var measure = child.Measure(size);
				maxHeight = Math.Max(measure.Height, maxHeight);
			}

			// The second pass gives every visible content child the same frame, so several content
			// children overlap rather than stack.
			for (int i = 0, iLen = ChildCount; i < iLen; i++)
			{
				var child = GetChildAt(i);
				if (child == close || child == overlayBackgroundImageView || !child.GetVisibility())
				{
					continue;
				}

				child.SetFrame(new MBRectangleF(MBPopupOverlay.Margin, rect.Height.Center(maxHeight), size.Width, maxHeight), false);
			}

			if (overlayBackgroundImageView.Image != null)
			{
				// With FillBottomEdge the image ends at the content's bottom; otherwise it also
				// covers the radius below. For content 200 high with radius 5, the heights are 205
				// and 210.
				float n = fillBottomEdge ? 1f : 2f;

				var content = new MBRectangleF(
					MBPopupOverlay.Margin,
					rect.Height.Center(maxHeight) - MBPopupOverlay.CornerRadius,
					size.Width,
					maxHeight + (MBPopupOverlay.CornerRadius * n));
				overlayBackgroundImageView.SetFrame(content, false);
			}

			// Close is placed after the content so it can use maxHeight, and is then brought to
			// the front so it draws and receives touches above the content.
			PositionClose(rect, maxHeight);

			SetNeedsDisplay();
		}

		protected void PositionClose(MBRectangleF rect, float heightContent)
		{
			close.SetNeedsLayout();

			MBSizeF size = close.Measure(rect.Size);

			var width = rect.Width;
			var margin = MBPopupOverlay.Margin;
			var closeWidth = size.Width;
			var spacingCloseRight = MBPopupOverlay.SpacingCloseRight;

			// Right-aligned in the content column: width 400, margin 30, a 40-wide button and
			// spacing 6 put its left edge at 324. Its top sits SpacingCloseTop below the content's
			// top.
			close.SetFrame(new MBRectangleF(
				width - margin - closeWidth - spacingCloseRight,
				rect.Height.Center(heightContent) + MBPopupOverlay.SpacingCloseTop,
				size.Width, size.Height), false);

			BringSubviewToFront(close);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			base.OnDraw(canvas);

			var rect = GetRelativeFrame();
			DrawContainer(rect, canvas);
		}

		#endregion

		#region Methods

		protected virtual void DrawContainer(MBRectangleF rect, MBCanvas canvas)
		{
			if (ChildCount > 2)
			{
				var child = GetChildAt(1);

				if (child.GetVisibility())
				{
					var content = new MBRectangleF(
						MBPopupOverlay.Margin, child.Top - MBPopupOverlay.CornerRadius,
						child.Width, child.Height + (MBPopupOverlay.CornerRadius * 2));

					// The rounded fill is skipped when a background image is set, unless
					// FillBottomEdge is on; the fill then shows in the radius strip the image
					// leaves uncovered below.
					if (overlayBackgroundImageView.Image == null || fillBottomEdge)
					{
						var path = canvas.CreateRoundedPath(content, MBPopupOverlay.CornerRadius, MBCorners.All, false);

						canvas.SetFillColor(overlayColor);
						canvas.AddPath(path);
						canvas.FillPath();
					}
				}
			}
		}

		protected virtual bool IsTouchOutsideContent(float x, float y, MBRectangleF content)
		{
			return !content.Contains(x, y);
		}

		/// <summary>
		/// Used by the close button; overriding it does not change tap-outside, which goes through
		/// the non-virtual Dismiss.
		/// </summary>
		protected virtual void OnCanceled()
		{
			EventHandler eventHandler = CancelClicked;
			if (eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}

		protected void Dismiss()
		{
			EventHandler eventHandler = CancelClicked;
			if (eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Event Handlers

		private void OnCloseClicked(object sender, EventArgs e)
		{
			OnCanceled();
		}

		#endregion

		#region Theme

		private void InitializeTheme()
		{
			detector = new MBGestureDetector(this);
			isCancelOnTapOutsideEnabled = true;
			isCloseVisible = true;
			overlayColor = Colors.White;
			// closeColor is seeded without touching the button, so the button keeps its own image
			// colour until CloseColor is set to a value other than Transparent.
			closeColor = Colors.Transparent;
			closePressColor = Colors.Theme;

			close = new MBButton
			{
				BackgroundColor = Colors.Transparent,
				BackgroundPressColor = Colors.Transparent,
				BorderThickness = MBThickness.Empty,
				Image = new MBImage("Images/command_close"),
				ImagePressColor = Colors.Theme,
				Padding = MBThickness.Empty
			};
			overlayBackgroundImageView = new MBImageView
			{
				CornerRadius = CornerRadius
			};

			close.Clicked += OnCloseClicked;

			// These become children 0 and 1; content added later starts at index 2 until layout
			// moves close to the end.
			AddSubview(overlayBackgroundImageView);
			AddSubview(close);
		}

		#endregion

		#region Fields

		/// <summary>
		/// Horizontal inset of the content: 50 scaled units on tablets, 20 on narrow devices, 30
		/// otherwise.
		/// </summary>
		protected static readonly float Margin =
			DeviceInfo.IsTablet ?
				MBMetrics.Scale(50) : DeviceInfo.IsNarrow ?
					MBMetrics.Scale(20f) : MBMetrics.Scale(30);
		protected static readonly float CornerRadius = MBMetrics.Scale(5f);
		protected static readonly float SpacingCloseRight = MBMetrics.Scale(6f);
		protected static readonly float SpacingCloseTop = MBMetrics.Scale(2f);
		private MBGestureDetector detector;
		private MBImageView overlayBackgroundImageView;
		private MBColor overlayColor;
		private MBButton close;
		private MBColor closeColor;
		private MBColor closePressColor;
		private bool isCancelOnTapOutsideEnabled;
		private bool isCloseVisible;
		private bool fillBottomEdge;

		#endregion
	}
}
