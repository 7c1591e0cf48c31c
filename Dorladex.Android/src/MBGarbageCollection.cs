using System;
using Dorladex.Scheduling;

namespace Dorladex
{
	/// <summary>
	/// Debounces explicit collections to at most one per two-second window.
	/// </summary>
	static class MBGarbageCollection
	{
		static bool scheduled;

		public static void Schedule ()
		{
			// We don't want to force the collector to collect memory too often since it could harm performance,
			// but while social sharing on Android, we receive notifications before even reporting a failure.
			// This makes the plugin believe the sharing got successful while it shouldn't be considered a success.
			// That's why we need to "somehow" schedule the GC.

			// https://bugzilla.xamarin.com/show_bug.cgi?id=34912

			if (scheduled == false) {
				scheduled = true;
				// Only one deferred collection is pending at a time; further calls inside the
				// window are absorbed by it.
				Scheduler.Defer (TimeSpan.FromSeconds (2), Collect);
			}
		}

		static void Collect ()
		{
			// Rechecked so that a collection can only run once per Schedule, even if Collect is
			// invoked again.
			if (scheduled == true) {
				scheduled = false;
				GC.Collect ();
			}
		}
	}
}
