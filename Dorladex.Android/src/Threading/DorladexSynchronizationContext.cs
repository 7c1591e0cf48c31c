/*
 * Wraps the application's synchronization context and changes only Post. A call made on the main
 * thread is first queued on the main looper's handler, so the callback runs only after the
 * caller's current main-thread message finishes. Other calls, and every Send, go straight through.
 */
using System.Threading;
using Android.App;
using Android.OS;

namespace Dorladex.Threading
{
	internal sealed class DorladexSynchronizationContext : SynchronizationContext
	{
		private readonly SynchronizationContext syncCtx;
		private readonly Handler handler;

		public DorladexSynchronizationContext()
		{
			syncCtx = Application.SynchronizationContext;
			handler = new Handler(Looper.MainLooper);
		}

		public override void OperationStarted()
		{
			syncCtx.OperationStarted();
		}

		public override void OperationCompleted()
		{
			syncCtx.OperationCompleted();
		}

		public override SynchronizationContext CreateCopy()
		{
			return new DorladexSynchronizationContext();
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			if (Looper.MainLooper == Looper.MyLooper())
			{
				handler.Post(() => syncCtx.Post(d, state));
				return;
			}

			syncCtx.Post(d, state);
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			syncCtx.Send(d, state);
		}
	}
}
