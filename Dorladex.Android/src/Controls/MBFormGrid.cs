/*
 * Lays out form fields in a vertical grid and keeps neighbouring fields aware of one another's
 * state. On each layout pass it marks visible fields as the top, middle or bottom of a run of
 * consecutive fields, and any non-field cell ends a run. Fields are tracked in the order their
 * cells were added. Their focus and touch events set pressed and focused flags on the fields just
 * before and after the sender. Completing a field moves focus to the next visible field by
 * TabIndex inside the enclosing page or overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace Dorladex.Controls
{
    internal class MBFormGrid : MBVerticalGrid, IMBForm
    {
        /// <summary>
        /// Field views in the order their cells were added; GetSiblings and ForEachUntil walk this
        /// list, not the grid's cells.
        /// </summary>
        private List<IMBFormGridField> fields;

        public MBFormGrid()
        {
            fields = new List<IMBFormGridField>();
        }

        public MBFormGrid(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        protected override void OnLayout(bool changed)
        {
            base.OnLayout(changed);

            var cells = this.Cells;
            IMBFormGridField fieldToHandleBottomPosition = null;
            // The first visible field of a run gets Top and every later one gets Center until the
            // run ends. Example: with cells [A, B, C, separator, D], A is Top, B and C are Center,
            // the separator turns C into Bottom, and the final check after the loop makes D
            // Top|Bottom.
            var position = MBFormGridFieldPosition.Top;

            for (int i = 0, l = cells.Count; i < l; ++i)
            {
                var formGridField = cells[i].View as IMBFormGridField;

                if (formGridField != null)
                {
                    // A hidden field receives no position and does not end the run it sits in.
                    if (formGridField.IsVisible)
                    {
                        formGridField.Position = position;
                        position = MBFormGridFieldPosition.Center;
                        fieldToHandleBottomPosition = formGridField;
                    }
                }
                else
                {
                    // Any cell that is not a field ends the current run, so the next visible field
                    // starts a new run with Top.
                    position = MBFormGridFieldPosition.Top;

                    if (fieldToHandleBottomPosition != null)
                    {
                        // Center is cleared before Bottom is added, so the last field of a longer
                        // run ends up as just Bottom, while a single-field run keeps Top and
                        // becomes Top|Bottom.
                        fieldToHandleBottomPosition.Position &= ~MBFormGridFieldPosition.Center;
                        fieldToHandleBottomPosition.Position |= MBFormGridFieldPosition.Bottom;
                        fieldToHandleBottomPosition = null;
                    }
                }
            }

            // Closes the final run, which has no non-field cell after it to close it.
            if (fieldToHandleBottomPosition != null)
            {
                fieldToHandleBottomPosition.Position &= ~MBFormGridFieldPosition.Center;
                fieldToHandleBottomPosition.Position |= MBFormGridFieldPosition.Bottom;
            }
        }

        protected override bool IsEdgeToEdge(MBGridCell cell)
        {
            var view = cell.View;
            if (view != null)
            {
                var field = view as IMBFormGridField;
                if (field != null)
                {
                    // A field decides this for itself; any other view counts as edge to edge only
                    // when it is itself an IMBForm.
                    return field.IsEdgeToEdge;
                }

                return view is IMBForm;
            }
            return false;
        }

        protected override void OnDisposed()
        {
            // The callback always returns false, so every tracked field is visited and unhooked.
            ForEachUntil(view =>
            {
                view.FieldGotFocus -= OnCellGotFocus;
                view.FieldLostFocus -= OnCellLostFocus;
                view.FieldCompleted -= OnCellCompleted;
                view.FieldTouchDown -= OnCellTouchDown;
                view.FieldTouchUp -= OnCellTouchUp;
                return false;
            });

            base.OnDisposed();
        }

        protected override void OnCellAdded(MBGridCell cell)
        {
            var field = cell.View as IMBFormGridField;

            if (field != null)
            {
                fields.Add(field);
                field.FieldGotFocus += OnCellGotFocus;
                field.FieldLostFocus += OnCellLostFocus;
                field.FieldCompleted += OnCellCompleted;
                field.FieldTouchDown += OnCellTouchDown;
                field.FieldTouchUp += OnCellTouchUp;
            }

            base.OnCellAdded(cell);
        }

        protected override void OnCellRemoved(MBGridCell cell)
        {
            var field = cell.View as IMBFormGridField;

            if (field != null)
            {
                fields.Remove(field);
                field.FieldGotFocus -= OnCellGotFocus;
                field.FieldLostFocus -= OnCellLostFocus;
                field.FieldCompleted -= OnCellCompleted;
                field.FieldTouchDown -= OnCellTouchDown;
                field.FieldTouchUp -= OnCellTouchUp;
            }

            base.OnCellRemoved(cell);
        }

        private void ForEachUntil(Func<IMBFormGridField, bool> callback)
        {
            for (int i = 0, l = fields.Count; i < l; ++i)
            {
                var field = fields[i];

                if (callback(field))
                {
                    return;
                }
            }
        }

        private void OnCellCompleted(object sender, EventArgs e)
        {
            var current = (IMBFormGridField)sender;
            // The search is limited to the nearest MBPage or MBPageOverlay ancestor; without one
            // the event is ignored and focus stays where it is.
            var superview = GetSuperview(view => (view is MBPageOverlay) || (view is MBPage));
            if (superview == null)
            {
                return;
            }

            var fields = ViewExtensions.GetChildViewsOfType<IMBFormGridField>(superview);
            if (fields.Count > 0)
            {
                // Picks the lowest TabIndex strictly greater than the sender's among visually
                // visible fields. Example: a sender with TabIndex 3 and visible fields at 1, 3, 4
                // and 7 focuses 4. If no field qualifies, focus is removed from the sender.
                var tab = fields.OrderBy(c => c.TabIndex).Where(c => c.IsVisuallyVisible && (c.TabIndex > current.TabIndex)).FirstOrDefault();
                if (tab != null)
                {
                    tab.Focus();
                    return;
                }
            }

            current.RemoveFocus();
        }

        private void OnCellTouchDown(object sender, EventArgs e)
        {
            var (siblingPrevious, siblingNext) = GetSiblings((IMBFormGridField)sender);
            if (siblingPrevious != null)
            {
                siblingPrevious.IsNextSiblingPressed = true;
            }
            if (siblingNext != null)
            {
                siblingNext.IsPreviousSiblingPressed = true;
            }
        }

        private void OnCellTouchUp(object sender, EventArgs e)
        {
            // Touch up clears the pressed flags on every field, not only on the sender's
            // neighbours.
            ForEachUntil(view =>
            {
                view.IsNextSiblingPressed = false;
                view.IsPreviousSiblingPressed = false;
                return false;
            });
        }

        private void OnCellGotFocus(object sender, EventArgs e)
        {
            var (siblingPrevious, siblingNext) = GetSiblings((IMBFormGridField)sender);
            if (siblingPrevious != null)
            {
                siblingPrevious.IsNextSiblingFocused = true;
            }
            if (siblingNext != null)
            {
                siblingNext.IsPreviousSiblingFocused = true;
            }
        }

        private void OnCellLostFocus(object sender, EventArgs e)
        {
            var (siblingPrevious, siblingNext) = GetSiblings((IMBFormGridField)sender);
            if (siblingPrevious != null)
            {
                siblingPrevious.IsNextSiblingFocused = false;
            }
            if (siblingNext != null)
            {
                siblingNext.IsPreviousSiblingFocused = false;
            }
        }

        private (IMBFormGridField, IMBFormGridField) GetSiblings(IMBFormGridField field)
        {
            IMBFormGridField siblingPrevious = null;
            IMBFormGridField siblingNext = null;
            IMBFormGridField current = null;

            // Walks the fields while remembering the previous one in current. The field before the
            // sender becomes the previous sibling. The field right after the sender becomes the
            // next sibling only if it lacks Top, meaning it does not start a new run, and the walk
            // stops there. Example: with [A Top, B Center, C Top], GetSiblings(B) returns (A,
            // null).
            ForEachUntil(view =>
            {
                if (view == field)
                {
                    siblingPrevious = current;
                }

                if (current == field)
                {
                    if ((view.Position & MBFormGridFieldPosition.Top) == 0)
                    {
                        siblingNext = view;
                    }
                    return true;
                }

                current = view;
                return false;
            });

            return (siblingPrevious, siblingNext);
        }
    }
}
