using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Models.Requests;
using Dorladex.Utilities;

namespace Dorladex
{
	/// <summary>
	/// Implements the <see cref="INotifyPropertyChanged"/> interface.
	/// </summary>
	/// <seealso cref="INotifyPropertyChanged" />
	public partial class DorladexClient : INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Uploads the logs.
		/// </summary>
		/// <param name="callback">The callback.</param>
		public void UploadLogs(Action<ServiceError> callback)
		{
			// If gathering device information throws, the exception text is uploaded in its place,
			// so the logs are still sent.
			string deviceProperties = null;
			try
			{
				deviceProperties = DeviceInfo.GatherConfigurationInfo();
			}
			catch (Exception ex)
			{
				deviceProperties = ex.ToString();
			}

			var request = new AddLogsRequest
			{
				DeviceId = Session.DeviceId,
				DeviceType = DeviceInfo.Type,
				DeviceName = DeviceInfo.Name,
				DeviceProperties = deviceProperties,
				AppVersion = AppInfo.Version,
				Logs = logger.GetLogs(),
			};

			Execute(
				onResponse => this.service.AddLogs(Session, request, onResponse),
				response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
		}

		/// <summary>
		/// Sends the test notification.
		/// </summary>
		/// <param name="callback">The callback.</param>
		public void SendTestNotification(Action<ServiceError> callback)
		{
			Execute(
				onResponse => this.service.SendTestNotification(Session, onResponse),
				response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
		}

		/// <summary>
		/// Adds the feedback.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="description">The description.</param>
		/// <param name="callback">The callback.</param>
		public void AddFeedback(FeedbackType type, string description, Action<ServiceError> callback)
		{
			var request = new AddFeedbackRequest
			{
				Type = type,
				Description = description,
			};

			Execute(
				onResponse => this.service.AddFeedback(Session, request, onResponse),
				response =>
				{
					UpdateFromResponse(response);
					callback(response.Error);
				});
		}

		/// <summary>
		/// Adds the error.
		/// </summary>
		/// <param name="error">The error.</param>
		public void AddError(string error)
		{
			logger.LogWarning(nameof(DorladexClient), "Encountered error: {0}", error);
			// The trace is taken here, so it shows this call path and not an exception's path.
			var stackTrace = new StackTrace();
			var crash = new Crash
			{
				AppVersion = AppInfo.Version,
				Logs = logger.GetLogs(),
				Message = error,
				Occurred = DateTime.UtcNow,
				StackTrace = stackTrace.ToString(),
				NonFatal = true,
			};
			AddCrashes(new[] { crash });
		}

		/// <summary>
		/// Loads the records by category.
		/// </summary>
		/// <param name="force">if set to <c>true</c> [force].</param>
		/// <param name="billerCategory">The biller category.</param>
		/// <param name="callback">The callback.</param>
		public void LoadRecordsByCategory(bool force, BillerCategory billerCategory, Action<RecordCollection> callback)
		{
			cache.LoadRecordCategories(collection =>
			{
				var category = collection.GetByCategory(billerCategory);
				// The cached records are returned without a network call only when the call is not
				// forced, the category exists in the cache and its cache is still valid.
				if (!force && category != null && IsCachedRecordCategoryValid(billerCategory))
				{
					callback(category.Records);
				}
				else
				{
					// A category missing from the cache sends DateTime.MinValue, which asks the
					// server for every record rather than only changes.
					var lastUpdated = category != null ? category.LastUpdated : DateTime.MinValue;
					var request = new GetRecordsByCategoryRequest
					{
						BillerCategory = billerCategory,
						LastUpdated = lastUpdated,
					};
					Execute(
						onResponse => this.service.GetRecordsByCategory(Session, request, onResponse),
						response =>
						{
							UpdateFromResponse(response);
							// The category is looked up again after UpdateFromResponse, because
							// the earlier lookup may be null or no longer current; the callback
							// may still receive null.
							category = collection.GetByCategory(billerCategory);
							callback(category?.Records);
						});
				}
			});
		}

		/// <summary>
		/// Loads the coupons.
		/// </summary>
		/// <param name="callback">The callback.</param>
		public void LoadCoupons(Action<ServiceError> callback)
		{
			cache.LoadCoupons(() =>
			{
				// Any refresh ever made, even a stale one, is enough here; only the MinValue
				// "never refreshed" state starts a network refresh.
				if (LocalSettings.CouponsLastRefreshed != DateTime.MinValue)
				{
					callback(null);
					return;
				}

				RefreshCoupons(error =>
				{
					callback(error);
				});
			});
		}

		/// <summary>
		/// Refreshes the coupons.
		/// </summary>
		/// <param name="callback">The callback.</param>
		public void RefreshCoupons(Action<ServiceError> callback)
		{
			RefreshCoupons(false, callback);
		}

		/// <summary>
		/// Refreshes the coupons.
		/// </summary>
		/// <param name="force">if set to <c>true</c> [force].</param>
		/// <param name="callback">The callback.</param>
		public void RefreshCoupons(bool force, Action<ServiceError> callback)
		{
			cache.LoadCoupons(() =>
			{
				// Without force, a refresh within the transient cache window finishes with no
				// error and no network call.
				if (!force && IsTransientCacheValid(LocalSettings.CouponsLastRefreshed))
				{
					callback(null);
				}
				else
				{
					Execute(onResponse => this.service.GetCoupons(Session, onResponse), response =>
					{
						UpdateFromResponse(response);
						callback(response.Error);
					});
				}
			});
		}

		/// <summary>
		/// Called when [crash].
		/// </summary>
		public void OnCrash(Exception exception)
		{
			logger.LogException(nameof(DorladexClient), exception, "Unhandled exception occurred.");
			var crash = new Crash
			{
				AppVersion = AppInfo.Version,
				Message = exception.ToString(),
				Occurred = DateTime.UtcNow,
				StackTrace = exception.StackTrace,
				Logs = logger.GetLogs(),
			};
			// The crash is saved to the cache and not sent from here, because the process may be
			// ending.
			cache.SaveCrash(crash);
		}

		/// <summary>
		/// Called when [change notification].
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isInBackground">if set to <c>true</c> [is in background].</param>
		public void OnChangeNotification(Stream value, bool isInBackground)
		{
			var notification = JsonUtility.Deserialize<ChangeNotification>(value);
			OnChangeNotification(notification, isInBackground);
		}

		/// <summary>
		/// Called when [change notification].
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isInBackground">if set to <c>true</c> [is in background].</param>
		public void OnChangeNotification(string value, bool isInBackground)
		{
			var notification = JsonUtility.Deserialize<ChangeNotification>(value);
			OnChangeNotification(notification, isInBackground);
		}

		/// <summary>
		/// Called when [change notification].
		/// </summary>
		/// <param name="notification">The notification.</param>
		/// <param name="isInBackground">if set to <c>true</c> [is in background].</param>
		public void OnChangeNotification(ChangeNotification notification, bool isInBackground)
		{
			// Each changed area is handled on its own, so one notification can start several
			// refreshes.
			if (notification.AccountsChanged)
			{
				// In the background no request is made; the refresh time is set to
				// DateTime.MinValue so the data counts as stale and is fetched the next time it is
				// loaded.
				if (isInBackground)
				{
					logger.LogInfo(nameof(DorladexClient), "Accounts changed while in background. Clearing last refreshed timestamp.");
					UpdateLocalSettings(accountsLastRefreshed: DateTime.MinValue);
				}
				else
				{
					// Refresh errors are only logged, because no caller is waiting on this
					// refresh.
					RefreshAccounts(true, error =>
					{
						if (error != null)
						{
							this.logger.LogWarning(nameof(DorladexClient), "OnChangeNotification: Code={0} Message={1}", error.Code, error.Message);
						}
					});
				}
			}

			if (notification.NotificationsChanged)
			{
				if (isInBackground)
				{
					logger.LogInfo(nameof(DorladexClient), "Notifications changed while in background. Clearing last refreshed timestamp.");
					UpdateLocalSettings(notificationsLastRefreshed: DateTime.MinValue);
				}
				else
				{
					RefreshNotifications(true, error =>
					{
						if (error != null)
						{
							this.logger.LogWarning(nameof(DorladexClient), "OnChangeNotification: Code={0} Message={1}", error.Code, error.Message);
						}
					});
				}
			}

			// Services and reminders share the billers data, so a change to either one refreshes
			// billers.
			if (notification.ServicesChanged || notification.RemindersChanged)
			{
				if (isInBackground)
				{
					logger.LogInfo(nameof(DorladexClient), "Billers changed while in background. Clearing last refreshed timestamp.");
					UpdateLocalSettings(billersLastRefreshed: DateTime.MinValue);
				}
				else
				{
					RefreshBillers(true, error =>
					{
						if (error != null)
						{
							this.logger.LogWarning(nameof(DorladexClient), "OnChangeNotification: Code={0} Message={1}", error.Code, error.Message);
						}
					});
				}
			}

			if (notification.MessagesChanged)
			{
				if (isInBackground)
				{
					logger.LogInfo(nameof(DorladexClient), "Messages changed while in background. Clearing last refreshed timestamp.");
					UpdateLocalSettings(messagesLastRefreshed: DateTime.MinValue);
				}
				else
				{
					RefreshMessages(true, error =>
					{
						if (error != null)
						{
							this.logger.LogWarning(nameof(DorladexClient), "OnChangeNotification: Code={0} Message={1}", error.Code, error.Message);
						}
					});
				}
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			this.logger.Dispose();
		}

		/// <summary>
		/// Checks whether the PIN is required.
		/// </summary>
		/// <param name="ignoreTimeout">if set to <c>true</c> [ignore timeout].</param>
		/// <returns></returns>
		public bool IsPinRequired(bool ignoreTimeout = false)
		{
			// A PIN is needed only when it is turned on and no earlier entry still counts;
			// ignoreTimeout is passed on to that check.
			return LocalSettings.PinEnabled && !IsPinEntryValid(ignoreTimeout);
		}

		private static string ToDateString(DateTime? dateTime)
		{
			// The invariant culture keeps the format fixed, so 2024-03-05 becomes "3/5/2024" on
			// any device; null stays null.
			return dateTime != null ? ((DateTime)dateTime).ToString("M/d/yyyy", CultureInfo.InvariantCulture) : null;
		}

		private static bool ShowUpdated(Update updated, string prevVersion, string updateVersionViewed)
		{
			if (updated == null)
			{
				return false;
			}

			// With no previous version on record, as on a first install, there is nothing to call
			// an update, so nothing is shown.
			if (String.IsNullOrEmpty(prevVersion))
			{
				return false;
			}

			// Once the user has viewed news for this exact version string, it is not shown again.
			if (!String.IsNullOrEmpty(updateVersionViewed) && updateVersionViewed == updated.AppVersion)
			{
				return false;
			}

			// If updated version is a major or minor release, then show updated.
			var prevVersionParsed = new Version(prevVersion);
			var updatedVersion = new Version(updated.AppVersion);
			// Only a change in major or minor number counts, so 2.3.0 to 2.3.5 shows nothing,
			// while 2.3.5 to 2.4.0 passes on to the comparison below.
			if (prevVersionParsed.Major == updatedVersion.Major && prevVersionParsed.Minor == updatedVersion.Minor)
			{
				return false;
			}

			// A newer major or minor version shows the news, so 2.3 to 3.0 returns true, while an
			// older one, as when going from 3.0 back to 2.9, returns false.
			return prevVersionParsed < updatedVersion;
		}
	}
}
