// Stand-in for the Mixpanel SDK's Mixpanel class (Mixpanel), which Dorladex.Analytics.AnalyticsService and
// Dorladex.Marketing.MarketingServiceBase track events and people properties with. No Mixpanel service is reached:
// events wait in a queue as the SDK keeps them, and a flush writes them to the Android log; no in-app notifications
// are ever delivered.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;

namespace Mixpanel
{
	public class Mixpanel
	{
		private const string Tag = "Mixpanel";

		private static readonly Dictionary<string, Mixpanel> instances = new Dictionary<string, Mixpanel>();

		private readonly string token;
		private readonly List<string> queue = new List<string>();
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		private string identity;
		private string pushToken;
		private bool showNotificationOnActive = true;
		private TimeSpan flushInterval = TimeSpan.FromSeconds(60);
		private DateTime queuedSince;

		private Mixpanel(string token)
		{
			this.token = token;
		}

		public event EventHandler<MixpanelEventArgs> Updated;

		/// <summary>
		/// One instance per project token, as the SDK keeps them.
		/// </summary>
		public static Mixpanel GetInstance(Context context, string token)
		{
			if (string.IsNullOrEmpty(token))
			{
				throw new ArgumentException("A Mixpanel project token is required.", nameof(token));
			}

			lock (instances)
			{
				if (!instances.TryGetValue(token, out var instance))
				{
					instance = new Mixpanel(token);
					instances[token] = instance;
				}

				return instance;
			}
		}

		public void SetIdentity(string distinctId)
		{
			identity = distinctId;
		}

		public void SetShowNotificationOnActive(bool show)
		{
			showNotificationOnActive = show;
		}

		public void SetProperty(string name, object value)
		{
			properties[name] = value;
			Enqueue("$set " + name + "=" + value);
		}

		public void AddPushNotificationToken(string token)
		{
			pushToken = token;
			Enqueue("$union $android_devices=" + token);
		}

		public void RemovePushNotificationToken()
		{
			if (pushToken != null)
			{
				Enqueue("$remove $android_devices=" + pushToken);
				pushToken = null;
			}
		}

		public void SetFlushInterval(int seconds)
		{
			flushInterval = TimeSpan.FromSeconds(seconds);
		}

		public void LogEvent(string name)
		{
			Enqueue(name);
		}

		public void LogEvent(string name, Dictionary<string, string> parameters)
		{
			Enqueue(name + " " + string.Join(", ", parameters.Select(pair => pair.Key + "=" + pair.Value)));
		}

		/// <summary>
		/// Sends what is queued: here, writes it to the log.
		/// </summary>
		public void Flush(Action callback)
		{
			string[] pending;
			lock (queue)
			{
				pending = queue.ToArray();
				queue.Clear();
			}

			foreach (var line in pending)
			{
				Log.Debug(Tag, line);
			}

			callback?.Invoke();
		}

		/// <summary>
		/// Forgets the identity, the people properties and what is still queued.
		/// </summary>
		public void Reset()
		{
			lock (queue)
			{
				queue.Clear();
			}

			identity = null;
			pushToken = null;
			properties.Clear();
		}

		/// <summary>
		/// Hands back the in-app notifications and surveys waiting for the user: none reach this device.
		/// </summary>
		public void CheckForUpdates(Action<InAppNotification[], Survey[]> callback)
		{
			callback(new InAppNotification[0], new Survey[0]);
		}

		/// <summary>
		/// Records that the notice was shown, as the SDK's campaign delivery event.
		/// </summary>
		public void MarkNotificationAsSeen(uint id)
		{
			Enqueue("$campaign_delivery campaign_id=" + id);
		}

		/// <summary>
		/// Queues a record under the current identity; the queue is flushed once its oldest record is older than
		/// the flush interval.
		/// </summary>
		private void Enqueue(string record)
		{
			bool due;
			lock (queue)
			{
				if (queue.Count == 0)
				{
					queuedSince = DateTime.UtcNow;
				}

				queue.Add("[" + token + "/" + (identity ?? "anonymous") + "] " + record);
				due = DateTime.UtcNow - queuedSince >= flushInterval;
			}

			if (due)
			{
				Flush(null);
			}
		}
	}
}
