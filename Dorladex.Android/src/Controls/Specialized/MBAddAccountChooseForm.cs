/*
 * Stacks caller-supplied section views vertically at full width, with no buttons. The same
 * PositionViews pass gives the measured height and, during layout, sets the frames.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Dorladex.Controls;

namespace Dorladex.Controls.Specialized
{
	internal class MBAddAccountChooseForm : MBView, IMBForm
	{

#region Variables
		private static readonly float SpacingSections = MBMetrics.Scale(20.0f);

		private List<MBView> sections;
#endregion

#region Public
		public MBAddAccountChooseForm()
		{
			// Initialize
			InitializeTheme();
		}

		/// <summary>
		/// This constructor skips InitializeTheme, leaving sections null.
		/// </summary>
		public MBAddAccountChooseForm(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}
#endregion

#region MBAddAccountChooseForm
		public void AddSection(MBView section)
		{
			// Add
			sections.Add(section);
			this.AddSubview(section);

			// Invalidate
			this.SetNeedsLayout();
		}
#endregion

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return PositionViews(size, false);
		}

		protected override void OnLayout(bool changed)
		{
			// Custom Layout
			MBRectangleF frame = GetRelativeFrame();
			MBSizeF size = frame.Size;
			PositionViews(size, true);
		}

		protected override void OnDisposed()
		{
			// Clear
			sections = null;

			base.OnDisposed();
		}

		/// <summary>
		/// Every section is measured and placed whether or not it is visible, and SpacingSections
		/// follows each one, including the last. Two sections of heights 100 and 50 give 100 +
		/// Scale(20) + 50 + Scale(20).
		/// </summary>
		private MBSizeF PositionViews(MBSizeF size, bool position)
		{
			float offsetY = 0.0f;

			int length = sections.Count;
			for (int i = 0; i < length; i ++)
			{
				MBView section = sections[i];
				MBSizeF sectionSize = section.Measure(size);
				if (position) section.SetFrame(new MBRectangleF(0.0f, offsetY, size.Width, sectionSize.Height), false);

				// Update Offsets
				offsetY += sectionSize.Height;
				offsetY += SpacingSections;
			}

			// Return
			return new MBSizeF(size.Width, offsetY);
		}

		private void InitializeTheme()
		{
			// Initialize
			sections = new List<MBView>();
		}
	}
}
