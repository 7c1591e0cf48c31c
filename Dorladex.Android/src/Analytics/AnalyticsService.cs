/*
 * Forwards analytics calls from the base class to Facebook app events, Mixpanel, and an AdWords
 * conversion request sent through the client. Generic events go to both Facebook and Mixpanel.
 * Activation goes only to Facebook, bill payments to the AdWords request, and push opens only to
 * Mixpanel. The Facebook and Mixpanel loggers are created on first use and cached in fields.
 * Advertising-ID lookups run on a thread-pool thread, and their results are posted back to the
 * synchronization context captured when the call was made.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.Gms.Ads.Identifier;
using Android.Gms.Common;
using Android.Runtime;
using Java.IO;
using Dorladex.Logging;
using Xamarin.Facebook;
using Xamarin.Facebook.AppEvents;

namespace Dorladex.Analytics
{
	internal sealed class AnalyticsService : AnalyticsServiceBase
	{
		private DorladexClient client;
		private AppEventsLogger facebook;
		private DorladexLogger logger;
		private Mixpanel.Mixpanel mixpanel;
		
		public AnalyticsService(DorladexClient client, DorladexLogger logger)
		{
			this.client = client;
			this.logger = logger;
		}
		
		protected override void LogEvent(string name)
		{
			LogFacebookEvent(name);
			LogMixpanelEvent(name);
		}
		
		protected override void LogEvent(string name, Dictionary<string, string> parameters)
		{
			// The Facebook path takes object values before they become a bundle, so the string
			// values are copied into an object-valued dictionary with the same keys.
			var facebookParameters = parameters.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value);
			
			LogFacebookEvent(name, facebookParameters);
			LogMixpanelEvent(name, parameters);
		}
		
		protected override void LogActivation()
		{
			LogFacebookActivation();
		}
		
		protected override void LogBillPay(decimal amount)
		{
			LogAdWordsBillPay(amount);
		}
		
		protected override void LogNewInstall()
		{
			LogAdWordsNewInstall();
		}
		
		public override void LogPushNotification(string messageId, string campaignId)
		{
			LogMixpanelPushNotification(messageId, campaignId);
		}
		
		public override void UpdateIdentity()
		{
			// Advertising IDs are refreshed only once the session has a user ID. Without one, the
			// call does nothing.
			if (client.Session.UserId != null)
			{
				UpdateAdvertisingIds();
			}
		}
		
		private void UpdateAdvertisingIds()
		{
			// Captured on the calling thread so that the client update runs back on it, while the
			// blocking advertising-ID lookup runs on the pool.
			SynchronizationContext syncCtx = SynchronizationContext.Current;
			
			ThreadPool.QueueUserWorkItem(o => {
				try
				{
					var advertisingId = AdvertisingIdClient.GetAdvertisingIdInfo(Android.App.Application.Context).Id;
				
					syncCtx.Post(() => {
						// The client is called only when the looked-up ID differs from the one
						// stored for the current device.
						if (client.Session.CurrentDevice.AdvertisingId != advertisingId)
						{
							client.UpdateAdvertisingIds(advertisingId);
						}
					});
				}
				catch (System.IO.IOException ex)
				{
					// I/O and Play services failures are only logged. Any other exception reaches
					// the last catch and is recorded on the client instead.
					logger.LogException("AnalyticsService", ex, "Unable to update advertising IDs");
				}
				catch (Java.IO.IOException ex)
				{
					logger.LogException("AnalyticsService", ex, "Unable to update advertising IDs");
				}
				catch (GooglePlayServicesNotAvailableException ex)
				{
					logger.LogException("AnalyticsService", ex, "Unable to update advertising IDs");
				}
				catch (GooglePlayServicesRepairableException ex)
				{
					logger.LogException("AnalyticsService", ex, "Unable to update advertising IDs");
				}
				catch (System.Exception ex)
				{
					// Unexpected failures are stored as their full string form, since an exception
					// escaping a pool thread would end the process.
					client.AddError(ex.ToString());
				}
			});
		}

		private void LogAdWordsNewInstall()
		{
		}
		
		private void LogAdWordsBillPay(decimal amount)
		{
			SynchronizationContext syncCtx = SynchronizationContext.Current;

			ThreadPool.QueueUserWorkItem(o => {
				try
				{
					// A single lookup yields both the ID and the limit-ad-tracking flag, and the
					// flag is sent as "1" or "0".
					var info             = AdvertisingIdClient.GetAdvertisingIdInfo(Android.App.Application.Context);
					var advertisingId    = info.Id;
					var limitAdTracking  = info.IsLimitAdTrackingEnabled;
					
					syncCtx.Post(() => {
						// The amount uses the invariant culture, so 12.50m is sent as "12.50" even
						// on a device whose locale uses a decimal comma.
						client.SendAdwordsPayBill(
							AppInfo.AdwordsConversionId,
							AppInfo.AdwordsPayBillLabel,
							advertisingId,
							AppInfo.PackageId,
							"advertisingid",
							limitAdTracking ? ("1") : ("0"),
							AppInfo.Version,
							amount.ToString(CultureInfo.InvariantCulture));
					});
				}
				catch (System.IO.IOException ex)
				{
					logger.LogException("AnalyticsService", ex, "Unable to log AdWords conversion");
				}
				catch (Java.IO.IOException ex)
				{
					logger.LogException("AnalyticsService", ex, "Unable to log AdWords conversion");
				}
				catch (GooglePlayServicesNotAvailableException ex)
				{
					logger.LogException("AnalyticsService", ex, "Unable to log AdWords conversion");
				}
				catch (GooglePlayServicesRepairableException ex)
				{
					logger.LogException("AnalyticsService", ex, "Unable to log AdWords conversion");
				}
				catch (System.Exception ex)
				{
					client.AddError(ex.ToString());
				}
			});
		}
		
		private AppEventsLogger GetFacebookInstance()
		{
			// Created on first use and cached for every later call.
			if (facebook == null)
			{
				facebook = AppEventsLogger.NewLogger(Android.App.Application.Context);
			}
			
			return facebook;
		}

		private void LogFacebookActivation()
		{
			var app = DorladexApplication.Current;
			FacebookSdk.ApplicationName = AppInfo.FullName;
			AppEventsLogger.ActivateApp(app);
		}

		private void LogFacebookEvent(string name)
		{
			var facebook = GetFacebookInstance();
			
			if (facebook != null)
			{
				facebook.LogEvent(name);
			}
		}
		
		private void LogFacebookEvent(string name, Dictionary<string, object> parameters)
		{
			var facebook = GetFacebookInstance();
			
			if (facebook != null)
			{
				facebook.LogEvent(name, parameters.ToBundle());
			}
		}
		
		private Mixpanel.Mixpanel GetMixpanelInstance()
		{
			if (mixpanel == null)
			{
				// The integration setting selects the sandbox token. Because the choice is made
				// only on first creation, later changes to the setting do not affect the cached
				// instance.
				var token = client.LocalSettings.Integration ? AppInfo.MixpanelSandboxToken : AppInfo.MixpanelProductionToken;
				
				try
				{
					mixpanel = Mixpanel.Mixpanel.GetInstance(Android.App.Application.Context, token);
				}
				catch (Exception ex)
				{
					// If creation throws, the field stays null. Callers then skip their event, and
					// the next call tries to create the instance again.
					logger.LogException("AnalyticsService", ex, "Failed to instantiate Mixpanel instance.");
				}
			}

			return mixpanel;
		}

		private void LogMixpanelEvent(string name)
		{
			var mixpanel = GetMixpanelInstance();
			
			if (mixpanel != null)
			{
				mixpanel.LogEvent(name);
			}
		}
		
		private void LogMixpanelEvent(string name, Dictionary<string, string> parameters)
		{
			var mixpanel = GetMixpanelInstance();
			
			if (mixpanel != null)
			{
				mixpanel.LogEvent(name, parameters);
			}
		}
		
		private void LogMixpanelPushNotification(string messageId, string campaignId)
		{
			// Push opens are logged as Mixpanel's "$app_open" event, tagged with the message and
			// campaign IDs.
			var parameters = new Dictionary<string, string> {
				{ "message_id", messageId },
				{ "campaign_id", campaignId },
			};

			var mixpanel = GetMixpanelInstance();
			
			if (mixpanel != null)
			{
				mixpanel.LogEvent("$app_open", parameters);
			}
		}
	}
}
