/*
 * Numeric helpers for layout: they center a child within a length, scale values through MBMetrics,
 * and pack or unpack Android measure specs. WrapSize turns an MBMeasureMode into a measure spec,
 * and GetActualSize and GetMeasureSpec read the size and mode back out of one.
 */
using System;
using Android.Views;

namespace Dorladex.Controls
{
    internal static class IntExtensions
    {
        /// <summary>
        /// Gives the offset that centers the child, for example height 100 and child 40 give 30. A
        /// child larger than the height gives a negative offset.
        /// </summary>
        public static Single Center(this Single height, Single child)
            => (Single)(height- child)/2;

        /// <summary>
        /// The value in device pixels, through MBMetrics.Scale.
        /// </summary>
        public static Single Scale(this Single value)
            => MBMetrics.Scale(value);

        public static Single Scale(this Int32 value)
            => MBMetrics.Scale(value);

        /// <summary>
        /// Removes the mode bits from a measure spec and keeps only the size.
        /// </summary>
        public static int GetActualSize(this int value)
            => Android.Views.View.MeasureSpec.GetSize(value);

        /// <summary>
        /// Minimal is packed the same way as AtMost, and any mode not tested here becomes
        /// Unspecified.
        /// </summary>
        public static Int32 WrapSize(this Int32 value, MBMeasureMode mode)
        {
            // Check AtMost and Exact cases
            if(mode == MBMeasureMode.AtMost || mode == MBMeasureMode.Minimal)
                return WrapAtMostSize(value);
            else if(mode == MBMeasureMode.Exactly)
                return WrapExactSize(value);
            else
                // No Measure Mode
                return Android.Views.View.MeasureSpec.MakeMeasureSpec(value, MeasureSpecMode.Unspecified);
        }
        public static Int32 WrapAtMostSize(this Int32 value)
            => Android.Views.View.MeasureSpec.MakeMeasureSpec(value, MeasureSpecMode.AtMost);

        public static Int32 WrapExactSize(this Int32 value)
            => Android.Views.View.MeasureSpec.MakeMeasureSpec(value, MeasureSpecMode.Exactly);

        /// <summary>
        /// Returns only the mode part of a packed measure spec.
        /// </summary>
        public static MeasureSpecMode GetMeasureSpec(this Int32 value)
            => Android.Views.View.MeasureSpec.GetMode(value);
    }
}
