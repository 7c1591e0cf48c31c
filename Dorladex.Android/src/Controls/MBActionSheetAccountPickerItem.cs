/*
 * Native view behind the account-picker action-sheet item. It holds the account collection and
 * sizes itself around its single child, the account table, capping its height so that a long list
 * scrolls inside the sheet. Selection is forwarded as a click through OnItemSelected.
 */
using System;
using System.Collections.ObjectModel;
using Android.Runtime;
using Dorladex.ViewModels.Services.Bills;
using Object = Java.Lang.Object;

namespace Dorladex.Controls
{
    internal class MBActionSheetAccountPickerItem : MBActionSheetItem
    {
        private ObservableCollection<PayBillAccountViewModel> items;

        public MBActionSheetAccountPickerItem()
        {
            InitializeTheme();
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; this path skips InitializeTheme.
        /// </summary>
        public MBActionSheetAccountPickerItem(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public ObservableCollection<PayBillAccountViewModel> Items
        {
            get { return items; }
            set
            {
                if (items != value)
                {
                    // Only stored here; the picker item passes the same collection to its table.
                    items = value;
                }
            }
        }

        public void OnItemSelected()
        {
            OnClicked();
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            float desiredHeight = 0f;

            // The height is that of the first child; an item with no child measures 0 high.
            if (ChildCount > 0)
            {
                desiredHeight = GetChildAt(0).Measure(size).Height;
            }

            // Example: a child that wants 600 units gets min(Scale(350), 600), while a child that
            // wants less than the scaled cap keeps its own height.
            desiredHeight = Math.Min(MBMetrics.Scale(350f), desiredHeight);
            return new MBSizeF(size.Width, desiredHeight);
        }

        protected override void OnLayout(bool changed)
        {
            var frame = GetRelativeFrame();
            var size = frame.Size;

            if (ChildCount > 0)
            {
                var child = GetChildAt(0);
                var measured = child.Measure(size);
                // The child gets the full width at its own measured height, kept within the frame,
                // because OnMeasure capped this item's height and taller content must scroll.
                child.SetFrame(new MBRectangleF(0f, 0f, size.Width, Math.Min(size.Height, measured.Height)), false);
            }
        }

        private void InitializeTheme()
        {
            SetDrawingEnabled(true);
        }
    }
}
