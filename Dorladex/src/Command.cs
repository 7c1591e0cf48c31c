/*
 * Wraps an Action into a command whose Execute drops calls arriving within 300 ms of the last call
 * that ran; Command ignores the parameter, Command<T> casts it to T.
 */
using System;

namespace Dorladex
{
    public class Command : CommandBase, ICommand
    {
        private readonly Action callback;
        private DateTime lastExecuted;

        public Command(Action callback)
        {
            this.callback = callback;
        }

        public override void Execute(object parameter)
        {
            var now = DateTime.UtcNow;
            var duration = lastExecuted.AddMilliseconds(300);

            // lastExecuted starts at DateTime.MinValue, so the first call runs. After a run at 0
            // ms, a call at 250 ms is dropped without moving the window, and one at 301 ms runs.
            if (duration >= now)
            {
                return;
            }

            lastExecuted = now;

            callback();
        }
    }

    public class Command<T> : CommandBase, ICommand
    {
        private readonly Action<T> callback;
        private DateTime lastExecuted;

        public Command(Action<T> callback)
        {
            this.callback = callback;
        }

        public override void Execute(object parameter)
        {
            var now = DateTime.UtcNow;
            var duration = lastExecuted.AddMilliseconds(300);

            if (duration >= now)
            {
                return;
            }

            lastExecuted = now;

            callback((T)parameter);
        }
    }
}
