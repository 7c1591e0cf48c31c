/*
 * Contract for a startable, cancelable, disposable animation that has a delay and raises an end
 * event.
 */
using System;

namespace Dorladex.Controls {
  internal interface IMBAnimation : IDisposable {
    event EventHandler AnimationEnd;

    int Delay { get; set; }

    bool Canceled { get; }

    void Cancel();
    
    void Start();
  }
}
