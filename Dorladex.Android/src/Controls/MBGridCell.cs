/*
 * Describes one grid slot: how its width is sized, how its view is aligned across the grid, an
 * optional view and margin, and whether grid padding is skipped for it. IsFixed groups Fixed and
 * FixedNoScale, which MBHorizontalGrid measures with an exact width. FixedOverflow is not
 * included, so it is measured AtMost.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Dorladex;

namespace Dorladex.Controls {
    internal static class MBGridSizingExtensions {
        public static bool IsFixed(this MBGridSizing sizing) {
            return (sizing == MBGridSizing.Fixed || sizing == MBGridSizing.FixedNoScale);
        }
    }

    /// <summary>
    /// Fields that a constructor does not take keep their default values. Size, View and Margin
    /// cannot change after construction; Sizing, Alignment and IsEdgeToEdge can.
    /// </summary>
    internal class MBGridCell {
        private MBGridSizing sizing;
        private MBGridAlignment alignment;
        /// <summary>
        /// In MBHorizontalGrid this is a scaled width for Fixed and FixedOverflow, a raw width for
        /// FixedNoScale, and a weight for Star.
        /// </summary>
        private float size;
        private Android.Views.View view;
        /// <summary>
        /// Written by MBGrid on Add and Insert from its IsEdgeToEdge hook. When true, the
        /// horizontal grid applies no vertical padding to this cell.
        /// </summary>
        private bool isEdgeToEdge;
        private MBThickness margin;

        public MBGridCell(MBGridSizing sizing, Android.Views.View view) {
            this.sizing = sizing;
            this.view = view;
        }

        public MBGridCell(MBGridSizing sizing, MBThickness margin, Android.Views.View view) {
            this.margin = margin;
            this.sizing = sizing;
            this.view = view;
        }

        public MBGridCell(MBGridSizing sizing, MBGridAlignment alignment, Android.Views.View view) {
            this.alignment = alignment;
            this.sizing = sizing;
            this.view = view;
        }

        public MBGridCell(MBGridSizing sizing, MBGridAlignment alignment, MBThickness margin, Android.Views.View view) {
            this.alignment = alignment;
            this.margin = margin;
            this.sizing = sizing;
            this.view = view;
        }

        public MBGridCell(MBGridSizing sizing, float size, Android.Views.View view) {
            this.sizing = sizing;
            this.size = size;
            this.view = view;
        }

        public MBGridCell(MBGridSizing sizing, MBGridAlignment alignment, float size, Android.Views.View view) {
            this.alignment = alignment;
            this.sizing = sizing;
            this.size = size;
            this.view = view;
        }

        public MBGridCell(MBGridSizing sizing, MBGridAlignment alignment, float size, MBThickness margin, Android.Views.View view) {
            this.alignment = alignment;
            this.margin = margin;
            this.sizing = sizing;
            this.size = size;
            this.view = view;
        }

        /// <summary>
        /// View-less cell; the horizontal grid still reserves width for it from sizing and size.
        /// </summary>
        public MBGridCell(MBGridSizing sizing, float size) {
            this.sizing = sizing;
            this.size = size;
        }

        public MBGridAlignment Alignment {
            get {
                return this.alignment;
            }
            set {
                this.alignment = value;
            }
        }

        public MBGridSizing Sizing {
            get {
                return this.sizing;
            }
            set {
                this.sizing = value;
            }
        }

        public float Size {
            get {
                return this.size;
            }
        }

        public Android.Views.View View {
            get {
                return this.view;
            }
        }

        public MBThickness Margin {
            get {
                return this.margin;
            }
        }

        public bool IsEdgeToEdge {
            get {
                return this.isEdgeToEdge;
            }
            set {
                this.isEdgeToEdge = value;
            }
        }
    }
}
