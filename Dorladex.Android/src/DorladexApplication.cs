using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Dorladex.Analytics;
using Dorladex.Apps;
using Dorladex.Authentication;
using Dorladex.Controllers;
using Dorladex.Controllers.Start;
using Dorladex.Controls;
using Dorladex.Credentials;
using Dorladex.Hosting;
using Dorladex.Logging;
using Dorladex.Marketing;
using Dorladex.Messaging;
using Dorladex.Models;
using Dorladex.Navigation;
using Dorladex.Notifications;
using Dorladex.Observers;
using Dorladex.Permissions;
using Dorladex.Threading;

namespace Dorladex
{
	/// <summary>
	/// The Android application. It builds the client, the navigator and the services when the
	/// process starts, and follows every controller's lifecycle calls to know the current screen
	/// and whether the app is in the foreground. Launches from the launcher, a deep link or a
	/// tapped notification are handed to the navigator once the client has loaded.
	/// </summary>
	[Application(AllowBackup = true, BackupAgent = typeof(DorladexBackupAgent))]
	internal sealed class DorladexApplication : Application, IApplication
	{
		private static DorladexApplication current;

		private DorladexLogger logger;
		private DorladexClient client;
		private Navigator navigator;
		private MessageBoxService messageBox;
		private AnalyticsService analytics;
		private AppService apps;
		private AuthenticationService authentication;
		private CredentialService credentials;
		private MarketingService marketing;
		private MessagingService messaging;
		private NotificationService notifications;
		private PermissionsService permissions;
		private ScreenshotObserver screenshotObserver;

		private DorladexController controller;
		private DorladexController resumedController;
		private readonly HashSet<DorladexController> startedControllers = new HashSet<DorladexController>();
		/// <summary>
		/// The process starts in the background; the first controller to start brings it forward.
		/// </summary>
		private bool isInBackground = true;
		private DateTime enteredBackground = DateTime.MinValue;
		private bool pinEntryPending;
		/// <summary>
		/// The launch intent already handled, so a launch screen resumed again (or brought back
		/// from the background before it moved on) does not navigate twice.
		/// </summary>
		private Intent launchIntent;

		public static DorladexApplication Current => current;

		/// <summary>
		/// The controller created or resumed last: the screen the user sees, or is about to.
		/// </summary>
		public DorladexController Controller => controller;

		public Stack<DorladexController> ControllerStack => navigator.ControllerStack;

		public DorladexClient Client => client;

		public MessagingService Messaging => messaging;

		public Navigator Navigator => navigator;

		INavigator IApplication.Navigator => navigator;

		public IMessageBoxService MessageBox => messageBox;

		public IAnalyticsService Analytics => analytics;

		public IAppService Apps => apps;

		public IAuthenticationService Authentication => authentication;

		public ICredentialService Credentials => credentials;

		public IMarketingService Marketing => marketing;

		public INotificationService Notifications => notifications;

		public IPermissionsService Permissions => permissions;

		public bool PinRequired { get; set; }

		/// <summary>
		/// True while no controller is started, that is while none of the app's screens is visible.
		/// </summary>
		public bool IsInBackground => isInBackground;

		/// <summary>
		/// True while a controller is resumed. A visible app can still be inactive, for example
		/// under a system dialog or between two screens.
		/// </summary>
		public bool IsActive => resumedController != null;

		public override void OnCreate()
		{
			base.OnCreate();

			current = this;

			// Scheduler and the messaging service post to the context of the thread that made them;
			// this one makes posts from the main thread wait for the next turn of the main loop.
			SynchronizationContext.SetSynchronizationContext(new DorladexSynchronizationContext());
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

			logger = new DorladexLogger();
			client = new DorladexClient(logger);
			// Every view model reads the application from here in its constructor.
			ApplicationHost.Application = this;

			analytics = new AnalyticsService(client, logger);
			navigator = new Navigator(this, analytics, client, logger);
			messageBox = new MessageBoxService(navigator);
			apps = new AppService(client, analytics, logger);
			authentication = new AuthenticationService(client, navigator, messageBox);
			credentials = new CredentialService();
			marketing = new MarketingService(client, logger);
			messaging = new MessagingService(this, logger);
			notifications = new NotificationService(messaging, client, logger, navigator, messageBox, analytics);
			permissions = new PermissionsService(this);
		}

		public void CopyToClipboard(string text)
		{
			MBDevice.CopyToClipboard(text);
		}

		public void OnControllerCreated(DorladexController controller)
		{
			this.controller = controller;
			navigator.OnControllerCreated(controller);
		}

		public void OnControllerDestroyed(DorladexController controller)
		{
			navigator.OnControllerDestroyed(controller);
			startedControllers.Remove(controller);
			if (resumedController == controller)
			{
				resumedController = null;
			}
			if (this.controller == controller)
			{
				this.controller = null;
			}
		}

		public void OnControllerStarted(DorladexController controller)
		{
			navigator.OnControllerStarted(controller);
			startedControllers.Add(controller);
			if (isInBackground)
			{
				isInBackground = false;
				OnEnteredForeground();
			}
			// Starts the Branch session; AppService does this once per process.
			apps.OnStarted(controller);
		}

		public void OnControllerStopped(DorladexController controller)
		{
			navigator.OnControllerStopped(controller);
			startedControllers.Remove(controller);
			if (startedControllers.Count == 0 && !isInBackground)
			{
				isInBackground = true;
				enteredBackground = DateTime.UtcNow;
				notifications.OnEnteredBackground();
				UpdateScreenshotObserver();
			}
		}

		public void OnControllerPaused(DorladexController controller)
		{
			if (resumedController == controller)
			{
				resumedController = null;
			}
		}

