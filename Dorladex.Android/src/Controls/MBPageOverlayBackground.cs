/*
 * Fills its whole frame with the PageOverlay color on each draw. It starts hidden, so it shows
 * nothing until some caller makes it visible.
 */
using System;

namespace Dorladex.Controls
{
	internal class MBPageOverlayBackground : MBView
	{
		#region Construction

		public MBPageOverlayBackground()
		{
			InitializeTheme();
		}

		public MBPageOverlayBackground(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		#endregion
		#region MBView overrides

		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF rect = GetRelativeFrame();

			canvas.SaveState();
			canvas.SetFillColor(Colors.PageOverlay);
			canvas.FillRect(rect);
			canvas.RestoreState();
		}
		#endregion
		#region Theme

		private void InitializeTheme()
		{
			SetDrawingEnabled(true);
			SetVisibility(false);
		}

		#endregion
	}
}
