/*
 * Contract for a cancelable step with an optional delay and an interpolator, run by Execute with
 * completion and cancellation callbacks.
 */
using System;

namespace Dorladex.Controls {
  internal interface IMBExecutable {
    TimeSpan? Delay { get; set; }

    IMBInterpolator Interpolator { get; set; }

    bool IsCanceled { get; }

    bool IsCompleted { get; }

    void Cancel();

    void Execute(Action completed, Action canceled);
  }
}
