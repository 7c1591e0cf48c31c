/*
 * Extends a table view with two features driven by its touch callbacks and animation chains:
 * swipe-to-reveal action buttons on cells, and an animated move or removal of a single item.
 * Horizontal scrolls build up a clamped offset on the pressed cell, and the release either snaps
 * it shut or snaps it open. While a cell stays open, vertical scrolls, flings and taps are
 * swallowed, a touch down picks the action under the finger, and the next release closes the cell
 * and may fire that action through the source. A move runs as a fixed chain: fade the item out,
 * slide its neighbours by computed offsets, place the item in its new slot, fade everything back
 * in, then unfreeze and refill. The swipe fields and the faded flag are shared by all these
 * callbacks, and OnSourceChanged resets the swipe state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Dorladex.Controls
{
    internal class MBDynamicTableView : MBTableView
    {
        /// <summary>
        /// Set while neighbouring views are dimmed, so that GetOrCreateView gives views realized
        /// mid-fade the same 0.25 opacity.
        /// </summary>
        private bool faded = false;
        private bool swipeEnabled = false;
        /// <summary>
        /// True from the first horizontal scroll on a cell with actions until the release or
        /// cancel; OnTouchUp uses it to route to OnSwipeOpen.
        /// </summary>
        private bool swiping = false;
        /// <summary>
        /// Accumulated horizontal offset of the pressed cell, kept between minus the total action
        /// width and zero, so it is negative or zero.
        /// </summary>
        private float swipingX;
        /// <summary>
        /// True while a cell rests with its actions revealed; it gates the vertical, tap and down
        /// handlers, and openedView holds that cell.
        /// </summary>
        private bool opened;
        private MBDynamicTableViewCell openedView;

        public MBDynamicTableView () : base ()
        {
            // Only the parameterless constructor runs the theme setup; the JNI handle constructor
            // leaves the detector as it is.
            InitializeTheme ();
        }

        public MBDynamicTableView(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {

        }

        public bool IsSwipeEnabled
        {
            get
            {
                return swipeEnabled;
            }
            set
            {
                swipeEnabled = value;
            }
        }

        /// <summary>
        /// Consumes every horizontal scroll, even with swiping disabled, so the base table never
        /// handles horizontal movement.
        /// </summary>
        public override bool OnTouchHorizontalScroll (float x, float distanceX)
        {
            if (swipeEnabled) {
                MBDynamicTableViewCell cell = PressedView as MBDynamicTableViewCell;
                if (cell != null && cell.SwipeActions != null && cell.SwipeActions.Length > 0) {
                    swiping = true;
                    // distanceX is the finger's movement as a scroll distance, so negating it
                    // makes a leftward drag decrease swipingX.
                    distanceX = -(float)Math.Round (distanceX);

                    float barWidth = cell.IsAdornerBarVisible ? MBDynamicTableViewCell.BarWidth : 0f;
                    // Each action button is a square as wide as the cell height minus the adorner
                    // bar. For example, height 60, bar 10 and two actions allow at most 100 pixels
                    // of reveal.
                    float maxOffset = (cell.Height - barWidth) * cell.SwipeActions.Length;
                    // Clamps into [-maxOffset, 0], so a rightward drag can never push the cell
                    // past its resting position.
                    swipingX = Math.Min (0f, Math.Max (-maxOffset, swipingX + distanceX));

                    cell.SwipeOffset = swipingX;
                }
            }
            return true;
        }

        /// <summary>
        /// Horizontal velocity is passed as zero, so flings only ever scroll the table vertically.
        /// </summary>
        public override bool OnTouchVerticalFling (float velocityY)
        {
            // Check if TableView is in swipe state
            if (opened) {
                return true;
            }

            return base.OnTouchFling (0f, velocityY);
        }

        public override bool OnTouchVerticalScroll (float y, float distanceY)
        {
            // Check if TableView is in swipe state
            if (opened) {
                return true;
            }

            return base.OnTouchScroll (0f, y, 0f, distanceY);
        }

        /// <summary>
        /// With a cell open, the touch never reaches the base handler; it only records which
        /// revealed action, if any, lies under the finger for OnSwipeClose to fire on release.
        /// </summary>
        public override bool OnTouchDown (float x, float y)
        {
            // Check if TableView is in swipe state
            if (opened) {
                MBRectangleF frame = openedView.GetFrame ();
                if (frame.Contains (x, y)) {
                    MBDynamicTableViewCellAction[] swipeActions = openedView.SwipeActions;
                    float barWidth = openedView.IsAdornerBarVisible ? MBDynamicTableViewCell.BarWidth : 0f;
                    float availableSpace = frame.Height - barWidth;
                    // The buttons fill the right edge. With width 400, button width 50 and two
                    // actions, they start at x 300.
                    float swipeStartingPoint = frame.Width - availableSpace * swipeActions.Length;
                    if (x > swipeStartingPoint) {
                        // Counting from the left of the button strip: x 320 gives index 0 and x
                        // 380 gives index 1.
                        int index = (int)Math.Floor ((x - swipeStartingPoint) / availableSpace);
                        if (index >= 0 && index < swipeActions.Length) {
                            // The array is read in reverse, so the first action is the rightmost
                            // button; in the example x 380 picks action 0 and x 320 picks action
                            // 1.
                            openedView.PressedSwipeAction = swipeActions [swipeActions.Length - index - 1];
                        }
                    }
                }
                // Returned even when the touch falls outside the open cell, so that the release
                // closes the cell instead of starting a new press.
                return true;
            }

            return base.OnTouchDown (x, y);
        }

        public override bool OnTouchTap (float x, float y)
        {
            // Check if TableView is in swipe state
            if (opened) {
                return true;
            }

            return base.OnTouchTap (x, y);
        }

        public override bool OnTouchUp (float x, float y)
        {
            // A swipe in progress takes priority; closing an open cell is only considered when
            // this release does not end a swipe.
            if (swiping) {
                OnSwipeOpen ();
                return true;
            }

            if (opened) {
                OnSwipeClose ();
                return true;
            }

            return base.OnTouchUp (x, y);
        }

        /// <summary>
        /// Snaps the pressed cell back to zero without animating and clears the swipe, so an
        /// interrupted gesture leaves no half-open cell.
        /// </summary>
        public override bool OnTouchCancel (float x, float y)
        {
            if (swiping) {
                MBDynamicTableViewCell cell = PressedView as MBDynamicTableViewCell;
                if (cell != null) {
                    cell.SwipeOffset = 0f;
                }

                swiping = false;
                swipingX = 0f;
            }
            return base.OnTouchCancel (x, y);
        }

        /// <summary>
        /// Starts the move chain. The table stays frozen and unscrollable until
        /// OnMoveItemFadeInCompleted, so positions used in the offset maths cannot change
        /// meanwhile.
        /// </summary>
        public void MoveItem(MBDynamicTableViewMoveOperation operation)
        {
            IsFrozen = true;
            IsScrollEnabled = false;

            TimeSpan duration = TimeSpan.FromMilliseconds (250);
            MBAnimationSet animationSet = new MBAnimationSet ();
            animationSet.Add (MBAnimation.FadeOutView (operation.View, duration));
            if (operation.HeaderOld != null) {
                // A hidden old header fades out together with the item, and its height is later
                // subtracted from the neighbour offsets.
                if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Hide) {
                    animationSet.Add (MBAnimation.FadeOutView (operation.HeaderOld, duration));
                } else if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                    MBView view = operation.HeaderOld;
                    MBRectangleF frame = view.GetFrame ();
                    // A resized old header gets its new height at once, not animated; the move
                    // stage then shifts neighbours by the height difference.
                    view.SetFrame (new MBRectangleF (frame.X, frame.Y, frame.Width, (float)operation.HeaderOldHeightNext));
                }
            }
            if (operation.FooterOld != null) {
                if (operation.FooterOldAction == MBDynamicTableViewMoveOperationFooterBehavior.Hide) {
                    animationSet.Add (MBAnimation.FadeOutView (operation.FooterOld, duration));
                } else if (operation.FooterOldAction == MBDynamicTableViewMoveOperationFooterBehavior.Resize) {
                    MBView view = operation.FooterOld;
                    MBRectangleF frame = view.GetFrame ();
                    view.SetFrame (new MBRectangleF (frame.X, frame.Y, frame.Width, (float)operation.FooterOldHeightNext));
                }
            }
            // The fade-out callback runs before the layout stage begins, once every fade in the
            // set has finished.
            animationSet.Execute (() => {
                InvokeCallback (operation.FadeOutCallback);
                OnMoveItemFadeOutCompleted (operation);
            });
        }

        /// <summary>
        /// Clears both the in-progress swipe and any open cell before the base reload, so no stale
        /// offset or pressed action survives on a recycled cell.
        /// </summary>
        public override void OnSourceChanged ()
        {
            if (swiping) {
                swiping = false;
                swipingX = 0f;
                MBDynamicTableViewCell cell = PressedView as MBDynamicTableViewCell;
                if (cell != null) {
                    cell.SwipeOffset = 0f;
                }
            }
            if (opened) {
                opened = false;
                if (openedView != null) {
                    openedView.PressedSwipeAction = null;
                    openedView.SwipeOffset = 0f;
                    // Clearing openedView also stops a running close animation; its callbacks
                    // check for null and then neither fire the action nor reset state again.
                    openedView = null;
                }
            }
            base.OnSourceChanged ();
        }

        protected override MBView GetOrCreateView (int position, bool append)
        {
            MBView view = base.GetOrCreateView (position, append);
            // Keeps views realized during a fade consistent with the dimmed ones; the flag is set
            // at the start of a fade, so new views jump straight to the end state.
            view.Opacity = faded ? 0.25f : 1f;
            MBDynamicTableViewCell cell = view as MBDynamicTableViewCell;
            if (cell != null) {
                cell.IsFaded = faded;
            }
            return view;
        }

        /// <summary>
        /// Called when the user's input method releases a swipe.
        /// </summary>
        protected virtual void OnSwipeOpen ()
        {
            MBDynamicTableViewCell cell = PressedView as MBDynamicTableViewCell;
            // A release on a cell without actions only resets the swipe fields; OnPressUp is not
            // called on this path.
            if (cell == null || cell.SwipeActions == null || cell.SwipeActions.Length == 0) {
                swiping = false;
                swipingX = 0f;
                return;
            }

            float offset = swipingX;
            // An offset of zero needs no animation, and an offset exactly equal to minus the cell
            // height is treated as already resting open.
            if (offset != 0f && offset != -cell.Height) {
                TimeSpan duration = TimeSpan.FromMilliseconds (150);

                float barWidth = cell.IsAdornerBarVisible ? MBDynamicTableViewCell.BarWidth : 0f;
                float widthTotal = (cell.Height - barWidth) * cell.SwipeActions.Length;
                // The threshold is half of one button. With button width 50 it is -25: a release
                // at -20 snaps shut and a release at -30 opens.
                if (-(cell.Height - barWidth) / 2f < swipingX) {
                    // Animate into fixed state
                    MBAnimation.Custom (cell, (float p) => {
                        cell.SwipeOffset = offset * (1f - p);
                    }, duration).Execute ();
                } else {
                    // Animate into open state
                    MBAnimation.Custom (cell, (float p) => {
                        // Interpolates from the release offset to the full width. From -30 with
                        // two 50-pixel buttons this is -30 - 70p, which reaches -100 when p is 1.
                        cell.SwipeOffset = offset - (widthTotal + offset) * p;
                    }, duration).Execute (() => {
                        // opened is only set when the open animation completes, so during those
                        // 150 ms the vertical and tap handlers still behave as though no cell were
                        // open.
                        opened = true;
                        openedView = cell;
                    });
                }
            } else if (offset == -cell.Height) {
                // Fixed state detected
                opened = true;
                openedView = cell;
            }

            // Reset runs at once, while the animations read the captured offset and widthTotal, so
            // clearing swipingX here does not disturb them.
            swiping = false;
            swipingX = 0f;
            OnPressUp ();
        }

        /// <summary>
        /// Requires openedView to be set; OnTouchUp only calls this while opened is true.
        /// </summary>
        protected virtual void OnSwipeClose ()
        {
            // The animation starts from the current offset rather than the full width, so a partly
            // revealed cell also closes smoothly.
            float offset = openedView.SwipeOffset;
            MBAnimation.Custom (openedView, (float p) => {
                if (openedView != null) {
                    openedView.SwipeOffset = offset * (1f - p);
                }
            }, TimeSpan.FromMilliseconds (150)).Execute (() => {
                if (openedView != null) {
                    MBDynamicTableViewCellAction action = openedView.PressedSwipeAction;
                    if (action != null) {
                        // The item position is the first visible position plus the cell's index
                        // among the realized views, because Views only holds the views on screen.
                        Source.OnViewCustomAction (FirstVisiblePosition + Views.IndexOf (openedView), openedView, action.Id);
                    }

                    opened = false;
                    openedView.PressedSwipeAction = null;
                    openedView = null;
                }
            }, () => {
                if (openedView != null) {
                    opened = false;
                    openedView.PressedSwipeAction = null;
                    openedView = null;
                }
            });
        }

        /// <summary>
        /// True when the view's rectangle starting at rectView.Y with height sizeView.Height fits
        /// inside the table's height: its top is not above 0 and its bottom is not below
        /// rectTable.Height.
        /// </summary>
        private bool IsExpandedItemRectInBounds(MBRectangleF rectTable, MBRectangleF rectView, MBSizeF sizeView)
        {
            if (rectView.Y < 0f)
            {
                return false;
            }
            if (rectView.Y + sizeView.Height > rectTable.Height)
            {
                return false;
            }
            return true;
        }

        private bool IsExpandedItemRectInRange(MBRectangleF rectTable, MBRectangleF rectView, MBSizeF sizeView)
        {
            // The scrollable content height is taken as at least the table height, so short
            // content still allows a rectangle up to the table's own bottom.
            int height = ComputeVerticalScrollRange();
            height = (int)Math.Max(height, rectTable.Height);
            // Adds PanningY to the rectangle's bottom. For example, a bottom of 900 with PanningY
            // 200 fails against a range of 1000.
            if (rectView.Y + sizeView.Height + (PanningY) > height)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets faded before animating, dims every visible realized view except exclude to 0.25,
        /// and fades the empty and footer views. It runs the callback at once when there is nothing
        /// to animate.
        /// </summary>
        private void FadeOutViews (MBView exclude, Action callback = null)
        {
            faded = true;
            List<MBView> views = Views;
            MBTableViewEmpty empty = EmptyView;
            MBTableViewFooter footer = FooterView;
            if (views.Count > 0 || empty != null || footer != null) {
                TimeSpan duration = TimeSpan.FromMilliseconds (250);
                MBAnimationSet animationSet = new MBAnimationSet ();
                foreach (MBView view in views) {
                    if (view == exclude || !view.GetVisibility ()) {
                        continue;
                    }
                    animationSet.Add (MBAnimation.FadeOutView (view, 0.25f, duration));
                }

                if (empty != null) {
                    animationSet.Add (MBAnimation.FadeOutView (empty, duration));
                }

                if (footer != null) {
                    animationSet.Add (MBAnimation.FadeOutView (footer, duration));
                }

                animationSet.Execute (() => {
                    foreach (MBView view in views) {
                        if (view == exclude || !view.GetVisibility()) {
                            continue;
                        }
                        MBDynamicTableViewCell cell = view as MBDynamicTableViewCell;
                        if (cell != null) {
                            // Cells are marked faded only after the fade finishes, while
                            // FadeInViews clears the mark before its animation starts.
                            cell.IsFaded = true;
                        }
                    }
                    InvokeCallback (callback);
                });
            } else {
                InvokeCallback (callback);
            }
        }

        /// <summary>
        /// Mirrors FadeOutViews: clears faded first so that newly realized views come in fully
        /// opaque, then restores the visible views other than exclude along with the empty and
        /// footer views.
        /// </summary>
        private void FadeInViews (MBView exclude, Action callback = null)
        {
            faded = false;
            List<MBView> views = Views;
            MBTableViewEmpty empty = EmptyView;
            MBTableViewFooter footer = FooterView;
            if (views.Count > 0 || empty != null || footer != null) {
                TimeSpan duration = TimeSpan.FromMilliseconds (250);
                MBAnimationSet animationSet = new MBAnimationSet ();
                foreach (MBView view in views) {
                    if (view == exclude || !view.GetVisibility ()) {
                        continue;
                    }
                    animationSet.Add (MBAnimation.FadeInView (view, duration));

                    MBDynamicTableViewCell cell = view as MBDynamicTableViewCell;
                    if (cell != null) {
                        cell.IsFaded = false;
                    }
                }

                if (empty != null) {
                    animationSet.Add (MBAnimation.FadeInView (empty, duration));
                }

                if (footer != null) {
                    animationSet.Add (MBAnimation.FadeInView (footer, duration));
                }

                // The callback goes straight to Execute here, so it runs when the fade set
                // completes.
                animationSet.Execute (callback);
            } else {
                InvokeCallback (callback);
            }
        }

        /// <summary>
        /// Second stage of a move. It picks the slide animations for removal, move up or move down,
        /// then runs the layout callback and the placement stage, directly when no view needs to
        /// slide.
        /// </summary>
        private void OnMoveItemFadeOutCompleted (MBDynamicTableViewMoveOperation operation)
        {
            List<MBView> views = Views;
            TimeSpan duration = TimeSpan.FromMilliseconds (350);
            MBAnimationSet set = new MBAnimationSet ();
            // int.MaxValue in PositionNew marks a removal, not a move.
            if (operation.PositionNew == int.MaxValue) { // When to remove/hide
                GetMoveAnimationsForRemoval (operation, set, duration);
            } else if (operation.PositionNew < operation.PositionOld) { // When moving up
                GetMoveAnimationsForMoveUp (operation, set, duration);
            } else { // When moving down
                GetMoveAnimationsForMoveDown (operation, set, duration);
            }

            // Execute animations
            if (set.Count > 0) {
                set.Execute (() => {
                    InvokeCallback (operation.LayoutCallback);
                    OnMoveItemMoveCompleted (operation);
                });
            } else {
                InvokeCallback (operation.LayoutCallback);
                OnMoveItemMoveCompleted (operation);
            }
        }

        /// <summary>
        /// Shifts realized views for an item moving to a smaller position: views from the new slot
        /// down to the old one are pushed down, and views below the old slot are pulled up by any
        /// remaining difference.
        /// </summary>
        private void GetMoveAnimationsForMoveUp (MBDynamicTableViewMoveOperation operation, MBAnimationSet set, TimeSpan duration)
        {
            int index = Views.IndexOf (operation.View);
            // The new slot expressed as an index into Views. For example, index 5 with positions
            // 12 to 9 gives 2, clamped to 0 when the new slot lies above the first realized view.
            int indexNewStart = index + (operation.PositionNew - operation.PositionOld);
            indexNewStart = Math.Max (0, indexNewStart);

            float offsetNew = 0f;
            float offsetOld = 0f;

            // Fetch views below new index up to item's old index
            MBView[] viewsMoving = GetViewRange (indexNewStart, index - indexNewStart);
            if (viewsMoving.Length > 0) {
                // Calculate new Y offset for views that are pushing down
                offsetNew = GetViewHeight (operation.PositionOld);
                if (operation.HeaderNewAction == MBDynamicTableViewMoveOperationHeaderBehavior.Show) {
                    offsetNew += operation.HeaderNewHeightNext;
                } else if (operation.HeaderNewAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                    offsetNew += operation.HeaderNewHeightNext - operation.HeaderNewHeightCurrent;
                }

                if (operation.FooterNewAction == MBDynamicTableViewMoveOperationFooterBehavior.Show) {
                    MBView viewFooterNew = viewsMoving.FirstOrDefault (v => v is MBTableViewSectionCollapseFooter);
                    int indexFooterNew = Array.IndexOf (viewsMoving, viewFooterNew);
                    // Views before the collapse footer make room for the item, while views after
                    // it only move by the height of the footer being shown.
                    MBView[] viewsMovingUp = viewsMoving.Take (indexFooterNew).ToArray ();
                    MBView[] viewsMovingDown = viewsMoving.Skip (indexFooterNew + 1).ToArray ();

                    // Fade new footer in
                    viewFooterNew.Opacity = 0f;
                    viewFooterNew.SetVisibility (true);
                    set.Add (MBAnimation.FadeInView (viewFooterNew, TimeSpan.FromMilliseconds (250)));

                    // Animate up
                    if (viewsMovingUp.Length > 0) {
                        set.Add (MBAnimation.MoveViews (viewsMoving [0], viewsMovingUp, new MBPointF (0f, offsetNew), duration));
                    }

                    // Animate down
                    if (viewsMovingDown.Length > 0) {
                        set.Add (MBAnimation.MoveViews (viewsMoving [0], viewsMovingDown, new MBPointF (0f, operation.FooterNewHeightNext), duration));
                    }
                } else if (operation.FooterNewAction == MBDynamicTableViewMoveOperationFooterBehavior.Stay) {
                    // Fetch new section collapse footer view
                    int indexFooterNew = viewsMoving.IndexOf (v => v is MBTableViewSectionCollapseFooter);

                    // Move new footer including views in between up
                    MBView[] viewsMovingUp = viewsMoving.Take (indexFooterNew).ToArray ();
                    if (viewsMovingUp.Length > 0) {
                        set.Add (MBAnimation.MoveViews (viewsMoving [0], viewsMovingUp, new MBPointF (0f, offsetNew), duration));
                    }
                } else {
                    // Move views down
                    if (offsetNew != 0f) {
                        set.Add (MBAnimation.MoveViews (viewsMoving[0], viewsMoving, new MBPointF(0f, offsetNew), duration));
                    }
                }
            }

            // Fetch views below item index
            MBView[] viewsBelow = GetViewRange (index + 1, int.MaxValue);
            if (viewsBelow.Length > 0) {
                // Calculate Y offset for views below that are getting pulled up
                offsetOld = -(GetViewHeight (operation.PositionOld) - offsetNew);
                if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Hide) {
                    offsetOld -= operation.HeaderOldHeightCurrent;
                } else if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                    offsetOld += operation.HeaderOldHeightNext - operation.HeaderOldHeightCurrent;
                } else if (operation.FooterNewAction == MBDynamicTableViewMoveOperationFooterBehavior.Show) {
                    offsetOld -= GetViewHeight (operation.PositionOld) - operation.FooterNewHeightNext;
                } else if (operation.FooterNewAction == MBDynamicTableViewMoveOperationFooterBehavior.Stay) {
                    offsetOld -= GetViewHeight (operation.PositionOld);
                }

                // Set animation
                if (offsetOld != 0f) {
                    set.Add (MBAnimation.MoveViews (viewsBelow [0], viewsBelow, new MBPointF (0, offsetOld), duration));
                }
            }

            // Calculate new height of the table view
            if (!IsStandalone) {
                MBRectangleF frame = GetRelativeFrame ();
                float height = frame.Height;
                if (operation.FooterNewAction == MBDynamicTableViewMoveOperationFooterBehavior.Show) {
                    height -= GetViewHeight (operation.PositionOld) - operation.FooterNewHeightNext;
                } else if (operation.FooterNewAction == MBDynamicTableViewMoveOperationFooterBehavior.Stay) {
                    height -= GetViewHeight (operation.PositionOld);
                } else if (operation.HeaderNewAction == MBDynamicTableViewMoveOperationHeaderBehavior.Show) {
                    height += operation.HeaderNewHeightNext;
                } else if (operation.HeaderNewAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                    height += operation.HeaderNewHeightNext - operation.HeaderNewHeightCurrent;
                }
                if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Hide) {
                    height -= operation.HeaderOldHeightCurrent;
                } else if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                    height += operation.HeaderOldHeightNext - operation.HeaderOldHeightCurrent;
                }

                // Set table view height animation if needed
                if (height != frame.Height) {
                    set.Add (MBAnimation.ResizeView (this, new MBSizeF (frame.Width, height), MBResizeAnimationOptions.None, duration));
                    set.Add (MBAnimation.Custom (this, p => this.SetNeedsLayoutOnSuperviews(), duration));
                }
            }
        }

        /// <summary>
        /// Shifts realized views for an item moving to a larger position: the views the item passes
        /// over slide up into its old slot, and the views below its new slot absorb any change in
        /// header heights.
        /// </summary>
        private void GetMoveAnimationsForMoveDown (MBDynamicTableViewMoveOperation operation, MBAnimationSet set, TimeSpan duration)
        {
            int index = Views.IndexOf (operation.View);

            // Get views below item's new index
            float offsetOld = 0f;
            float offsetNew = 0f;
            // Covers the views the item passes over, as many as the positions it moves.
            MBView[] viewsMoving = GetViewRange (index + 1, operation.PositionNew - operation.PositionOld);
            if (viewsMoving.Length > 0) {
                // Calculate Y offset that the following views should shift up
                offsetOld = -GetViewHeight (operation.PositionOld);
                if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Hide) {
                    offsetOld -= operation.HeaderOldHeightCurrent;
                } else if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                    offsetOld += operation.HeaderOldHeightNext - operation.HeaderOldHeightCurrent;
                }

                // Determine shifting the views upwards
                if (operation.FooterOldAction == MBDynamicTableViewMoveOperationFooterBehavior.Hide) {
                    int indexFooterOld = Array.IndexOf (viewsMoving, operation.FooterOld);
                    // Views before the old footer slide up by the item and header offset; from the
                    // footer on, they also close the footer's height.
                    MBView[] viewsUp = viewsMoving.Take (indexFooterOld - 1).ToArray ();
                    if (viewsUp.Length > 0) {
                        set.Add (MBAnimation.MoveViews (viewsMoving [0], viewsUp, new MBPointF (0, offsetOld), duration));
                    }
                    offsetOld -= operation.FooterOldHeightCurrent;
                    MBView[] viewsDown = viewsMoving.Skip (indexFooterOld).ToArray ();
                    if (viewsDown.Length > 0) {
                        set.Add (MBAnimation.MoveViews (viewsMoving [0], viewsDown, new MBPointF (0, offsetOld), duration));
                    }
                    // After a hidden old footer, the views below the new slot get no animation.
                    return;
                } else {
                    if (offsetOld != 0f) {
                        set.Add (MBAnimation.MoveViews (viewsMoving[0], viewsMoving, new MBPointF (0, offsetOld), duration));
                    }
                }
            }

            // Get views in the way of item moving down
            MBView[] viewsBelow = GetViewRange (index + operation.PositionNew - operation.PositionOld + 1);
            if (viewsBelow.Length > 0) {
                // Calculate Y offset for views below that are getting pulled up
                offsetNew = (GetViewHeight (operation.PositionOld) + offsetOld);
                if (operation.HeaderNewAction == MBDynamicTableViewMoveOperationHeaderBehavior.Show) {
                    offsetNew += operation.HeaderNewHeightNext;
                } else if (operation.HeaderNewAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                    offsetNew += operation.HeaderNewHeightNext - operation.HeaderNewHeightCurrent;
                }

                // Set animation
                if (offsetNew != 0f) {
                    set.Add (MBAnimation.MoveViews (viewsBelow [0], viewsBelow, new MBPointF (0f, offsetNew), duration));
                }
            }
        }

        /// <summary>
        /// A removal closes the gap from whichever side keeps the visible content steady, using the
        /// item height plus any hidden header or change in header height.
        /// </summary>
        private void GetMoveAnimationsForRemoval (MBDynamicTableViewMoveOperation operation, MBAnimationSet set, TimeSpan duration)
        {
            List<MBView> views = Views;
            int index = views.IndexOf (operation.View);
            // When the first realized view lies fully above the top, the views above the item
            // slide down instead of the views below sliding up.
            if (views [0].Bottom < 0) { // When looking at the bottom half of the table
                // Fetch views above item
                MBView[] viewsAbove = GetViewRange (0, index);
                if (viewsAbove.Length > 0) {
                    // Calculate Y offset that the top views should shift down
                    float offset = GetViewHeight (operation.PositionOld);
                    if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Hide) {
                        offset += operation.HeaderOldHeightCurrent;
                    } else if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                        offset -= operation.HeaderOldHeightNext - operation.HeaderOldHeightCurrent;
                    }

                    // Set animation
                    if (offset != 0f) {
                        set.Add (MBAnimation.MoveViews (viewsAbove[0], viewsAbove, new MBPointF (0f, offset), duration));
                        // Panning is reduced by the same amount, so the views that slide down keep
                        // their place relative to the scrolled content.
                        PanningY -= offset;
                    }
                }
            } else { // When looking at the top half of the table
                // Fetch views below item
                MBView[] viewsBelow = GetViewRange (index + 1);
                if (viewsBelow.Length > 0) {
                    // Set reverse animation for view below item to close the gap
                    float offset = -GetViewHeight (operation.PositionOld);
                    if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Hide) {
                        offset -= operation.HeaderOldHeightCurrent;
                    } else if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                        // A header shrinking from 40 to 20 adds -20, so the views below rise by
                        // the item height plus 20.
                        offset += operation.HeaderOldHeightNext - operation.HeaderOldHeightCurrent;
                    }

                    if (offset != 0f) {
                        set.Add (MBAnimation.MoveViews (viewsBelow[0], viewsBelow, new MBPointF (0f, offset), duration));
                    }
                }
            }
        }

        /// <summary>
        /// Third stage: either puts the moved cell into its new slot among the realized views or
        /// drops it when that slot is off screen, then fades the table back in.
        /// </summary>
        private void OnMoveItemMoveCompleted (MBDynamicTableViewMoveOperation operation)
        {
            List<MBView> views = Views;
            if (operation.PositionNew >= PositionFirst && operation.PositionNew <= PositionLast) {
                // Set moved item's frame
                int index = operation.PositionNew - PositionFirst;
                MBRectangleF frame = views [index].GetFrame ();
                MBDynamicTableViewCell cell = operation.View;
                MBRectangleF frameCell = cell.GetRelativeFrame ();
                if (operation.PositionNew < operation.PositionOld) { // Moving item up
                    // Moving up, the cell's top aligns with that view's top, lowered by a new
                    // header that now sits above it.
                    frameCell.Y = frame.Y;
                    if (operation.HeaderNewAction == MBDynamicTableViewMoveOperationHeaderBehavior.Show) {
                        frameCell.Y += operation.HeaderNewHeightNext;
                    } else if (operation.HeaderNewAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                        frameCell.Y += operation.HeaderNewHeightNext - operation.HeaderNewHeightCurrent;
                    }
                } else { // Moving item down
                    // Moving down, the cell's bottom aligns with that view's bottom, then is
                    // raised by any height lost from the old header or a hidden old footer.
                    frameCell.Y = frame.Bottom - frameCell.Height;
                    if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Hide) {
                        frameCell.Y -= operation.HeaderOldHeightCurrent;
                    } else if (operation.HeaderOldAction == MBDynamicTableViewMoveOperationHeaderBehavior.Resize) {
                        frameCell.Y -= operation.HeaderOldHeightCurrent - operation.HeaderOldHeightNext;
                    }
                    if (operation.FooterOldAction == MBDynamicTableViewMoveOperationFooterBehavior.Hide) {
                        frameCell.Y -= operation.FooterOldHeightCurrent;
                    }
                }

                // Remove view from standalone layout and add back in provider layout
                RemoveSubviewInLayout (cell);
                // The cell is re-added at its slot offset by the index where the realized views
                // begin among the subviews, so other children stay in front of or behind it as
                // before.
                AddSubviewInLayout (cell, index + GetStartingIndexOfViews(), frameCell.Width, frameCell.Height);

                // Set moved view as properly positioned in managed list, set frame
                views.Remove (cell);
                // The Views list is reordered to match, so later position maths such as
                // FirstVisiblePosition + IndexOf see the cell in its new slot.
                views.Insert (index, cell);
                cell.SetFrame (frameCell, false);
                cell.IsFocusOverriden = false;
                cell.IsSelected = false;

                // Animate showing the views again
                TimeSpan duration = TimeSpan.FromMilliseconds (250);
                MBAnimationSet set = new MBAnimationSet ();
                set.Add (MBAnimation.FadeInView (cell, duration));
                if (operation.HeaderNewAction == MBDynamicTableViewMoveOperationHeaderBehavior.Show) {
                    // A newly shown header is taken to be the realized view just above the cell's
                    // new slot.
                    MBView viewHeader = views [index - 1];
                    viewHeader.Opacity = 0f;
                    viewHeader.SetVisibility (true);
                    set.Add (MBAnimation.FadeInView (viewHeader, duration));
                }
                set.Execute ();
            } else {
                // Hide view since off screen
                if (operation.PositionNew == int.MaxValue) {
                    // The realized range shrinks by one at the end the item left through, and its
                    // view goes back to the recycler.
                    PositionLast--;
                } else if (operation.PositionNew < operation.PositionOld) {
                    PositionFirst++;
                } else {
                    PositionLast--;
                }
                ReturnView (operation.View);
            }

            // Animate items back into view
            FadeInViews (operation.View, () => {
                InvokeCallback (operation.FadeInCallback);

                OnMoveItemFadeInCompleted (operation);
            });
        }

        /// <summary>
        /// Last stage: runs the moved callback, lifts the freeze, refills the realized views,
        /// relays out parents when the table is embedded, and finally runs the reloaded callback.
        /// </summary>
        private void OnMoveItemFadeInCompleted (MBDynamicTableViewMoveOperation operation)
        {
            InvokeCallback (operation.MovedCallback);

            IsFrozen = false;
            IsScrollEnabled = true;
            FillReset ();

            // Table view update
            if (!IsStandalone) {
                // Update table view height and top view's position
                this.SetNeedsLayoutOnSuperviews();
            }

            InvokeCallback (operation.ReloadedCallback);
        }

        private void InitializeTheme()
        {
            // Enable RTL
            Detector.IsDirectionalityEnabled = true;
        }
    }
}
