using System;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// A plain coloured panel, centred vertically in the view, whose height is animated: it is
	/// revealed from nothing to its full height, and can be resized to a smaller height.
	/// </summary>
	internal class MBAnimatedBackgroundView : MBView
	{
		MBColor color;
		float revealed = 1f;
		float? panelHeight;

		public MBAnimatedBackgroundView()
		{
		}

		public MBAnimatedBackgroundView(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		public MBColor Color
		{
			get { return color; }
			set
			{
				color = value;
				SetNeedsDisplay();
			}
		}

		/// <summary>
		/// How much of the panel shows, from 0 (nothing) to 1 (all of it).
		/// </summary>
		public float Revealed
		{
			get { return revealed; }
			set
			{
				revealed = value;
				SetNeedsDisplay();
			}
		}

		/// <summary>
		/// Height of the panel in pixels; by default the panel is as high as the view.
		/// </summary>
		public float PanelHeight
		{
			get { return panelHeight ?? GetRelativeFrame().Height; }
			set
			{
				panelHeight = value;
				SetNeedsDisplay();
			}
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			if (color != null)
			{
				MBRectangleF rect = GetRelativeFrame();
				float height = PanelHeight * revealed;
				canvas.SetFillColor(color);
				canvas.FillRect(new MBRectangleF(0, rect.Height.Center(height), rect.Width, height));
			}
			base.OnDraw(canvas);
		}
	}
}
