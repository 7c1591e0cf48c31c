using System;
using Dorladex.Logging;
using System.CodeDom.Compiler;
using System.Threading;
using Android.Content;
using Dorladex.Scheduling;

namespace Dorladex
{
	/// <summary>
	/// Pushes an unread count to home-screen launcher badges. It sends each launcher's own
	/// broadcast, or a content-provider insert for Nova. Update drops repeated counts and queues at
	/// most one thread-pool job at a time. That job calls the six launcher-specific senders in
	/// turn. Each sender catches and logs its own exceptions, so one failing launcher never stops
	/// the rest.
	/// </summary>
	internal class BadgeUpdater
	{
		/// <summary>
		/// The launch activity named to Apex, Nova, HTC, Sony and the LG/Samsung action so they
		/// attach the badge to that icon.
		/// </summary>
		static readonly string LaunchIntentClassName = "com.dorladex.android.SplashActivity";

		readonly DorladexLogger logger;
		readonly Context context;
		readonly string packageName;

		int count;
		bool updateScheduled;

		public BadgeUpdater (DorladexLogger logger, Context context)
		{
			this.logger = logger;
			this.context = context;
			this.packageName = context.PackageName;

			// -1 cannot be a real count, so the first Update with any count of zero or more always
			// sends.
			count = -1;
		}

		public void Update (int count)
		{
			if (this.count != count) {
				this.count = count;
				logger.LogInfo (nameof(BadgeUpdater), "Updating badge. Count={0}", count);

				// While a job is pending, later counts only update the field; that job still sends
				// the count it captured when it was queued.
				if (!updateScheduled) {
					updateScheduled = true;

					// The lambda captures the parameter, not the field, so the value sent is fixed
					// at queue time.
					ThreadPool.QueueUserWorkItem (state => {
						UpdateAdw (count);
						UpdateApex (count);
						UpdateHtc (count);
						UpdateLgSamsung (count);
						UpdateNova (count);
						UpdateSony (count);
						// Reached after all six senders return, because each one swallows its
						// exceptions; this allows the next changed count to queue a new job.
						updateScheduled = false;
					});
				}
			}
		}

		void UpdateAdw (int count)
		{
			try {
				var intent = new Intent ("org.adw.launcher.counter.SEND");
				intent.PutExtra ("PNAME", packageName);
				intent.PutExtra ("COUNT", count);
				context.SendBroadcast (intent);
			} catch (Exception ex) {
				logger.LogException (nameof(BadgeUpdater), ex, "Failed to update ADW Launcher badge.");
			}
		}

		void UpdateApex (int count)
		{
			try {
				var intent = new Intent ("com.anddoes.launcher.COUNTER_CHANGED");
				intent.PutExtra ("package", packageName);
				intent.PutExtra ("class", LaunchIntentClassName);
				intent.PutExtra ("count", count);
				context.SendBroadcast (intent);
			} catch (Exception ex) {
				logger.LogException (nameof(BadgeUpdater), ex, "Failed to update Apex Launcher badge.");
			}
		}

		void UpdateNova (int count)
		{
			try {
				// Nova takes the count through its content provider rather than a broadcast, keyed
				// by "package/activity".
				var uri = Android.Net.Uri.Parse ("content://com.teslacoilsw.notifier/unread_count");
				var contentResolver = context.ContentResolver;
				var contentValues = new ContentValues ();
				contentValues.Put ("tag", packageName + "/" + LaunchIntentClassName);
				contentValues.Put ("count", count);
				contentResolver.Insert (uri, contentValues);
			} catch (Java.Lang.IllegalArgumentException) {
				// Nova Launcher is not installed, so we don't log this error.
			} catch (Exception ex) {
				logger.LogException (nameof(BadgeUpdater), ex, "Failed to update Nova Launcher badge.");
			}
		}

		void UpdateHtc (int count)
		{
			try {
				var intent = new Intent ("com.htc.launcher.action.UPDATE_SHORTCUT");
				intent.PutExtra ("packagename", packageName);
				intent.PutExtra ("count", count);
				context.SendBroadcast (intent);

				// The same package and activity pair, flattened to its short string form for the
				// SET_NOTIFICATION extra.
				var componentName = new ComponentName (packageName, LaunchIntentClassName);

				var setNotificationIntent = new Intent ("com.htc.launcher.action.SET_NOTIFICATION");
				setNotificationIntent.PutExtra ("com.htc.launcher.extra.COMPONENT", componentName.FlattenToShortString ());
				setNotificationIntent.PutExtra ("com.htc.launcher.extra.COUNT", count);
				context.SendBroadcast (setNotificationIntent);
			} catch (Exception ex) {
				logger.LogException (nameof(BadgeUpdater), ex, "Failed to update HTC Sense Launcher badge.");
			}
		}

		void UpdateSony (int count)
		{
			try {
				var intent = new Intent ("com.sonyericsson.home.action.UPDATE_BADGE");
				intent.PutExtra ("com.sonyericsson.home.intent.extra.badge.PACKAGE_NAME", packageName);
				intent.PutExtra ("com.sonyericsson.home.intent.extra.badge.ACTIVITY_NAME", LaunchIntentClassName);
				// A count of zero sets SHOW_MESSAGE to false. The count itself is sent as
				// invariant-culture text.
				intent.PutExtra ("com.sonyericsson.home.intent.extra.badge.SHOW_MESSAGE", count != 0);
				intent.PutExtra ("com.sonyericsson.home.intent.extra.badge.MESSAGE", count.ToString (System.Globalization.CultureInfo.InvariantCulture));
				context.SendBroadcast (intent);
			} catch (Exception ex) {
				logger.LogException (nameof(BadgeUpdater), ex, "Failed to update Sony badge.");
			}
		}

		void UpdateLgSamsung (int count)
		{
			try {
				var intent = new Intent ("android.intent.action.BADGE_COUNT_UPDATE");
				intent.PutExtra ("badge_count", count);
				intent.PutExtra ("badge_count_package_name", packageName);
				intent.PutExtra ("badge_count_class_name", LaunchIntentClassName);
				context.SendBroadcast (intent);
			} catch (Exception ex) {
				logger.LogException (nameof(BadgeUpdater), ex, "Failed to update LG/Samsung badge.");
			}
		}
	}
}
