/*
 * A horizontal strip that lays its children out as equal-width cells and keeps the selected one
 * centred, while ignoring touches itself. Selecting a new item after a previous one animates all
 * children sideways through MoveToItem; a first selection or a cleared selection snaps into place
 * through PositionViews. While the move runs, the animating flag stops OnLayout from
 * repositioning, and the completion handler clears the flag and snaps the final frames.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Dorladex.Controls.Specialized
{
    internal class MBPickBillersCategoryPivot : MBView
    {

		// Constructor
		// ---------------------------------------------
        public MBPickBillersCategoryPivot()
            : base()
        {
            InitializeTheme();
        }
        public MBPickBillersCategoryPivot(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        { }


		// Static Properties
		// ---------------------------------------------
		private static readonly float ItemWidth = MBMetrics.Scale(60);
		private static readonly float ItemHeight = MBMetrics.Scale(60);

        
		// Private Properties
		// ---------------------------------------------
        MBPickBillersCategoryPivotItem selectedItem;
        bool animating;


		// Properties
		// ---------------------------------------------
        public MBPickBillersCategoryPivotItem SelectedItem
        {
            get => selectedItem;
            set
            {
                if (selectedItem != value)
                {
                    var previousSelectedItem = selectedItem;
                    selectedItem = value;

                    // The move is animated only between two real items; going from null or to null
                    // lays out at once.
                    if (previousSelectedItem != null && value != null)
                    {
                        MoveToItem(value);
                    }
                    else
                    {
                        PositionViews();
                    }
                }
            }
        }


		// Events - Override
		// ---------------------------------------------
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return new MBSizeF(size.Width, ItemHeight);
        }
        protected override void OnLayout(bool changed)
        {
            if (!animating)
            {
                PositionViews();
			}
        }
        private void PositionViews()
        {
			var frame = GetRelativeFrame();
			// The start x centres one cell: in a 360-wide strip with 60-wide cells, x = 180 - 30 =
			// 150; with index 2 selected it shifts by 120 to 30, so the cells sit at 30, 90, 150
			// and the selected one lands at 150.
			var x = frame.Width / 2f - ItemWidth / 2f;

			if (selectedItem != null)
			{
                var selectedItemIndex = IndexOfChild(selectedItem);
				x -= selectedItemIndex * ItemWidth;
			}

			for (int i = 0, count = ChildCount; i < count; i++)
			{
				var child = GetChildAt(i);
				// Clears any TranslationX left by an animation before the final frame is assigned.
				child.TranslationX = 0;
				child.SetFrame(new MBRectangleF(x, 0, ItemWidth, ItemHeight));
				x += ItemWidth;
			}
        }
        private void MoveToItem(MBPickBillersCategoryPivotItem item)
        {
			var children = GetChildViews();
			var frame = GetRelativeFrame();
			// The offset brings the item's current left edge to the centred slot: an item at 270
			// in a 360-wide strip gives 150 - 270 = -120.
			var x = (frame.Width / 2f) - (ItemWidth / 2f) - item.Left;

			animating = true;
            MBAnimation
                .MoveViews(this, children, new MBPointF(x, 0), TimeSpan.FromMilliseconds(150d))
                .Execute(() => 
				{
					// The completion can run after disposal, so the flag and the layout are
					// touched only while the view is alive.
					if (!IsDisposed)
					{
                        animating = false;
                        PositionViews();
					}
				});
        }

		
		// Private - Theme
		// ---------------------------------------------
        private void InitializeTheme()
        {
            SetBackground(Colors.Transparent);
			SetIgnoreTouches(true);
        }
    }
}
