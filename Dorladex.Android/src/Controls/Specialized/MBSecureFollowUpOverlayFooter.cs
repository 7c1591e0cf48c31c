/*
 * Draws a fixed-height footer with three icons for connect, lock and download. Short horizontal
 * lines join the icons, and the whole row is centered. An optional upper-cased caption is drawn
 * below the row. Setting Stage or Text asks for a redraw only when the value actually changes.
 * Drawing needs the three images, which only the parameterless constructor loads through
 * InitializeTheme; OnDisposed releases them.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls.Specialized
{
	internal class MBSecureFollowUpOverlayFooter : MBFollowUpOverlayFooter
	{
		/// <summary>
		/// Scaled length and thickness of each connector line, and the gap kept on each side of a
		/// line.
		/// </summary>
		static readonly float LineWidth = MBMetrics.Scale(20);
		static readonly float LineHeight = MBMetrics.Scale(0.5f);
		static readonly float LineGap = MBMetrics.Scale(10);

		MBImage imageConnect;
		MBImage imageSecure;
		MBImage imageFetch;
		string text;
		int stage;

		public MBSecureFollowUpOverlayFooter()
		{
			InitializeTheme();
		}

		public MBSecureFollowUpOverlayFooter(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		public int Stage
		{
			get { return stage; }
			set
			{
				if(stage != value)
				{
					stage = value;
					SetNeedsDisplay();
				}
			}
		}

		public string Text
		{
			get { return text; }
			set
			{
				if(text != value)
				{
					text = value;
					SetNeedsDisplay();
				}
			}
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// Takes all the width it is offered but a fixed scaled height of 59, enough for the
			// icon row and the caption that starts at 45.
			return new MBSizeF(size.Width, MBMetrics.Scale(59));
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			base.OnDraw(canvas);
			MBRectangleF rect = GetRelativeFrame();
			DrawImages(rect, canvas);
			DrawText(rect, canvas);
		}

		void DrawImages(MBRectangleF rect, MBCanvas canvas)
		{
			MBSizeF sizeConnect = imageConnect.IntrinsicSize;
			MBSizeF sizeSecure = imageSecure.IntrinsicSize;
			MBSizeF sizeFetch = imageFetch.IntrinsicSize;
			// Center gets the full row width: three icon widths, two lines and four gaps, one on
			// each side of each line. For example, icons 24 wide with a line of 20 and a gap of 10
			// make a row of 72 + 40 + 40 = 152.
			float x = rect.Width.Center(sizeConnect.Width + sizeSecure.Width + sizeFetch.Width + (LineWidth * 2) + (LineGap * 4));
			float y = 0;
			// Set once here, this fill color serves both connector lines drawn with FillRect.
			canvas.SetFillColor(Colors.GrayText);
			imageConnect.SetBounds(new MBRectangleF(x, y, sizeConnect.Width, sizeConnect.Height));
			imageConnect.Draw(canvas);
			x += sizeConnect.Width;
			x += LineGap;
			// Both lines are centered on the connect icon's height, so they sit at the same height
			// even if the icons differ in size.
			canvas.FillRect(new MBRectangleF(x, y + sizeConnect.Height.Center(LineHeight), LineWidth, LineHeight));
			x += LineWidth;
			x += LineGap;
			imageSecure.SetBounds(new MBRectangleF(x, y, sizeSecure.Width, sizeSecure.Height));
			imageSecure.Draw(canvas);
			x += sizeSecure.Width;
			x += LineGap;
			canvas.FillRect(new MBRectangleF(x, y + sizeConnect.Height.Center(LineHeight), LineWidth, LineHeight));
			x += LineWidth;
			x += LineGap;
			imageFetch.SetBounds(new MBRectangleF(x, y, sizeFetch.Width, sizeFetch.Height));
			imageFetch.Draw(canvas);
		}

		void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			if(!string.IsNullOrEmpty(text))
			{
				// Caption starts 45 scaled units down, below the icons, and spans the full frame
				// width.
				DrawText(canvas, text.ToUpper(), Fonts.FontExtraExtraSmallBold, Colors.BlackText, new MBRectangleF(0, MBMetrics.Scale(45), rect.Width, rect.Height), MBTextAlignment.Center, MBTextFlow.None);
			}
		}

		protected override void OnDisposed()
		{
			if(imageConnect != null)
			{
				imageConnect.Dispose();
				imageConnect = null;
			}
			if(imageSecure != null)
			{
				imageSecure.Dispose();
				imageSecure = null;
			}
			if(imageFetch != null)
			{
				imageFetch.Dispose();
				imageFetch = null;
			}
			base.OnDisposed();
		}

		void InitializeTheme()
		{
			SetDrawingEnabled(true);
			imageConnect = new MBImage("Images/security_connect");
			imageSecure = new MBImage("Images/security_lock");
			imageFetch = new MBImage("Images/security_download");
		}
	}
}
