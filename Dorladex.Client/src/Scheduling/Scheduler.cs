using System;
using System.Timers;
using System.Threading;
using Timer = System.Timers.Timer;

namespace Dorladex.Scheduling
{
    /// <summary>
    /// Wraps a *Timer* object to simply scheduling of delayed delegates via *Timer*.
    /// </summary>
    /// <remarks>
    /// In order to simplify cross-platform development *Timer* has been isolated from the
    /// the main applications so that it can more easily be replaced later. The current default
    /// *Timer* is the BCL *Timer* class, which is a managed object and therefore portable. It
    /// *IS* however not supported by Xamarin Portable Class Libraries *PCL*, so has to be
    /// isolated.
    /// </remarks>
    public static class Scheduler
    {
        /// <summary>
        /// Defer an operation. Times out after interval reached.
        /// </summary>
        public static void DeferAtMost(TimeSpan timeout, Action<Action> action, Action callbackCompleted, Action callbackTimeout)
        {
            // Adapts the untyped form onto the generic one by passing null as the result state.
            DeferAtMost<object>(
                timeout,
                (callback) =>
                {
                    action(() =>
                        {
                            callback(null);
                        });
                },
                (state) =>
                {
                    callbackCompleted();
                },
                callbackTimeout
            );
        }

        /// <summary>
        /// Runs action immediately on the calling thread and starts a timer; whichever finishes
        /// first wins and the other is dropped.
        /// </summary>
        public static void DeferAtMost<T>(TimeSpan timeout, Action<Action<T>> action, Action<T> callbackCompleted, Action callbackTimeout)
        {
            // Execution context must be retrieved otherwise involved threads will have
            // divergent execution contexts resulting in duplicated and skipped invocations.
            var context = SynchronizationContext.Current;

            // Indeterminant where operation or timeout will resolve first.
            bool completed = false;

            // The completion callback passed to action may be called from any thread and any
            // number of times.
            action((state) =>
                {
                    // Protect against multiple invocation by the target action.
                    if(completed.Equals(true))
                    {
                        return;
                    }
                    // The flag is read and set without a lock, so a completion and a timeout
                    // racing on two threads can both get past the check.
                    completed = true;

                    // Completion is posted to the caller's context, while the timeout callback
                    // already arrives there through Defer.
                    context.Post(() =>
                        {
                            callbackCompleted(state);
                        });
                });

            // The timer is never cancelled after a completion; it fires later and returns early on
            // the flag.
            Defer(timeout,
                () =>
                {
                    // Protect against multiple invocation by the timeout action.
                    if(completed == true)
                    {
                        return;
                    }
                    completed = true;

                    // Already running on the captured context because Defer posts it there.
                    callbackTimeout();
                });
        }

        /// <summary>
        /// Defers invocation of a callback.
        /// </summary>
        public static void Defer(Action callback)
        {
            // Throws when there is no current synchronization context.
            var context = SynchronizationContext.Current;
            context.Post(callback);
        }
        
        /// <summary>
        /// Creates a *Timer* instance to defer invocation of a callback.
        /// </summary>
        /// <remarks>
        /// Threading concerns are not taken into account here, because this typically used to instantiate
        /// a callback that needs to be synchronized.
        /// </remarks>
        public static object DeferAtLeast(TimeSpan delay, DateTime start, Action callback)
        {
            // Counts delay from start rather than from now, so part of the wait may already be
            // used up; for example 500 ms delay with 200 ms elapsed waits 300 ms.
            var elapsed = DateTime.UtcNow - start;
            // The floor of 1 ms keeps a delay already passed from becoming a zero or negative
            // interval, which the timer rejects.
            return Defer(TimeSpan.FromMilliseconds(Math.Max(1, delay.TotalMilliseconds - elapsed.TotalMilliseconds)), callback);
        }

        /// <summary>
        /// Facilitates cancels any prior existing *Timer* instance passed in the token then defers the invocation.
        /// </summary>
        /// <remarks>
        /// Threading concerns are not taken into account here, because this typically used to instantiate
        /// a callback that needs to be synchronized.
        /// </remarks>
        public static object Defer(object token, TimeSpan delay, Action callback)
        {
            // Cancelling the old token first keeps only one pending callback per token.
            if (token != null)
            {
                Cancel(token);
            }
            // The returned timer is the new token to pass in on the next call.
            return Defer(delay, callback);
        }

        /// <summary>
        /// Creates a *Timer* instance.
        /// </summary>
        /// <remarks>
        /// Threading concerns are not taken into account here, because this typically used to instantiate
        /// a callback that needs to be synchronized.
        /// </remarks>
        public static object Defer(TimeSpan delay, Action callback)
        {
            // Execution context must be retrieved otherwise involved threads will have
            // divergent execution contexts resulting in duplicated and skipped invocations.
            var syncCtx = SynchronizationContext.Current;

            // Instantiate a new timer.
            var timer = new Timer();

            // Elapsed handler will only be invoked by *Timer*, and immediately
            // invoked upon an *Elapsed* event callback.
            timer.Elapsed += (sender, e) =>
            {
                // Stop timer, so that the timeout is not executed again.
                timer.Stop();

                // Dispose timer, as required by *Timer* object.
                timer.Dispose();
                
                // Invoke the callback after an allotted delay.
                syncCtx.Post(callback);
            };

            // Configure timer for single interval.
            timer.AutoReset = false;

            // Elapsed time before *Timer* will raise *Elapsed* event callback.
            timer.Interval = Math.Max(1, delay.TotalMilliseconds);

            // Start the timer.
            timer.Start();

            // The timer is the cancellation token for Cancel and the token overload of Defer.
            return timer;
        }

        /// <summary>
        /// Tokens that are not timers, including null, are ignored.
        /// </summary>
        public static void Cancel(object token)
        {
            // Retrieve current *Timer* instance.
            var timer = token as Timer;
            // Cancelling after the callback has already been posted cannot stop it from running.
            if (timer != null)
            {
                // A timer that already fired has disposed itself, so a second dispose is caught
                // here.
                try
                {
                    // Stop *Timer*, so that the timeout is not executed.
                    timer.Stop();

                    // Dispose *Timer*, as required by *Timer* object.
                    timer.Dispose();
                }
                catch (ObjectDisposedException)
                {
                    // Ignore.
                }
            }
        }
    }
}
