// Stand-in for the Mixpanel SDK's Mixpanel class (Mixpanel), which Dorladex.Analytics.AnalyticsService and
// Dorladex.Marketing.MarketingServiceBase track events and people properties with. No Mixpanel service is reached:
// events wait in a queue as the SDK keeps them, and a flush writes them to the Android log. The in-app notifications
// the project's Mixpanel campaigns would send are those in mixpanel.json of the device's data folder (a JSON array of
// {id, type ("Mini" or "Takeover"), title, body, imageUrl, callToAction, callToActionUrl}); one marked seen is
// recorded in mixpanel-seen.txt there and, as Mixpanel's campaign delivery, not handed back again.
using System;
using System.Collections.Generic;
using System.IO;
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
		private readonly string dataFolder;
		private readonly List<string> queue = new List<string>();
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		private string identity;
		private string pushToken;
		private bool showNotificationOnActive = true;
		private TimeSpan flushInterval = TimeSpan.FromSeconds(60);
		private DateTime queuedSince;

		private Mixpanel(string token, string dataFolder)
		{
			this.token = token;
			this.dataFolder = dataFolder;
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
					instance = new Mixpanel(token, context.FilesDir.Parent);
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
		/// Hands back the in-app notifications waiting for the user (those of mixpanel.json not yet seen), and no
		/// surveys.
		/// </summary>
		public void CheckForUpdates(Action<InAppNotification[], Survey[]> callback)
		{
			var path = Path.Combine(dataFolder, "mixpanel.json");
			var seen = Path.Combine(dataFolder, "mixpanel-seen.txt");
			var seenIds = File.Exists(seen) ? File.ReadAllLines(seen) : new string[0];
			var notifications = !File.Exists(path) ? new InAppNotification[0] : Newtonsoft.Json.JsonConvert
				.DeserializeObject<InAppNotification[]>(File.ReadAllText(path))
				.Where(n => !seenIds.Contains(n.Id.ToString()))
				.ToArray();
			callback(notifications, new Survey[0]);
		}

		/// <summary>
		/// Records that the notice was shown, as the SDK's campaign delivery event; Mixpanel sends it no more.
		/// </summary>
		public void MarkNotificationAsSeen(uint id)
		{
			File.AppendAllLines(Path.Combine(dataFolder, "mixpanel-seen.txt"), new[] { id.ToString() });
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
