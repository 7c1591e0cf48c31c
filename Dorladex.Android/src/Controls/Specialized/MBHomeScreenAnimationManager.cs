/*
 * Serializes the home screen's animations so that only one runs at a time, keeping a FIFO of
 * pending requests for each MBHomeScreenAnimationType. Each public Animate* method either starts
 * its MBAnimationInOut, whose in and out builders are the private On* methods, or enqueues a pair:
 * a retry of the same call and the caller's callback. Most completion handlers then run the
 * caller's callback, cancel other queued requests of the same type by running their callbacks, and
 * start the first queued request found across all types. A content-in completion sets
 * isContentReady and a content-out start clears it, and most panel animations wait while it is
 * false. An out request that finds a matching in request still queued cancels that request instead
 * of animating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
    internal class MBHomeScreenAnimationManager : IDisposable
    {
        /// <summary>
        /// The home screen panel whose child views (notices, content, bills, balances,
        /// notifications, more and progress) the On* builders below measure, position and fade.
        /// </summary>
        private readonly MBHomeScreenContentPanel content;
        /// <summary>
        /// Each MBAnimationInOut pairs an in builder and an out builder from this class, and the
        /// public Animate* methods call AnimateIn or AnimateOut on it with a completion action.
        /// </summary>
        private readonly MBAnimationInOut animationNotice;
        private readonly MBAnimationInOut animationContent;
        private readonly MBAnimationInOut animationBills;
        private readonly MBAnimationInOut animationBillsCalendar;
        private readonly MBAnimationInOut animationBalances;
        private readonly MBAnimationInOut animationNotifications;
        private readonly MBAnimationInOut animationTimeline;
        /// <summary>
        /// One FIFO per animation type. Item1 repeats the original public call with the same
        /// arguments, so its gating checks run again. Item2 is the caller's callback, which is
        /// invoked on its own when the request is cancelled or merged into another one.
        /// </summary>
        private readonly Dictionary<MBHomeScreenAnimationType, Queue<Tuple<Action, Action>>> queue;
        /// <summary>
        /// Set only by OnAnimateContentTo for the length of a tab transition, because that
        /// transition has no MBAnimationInOut object that IsAnimating could query.
        /// </summary>
        private bool isAnimating;
        /// <summary>
        /// True from the end of a content-in animation until the start of a content-out animation.
        /// While it is false, most panel requests wait in their queues.
        /// </summary>
        private bool isContentReady;
        /// <summary>
        /// Checked by the completion handlers so that callbacks and queued requests stop running
        /// after Dispose.
        /// </summary>
        private bool disposed;

        public MBHomeScreenAnimationManager(MBHomeScreenContentPanel content)
        {
            this.content = content;

            // A queue is created for every enum value up front, so the Animate* methods and the
            // drain helpers can index the dictionary without checking for a missing key.
            queue = new Dictionary<MBHomeScreenAnimationType, Queue<Tuple<Action, Action>>>();
            foreach (var type in (MBHomeScreenAnimationType[])Enum.GetValues(typeof(MBHomeScreenAnimationType)))
            {
                queue[type] = new Queue<Tuple<Action, Action>>();
            }

            // The builders are passed as method groups rather than as finished animations, so the
            // view state they read is taken when MBAnimationInOut invokes them.
            animationNotice = new MBAnimationInOut(OnAnimateNoticeIn, OnAnimateNoticeOut);
            animationContent = new MBAnimationInOut(OnAnimateContentIn, OnAnimateContentOut);
            animationBills = new MBAnimationInOut(OnAnimateBillsIn, OnAnimateBillsOut);
            animationBillsCalendar = new MBAnimationInOut(OnAnimateBillsCalendarIn, OnAnimateBillsCalendarOut);
            animationBalances = new MBAnimationInOut(OnAnimateBalancesIn, OnAnimateBalancesOut);
            animationNotifications = new MBAnimationInOut(OnAnimateNotificationsIn, OnAnimateNotificationsOut);
            animationTimeline = new MBAnimationInOut(OnAnimateTimelineIn, OnAnimateTimelineOut);
        }

        /// <summary>
        /// Combines the tab-transition flag with the in/out objects for notice, content, bills,
        /// bills calendar and balances. The notifications and timeline objects are not part of this
        /// check.
        /// </summary>
        public bool IsAnimating => isAnimating || animationNotice.IsAnimating || animationContent.IsAnimating || animationBills.IsAnimating || animationBillsCalendar.IsAnimating || animationBalances.IsAnimating;

        #region IDispoable

        /// <summary>
        /// Only raises the disposed flag and stops nothing that is running. Completion handlers
        /// that check the flag then return without invoking callbacks or starting queued requests.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
        }

        #endregion

        /// <summary>
        /// Requests for content in or out that were queued because the frame had zero width or
        /// height are retried here once both dimensions are positive.
        /// </summary>
        public void OnContentSizeChanged(MBSizeF size)
        {
            if (size.Height > 0f && size.Width > 0f)
            {
                // Only one request starts: the head of the ContentIn queue if it has one,
                // otherwise the head of the ContentOut queue. The retried call checks IsAnimating
                // again and may queue itself once more.
                ExecuteQueuedAnimation(MBHomeScreenAnimationType.ContentIn, MBHomeScreenAnimationType.ContentOut);
            }
        }

        #region Content In/Out

        public void AnimateContentIn(Action callback = null)
        {
            // A zero-sized frame means the panel has not been laid out yet. Example: a 0 x 640
            // frame queues the request, and a later size change to 360 x 640 retries it through
            // OnContentSizeChanged.
            var frame = content.GetRelativeFrame();
            if (IsAnimating || frame.Height == 0f || frame.Width == 0f)
            {
                // The lambda captures callback, so a later retry reuses the same callback. If the
                // request is cancelled instead, Item2 runs that callback directly.
                queue[MBHomeScreenAnimationType.ContentIn].Enqueue(new Tuple<Action, Action>(() => AnimateContentIn(callback), callback));
                return;
            }

            // reset all queued animations (the views are going to assume their default states anyway)
            ExecuteQueuedAnimationCallbacks(
                MBHomeScreenAnimationType.NoticeIn,
                MBHomeScreenAnimationType.BillsIn,
                MBHomeScreenAnimationType.BillsCalendarIn,
                MBHomeScreenAnimationType.BalancesIn,
                MBHomeScreenAnimationType.NotificationsIn,
                MBHomeScreenAnimationType.ContentTo,
                MBHomeScreenAnimationType.TimelineIn,
                MBHomeScreenAnimationType.TimelineOut);

            // The queued panel requests flushed just above had their callbacks run without any
            // animation, because content-in presets those panels itself. Queued out requests and
            // ContentOut requests are kept.
            animationContent.AnimateIn(() =>
            {
                if (!disposed)
                {
                    // Set before the callback, so a panel animation requested from inside the
                    // callback can start at once instead of being queued.
                    isContentReady = true;
                    InvokeCallback(callback);
                    // Other ContentIn requests queued in the meantime are satisfied by this one:
                    // their callbacks run and the requests are dropped, so repeated requests
                    // produce a single animation.
                    ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.ContentIn);
                    // With no types given, every queue is scanned and only the first pending
                    // request starts. Its own completion starts the next one, so queued work runs
                    // one animation at a time.
                    ExecuteQueuedAnimation();
                }
            });
        }

        /// <summary>
        /// The reverse of AnimateContentIn, for content that is no longer ready: tab transitions
        /// then wait for the next ContentIn.
        /// </summary>
        public void AnimateContentOut(Action callback = null)
        {
            // Gated like AnimateContentIn, on IsAnimating and a non-empty frame. isContentReady
            // plays no part in this check.
            var frame = content.GetRelativeFrame();
            if (IsAnimating || frame.Height == 0f || frame.Width == 0f)
            {
                queue[MBHomeScreenAnimationType.ContentOut].Enqueue(new Tuple<Action, Action>(() => AnimateContentOut(callback), callback));
                return;
            }

            // Cleared before the fade starts rather than on completion, so panel requests that
            // arrive during the fade are queued instead of animating views that are disappearing.
            isContentReady = false;
            animationContent.AnimateOut(() =>
            {
                if (!disposed)
                {
                    InvokeCallback(callback);
                    ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.ContentOut);
                    ExecuteQueuedAnimation();
                }
            });
        }

        #endregion

        public void AnimateTimelineIn(Action callback = null)
        {
            // Timeline requests check only for running animations and a laid-out frame, not for
            // isContentReady.
            var frame = content.GetRelativeFrame();
            if (IsAnimating || frame.Height == 0f || frame.Width == 0f)
            {
                queue[MBHomeScreenAnimationType.TimelineIn].Enqueue(new Tuple<Action, Action>(() => AnimateTimelineIn(callback), callback));
                return;
            }

            // This completion only runs the callback. It neither checks the disposed flag nor
            // drains any queue, so queued requests are not advanced when a timeline animation
            // ends.
            animationTimeline.AnimateIn(() => InvokeCallback(callback));
        }

        public void AnimateTimelineOut(Action callback = null)
        {
            var frame = content.GetRelativeFrame();
            if (IsAnimating || frame.Height == 0f || frame.Width == 0f)
            {
                queue[MBHomeScreenAnimationType.TimelineOut].Enqueue(new Tuple<Action, Action>(() => AnimateTimelineOut(callback), callback));
                return;
            }

            animationTimeline.AnimateOut(() => InvokeCallback(callback));
        }

        public void AnimateContentTo(HomeScreenView from, HomeScreenView to, Action callback = null)
        {
            // Tab transitions need content that has finished animating in. Until then they wait in
            // the ContentTo queue, and a content-in completion starts the first of them.
            if (!isContentReady || IsAnimating)
            {
                queue[MBHomeScreenAnimationType.ContentTo].Enqueue(new Tuple<Action, Action>(() => AnimateContentTo(from, to, callback), callback));
                return;
            }

            // WrapCallback gives this completion the usual sequence: caller callback, flush of
            // other ContentTo callbacks, then the next queued request. OnAnimateContentTo invokes
            // it either after the transition or at once when both tabs share a tab order.
            OnAnimateContentTo(from, to, WrapCallback(callback, MBHomeScreenAnimationType.ContentTo));
        }

        #region Notices In/Out

        /// <summary>
        /// The checks run in a fixed order: cancel a pending hide, skip when content is not ready
        /// and nothing runs, queue behind a running animation, otherwise animate.
        /// </summary>
        public void AnimateNoticeIn(Action callback = null)
        {
            // If a request to hide notices is pending, cancel it too: the notices are still showing
            if (ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.NoticeOut))
            {
                // A pending hide means the notices are still on screen, so this request is
                // satisfied without animating. The pending hide's callback already ran in the call
                // above.
                InvokeCallback(callback);
                return;
            }

            // With content not ready and nothing running there is nothing to fit the notices into,
            // and content-in fades the notices in itself when HasNotice is true. If something is
            // animating, the request is queued below instead.
            if (!isContentReady && !IsAnimating)
            {
                InvokeCallback(callback);
                return;
            }

            if (IsAnimating)
            {
                queue[MBHomeScreenAnimationType.NoticeIn].Enqueue(new Tuple<Action, Action>(() => AnimateNoticeIn(callback), callback));
                return;
            }

            animationNotice.AnimateIn(() =>
            {
                if (!disposed)
                {
                    // The content panel's views are laid out again once the resize has finished,
                    // so their frames match the new split between content and notices.
                    content.PositionViews();

                    InvokeCallback(callback);
                    ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.NoticeIn);
                    ExecuteQueuedAnimation();
                }
            });
        }

        public void AnimateNoticeOut(Action callback = null)
        {
            // If a request to show notices is pending, let's cancel it and assume we're not showing notices first
            if (ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.NoticeIn))
            {
                InvokeCallback(callback);
                return;
            }

            // we'll need to skip the animation if the notice was never shown
            if (!isContentReady)
            {
                InvokeCallback(callback);
                return;
            }

            // Unlike AnimateNoticeIn, a request made while content is not ready has already
            // returned above even if an animation is running, so it never reaches this queue in
            // that state.
            if (IsAnimating)
            {
                queue[MBHomeScreenAnimationType.NoticeOut].Enqueue(new Tuple<Action, Action>(() => AnimateNoticeOut(callback), callback));
                return;
            }

            animationNotice.AnimateOut(() =>
            {
                if (!disposed)
                {
                    // Runs after the notices have faded out and the content has grown back into
                    // their space.
                    content.PositionViews();

                    InvokeCallback(callback);
                    ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.NoticeOut);
                    ExecuteQueuedAnimation();
                }
            });
        }

        #endregion

        #region Bills In/Out

        public void AnimateBillsIn(Action callback = null)
        {
            // Bills requests need ready content and an idle manager; otherwise they wait in the
            // BillsIn queue.
            if (!isContentReady || IsAnimating)
            {
                queue[MBHomeScreenAnimationType.BillsIn].Enqueue(new Tuple<Action, Action>(() => AnimateBillsIn(callback), callback));
                return;
            }

            animationBills.AnimateIn(() =>
            {
                if (!disposed)
                {
                    // The bills panel is laid out again after its list has slid and faded into
                    // place.
                    var panel = content.BillsPanel;
                    panel.PositionViews();

                    InvokeCallback(callback);
                    ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.BillsIn);
                    ExecuteQueuedAnimation();
                }
            });
        }

        public void AnimateBillsOut(Action callback = null)
        {
            // An out request that arrives while an in request is still queued cancels that in
            // request instead of animating. Both callbacks run, and the panel stays as it is.
            if (ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.BillsIn))
            {
                InvokeCallback(callback);
                return;
            }

            if (!isContentReady || IsAnimating)
            {
                queue[MBHomeScreenAnimationType.BillsOut].Enqueue(new Tuple<Action, Action>(() => AnimateBillsOut(callback), callback));
                return;
            }

            animationBills.AnimateOut(() =>
            {
                if (!disposed)
                {
                    // OnAnimateBillsOut freezes the calendar when the calendar is visible, and the
                    // freeze is lifted here once the fade-out has finished.
                    content.BillsPanel.Header.Calendar.IsFrozen = false;

                    InvokeCallback(callback);
                    ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.BillsOut);
                    ExecuteQueuedAnimation();
                }
            });
        }

        #endregion

        #region Bills Calendar In/Out

        public void AnimateBillsCalendarIn(Action callback = null)
        {
            // Same gate as the other panel requests: ready content and no running animation.
            if (!isContentReady || IsAnimating)
            {
                queue[MBHomeScreenAnimationType.BillsCalendarIn].Enqueue(new Tuple<Action, Action>(() => AnimateBillsCalendarIn(callback), callback));
                return;
            }

            animationBillsCalendar.AnimateIn(() =>
            {
                if (!disposed)
                {
                    var panel = content.BillsPanel;
                    panel.PositionViews();

                    var header = panel.Header;
                    // OnAnimateBillsCalendarIn fades the bar and timeline to zero opacity, and
                    // here they are also hidden now that the calendar fills the header. The
                    // null-conditional calls allow either view to be absent.
                    header.Bar?.SetVisibility(false);
                    header.Timeline?.SetVisibility(false);

                    InvokeCallback(callback);
                    ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.BillsCalendarIn);
                    ExecuteQueuedAnimation();
                }
            });
        }

        public void AnimateBillsCalendarOut(Action callback = null)
        {
            // Same cancellation rule as the other out requests: a queued calendar-in request is
            // dropped, its callback runs, and the calendar stays hidden.
            if (ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.BillsCalendarIn))
            {
                InvokeCallback(callback);
                return;
            }

            if (!isContentReady || IsAnimating)
            {
                queue[MBHomeScreenAnimationType.BillsCalendarOut].Enqueue(new Tuple<Action, Action>(() => AnimateBillsCalendarOut(callback), callback));
                return;
            }

            animationBillsCalendar.AnimateOut(() =>
            {
                if (!disposed)
                {
                    var panel = content.BillsPanel;
                    panel.PositionViews();

                    // The calendar has faded out by this point. Hiding it completes the switch
                    // back to the bar or timeline that OnAnimateBillsCalendarOut made visible.
                    panel.Header.Calendar.SetVisibility(false);

                    InvokeCallback(callback);
                    ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.BillsCalendarOut);
                    ExecuteQueuedAnimation();
                }
            });
        }

        #endregion

        #region Balances In/Out

        public void AnimateBalancesIn(Action callback = null)
        {
            // Balances requests wait for ready content and an idle manager, like bills.
            if (!isContentReady || IsAnimating)
            {
                queue[MBHomeScreenAnimationType.BalancesIn].Enqueue(new Tuple<Action, Action>(() => AnimateBalancesIn(callback), callback));
                return;
            }

            animationBalances.AnimateIn(() =>
            {
                if (!disposed)
                {
                    var panel = content.BalancesPanel;
                    panel.PositionViews();

                    InvokeCallback(callback);
                    ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.BalancesIn);
                    ExecuteQueuedAnimation();
                }
            });
        }

        public void AnimateBalancesOut(Action callback = null)
        {
            // Cancels a queued balances-in request in the same way as AnimateBillsOut.
            if (ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.BalancesIn))
            {
                InvokeCallback(callback);
                return;
            }

            if (!isContentReady || IsAnimating)
            {
                queue[MBHomeScreenAnimationType.BalancesOut].Enqueue(new Tuple<Action, Action>(() => AnimateBalancesOut(callback), callback));
                return;
            }

            // Uses WrapCallback, so unlike the in path no PositionViews call follows the fade-out.
            animationBalances.AnimateOut(WrapCallback(callback, MBHomeScreenAnimationType.BalancesOut));
        }

        #endregion

        #region Notifications In/Out

        public void AnimateNotificationsIn(Action callback = null)
        {
            // Notifications requests are gated on ready content and an idle manager.
            if (!isContentReady || IsAnimating)
            {
                queue[MBHomeScreenAnimationType.NotificationsIn].Enqueue(new Tuple<Action, Action>(() => AnimateNotificationsIn(callback), callback));
                return;
            }

            animationNotifications.AnimateIn(() =>
            {
                if (!disposed)
                {
                    var panel = content.NotificationsPanel;
                    panel.PositionViews();

                    InvokeCallback(callback);
                    ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.NotificationsIn);
                    ExecuteQueuedAnimation();
                }
            });
        }

        public void AnimateNotificationsOut(Action callback = null)
        {
            // A queued notifications-in request is cancelled here, its callback is run, and this
            // request completes at once.
            if (ExecuteQueuedAnimationCallbacks(MBHomeScreenAnimationType.NotificationsIn))
            {
                InvokeCallback(callback);
                return;
            }

            if (!isContentReady || IsAnimating)
            {
                queue[MBHomeScreenAnimationType.NotificationsOut].Enqueue(new Tuple<Action, Action>(() => AnimateNotificationsOut(callback), callback));
                return;
            }

            // The completion comes from WrapCallback, so the panel is not repositioned after the
            // list fades out.
            animationNotifications.AnimateOut(WrapCallback(callback, MBHomeScreenAnimationType.NotificationsOut));
        }

        #endregion

        /// <summary>
        /// Forwards the move straight to the bills list. It is not gated by isContentReady,
        /// IsAnimating or the queues.
        /// </summary>
        public void MoveBillShard(MBDynamicTableViewMoveOperation operation)
        {
            content.BillsPanel.List.MoveItem(operation);
        }

        /// <summary>
        /// Forwards the move straight to the balances list, without queueing or any animation gate.
        /// </summary>
        public void MoveBalanceShard(MBDynamicTableViewMoveOperation operation)
        {
            content.BalancesPanel.List.MoveItem(operation);
        }

        /// <summary>
        /// Tries the queues in the given order, starts the head of the first non-empty one, then
        /// stops; other queues keep their entries for later completions. Example: with ContentIn
        /// empty and two BillsIn requests queued, only the first bills request runs now.
        /// </summary>
        private void ExecuteQueuedAnimation(params MBHomeScreenAnimationType[] types)
        {
            if (types == null || types.Length == 0)
            {
                // With no types given, every type is scanned in the order Enum.GetValues returns
                // them, which is ascending underlying value.
                types = ((MBHomeScreenAnimationType[])Enum.GetValues(typeof(MBHomeScreenAnimationType))).Cast<MBHomeScreenAnimationType>().ToArray();
            }

            for (var i = 0; i < types.Length; i++)
            {
                var queue = this.queue[types[i]];
                if (queue.Count > 0)
                {
                    // The request is dequeued before it runs, so if the retry finds the manager
                    // still busy it re-enqueues itself at the tail of the same queue.
                    queue.Dequeue().Item1();
                    return;
                }
            }
        }

        /// <summary>
        /// Cancels pending requests: for each given type it runs every queued callback in FIFO
        /// order and empties the queue, without running any Item1 retry. Returns true when at least
        /// one queue had entries, which the out methods use to tell whether an in request was
        /// cancelled.
        /// </summary>
        private bool ExecuteQueuedAnimationCallbacks(params MBHomeScreenAnimationType[] types)
        {
            if (types == null || types.Length == 0)
            {
                types = ((MBHomeScreenAnimationType[])Enum.GetValues(typeof(MBHomeScreenAnimationType))).Cast<MBHomeScreenAnimationType>().ToArray();
            }

            var executed = false;
            for (var i = 0; i < types.Length; i++)
            {
                var type = types[i];
                var queue = this.queue[type];
                if (queue.Count > 0)
                {
                    foreach (var item in queue)
                    {
                        InvokeCallback(item.Item2);
                    }
                    // Cleared after the loop, because a Queue cannot be modified while it is being
                    // enumerated.
                    queue.Clear();
                    executed = true;
                }
            }

            return executed;
        }

        /// <summary>
        /// Builds the standard completion: stop if disposed, run the caller's callback, cancel
        /// other requests of the same type, then start the next queued request of any type.
        /// </summary>
        private Action WrapCallback(Action callback, MBHomeScreenAnimationType animationType)
        {
            return () =>
            {
                if (!disposed)
                {
                    InvokeCallback(callback);
                    ExecuteQueuedAnimationCallbacks(animationType);
                    ExecuteQueuedAnimation();
                }
            };
        }

        private void InvokeCallback(Action callback)
        {
            // Callbacks may be null, and every public method defaults its callback to null.
            callback?.Invoke();
        }

        /// <summary>
        /// Measures the notices against the content area's size, shrinks the content by the
        /// notices' height and places the notices in the freed strip at the bottom. Example: a
        /// content frame at Y 0 and 600 high with notices measuring 80 high gives content 520 high
        /// and notices at Y 520.
        /// </summary>
        private IMBExecutable OnAnimateNoticeIn()
        {
            // position/measure the notices panel
            var content = this.content.Content;
            var panel = this.content.Notices;
            var frame = this.content.GetRelativeFrame();
            var size = frame.Size;
            var requiredSize = panel.Measure(size);
            var newFrame = content.GetFrame();
            newFrame.Height -= requiredSize.Height;
            // The notices are placed here and made transparent just after, so they sit in position
            // invisibly until their fade begins.
            panel.SetFrame(new MBRectangleF(0f, newFrame.Bottom, requiredSize.Width, requiredSize.Height), false);

            panel.Opacity = 0f;

            var duration = TimeSpan.FromMilliseconds(350);

            // A decelerate interpolator with factor 1.25 eases the end of the 350 ms resize.
            var contentAnimation = MBAnimation.ResizeView(content, newFrame.Size, MBResizeAnimationOptions.ResizeBottomChild, duration);
            contentAnimation.Interpolator = new MBDecelerateInterpolator(1.25f);

            var panelAnimation = MBAnimation.FadeInView(panel, duration);
            // The 150 ms delay lets the content start shrinking before the notices fade in over
            // the same 350 ms.
            panelAnimation.Delay = TimeSpan.FromMilliseconds(150);

            return new MBAnimationSet(contentAnimation, panelAnimation);
        }

        private IMBExecutable OnAnimateNoticeOut()
        {
            // position/measure the notices panel
            var content = this.content.Content;
            var panel = this.content.Notices;
            var panelFrame = panel.GetFrame();
            var contentFrame = content.GetFrame();
            var newFrame = contentFrame;
            // The content grows back by the notices' current height. Example: content 520 high and
            // notices 80 high give 600.
            newFrame.Height += panelFrame.Height;

            var duration = TimeSpan.FromMilliseconds(350);

            var contentAnimation = MBAnimation.ResizeView(content, newFrame.Size, MBResizeAnimationOptions.ResizeBottomChild, duration);
            // Here the resize is delayed rather than the fade, so the notices fade first and the
            // content then grows into their space.
            contentAnimation.Delay = TimeSpan.FromMilliseconds(150);
            contentAnimation.Interpolator = new MBDecelerateInterpolator(1.25f);

            var panelAnimation = MBAnimation.FadeOutView(panel, duration);

            return new MBAnimationSet(contentAnimation, panelAnimation);
        }

        /// <summary>
        /// Executes the In animation for the tabs content
        /// </summary>
        /// <returns>A composite animation</returns>
        private IMBExecutable OnAnimateContentIn()
        {
            // The notices (if present) and the current content fade in while the shared progress
            // view fades out, each over 300 ms after the set's delay.
            var duration = TimeSpan.FromMilliseconds(300);
            
            // position the views so they are ready for the animations
            this.content.PositionViews();

            // compose the view animation
            var animation = new MBAnimationSet();
            // HACK: we need to add any kind of delay to prevent an in-out-in for notices
            animation.Delay = TimeSpan.FromMilliseconds(150);

            if (this.content.HasNotice)
            {
                // show the notice if any
                animation.Add(MBAnimation.FadeInView(this.content.Notices, duration));
            }

            // show the actual content
            var content = this.content.Content;
            content.Opacity = 0f; // reset the opacity of the content and show it
            content.SetVisibility(true);
            animation.Add(MBAnimation.FadeInView(content, duration));

            var billsPanel = this.content.BillsPanel;
            // Reference comparison finds which tab panel is the current content. Only that panel's
            // inner views are preset to their finished state, so the single content fade shows
            // them already in place.
            if (billsPanel != null && (object)billsPanel == content)
            {
                // preset the state of the bills table
                billsPanel.PositionViews();
                // When IsReady is true the list is shown at full opacity and the panel's own
                // progress view is made transparent.
                if (billsPanel.IsReady)
                {
                    var header = billsPanel.Header;
                    // Only one header view is shown: the calendar when it is visible, otherwise
                    // the timeline when IsTimelineVisible is true, otherwise the bar.
                    if (billsPanel.IsCalendarVisible)
                    {
                        var calendar = header.Calendar;
                        calendar.Opacity = 1f;
                        calendar.SetVisibility(true);
                    }
                    else
                    {
                        var bar = header.Bar;
                        if (bar != null && !header.IsTimelineVisible)
                        {
                            bar.Opacity = 1f;
                            bar.SetVisibility(true);
                        }

                        var timeline = header.Timeline;
                        if (timeline != null && header.IsTimelineVisible)
                        {
                            timeline.Opacity = 1f;
                            timeline.SetVisibility(true);
                        }
                    }

                    var list = billsPanel.List;
                    list.Opacity = 1f;

                    billsPanel.Progress.Opacity = 0f;
                }
            }

            var balancesPanel = this.content.BalancesPanel;
            if (balancesPanel != null && (object)balancesPanel == content)
            {
                // preset the state of the balances table
                balancesPanel.PositionViews();
                if (balancesPanel.IsReady)
                {
                    balancesPanel.Header.Bar.Opacity = 1f;

                    var list = balancesPanel.List;
                    list.Opacity = 1f;

                    balancesPanel.Progress.Opacity = 0f;
                }
            }

            var notificationsPanel = this.content.NotificationsPanel;
            if (notificationsPanel != null && (object)notificationsPanel == content)
            {
                // preset the state of the notifications panel
                notificationsPanel.PositionViews();
                if (notificationsPanel.IsReady)
                {
                    var list = notificationsPanel.List;
                    list.Opacity = 1f;

                    notificationsPanel.Progress.Opacity = 0f;
                }
            }

            var morePanel = this.content.MorePanel;
            if (morePanel != null && (object)morePanel == content)
            {
                morePanel.PositionViews();
            }

            // The shared progress view fades out while the content fades in, so the two swap
            // places.
            animation.Add(MBAnimation.FadeOutView(this.content.Progress, duration));

            return animation;
        }

        /// <summary>
        /// Executes the Out animation for the tabs content
        /// </summary>
        /// <returns>A composite animation</returns>
        private IMBExecutable OnAnimateContentOut()
        {
            // The reverse of the content-in set, with no presetting: notices (if shown) and
            // content fade out while the shared progress fades in, over 300 ms.
            var duration = TimeSpan.FromMilliseconds(300);

            // hide the notice and the content, and show the progress in their place
            var animation = new MBAnimationSet();
            if (this.content.HasNotice)
            {
                animation.Add(MBAnimation.FadeOutView(this.content.Notices, duration));
            }

            animation.Add(MBAnimation.FadeOutView(this.content.Content, duration));
            animation.Add(MBAnimation.FadeInView(this.content.Progress, duration));

            return animation;
        }

        /// <summary>
        /// Slides and cross-fades between the views of two tabs. The direction comes from their tab
        /// orders, and the More tab is handled separately because it hides the notices.
        /// </summary>
        private void OnAnimateContentTo(HomeScreenView from, HomeScreenView to, Action callback)
        {
            var a = from.GetTabOrder();
            var b = to.GetTabOrder();
            // When the tab order is equal, nothing animates and the callback is invoked at once,
            // so the caller is notified and the ContentTo queue is advanced.
            if (a == b)
            {
                // no animation required, if both tabs are the same
                InvokeCallback(callback);
                return;
            }

            var duration = TimeSpan.FromMilliseconds(175);

            var fromView = GetContentView(from);
            var toView = GetContentView(to);

            // The destination starts transparent but visible, so it can fade in.
            toView.Opacity = 0f;
            toView.SetVisibility(true);

            // horizontal translation
            var frame = this.content.GetRelativeFrame();
            // The slide distance is a quarter of the content width, positive when moving to a
            // higher tab order. Example: width 400 from order 0 to order 2 gives 100, so the new
            // view starts at X 100 and both views move by -100; from order 2 to order 0 it is -100
            // and they move by +100.
            var width = frame.Width * 0.25f;
            if (a > b)
            {
                width = -width;
            }

            // make sure the destination tab is constrained properly for a notice frame
            var toFrame = toView.GetFrame();
            // More is shown without notices, so when notices exist its frame gets their height on
            // top.
            if (to == HomeScreenView.More && this.content.HasNotice)
            {
                var noticeView = this.content.Notices;
                toFrame.Height += noticeView.Height;
            }

            if (from == HomeScreenView.More)
            {
                var notice = this.content.Notices;
                if (this.content.HasNotice)
                {
                    // An empty frame means the notices were never laid out. They are measured and
                    // placed at the bottom of the content frame, so their Height is valid for the
                    // subtraction below.
                    if (notice.GetFrame().IsEmpty)
                    {
                        // position/measure the notices panel
                        var size = frame.Size;
                        var requiredSize = notice.Measure(size);
                        var contentFrame = this.content.Content.GetFrame();
                        notice.SetFrame(new MBRectangleF(0f, contentFrame.Bottom - requiredSize.Height, requiredSize.Width, requiredSize.Height), false);
                    }

                    // When leaving More, the destination is shortened by the notices' height to
                    // leave room for them to reappear.
                    toFrame.Height -= notice.Height;
                }
            }

            // Only X is set to the slide offset; Y and the adjusted height come from the computed
            // frame.
            toView.SetFrame(new MBRectangleF(width, toFrame.Y, toFrame.Width, toFrame.Height), false);

            var transitionAnimation = new MBAnimationSet();
            transitionAnimation.Add(MBAnimation.FadeOutView(fromView, duration));
            transitionAnimation.Add(MBAnimation.MoveView(fromView, new MBPointF(-width, 0f), duration));
            var toAnimation = MBAnimation.FadeInView(toView, duration);
            // The destination's fade and move are delayed by the full 175 ms, so it enters only
            // after the source has faded and moved away, 350 ms in total.
            toAnimation.Delay = duration;
            var moveAnimation = MBAnimation.MoveView(toView, new MBPointF(-width, 0f), duration);
            moveAnimation.Delay = duration;
            transitionAnimation.Add(toAnimation);
            transitionAnimation.Add(moveAnimation);

            if (to == HomeScreenView.More)
            {
                // hide the notice panel
                transitionAnimation.Add(MBAnimation.FadeOutView(this.content.Notices, duration));
            }
            else if (from == HomeScreenView.More)
            {
                // restore the notice panel
                if (this.content.HasNotice)
                {
                    // ready to show the notice
                    this.content.Notices.SetVisibility(true);
                }

                transitionAnimation.Add(MBAnimation.FadeInView(this.content.Notices, duration));
            }

            // The destination panel is laid out again after its frame was set and before the
            // transition runs.
            PositionContentView(to);

            // Raised here so that IsAnimating reports the transition and every other request
            // queues until it ends.
            isAnimating = true;
            transitionAnimation.Execute(() =>
            {
                // Cleared before the callback, so the queued request that the wrapped callback
                // starts does not see the transition as still running.
                isAnimating = false;
                // hide the notice panel
                if (to == HomeScreenView.More)
                {
                    // The notices faded out during the transition, and they are hidden once it
                    // finishes because More does not show them.
                    this.content.Notices.SetVisibility(false);
                }

                // reposition yet again, in case a notice appeared or disppeared 
                this.content.PositionViews();

                InvokeCallback(callback);
            });
        }

        /// <summary>
        /// Executes the In configuration for the Bills tab
        /// </summary>
        /// <returns>A composite animation</returns>
        private IMBExecutable OnAnimateBillsIn()
        {
            // Prepares the list to slide and fade in from one side, and fades in whichever header
            // view the panel shows, each over 175 ms.
            var duration = TimeSpan.FromMilliseconds(175);

            // prepare the panel
            var panel = this.content.BillsPanel;
            panel.Progress.SetVisibility(false);
            panel.PositionViews();
            // prepare the list
            var list = panel.List;
            list.Opacity = 0f;

            var animation = new MBAnimationSet();
            // DateTime.MinValue marks that no date was selected before; in that case the list only
            // fades, without sliding.
            if (panel.PreviousSelectedDate != DateTime.MinValue)
            {
                var panelFrame = panel.GetFrame();
                var listFrame = list.GetFrame();
                // add screen move animation
                var moveWidth = (float)Math.Round(panelFrame.Width * 0.25f);
                // For a later date the list enters from the right and slides left, and for an
                // earlier date it enters from the left. Example: a panel 362 wide gives 90.5,
                // which Math.Round, rounding to even by default, turns into 90.
                if (panel.PreviousSelectedDate > panel.SelectedDate)
                {
                    moveWidth *= -1f;
                }

                animation.Add(MBAnimation.MoveView(list, new MBPointF(-moveWidth, 0f), duration));

                // The list is offset before the move runs, so moving it by the negated width
                // brings it back to its place.
                list.SetFrame(new MBRectangleF(moveWidth, listFrame.Y, listFrame.Width, listFrame.Height), false);
            }

            // make sure the header state is set correctly
            var header = panel.Header;
            var bar = header.Bar;
            if (bar != null && !header.IsTimelineVisible)
            {
                bar.Opacity = 0f;
                // Each header view is made transparent and is visible only if it will be the one
                // shown, ready for the fade below.
                bar.SetVisibility(!panel.IsCalendarVisible);
            }

            var timeline = header.Timeline;
            if (timeline != null && header.IsTimelineVisible)
            {
                timeline.Opacity = 0f;
                timeline.SetVisibility(!panel.IsCalendarVisible);
            }

            var calendar = header.Calendar;
            calendar.Opacity = 0f;
            calendar.SetVisibility(panel.IsCalendarVisible);

            // Same choice as in content-in: the calendar, otherwise the timeline or the bar
            // depending on IsTimelineVisible.
            Android.Views.View visibleHeader = calendar;
            if (!panel.IsCalendarVisible)
            {
                if (header.IsTimelineVisible)
                {
                    visibleHeader = timeline;
                }
                else
                {
                    visibleHeader = bar;
                }
            }

            // animate the list back into its place
            animation.Add(MBAnimation.FadeInView(visibleHeader, duration));
            animation.Add(MBAnimation.FadeInView(list, duration));

            return animation;
        }

        /// <summary>
        /// Mirror of OnAnimateBillsIn: the list slides away and fades out together with the shown
        /// header view. For a later date the list leaves toward the left, matching the in
        /// animation, which brings the next list in from the right.
        /// </summary>
        private IMBExecutable OnAnimateBillsOut()
        {
            var duration = TimeSpan.FromMilliseconds(175);

            var panel = this.content.BillsPanel;
            var rect = panel.GetRelativeFrame();
            var moveWidth = (float)Math.Round(rect.Width * 0.25f);
            if (panel.PreviousSelectedDate < panel.SelectedDate)
            {
                moveWidth *= -1f;
            }

            // compose the animation for the bills table
            var animation = new MBAnimationSet(
                MBAnimation.MoveView(panel.List, new MBPointF(moveWidth, 0f), duration),
                MBAnimation.FadeOutView(panel.List, duration));

            if (panel.IsCalendarVisible)
            {
                var calendar = panel.Header.Calendar;
                calendar.IsFrozen = true; // freeze the animation of the calendar states until it's animated back in
                animation.Add(MBAnimation.FadeOutView(calendar, duration));
            }
            else
            {
                // add animations to the tab bar
                var bar = panel.Header.Bar;
                if (bar != null && !panel.Header.IsTimelineVisible)
                {
                    animation.Add(MBAnimation.FadeOutView(bar, duration));
                }
                var timeline = panel.Header.Timeline;
                if (timeline != null && panel.Header.IsTimelineVisible)
                {
                    animation.Add(MBAnimation.FadeOutView(timeline, duration));
                }
            }

            return animation;
        }

        /// <summary>
        /// Replaces the bills header's bar or timeline with the calendar in three chained steps:
        /// fade the list out and move it, grow the header while cross-fading to the calendar, then
        /// fade the list back in.
        /// </summary>
        private IMBExecutable OnAnimateBillsCalendarIn()
        {
            var panel = content.BillsPanel;

            var header = panel.Header;
            var headerBar = header.Bar;
            var headerTimeline = header.Timeline;

            // measure the height of the shard timeline/bar
            var headerHeight = 0f;
            if (headerBar != null && !header.IsTimelineVisible)
            {
                // ushort.MaxValue for both sides serves as an unbounded size, so the view is
                // measured at its natural height.
                var headerSize = headerBar.Measure(new MBSizeF(ushort.MaxValue, ushort.MaxValue));
                headerHeight = headerSize.Height;
            }
            else if (headerTimeline != null && header.IsTimelineVisible)
            {
                headerHeight = headerTimeline.Measure(new MBSizeF(ushort.MaxValue, ushort.MaxValue)).Height;
            }

            // Example: a calendar height of 300 and a bar 48 high give a delta of 252, so the
            // header grows by 252 and the list moves down and shrinks by 252. With neither bar nor
            // timeline showing, the delta is the full calendar height.
            var heightDelta = MBBillShardCalendar.CalendarHeight - headerHeight;

            // expand the header while keeping it pinned to the top
            var headerRect = header.GetRelativeFrame();
            headerRect.Height += heightDelta;

            // make sure the header state is set correctly
            header.OnShardCollapsed();

            var calendar = header.Calendar;
            calendar.Opacity = 0f;
            // The calendar is made visible at zero opacity so the second step can fade it in.
            calendar.SetVisibility(true);

            var list = panel.List;
            list.IsFrozen = true; // disable the animation of the table header colors

            // calculate the list height delta
            var listRect = list.GetFrame();
            listRect.Y += heightDelta;
            listRect.Height -= heightDelta;

            var animation = new MBAnimationChain();
            // The list's frame changes only after the list has faded out, through the second
            // delegate passed here, so the jump is never seen.
            animation.StartWith(
                () => MBAnimation.FadeOutView(list, TimeSpan.FromMilliseconds(250)),
                () => list.SetFrame(listRect, false),
                null);
            // Steps are given as lambdas, so each animation is created only when the chain invokes
            // its factory and reads the header state at that point.
            animation
                .Then(() =>
                {
                    var duration = TimeSpan.FromMilliseconds(300);

                    var headerAnimation = MBAnimation.ResizeView(header, headerRect.Size, MBResizeAnimationOptions.MoveSiblingsVertical, duration);
                    headerAnimation.Interpolator = new MBDecelerateInterpolator();

                    // animate the calendar
                    var calendarAnimation = MBAnimation.FadeInView(calendar, duration);

                    var result = new MBAnimationSet();
                    result.Add(headerAnimation);
                    result.Add(calendarAnimation);

                    if (headerBar != null && !header.IsTimelineVisible)
                    {
                        result.Add(MBAnimation.FadeOutView(headerBar, duration));
                    }

                    if (headerTimeline != null && header.IsTimelineVisible)
                    {
                        result.Add(MBAnimation.FadeOutView(headerTimeline, duration));
                    }

                    return result;
                }, null, null)
                .Then(() =>
                {
                    // animate the list back
                    list.IsFrozen = false;
                    return MBAnimation.FadeInView(list, TimeSpan.FromMilliseconds(250));
                }, null, null);

            return animation;
        }

        /// <summary>
        /// Reverse of the calendar-in chain: the list fades out and moves, the header shrinks while
        /// the calendar fades out and the bar or timeline fades in, then the list fades back in.
        /// </summary>
        private IMBExecutable OnAnimateBillsCalendarOut()
        {
            var panel = content.BillsPanel;

            var header = panel.Header;
            var headerBar = header.Bar;
            var headerTimeline = header.Timeline;

            // measure the height of the shard timeline/bar
            var headerHeight = 0f;
            if (headerBar != null && !header.IsTimelineVisible)
            {
                var headerSize = headerBar.Measure(new MBSizeF(ushort.MaxValue, ushort.MaxValue));
                headerHeight = headerSize.Height;
            }
            else if (headerTimeline != null && header.IsTimelineVisible)
            {
                headerHeight = headerTimeline.Measure(new MBSizeF(ushort.MaxValue, ushort.MaxValue)).Height;
            }

            // Reduce the header's height while keeping its Y
            var heightDelta = headerHeight - MBBillShardCalendar.CalendarHeight;

            // compress the header while keeping it pinned to the top
            var headerRect = header.GetRelativeFrame();
            // The delta is negative here. Example: a bar 48 high and a calendar of 300 give -252,
            // so the header shrinks by 252 and the list moves up by 252 while growing by 252.
            headerRect.Height += heightDelta;

            // make sure the header state is set correctly
            header.OnShardCollapsed();

            // prepare the header to be animated back in
            if (headerBar != null && !header.IsTimelineVisible)
            {
                // Made visible at zero opacity before the chain starts, so the second step can
                // fade it in.
                headerBar.Opacity = 0f;
                headerBar.SetVisibility(true);
            }
            if (headerTimeline != null && header.IsTimelineVisible)
            {
                headerTimeline.Opacity = 0f;
                headerTimeline.SetVisibility(true);
            }

            var list = panel.List;
            list.IsFrozen = true; // disable the animation of the table header colors

            // calculate the list height delta
            var listRect = list.GetFrame();
            listRect.Y += heightDelta;
            listRect.Height -= heightDelta;

            var animation = new MBAnimationChain();
            animation.StartWith(
                () => MBAnimation.FadeOutView(list, TimeSpan.FromMilliseconds(250)),
                () =>
                {
                    // Unlike the calendar-in chain, the list is unfrozen already in the first
                    // step, once it has faded out.
                    list.IsFrozen = false;
                    list.SetFrame(listRect, false);
                },
                null);
            animation
                .Then(() =>
                {
                    var duration = TimeSpan.FromMilliseconds(300);

                    var headerAnimation = MBAnimation.ResizeView(header, headerRect.Size, MBResizeAnimationOptions.MoveSiblingsVertical, duration);
                    headerAnimation.Interpolator = new MBDecelerateInterpolator();

                    // animate the calendar
                    var calendarAnimation = MBAnimation.FadeOutView(header.Calendar, duration);

                    var result = new MBAnimationSet();
                    result.Add(headerAnimation);
                    result.Add(calendarAnimation);

                    if (headerBar != null && !header.IsTimelineVisible)
                    {
                        result.Add(MBAnimation.FadeInView(headerBar, duration));
                    }

                    if (headerTimeline != null && header.IsTimelineVisible)
                    {
                        result.Add(MBAnimation.FadeInView(headerTimeline, duration));
                    }

                    return result;
                }, null, null)
                .Then(() =>
                {
                    // animate the list back
                    return MBAnimation.FadeInView(list, TimeSpan.FromMilliseconds(250));
                }, null, null);

            return animation;
        }

        /// <summary>
        /// The same slide-and-fade as for bills, with the direction taken from the order of the
        /// previous and the selected range types.
        /// </summary>
        private IMBExecutable OnAnimateBalancesIn()
        {
            var duration = TimeSpan.FromMilliseconds(175);

            var panel = this.content.BalancesPanel;
            panel.PositionViews();
            var bar = panel.Header.Bar;
            bar.Opacity = 0f;
            var list = panel.List;
            list.Opacity = 0f;

            var animation = new MBAnimationSet();
            // A previous type of All leaves out the slide, so the list only fades in.
            if (panel.PreviousSelectedType != BalanceShardRangeType.All)
            {
                var panelFrame = panel.GetFrame();
                var listFrame = list.GetFrame();
                // add screen move animation
                var moveWidth = (float)Math.Round(panelFrame.Width * 0.25f);
                // Example: moving from a type of order 2 to one of order 1 negates the width, so
                // the list starts on the left and slides right.
                if (panel.PreviousSelectedType.GetOrder() > panel.SelectedType.GetOrder())
                {
                    moveWidth *= -1f;
                }

                animation.Add(MBAnimation.MoveView(list, new MBPointF(-moveWidth, 0f), duration));

                list.SetFrame(new MBRectangleF(moveWidth, listFrame.Y, listFrame.Width, listFrame.Height), false);
            }

            // show the tab bar
            animation.Add(MBAnimation.FadeInView(bar, duration));

            // animate the list back into its place
            animation.Add(MBAnimation.FadeInView(list, duration));

            var progress = panel.Progress;
            // The panel's progress view is hidden because the list is about to show.
            progress.SetVisibility(false);

            return animation;
        }

        private IMBExecutable OnAnimateBalancesOut()
        {
            var duration = TimeSpan.FromMilliseconds(175);

            var panel = this.content.BalancesPanel;
            var rect = panel.GetRelativeFrame();
            var moveWidth = (float)Math.Round(rect.Width * 0.25f);
            // The mirror of the in direction: when moving to a higher order, the list leaves
            // toward the left.
            if (panel.PreviousSelectedType.GetOrder() < panel.SelectedType.GetOrder())
            {
                moveWidth *= -1f;
            }

            // compose the animation for the balances table
            return new MBAnimationSet(
                MBAnimation.MoveView(panel.List, new MBPointF(moveWidth, 0f), duration),
                MBAnimation.FadeOutView(panel.List, duration),
                MBAnimation.FadeOutView(panel.Header.Bar, duration));
        }

        /// <summary>
        /// Lays out the notifications panel, hides its progress view and fades the list in over 175
        /// ms, with no slide.
        /// </summary>
        private IMBExecutable OnAnimateNotificationsIn()
        {
            var duration = TimeSpan.FromMilliseconds(175);

            var panel = this.content.NotificationsPanel;
            panel.PositionViews();
            var list = panel.List;
            list.Opacity = 0f;

            // hide the progress panel
            var progress = panel.Progress;
            progress.SetVisibility(false);

            // animate the list back in
            return MBAnimation.FadeInView(list, duration);
        }

        private IMBExecutable OnAnimateNotificationsOut()
        {
            // Only the list fades out; the panel's other views are not touched.
            var panel = this.content.NotificationsPanel;

            var duration = TimeSpan.FromMilliseconds(175);

            return MBAnimation.FadeOutView(panel.List, duration);
        }

        /// <summary>
        /// A two-step chain: the bar fades out, then the timeline fades in, having been made
        /// visible at zero opacity beforehand.
        /// </summary>
        private IMBExecutable OnAnimateTimelineIn()
        {
            var panel = content.BillsPanel;

            var duration = TimeSpan.FromMilliseconds(175);

            // make sure the header state is set correctly
            var header = panel.Header;
            var headerBar = header.Bar;
            var headerTimeline = header.Timeline;

            headerTimeline.Opacity = 0f;
            headerTimeline.SetVisibility(true);

            var animation = new MBAnimationChain();
            animation.StartWith(
                () => MBAnimation.FadeOutView(headerBar, duration),
                null,
                null);
            animation
                .Then(() => MBAnimation.FadeInView(headerTimeline, duration), null, null);

            return animation;
        }

        /// <summary>
        /// The reverse of the timeline-in chain: the timeline fades out, then the bar fades in,
        /// having been made visible at zero opacity beforehand.
        /// </summary>
        private IMBExecutable OnAnimateTimelineOut()
        {
            var panel = content.BillsPanel;

            var duration = TimeSpan.FromMilliseconds(175);

            // make sure the header state is set correctly
            var header = panel.Header;
            var headerBar = header.Bar;
            var headerTimeline = header.Timeline;

            headerBar.Opacity = 0f;
            headerBar.SetVisibility(true);

            var animation = new MBAnimationChain();
            animation.StartWith(
                () => MBAnimation.FadeOutView(headerTimeline, duration),
                null,
                null);
            animation
                .Then(() => MBAnimation.FadeInView(headerBar, duration), null, null);

            return animation;
        }

        /// <summary>
        /// Maps a tab to its panel and lays the panel out before returning it. Home and PayingBills
        /// share the bills panel, and any other value throws ArgumentOutOfRangeException.
        /// </summary>
        private MBView GetContentView(HomeScreenView view)
        {
            switch (view)
            {
                case HomeScreenView.Balances:
                    content.BalancesPanel.PositionViews();
                    return content.BalancesPanel;

                case HomeScreenView.Notifications:
                    content.NotificationsPanel.PositionViews();
                    return content.NotificationsPanel;

                case HomeScreenView.Home:
                case HomeScreenView.PayingBills:
                    content.BillsPanel.PositionViews();
                    return content.BillsPanel;

                case HomeScreenView.More:
                    content.MorePanel.PositionViews();
                    return content.MorePanel;

                default:
                    throw new ArgumentOutOfRangeException(nameof(view));
            }
        }

        /// <summary>
        /// Uses the same mapping as GetContentView, laying the panel out without returning it.
        /// </summary>
        private void PositionContentView(HomeScreenView view)
        {
            switch (view)
            {
                case HomeScreenView.Balances:
                    content.BalancesPanel.PositionViews();
                    break;

                case HomeScreenView.Notifications:
                    content.NotificationsPanel.PositionViews();
                    break;

                case HomeScreenView.Home:
                case HomeScreenView.PayingBills:
                    content.BillsPanel.PositionViews();
                    break;

                case HomeScreenView.More:
                    content.MorePanel.PositionViews();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(view));
            }
        }
    }
}