		public void OnControllerResumed(DorladexController controller)
		{
			this.controller = controller;
			resumedController = controller;
			navigator.OnControllerResumed(controller);
			UpdateScreenshotObserver();

			if (controller is SplashController)
			{
				OnLaunched(controller);
			}
			else if (controller is DeviceNotificationController)
			{
				OnNotificationLaunched(controller);
			}

			// Asked for after the launch's own navigation, which ViewPinEntry waits for.
			if (pinEntryPending)
			{
				pinEntryPending = false;
				navigator.ViewPinEntry(false);
			}
		}

		private void OnEnteredForeground()
		{
			analytics.OnActivated();

			// The PIN is asked for again when the app stayed in the background for at least the
			// PIN timeout. A fresh process has no time in the background: EntryPoint decides there.
			LocalSettings settings = client.LocalSettings;
			if (enteredBackground != DateTime.MinValue && settings.PinEnabled &&
				DateTime.UtcNow - enteredBackground >= TimeSpan.FromSeconds(settings.PinTimeout.GetSeconds()))
			{
				PinRequired = true;
				pinEntryPending = true;
			}
		}

		/// <summary>
		/// The media store's images are watched for screenshots while the app is in the foreground,
		/// the support prompt is enabled (Diagnostics) and the permission to read them is granted.
		/// </summary>
		private void UpdateScreenshotObserver()
		{
			bool enabled = !isInBackground && !client.LocalSettings.SupportScreenshotDisabled && permissions.HasPermission(PermissionType.DetectScreenshot);
			if (enabled && screenshotObserver == null)
			{
				screenshotObserver = new ScreenshotObserver(logger, new Android.OS.Handler());
				screenshotObserver.ScreenshotTaken += OnScreenshotTaken;
				ContentResolver.RegisterContentObserver(Android.Provider.MediaStore.Images.Media.ExternalContentUri, true, screenshotObserver);
			}
			else if (!enabled && screenshotObserver != null)
			{
				ContentResolver.UnregisterContentObserver(screenshotObserver);
				screenshotObserver = null;
			}
		}

		/// <summary>
		/// The newest image in the media store is the screenshot: its file is kept for the support
		/// case that the popup offers to send.
		/// </summary>
		private void OnScreenshotTaken(object sender, EventArgs e)
		{
			analytics.OnScreenshotTaken();
			using (var cursor = ContentResolver.Query(Android.Provider.MediaStore.Images.Media.ExternalContentUri, new[] { "_data" }, null, null, "date_added DESC"))
			{
				if (cursor != null && cursor.MoveToFirst())
				{
					client.SaveScreenshot(System.IO.File.ReadAllBytes(cursor.GetString(0)));
				}
			}
			navigator.ViewSupportScreenshotPopup();
		}

		/// <summary>
		/// The launcher screen: a deep link in the intent's data goes to ViewDeepLinkUrl, which
		/// answers true when it opened a screen. Otherwise (no link, or one that must wait for the
		/// sign-in, the PIN or the first screen) the launch goes on as usual, and EntryPoint shows a
		/// waiting link when it may.
		/// </summary>
		private void OnLaunched(DorladexController controller)
		{
			Intent intent = controller.Intent;
			if (intent == null || intent == launchIntent)
			{
				return;
			}
			launchIntent = intent;

			string url = GetDeepLinkUrl(controller, intent.Data);
			client.EnsureInitialized(() =>
			{
				if (url == null || !navigator.ViewDeepLinkUrl(url))
				{
					navigator.NavigateFromLaunch();
				}
			});
		}

		/// <summary>
		/// The screen a tapped system notification opens, with the notification's fields as extras
		/// (see NotificationService.OnAddNotification).
		/// </summary>
		private void OnNotificationLaunched(DorladexController controller)
		{
			Intent intent = controller.Intent;
			if (intent == null || intent == launchIntent)
			{
				return;
			}
			launchIntent = intent;

			var notification = new DeviceNotification
			{
				External = intent.GetBooleanExtra("External", false),
				Title = intent.GetStringExtra("Title"),
				Subtitle = intent.GetStringExtra("Subtitle"),
				Uri = intent.GetStringExtra("Uri"),
				UserId = intent.GetStringExtra("UserId"),
				MessageId = intent.GetStringExtra("MessageId"),
				CampaignId = intent.GetStringExtra("CampaignId")
			};
			client.EnsureInitialized(() =>
			{
				notifications.OnNotificationSelected(notification);

				// OnNavigationCompleted runs the callback at once only when no navigation is under
				// way: the notification opened no screen (its link waits), so the launch goes on.
				bool opened = true;
				navigator.OnNavigationCompleted(() => opened = false);
				if (!opened)
				{
					navigator.NavigateFromLaunch();
				}
			});
		}

		/// <summary>
		/// The in-app path of a link: the URI's path, less a path prefix that one of the launch
		/// screen's intent filters requires (the web links under /app/link). Null when there is
		/// no path.
		/// </summary>
		private static string GetDeepLinkUrl(DorladexController controller, Android.Net.Uri data)
		{
			string path = data?.Path;
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			foreach (IntentFilterAttribute filter in controller.GetType().GetCustomAttributes(typeof(IntentFilterAttribute), false))
			{
				if (!string.IsNullOrEmpty(filter.DataPathPrefix) && path.StartsWith(filter.DataPathPrefix, StringComparison.Ordinal))
				{
					path = path.Substring(filter.DataPathPrefix.Length);
					break;
				}
			}
			return path.Length > 1 ? path : null;
		}

		private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			var exception = e.ExceptionObject as Exception;
			if (exception != null)
			{
				client.OnCrash(exception);
			}
		}
	}
}
