/*
 * Serialises a show animation and a hide animation built from two factory delegates. Every public
 * AnimateIn or AnimateOut overload funnels into a private method that does one of three things:
 * starts the animation, records it as pending if the opposite animation is running, or defers it
 * through Scheduler. Both directions share the animatingIn and animatingOut flags, the
 * pending-request fields and the single executable field. Each completion handler clears its own
 * flag and then replays the opposite pending request with fromQueue set. Dispose cancels the
 * running animation and turns every later call into a no-op.
 */
using System;
using Dorladex.Scheduling;

namespace Dorladex.Controls
{
    /// <summary>
    /// Coordinates show and hide animations so they never overlap. A request made while the
    /// opposite animation runs is kept and replayed when that animation ends, after QueueDelay.
    /// </summary>
    internal class MBAnimationInOut : IDisposable
    {
        private bool animatingIn;

        private bool animatingOut;

        private bool animateInRequested;

        private Action animateInRequestedCallback;

        private Action animateInRequestedCallbackCancel;

        private bool animateOutRequested;

        private Action animateOutRequestedCallback;

        private Action animateOutRequestedCallbackCancel;

        private Func<IMBExecutable> animateIn;

        private Func<IMBExecutable> animateOut;

        /// <summary>
        /// Holds the running animation so Dispose can cancel it. It is null between runs and while
        /// a run is still waiting on Scheduler.Defer.
        /// </summary>
        private IMBExecutable executable;

        private bool disposed;

        /// <summary>
        /// Applies only to requests replayed by a completion handler. Direct calls never wait on
        /// it. The field defaults to TimeSpan.Zero.
        /// </summary>
        private TimeSpan queueDelay;

        public MBAnimationInOut(Func<IMBExecutable> animateIn, Func<IMBExecutable> animateOut)
        {
            this.animateIn = animateIn;
            this.animateOut = animateOut;
        }

        public bool IsAnimating
        {
            get
            {
                return animatingIn || animatingOut;
            }
        }

        public TimeSpan QueueDelay
        {
            get
            {
                return queueDelay;
            }
            set
            {
                queueDelay = value;
            }
        }

        /// <summary>
        /// disposed is set first, so the completion handler reached through Cancel below sees it
        /// and runs neither the caller's callbacks nor any pending request.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
            animateIn = null;
            animateOut = null;
            animateInRequested = false;
            animateOutRequested = false;

            if (executable != null)
            {
                executable.Cancel();
                executable = null;
            }
        }

        public void AnimateIn()
        {
            // Public overloads always pass fromQueue false. A delay of 0 starts the animation
            // immediately unless the opposite animation is running.
            AnimateIn(null, null, false, 0);
        }

        public void AnimateIn(Action callback)
        {
            AnimateIn(callback, null, false, 0);
        }

        public void AnimateIn(Action callback, float delay)
        {
            AnimateIn(callback, null, false, delay);
        }

        public void AnimateIn(Action callback, Action callbackCancel, float delay)
        {
            AnimateIn(callback, callbackCancel, false, delay);
        }

        public void AnimateOut()
        {
            AnimateOut(null, null, false);
        }

        public void AnimateOut(Action callback)
        {
            AnimateOut(callback, null, false);
        }

        public void AnimateOut(Action callback, Action callbackCancel)
        {
            AnimateOut(callback, callbackCancel, false);
        }

        private void AnimateIn(Action callback, Action callbackCancel, bool fromQueue, float delay)
        {
            // A second AnimateIn while one is running is ignored along with its callbacks.
            if (animatingIn || disposed)
            {
                return;
            }

            if (animatingOut)
            {
                // Only the latest pending request is kept; a later one overwrites the earlier
                // callbacks.
                animateInRequested = true;
                animateInRequestedCallback = callback;
                animateInRequestedCallbackCancel = callbackCancel;
                return;
            }

            // Replayed requests set animatingIn before the deferral, so an AnimateIn made during
            // QueueDelay is ignored rather than starting a second run. The delay argument is not
            // used on this path.
            if (fromQueue)
            {
                animatingIn = true;
                Scheduler.Defer(queueDelay, () => AnimateInExecute(callback, callbackCancel));
                return;
            }

            // The delay is given in milliseconds. While it is pending, animatingIn is still false,
            // so a second call can start another animation.
            if (delay > 0)
            {
                Scheduler.Defer(TimeSpan.FromMilliseconds(delay), () => AnimateInExecute(callback, callbackCancel));
                return;
            }

            AnimateInExecute(callback, callbackCancel);
        }

        private void AnimateInExecute(Action callback, Action callbackCancel)
        {
            if (disposed)
            {
                return;
            }

            // Set again here because the millisecond-delay path reaches this point with the flag
            // still false.
            animatingIn = true;
            // animateIn is null after Dispose, but the disposed check above stops execution before
            // this Invoke.
            executable = animateIn.Invoke();
            // A cancel also goes through the completion path, so pending-request replay happens
            // after either outcome.
            executable.Execute(() => OnAnimateInCompleted(callback), () => OnAnimateInCompleted(callbackCancel));
        }

        private void OnAnimateInCompleted(Action callback)
        {
            // Flags are cleared before the callback runs, so the callback can itself call
            // AnimateIn or AnimateOut and start a new run at once.
            animatingIn = false;
            executable = null;

            if (!disposed)
            {
                if (callback != null)
                {
                    callback();
                }

                // Example: AnimateOut is called while the show animation runs, so its callbacks
                // are stored. When the show animation ends or is cancelled, the hide animation
                // starts after QueueDelay with those stored callbacks.
                if (animateOutRequested)
                {
                    animateOutRequested = false;
                    AnimateOut(animateOutRequestedCallback, animateOutRequestedCallbackCancel, true);
                }
            }
        }

        private void AnimateOut(Action callback, Action callbackCancel, bool fromQueue)
        {
            if (animatingOut || disposed)
            {
                return;
            }

            // Only the latest request is kept. OnAnimateInCompleted replays it later.
            if (animatingIn)
            {
                animateOutRequested = true;
                animateOutRequestedCallback = callback;
                animateOutRequestedCallbackCancel = callbackCancel;
                return;
            }

            // Unlike AnimateIn, the flag is set before the deferral, so requests made during the
            // queue delay are held or ignored instead of starting another run.
            animatingOut = true;

            if (fromQueue)
            {
                Scheduler.Defer(queueDelay, () => AnimateOutExecute(callback, callbackCancel));
                return;
            }

            AnimateOutExecute(callback, callbackCancel);
        }

        private void AnimateOutExecute(Action callback, Action callbackCancel)
        {
            if (disposed)
            {
                return;
            }

            // No flag is set here, because AnimateOut already set animatingOut before any
            // deferral.
            executable = animateOut.Invoke();
            executable.Execute(() => OnAnimateOutCompleted(callback), () => OnAnimateOutCompleted(callbackCancel));
        }

        private void OnAnimateOutCompleted(Action callback)
        {
            // Cleared before the callback for the same reason as in OnAnimateInCompleted.
            animatingOut = false;
            executable = null;

            if (!disposed)
            {
                if (callback != null)
                {
                    callback();
                }

                if (animateInRequested)
                {
                    animateInRequested = false;
                    // Replayed with a delay of 0, so QueueDelay is the only wait before the show
                    // animation starts.
                    AnimateIn(animateInRequestedCallback, animateInRequestedCallbackCancel, true, 0);
                }
            }
        }
    }
}
