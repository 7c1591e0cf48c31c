using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Dorladex.Client.Tests
{
	/// <summary>
	/// One thread with a SynchronizationContext, as the app's main looper: the client captures it and posts every
	/// reply back to it. Run starts work on the loop and waits until the work calls done.
	/// </summary>
	internal sealed class MainLoop : SynchronizationContext, IDisposable
	{
		private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		private readonly ConcurrentQueue<Exception> failures = new ConcurrentQueue<Exception>();
		private readonly Thread thread;
		private DateTime lastPost = DateTime.UtcNow;

		public MainLoop()
		{
			thread = new Thread(() =>
			{
				SetSynchronizationContext(this);
				foreach (var action in queue.GetConsumingEnumerable())
				{
					try
					{
						action();
					}
					catch (Exception ex)
					{
						failures.Enqueue(ex);
					}
				}
			}) { IsBackground = true, Name = "main" };
			thread.Start();
		}

		/// <summary>Work posted after the loop ended (a late reply or file write of a finished test) is dropped.</summary>
		public override void Post(SendOrPostCallback d, object state)
		{
			lastPost = DateTime.UtcNow;
			try
			{
				queue.Add(() => d(state));
			}
			catch (InvalidOperationException)
			{
			}
		}

		public override void Send(SendOrPostCallback d, object state) => Run<object>(done => { d(state); done(null); });

		public override SynchronizationContext CreateCopy() => this;

		/// <summary>Runs start on the loop and returns what it hands to done, or fails after the timeout.</summary>
		public T Run<T>(Action<Action<T>> start, int timeoutSeconds = 20)
		{
			var result = default(T);
			using (var finished = new ManualResetEventSlim())
			{
				queue.Add(() => start(value => { result = value; finished.Set(); }));
				var deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
				while (!finished.Wait(50))
				{
					if (!failures.IsEmpty || DateTime.UtcNow > deadline)
						break;
				}
				Exception error;
				if (failures.TryDequeue(out error))
					throw new Exception("Failed on the main loop", error);
				if (!finished.IsSet)
					throw new TimeoutException("The client did not call back.");
			}
			return result;
		}

		/// <summary>
		/// Ends the loop once the client has been quiet for a moment, so file writes it still had under way finish
		/// before the next test empties the storage.
		/// </summary>
		public void Dispose()
		{
			var deadline = DateTime.UtcNow.AddSeconds(5);
			while (DateTime.UtcNow < deadline && (queue.Count > 0 || DateTime.UtcNow - lastPost < TimeSpan.FromMilliseconds(300)))
				Thread.Sleep(50);
			queue.CompleteAdding();
		}
	}
}
