/*
 * Drives a diagnostics settings screen with three actions: uploading logs, toggling screenshot
 * detection and sending a test push notification. The screenshot switch is seeded in OnInitialized
 * from local settings and the permission state. Each change of the switch writes local settings,
 * asking for permission first and turning the switch back off if refused. A test notification ends
 * either through the TestNotificationReceived event or through a five-second deferred check. The
 * testNotificationReceived flag lets only the first of the two report and clear the busy state.
 * CanSubmit is announced again with every property change.
 */
using System;
using System.Windows.Input;
using Dorladex;
using Dorladex.Models;
using Dorladex.Resources;
using PermissionType = Dorladex.Permissions.PermissionType;

namespace Dorladex.ViewModels.Settings
{
	public class DiagnosticsViewModel : ViewModel
	{
		private readonly ICommand uploadLogsCommand;
		private readonly ICommand testNotificationCommand;

		private bool isScreenshotEnabled;

		private bool testNotificationReceived;
		private bool isSendingNotification;

		/// <summary>
		/// Handle returned by Defer for the five-second timeout, kept so a received notification
		/// can cancel it through CancelDefer.
		/// </summary>
		private object token;

		public DiagnosticsViewModel()
		{
			uploadLogsCommand = new Command(UploadLogs);

			testNotificationCommand = new Command(TestNotifications);
		}

		public ICommand UploadLogsCommand
		{
			get { return uploadLogsCommand; }
		}

		public ICommand TestNotificationCommand
		{
			get { return testNotificationCommand; }
		}

		public bool IsScreenshotEnabled
		{
			get
			{
				return isScreenshotEnabled;
			}
			set
			{
				if (isScreenshotEnabled != value)
				{
					isScreenshotEnabled = value;
					// Settings are written before the change is announced; when permission must be
					// asked, the answer may come later and set the property back to false.
					UpdateScreenshotEnabled();
					OnPropertyChanged("IsScreenshotEnabled");
				}
			}
		}

		public bool IsSendingNotification
		{
			get { return isSendingNotification; }
			private set
			{
				if (isSendingNotification != value)
				{
					isSendingNotification = value;
					OnPropertyChanged("IsSendingNotification");
				}
			}
		}

		public bool CanSubmit
		{
			get { return !IsBusy && !IsDisposed; }
		}

		protected override void OnInitialized()
		{
			var settings = Client.LocalSettings;

			// Writes the field directly, not the setter, so the initial load neither saves
			// settings nor prompts for permission.
			isScreenshotEnabled = !settings.SupportScreenshotDisabled && Permissions.HasPermission(PermissionType.DetectScreenshot);
			// Removed again in OnDisposed, so the handler does not outlive the view model.
			Notifications.TestNotificationReceived += OnTestNotificationReceived;

			OnPropertyChanged("");
		}

		protected override void OnDisposed()
		{
			Notifications.TestNotificationReceived -= OnTestNotificationReceived;
			base.OnDisposed();
		}

		/// <summary>
		/// Every notification, including the empty-name refresh, also announces CanSubmit, since it
		/// is derived from IsBusy and IsDisposed.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			base.OnPropertyChanged("CanSubmit");
		}

		private void UploadLogs()
		{
			IsBusy = true;
			Client.UploadLogs(error =>
			{
				IsBusy = false;

				// The upload may finish after the screen closes; IsBusy is still cleared, but no
				// message box is shown.
				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					MessageBox.ShowError(error);
				}
				else
				{
					MessageBox.ShowMessage(Strings.UploadLogsTitle, Strings.UploadLogsDescription);
				}
			});
		}

		private void UpdateScreenshotEnabled()
		{
			if (isScreenshotEnabled)
			{
				if (Permissions.HasPermission(PermissionType.DetectScreenshot))
				{
					Client.UpdateLocalSettings(supportScreenshotDisabled: false);
				}
				else
				{
					Permissions.AskPermission(PermissionType.DetectScreenshot, result =>
					{
						if (result)
						{
							Client.UpdateLocalSettings(supportScreenshotDisabled: false);
						}
						else
						{
							// Going through the setter runs UpdateScreenshotEnabled again, which
							// saves supportScreenshotDisabled as true and notifies the view.
							IsScreenshotEnabled = false;
						}
					});
				}
			}
			else
			{
				Client.UpdateLocalSettings(supportScreenshotDisabled: true);
			}
		}

		private void TestNotifications()
		{
			// Ignores the command while a test is already waiting for its result.
			if (isSendingNotification)
			{
				return;
			}

			IsBusy = true;
			IsSendingNotification = true;

			// Reset before sending so that a flag left set by an earlier test doesn't suppress
			// this test's timeout or success message.
			testNotificationReceived = false;

			Client.SendTestNotification(error =>
			{
				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					MessageBox.ShowError(error);
					IsBusy = false;
					IsSendingNotification = false;
				}
				else
				{
					// Example: if the event fires two seconds after sending, its handler cancels
					// this timer; if nothing arrives within five seconds, the troubleshooting
					// confirmation appears instead.
					token = Defer(TimeSpan.FromSeconds(5), () =>
					{
						if (!testNotificationReceived)
						{
							MessageBox.ShowConfirmation(Strings.DiagnosticsTestNotificationNotWorkingTitle,
							                            Strings.DiagnosticsTestNotificationNotWorkingDescription,
							                            Strings.CommandOkay,
							                            Strings.DiagnosticsTestNotificationNotWorkingTroubleshoot,
							                            () =>
							                            {
							                            },
							                            () => Navigator.ViewHelpTopicPopup("ae39f5dad89f4bfa8c80c05f97ecf3e7"));

							// Setting the flag here stops a notification that arrives late from
							// also showing the success message.
							testNotificationReceived = true;
							IsBusy = false;
							IsSendingNotification = false;
						}
					});
				}
			});
		}

		private void OnTestNotificationReceived(object sender, EventArgs e)
		{
			// Once the flag is set, by this handler or by the timeout, later notifications are
			// ignored until the next test resets it.
			if (!testNotificationReceived)
			{
				testNotificationReceived = true;

				CancelDefer(token);

				MessageBox.ShowMessage(Strings.DiagnosticsTestNotificationWorkingTitle,
				                       Strings.DiagnosticsTestNotificationWorkingDescription);

				IsBusy = false;
				IsSendingNotification = false;
			}
		}
	}
}
