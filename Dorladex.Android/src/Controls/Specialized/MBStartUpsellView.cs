/*
 * Native container for the start screen that keeps one reference per region, each set by its Add
 * method, and lays the regions out by hand. The logo is centered on the full frame. On devices
 * that aren't short, the other regions start 20 scaled units lower. The header takes its measured
 * height at the top. The background, sign-up and upsell views all share the area left below it,
 * and the sign-in row is pinned to the bottom of that area.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls.Specialized
{
	internal class MBStartUpsellView : MBView
	{
		MBView logo;
		MBView header;
		MBView contentSignUp;
		MBView contentUpsell;
		MBView contentSignIn;
		MBView contentBackground;

		public MBStartUpsellView()
		{
		}

		public MBStartUpsellView(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		public void AddLogo(MBView view)
		{
			logo = view;
			AddSubview(view);
		}

		public void AddHeader(MBView view)
		{
			header = view;
			AddSubview(view);
		}

		public void AddSignUpContent(MBView view)
		{
			contentSignUp = view;
			AddSubview(view);
		}

		public void AddUpsellContent(MBView view)
		{
			contentUpsell = view;
			AddSubview(view);
		}

		public void AddSignInContent(MBView view)
		{
			contentSignIn = view;
			AddSubview(view);
		}

		public void AddBackground(MBView view)
		{
			contentBackground = view;
			AddSubview(view);
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return size;
		}

		protected override void OnLayout(bool changed)
		{
			// Layout waits until all six regions have been added, since each one is measured or
			// framed below.
			if(logo is null ||
			   header is null ||
			   contentSignIn is null ||
			   contentSignUp is null ||
			   contentUpsell is null ||
			   contentBackground is null)
			{
				return;
			}

			MBRectangleF rect = GetRelativeFrame();
			MBSizeF sizeLogo = logo.Measure(rect.Size);
			logo.SetFrame(new MBRectangleF(rect.Width.Center(sizeLogo.Width), rect.Height.Center(sizeLogo.Height), sizeLogo.Width, sizeLogo.Height), false);
			if(!DeviceInfo.IsShort)
			{
				rect.Y = MBMetrics.Scale(20);
				rect.Height -= MBMetrics.Scale(20, 20);
			}
			MBSizeF sizeHeader = header.Measure(rect.Size);
			header.SetFrame(new MBRectangleF(0, rect.Y, rect.Width, sizeHeader.Height), false);
			// Shrinks the remaining area by the header height, so the content regions begin right
			// under the header.
			rect.Y += sizeHeader.Height;
			rect.Height -= sizeHeader.Height;
			contentBackground.SetFrame(rect, false);
			contentSignUp.SetFrame(rect, false);
			contentUpsell.SetFrame(rect, false);
			// Sign-in row is measured against the content area, then placed so its bottom edge
			// meets that area's bottom.
			MBSizeF sizeSignIn = contentSignIn.Measure(rect.Size);
			contentSignIn.SetFrame(new MBRectangleF(0, rect.Y + rect.Height - sizeSignIn.Height, rect.Width, sizeSignIn.Height), false);
		}
	}
}
