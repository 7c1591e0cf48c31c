/*
 * Native panel that shows one word-wrapped label above the base panel's content. Details stores
 * the text and copies it to the label. Measuring and positioning both size the label against the
 * width less ContentPaddingWidth, so the two passes agree on its height, and the base content
 * follows below it. The label is created only by the cell constructor through InitializeTheme.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls.Specialized
{
	internal class MBBillShardPanelGeneric : MBDynamicTableViewPanel
	{
		private string description;
		private MBLabel label;

		public MBBillShardPanelGeneric(MBDynamicTableViewCell cell) : base(cell)
		{
			InitializeTheme();
		}

		public MBBillShardPanelGeneric(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		public string Details
		{
			get { return description; }
			set
			{
				// The label's text is written only when the value differs from the stored copy.
				if (description != value)
				{
					description = value;
					label.Text = value;
				}
			}
		}

		protected override MBSizeF MeasureViews(MBSizeF size)
		{
			var tempSize = size;
			tempSize.Width -= ContentPaddingWidth;
			var tempLabelSize = label.Measure(tempSize);
			// The base content is measured at the full size, and the label's height is added on
			// top of it.
			var measuredSize = base.MeasureViews(size);
			measuredSize.Height += tempLabelSize.Height;
			return measuredSize;
		}

		protected override void PositionViews(MBSizeF size, float x, float y)
		{
			// The label is inset by ContentPaddingLeft, but the base content is still given the
			// original x.
			var tempX = x + ContentPaddingLeft;
			var tempSize = size;
			tempSize.Width -= ContentPaddingWidth;
			var labelSize = label.Measure(tempSize);
			label.SetFrame(new MBRectangleF(tempX, y, labelSize.Width, labelSize.Height));
			// Moving y past the label starts the base content directly underneath it.
			y += labelSize.Height;
			base.PositionViews(size, x, y);
		}

		protected override void OnDisposed()
		{
			if (label != null)
			{
				label.Dispose();
				label = null;
			}

			base.OnDisposed();
		}

		private void InitializeTheme()
		{
			// The background is transparent, so the cell behind the panel shows through.
			this.SetBackground(Colors.Transparent);
			label = new MBLabel
			{
				Font = Fonts.FontSmall,
				TextColor = Colors.TableViewPanelText,
				TextFlow = MBTextFlow.WordWrap
			};
			AddSubviews(label);
		}
	}
}
