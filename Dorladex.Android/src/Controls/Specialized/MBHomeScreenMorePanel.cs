/*
 * Native host for the home screen's "more" panel. It holds one scroll view and stretches it to the
 * full frame on every layout. OnMeasure returns the offered size unchanged, so the panel takes all
 * the space its parent gives it.
 */
using System;
using Android.Content;
 using Android.Graphics;
 using Android.Support.V4.Util;
using Android.Util;
using Dorladex.Controls;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
	internal class MBHomeScreenMorePanel : MBView
	{

#region Variables
		private MBScrollView content;
#endregion

#region Public
		public MBHomeScreenMorePanel()
		{

		}

		public MBHomeScreenMorePanel(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}
#endregion

#region MBHomeScreenMorePanel
		public void AddScrollContent(MBScrollView content)
		{
			// Set
			this.content = content;

			// Add
			this.AddSubview(this.content);

			// Invalidate
			this.SetNeedsLayout();
		}

		public void PositionViews()
		{
			// Before AddScrollContent has been called, layout does nothing.
			if (content == null) return;
			MBRectangleF frame = GetRelativeFrame();
			MBSizeF size = frame.Size;
			content.SetFrame(new MBRectangleF(0, 0, size.Width, size.Height), false);
		}
#endregion

	protected override MBSizeF OnMeasure(MBSizeF size)
	{
		return size;
	}

	protected override void OnLayout(bool changed)
	{
		PositionViews();
	}
	}
}
