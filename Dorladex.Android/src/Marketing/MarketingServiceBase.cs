/*
 * Ties Mixpanel analytics and in-app notifications to the client's sign-in state. A listener on
 * the client's Status property creates a Mixpanel instance through the platform factory on
 * sign-in. It tears that instance down on sign-out and detaches the settings and session handlers.
 * While the instance is active, client settings and the push channel URI are mirrored into
 * Mixpanel. The latest takeover and mini notifications are held in two fields, loaded first from
 * cached copies in local settings and then from Mixpanel updates, and every change is written back
 * to that cache. Marking a notification as seen reports it to Mixpanel and clears both the field
 * and its cached copy.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Models.Core;
using Mixpanel;

namespace Dorladex.Marketing
{
	public abstract class MarketingServiceBase : IMarketingService
	{
		//Members

		private static readonly Regex NoticeIconRegex = RegexUtility.CreateCaseInsensitive(@"icon_([a-z]+)");
		/// <summary>
		/// Cached notifications are restored on sign-in only while their Updated stamp is within
		/// this span.
		/// </summary>
		private static readonly TimeSpan CacheLifetime = TimeSpan.FromDays(5);

		private DorladexClient client;
		private DorladexLogger logger;
		private Mixpanel.Mixpanel mixpanel;
		private MarketingNotification notificationFull;
		private MarketingNotification notificationMini;

		//External

		public MarketingServiceBase(DorladexClient client, DorladexLogger logger)
		{
			this.client = client;
			// Status changes reported here are the only trigger that starts or stops Mixpanel.
			this.client.PropertyChanged += OnClientPropertyChanged;
			this.logger = logger;
		}

		public MarketingNotification GetFullNotification()
		{
			return notificationFull;
		}

		public MarketingNotification GetMiniNotification()
		{
			return notificationMini;
		}

		/// <summary>
		/// If Mixpanel is inactive, only the callback runs. Otherwise the cached copy is
		/// overwritten with an unavailable notification even when none was held in memory, so the
		/// next sign-in cannot restore it.
		/// </summary>
		public void MarkFullNotificationAsSeen(Action callback)
		{
			if (mixpanel != null)
			{
				if (notificationFull != null)
				{
					mixpanel.MarkNotificationAsSeen(notificationFull.Id);

					notificationFull = null;
				}

				client.UpdateLocalSettings(marketingFullNotification: CreateEmptyNotification());
			}

			if (callback != null)
				callback();
		}

		public void MarkMiniNotificationAsSeen(Action callback)
		{
			if (mixpanel != null)
			{
				if (notificationMini != null)
				{
					mixpanel.MarkNotificationAsSeen(notificationMini.Id);

					notificationMini = null;
				}

				client.UpdateLocalSettings(marketingMiniNotification: CreateEmptyNotification());
			}

			if (callback != null)
				callback();
		}

		//Helpers

		protected abstract Mixpanel.Mixpanel CreateMixpanelInstance(string token);

		/// <summary>
		/// Runs on both SigningOut and SignedOut, so it can run twice in a row. The null check
		/// skips the Mixpanel teardown on the second pass, and removing handlers that are not
		/// attached has no effect.
		/// </summary>
		private void DisposeMixpanel()
		{
			if (mixpanel != null)
			{
				// The push token is removed and queued data flushed before Reset. Clearing the
				// field lets a later sign-in build a fresh instance.
				mixpanel.RemovePushNotificationToken();
				mixpanel.Flush(null);
				mixpanel.Reset();

				mixpanel = null;
			}

			client.Settings.PropertyChanged -= OnClientSettingChanged;
			client.Session.PropertyChanged -= OnClientSessionChanged;

			// Only the in-memory notifications are dropped. Cached copies remain in local settings
			// and can be restored at the next sign-in if they are still within CacheLifetime.
			notificationFull = null;
			notificationMini = null;
		}

		private void InitializeMixpanel()
		{
			// Because of this guard, a repeated SignedIn status neither creates a second instance
			// nor attaches the handlers twice.
			if (mixpanel == null)
			{
				// The Integration local setting selects the sandbox token instead of the
				// production one.
				string mixpanelToken = client.LocalSettings.Integration
					? AppInfo.MixpanelSandboxToken
					: AppInfo.MixpanelProductionToken;

				mixpanel = CreateMixpanelInstance(mixpanelToken);

				// A failed creation leaves no handlers attached, so later setting and session
				// changes are ignored.
				if (mixpanel == null)
					return;

				mixpanel.Updated += OnMixpanelUpdated;
				mixpanel.SetIdentity(client.Session.UserId);
				mixpanel.SetShowNotificationOnActive(false);

				var settings = client.Settings;

				settings.PropertyChanged += OnClientSettingChanged;

				var session = client.Session;

				session.PropertyChanged += OnClientSessionChanged;

				// Every current setting is pushed once here, apart from the names IncludeProperty
				// rejects. Later changes arrive through OnClientSettingChanged.
				foreach (var item in settings.GetAllSettings())
				{
					if (IncludeProperty(item.Key))
						mixpanel.SetProperty(item.Key, item.Value);
				}

				if (!string.IsNullOrEmpty(session.ChannelUri))
					mixpanel.AddPushNotificationToken(session.ChannelUri);

				mixpanel.SetProperty("$created", settings.Created);

				mixpanel.SetFlushInterval(60);

				// The cache is loaded before asking Mixpanel, so an update result, when it
				// arrives, replaces the cached notifications. Surveys delivered with that result
				// are ignored.
				PopulateFromCache();

				mixpanel.CheckForUpdates((notifications, surveys) => PopulateFromUpdate(notifications));
			}
		}

		private void PopulateFromCache()
		{
			var symbiontSettings = client.LocalSettings;
			MarketingNotification full = symbiontSettings.MarketingFullNotification;
			MarketingNotification mini = symbiontSettings.MarketingMiniNotification;

			if (full.Available && full.Updated.IsWithin(CacheLifetime))
				notificationFull = full;

			if (mini.Available && mini.Updated.IsWithin(CacheLifetime))
				notificationMini = mini;
		}

		/// <summary>
		/// Only the first takeover and the first mini notification are used. When a type is absent,
		/// the held notification and its cached copy are cleared, but only if something was held,
		/// so repeated empty updates write nothing.
		/// </summary>
		private void PopulateFromUpdate(InAppNotification[] notifications)
		{
			InAppNotification full = notifications.FirstOrDefault(n => n.Type == InAppNotificationType.Takeover);
			InAppNotification mini = notifications.FirstOrDefault(n => n.Type == InAppNotificationType.Mini);

			if (full == null)
			{
				if (notificationFull != null)
				{
					notificationFull = null;

					client.UpdateLocalSettings(marketingFullNotification: CreateEmptyNotification());
				}
			}
			else
			{
				// A present notification is always rewritten to the cache with a fresh Updated
				// stamp, which restarts its cache lifetime.
				notificationFull = ToMarketingNotification(full);
				
				client.UpdateLocalSettings(marketingFullNotification: notificationFull);
			}

			if (mini == null)
			{
				if (notificationMini != null)
				{
					notificationMini = null;

					client.UpdateLocalSettings(marketingMiniNotification: CreateEmptyNotification());
				}
			}
			else
			{
				notificationMini = ToMarketingNotification(mini);
				
				client.UpdateLocalSettings(marketingMiniNotification: notificationMini);
			}
		}

		/// <summary>
		/// Converted notifications are always marked Available and stamped with the current UTC
		/// time. Their icon is derived from the image URL.
		/// </summary>
		private MarketingNotification ToMarketingNotification(InAppNotification notification)
		{
			return new MarketingNotification
			{
				ActionText = notification.CallToAction,
				ActionUrl = notification.CallToActionUrl,
				Available = true,
				Content = notification.Body,
				Id = notification.Id,
				ImageUrl = notification.ImageUrl,
				NoticeIcon = ToNoticeIcon(notification.ImageUrl),
				Title = notification.Title,
				Updated = DateTime.UtcNow
			};
		}

		/// <summary>
		/// The captured name is compared case-sensitively. An empty URL, a URL with no match, or an
		/// unknown name falls back to Symbiont. Example: a URL ending in icon_chat.png captures
		/// chat and yields Chat.
		/// </summary>
		private NoticeIcon ToNoticeIcon(string url)
		{
			if (!string.IsNullOrEmpty(url))
			{
				Match match = NoticeIconRegex.Match(url);

				if (match != null && match.Success)
				{
					switch (match.Groups[1].Value)
					{
						case "megaphone": return NoticeIcon.Megaphone;
						case "checkmark": return NoticeIcon.Checkmark;
						case "phone": return NoticeIcon.Phone;
						case "chat": return NoticeIcon.Chat;
						case "star": return NoticeIcon.Star;
					}
				}
			}

			return NoticeIcon.Symbiont;
		}

		/// <summary>
		/// Written to local settings to clear a cached slot. Because Available is false,
		/// PopulateFromCache never restores it.
		/// </summary>
		private MarketingNotification CreateEmptyNotification()
		{
			return new MarketingNotification
			{
				Available = false,
				Updated = DateTime.UtcNow
			};
		}

		//Events

		private void OnClientPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only Status changes matter, and statuses other than the three below are ignored.
			if (e.PropertyName == "Status")
			{
				switch (client.Status)
				{
					case DorladexClientStatus.SignedIn:
						logger.LogInfo("MarketingService", "Client.Status=SignedIn; Setting user identity ({0})", client.Session.UserId);
						
						InitializeMixpanel();
						break;

					// SigningOut and SignedOut both tear Mixpanel down, so whichever arrives first
					// stops tracking.
					case DorladexClientStatus.SigningOut:
						logger.LogInfo("MarketingService", "Client.Status=SigningOut; Clearing user identity");
						
						DisposeMixpanel();
						break;

					case DorladexClientStatus.SignedOut:
						logger.LogInfo("MarketingService", "Client.Status=SignedOut; Clearing user identity");
						
						DisposeMixpanel();
						break;
				}
			}
		}

		private void OnClientSettingChanged(object sender, PropertyChangedEventArgs e)
		{
			if (mixpanel != null)
			{
				// The cast holds because this handler is attached only to client.Settings.
				var settings = (Settings)sender;

				if (IncludeProperty(e.PropertyName))
					mixpanel.SetProperty(e.PropertyName, settings.GetSettingValue(e.PropertyName));
			}
		}

		private void OnClientSessionChanged(object sender, PropertyChangedEventArgs e)
		{
			if (mixpanel != null)
			{
				var session = (Session)sender;

				if (e.PropertyName == "ChannelUri")
				{
					// The old token is always removed first, so an empty new ChannelUri leaves
					// Mixpanel with no push token.
					mixpanel.RemovePushNotificationToken();

					if (!string.IsNullOrEmpty(session.ChannelUri))
						mixpanel.AddPushNotificationToken(session.ChannelUri);
				}
			}
		}

		/// <summary>
		/// The listed names are never sent to Mixpanel, either at initialization or when they
		/// change. Any other setting name passes through.
		/// </summary>
		private static bool IncludeProperty(string propertyName)
		{
			return propertyName != "AddServiceViewed"
				&& propertyName != "AskIntentChoices"
				&& propertyName != "EmailAddress"
				&& propertyName != "Profile"
				&& propertyName != "Username"
				&& propertyName != "UsernamePending";
		}

		/// <summary>
		/// Updates raised by Mixpanel take the same path as the initial CheckForUpdates result.
		/// </summary>
		private void OnMixpanelUpdated(object sender, MixpanelEventArgs e)
		{
			PopulateFromUpdate(e.Notifications);
		}
	}
}
