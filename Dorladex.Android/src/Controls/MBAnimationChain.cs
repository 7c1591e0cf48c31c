/*
 * Runs animations one after another. StartWith and Then only queue a factory together with that
 * step's completion and cancel callbacks. Execute stores the chain-level callbacks and starts the
 * first step, and each animation is created only when its turn comes. When a step completes, its
 * own callback runs, then either the next queued step starts or, if the queue is empty, the chain
 * is marked completed and the chain callback runs. If a step reports cancellation, the step's
 * cancel callback runs and then the chain's, and later steps stay queued.
 */
using System;
using System.Collections.Generic;

namespace Dorladex.Controls
{
    internal class MBAnimationChain : IMBExecutable
    {
        /// <summary>
        /// Each entry holds the factory that creates the step, the step's completion callback and
        /// the step's cancel callback.
        /// </summary>
        private Queue<Tuple<Func<IMBExecutable>, Action, Action>> animations;

        private Action callback;

        private Action callbackCanceled;

        private bool canceled;

        private bool completed;

        private TimeSpan? delay;

        /// <summary>
        /// The step now running; it is null before Execute, while OnAnimationCompleted moves on,
        /// and after Cancel.
        /// </summary>
        private IMBExecutable current;

        public MBAnimationChain()
        {
            animations = new Queue<Tuple<Func<IMBExecutable>, Action, Action>>();
        }

        public bool IsCompleted
        {
            get
            {
                return completed;
            }
        }

        public bool IsCanceled
        {
            get
            {
                return canceled;
            }
        }

        public TimeSpan? Delay
        {
            get
            {
                return delay;
            }
            set
            {
                delay = value;
            }
        }

        public IMBInterpolator Interpolator
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotSupportedException("MBAnimationChain does not support interpolators.");
            }
        }

        public MBAnimationChain StartWith(Func<IMBExecutable> anim, Action callback = default(Action), Action canceled = default(Action))
        {
            return Then(anim, callback, canceled);
        }

        /// <summary>
        /// Returns the chain, so steps can be queued one after another in a single expression.
        /// </summary>
        public MBAnimationChain Then(Func<IMBExecutable> anim, Action callback = null, Action canceled = null)
        {
            animations.Enqueue(
                new Tuple<Func<IMBExecutable>, Action, Action>(anim, callback, canceled)
            );
            return this;
        }

        public void Execute(Action callback = null, Action canceled = null)
        {
            this.callback = callback;
            this.callbackCanceled = canceled;

            ExecuteNext();
        }

        public void Cancel()
        {
            if (current != null)
            {
                current.Cancel();
                current = null;
            }
        }

        private void ExecuteNext()
        {
            // Execute needs at least one queued step, because Dequeue on an empty Queue throws
            // InvalidOperationException.
            var args = animations.Dequeue();

            // The factory runs only at this point, so each step's animation is built from the
            // state left by the steps before it.
            current = args.Item1();
            current.Execute(
                () => OnAnimationCompleted(args.Item2),
                () => OnAnimationCanceled(args.Item3)
            );
        }

        private void OnAnimationCompleted(Action callback)
        {
            InvokeCallback(callback);

            current = null;

            // Example: with three steps queued, Execute dequeues the first and each completion
            // dequeues one more; after the third, Count is 0, so completed is set and the chain
            // callback runs once.
            if (animations.Count == 0)
            {
                completed = true;
                InvokeCallback(this.callback);
            }
            else
            {
                ExecuteNext();
            }
        }

        private void OnAnimationCanceled(Action callback)
        {
            // Steps still in the queue are not removed here.
            canceled = true;
            InvokeCallback(callback);
            InvokeCallback(callbackCanceled);
        }

        private void InvokeCallback(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
