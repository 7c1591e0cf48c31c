/*
 * Drives the client's startup sequence, its token refresh gate for service calls, and its status
 * tracking. Each service call is wrapped in a DorladexClientWorkItem: while a token refresh is in
 * flight the item is queued in workItems, and when the refresh answers every queued item is run or
 * failed with the token response. At startup, crashes recorded in the cache are uploaded first;
 * otherwise InitializeAfterCrash checks the app version, counts the launch, computes status, runs
 * the update, settings and device checks, and then drains pendingInitializedCallbacks. The status
 * is computed from the signingOut, everSignedIn and Session.UserId fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Models.Requests;

namespace Dorladex
{
	public partial class DorladexClient : INotifyPropertyChanged, IDisposable
	{
		private void RefreshToken(bool isSystem, string channelUri = null, string advertisingId = null)
		{
			// In a debug session no token request is made, so nothing queued in workItems is run
			// here.
			if (LocalSettings.IsDebugSession) return;

			// Only one GetToken request is in flight at a time; Execute queues calls while this
			// flag is set.
			if (!refreshingToken)
			{
				refreshingToken = true;
				service.GetToken(Session, channelUri, advertisingId, isSystem, response =>
				{
					// The flag is cleared before queued items run, so an item that gets
					// "TokenExpired" again can start a new refresh instead of being dropped.
					refreshingToken = false;

					UpdateFromResponse(response);
					var error = response.Error;
					// If the server no longer knows the session, clear the cache and report the
					// removal. The queued items are then failed with the token response.
					if (error != null && error.Code == "ResourceNotFound" && !signingOut)
					{
						var queuedItems = ListExtensions.Reset(workItems);
						cache.Clear(() =>
						{
							UpdateStatus();
							OnSessionRemoved(error.Message);
							foreach (var queuedItem in queuedItems)
							{
								queuedItem.Fail(response);
							}
						});
						return;
					}

					// On any other error every queued item fails with the token response; on
					// success each one is re-executed with the new token.
					var workItemsCopy = ListExtensions.Reset(workItems);
					foreach (var workItem in workItemsCopy)
					{
						if (error != null)
						{
							workItem.Fail(response);
						}
						else
						{
							workItem.Execute();
						}
					}
				});
			}
		}

		/// <summary>
		/// Runs a service call, queuing it behind an in-flight refresh or refreshing first when the
		/// token has expired or a device security key is needed.
		/// </summary>
		private void Execute(Action<Action<ServiceResponse>> executeCallback, Action<ServiceResponse> responseCallback)
		{
			var workItem = new DorladexClientWorkItem(
				executeCallback, RefreshToken, responseCallback);

			if (refreshingToken)
			{
				workItems.Add(workItem);
				return;
			}

			if (IsTokenExpired() || NeedsDeviceSecurityKey())
			{
				// The method group resolves to the work-item overload, which refreshes before this
				// item runs.
				RefreshToken(workItem);
				return;
			}

			workItem.Execute();
		}

		/// <summary>
		/// Skips the expiry and key checks, but still waits behind a refresh already in flight.
		/// </summary>
		private void ExecuteBypassRefreshToken(Action<Action<ServiceResponse>> executeCallback, Action<ServiceResponse> responseCallback)
		{
			var workItem = new DorladexClientWorkItem(
				executeCallback, RefreshToken, responseCallback);

			if (refreshingToken)
			{
				workItems.Add(workItem);
				return;
			}

			workItem.Execute();
		}

		#region Private Methods

		private void InitializeAfterCache()
		{
			var crashes = cache.GetCrashes();
			// When crashes are found they are uploaded and InitializeAfterCrash is not called on
			// this path.
			if (crashes.Length > 0)
			{
				logger.LogInfo(nameof(DorladexClient), "Cache initialized. Detected crash, uploading.");
				AddCrashes(crashes);
			}
			else
			{
				InitializeAfterCrash();
			}
		}

		private void InitializeAfterCrash()
		{
			// The version check comes first because a mismatch resets the cached settings before
			// the launch count and status are computed.
			CheckCachedAppVersion();
			UpdateLaunches();
			UpdateStatusInternal();

			// Only a client that is not signed in and has no group yet is assigned one; NextDouble
			// of 0.1 gives Group3, 0.6 gives Group4, so about a quarter land in Group3.
			if (status == DorladexClientStatus.Initialized && LocalSettings.SplitTestGroups4 == SplitTestGroups4.None)
			{
				var rand = new Random();
				var randomValue = rand.NextDouble();
				var testGroup = randomValue < 0.25 ? SplitTestGroups4.QuarterHalfQuarter_Group3 : SplitTestGroups4.QuarterHalfQuarter_Group4;
				UpdateLocalSettings(splitTestGroups4: testGroup);
			}

			logger.LogInfo(nameof(DorladexClient), "Cache initialized. Status={0} UserID={1}", Status, Session.UserId);
			CheckUpdate();
			CheckSettings();
			CheckDeviceProperties();
			// Status was set without notice above; listeners are told once, after the checks have
			// started.
			OnPropertyChanged(nameof(Status));
			// The waiting callbacks (the navigator's entry point) run once the status's listeners have started
			// (Mixpanel's in-app notices among them).
			ClearPendingCallbacks();
		}

		private void ClearPendingCallbacks()
		{
			// The list is copied and cleared before any callback runs, so a callback that adds a
			// new pending callback does not change the list being iterated and nothing runs twice.
			var tempCallbacks = new List<Action>(pendingInitializedCallbacks);
			pendingInitializedCallbacks.Clear();

			foreach (var callback in tempCallbacks)
			{
				callback();
			}
		}

		private void CheckCachedAppVersion()
		{
			var prevVersion = LocalSettings.AppVersion;
			var curVersion = AppInfo.Version;
			if (prevVersion != curVersion)
			{
				logger.LogInfo(nameof(DorladexClient), "Version mismatch; discarding cached data. Previous={0} Current={1}", prevVersion, curVersion);
				// The previous version is kept on the client after the cached data has been
				// discarded.
				this.prevVersion = prevVersion;

				ResetLocalSettings();
				// Errors from this refresh are ignored.
				RefreshSettings(error =>
				{
				});
			}
		}

		private void ResetLocalSettings()
		{
			var newSettings = LocalSettings.Clone();
			// Stamping the current version stops the next startup from detecting the same mismatch
			// again.
			newSettings.AppVersion = AppInfo.Version;
			newSettings.ResetCache();
			cache.UpdateLocalSettings(newSettings);
		}

		#endregion

		#region Status

		private bool IsSignedIn()
		{
			return Status == DorladexClientStatus.SignedIn;
		}

		private void UpdateStatus(bool clearPendingCallbacks = false)
		{
			UpdateStatusInternal(clearPendingCallbacks);
			OnPropertyChanged(nameof(Status));
		}

		private void UpdateStatusInternal(bool clearPendingCallbacks = false)
		{
			// Signing out takes precedence over the session state.
			if (signingOut)
			{
				status = DorladexClientStatus.SigningOut;
			}
			else
			{
				if (Session.UserId == null)
				{
					// SessionRemoved is reported only if this client instance has already been
					// signed in; everSignedIn is never cleared here.
					status = everSignedIn ? DorladexClientStatus.SessionRemoved : DorladexClientStatus.Initialized;
				}
				else
				{
					everSignedIn = true;
					status = DorladexClientStatus.SignedIn;
				}
			}

			if (clearPendingCallbacks)
				ClearPendingCallbacks();
		}
		#endregion

		private void UpdateLaunches()
		{
			var launches = LocalSettings.Launches + 1;
			UpdateLocalSettings(launches: launches);
		}

		private void SendLogs(ServiceResponse response)
		{
			// Logs are uploaded only when signed in and the server asked for them; a failed upload
			// is only logged.
			if (Status == DorladexClientStatus.SignedIn && response.LogsRequested)
			{
				logger.LogInfo(nameof(DorladexClient), "Server requested logs. Uploading now.");
				UploadLogs(error =>
				{
					if (error != null)
						logger.LogInfo(nameof(DorladexClient), "Failed to upload logs. Code={0} Message={1}", error.Code, error.Message);
				});
			}
		}

		#region Settings/Update

		private void CheckUpdate()
		{
			// The check is skipped while the last successful check is still considered valid.
			if (IsPersistentCacheValid(LocalSettings.VersionLastChecked))
				return;

			var request = new CheckVersionRequest
			{
				DeviceType = DeviceInfo.Type,
				DeviceName = DeviceInfo.Name,
				AppVersion = AppInfo.Version,
				Development = AppInfo.IsDevelopment
			};

			service.CheckVersion(request, response =>
			{
				if (response.Error == null)
				{
					// Update version timestamp on successful check
					UpdateLocalSettings(versionLastChecked: DateTime.UtcNow);
				}
				// The response is applied whether or not the check succeeded.
				UpdateFromResponse(response);
			});
		}

		private void CheckSettings()
		{
			// Is the updated timestamp equal to min value? If so, no settings returned from server yet!
			if (Status == DorladexClientStatus.SignedIn && Settings.Updated == DateTime.MinValue)
			{
				logger.LogInfo(nameof(DorladexClient), "Settings invalid - refreshing.");
				ResetLocalSettings();
				RefreshSettings(error =>
				{
				});
			}
		}

		private void CheckDeviceProperties()
		{
			if (Status == DorladexClientStatus.SignedIn)
			{
				var thisDevice = Devices.FirstOrDefault(d => d.Id == Session.DeviceId);
				if (thisDevice != null)
				{
					// A device never updated counts from default(DateTime), so its elapsed time is
					// far over 7 days; one updated 8 days ago gives 8, which also triggers a
					// refresh.
					var elapsedTimePropertiesNotCollected = DateTime.UtcNow - (thisDevice.PropertiesLastUpdated ?? default(DateTime));
					if (elapsedTimePropertiesNotCollected.TotalDays >= 7)
					{
						string info = null;

						try
						{
							info = DeviceInfo.GatherConfigurationInfo();
						}
						catch (Exception e)
						{
							// When gathering fails the error is reported and no update is sent.
							AddError($"Failed to get device properties:\r\n\r\n{e}");
							return;
						}

						// An empty result sends no update.
						if (!string.IsNullOrEmpty(info))
						{
							UpdateDevice(thisDevice.Id, properties: info);
						}
					}
				}
			}
		}

		#endregion

		private void OnPropertyChanged(string propertyName)
		{
			// With no subscribers this does nothing.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private void OnSessionRemoved(string message)
		{
			SessionRemoved?.Invoke(this, new SessionRemovedEventArgs(message));
		}

		private class BillPlannedUpdate
		{
			public string ServiceId { get; set; }

			public string ReminderId { get; set; }

			public string BillId { get; set; }

			public string BillstubId { get; set; }

			public decimal? PlannedAmount { get; set; }

			public DateTime? PlannedDate { get; set; }
		}
	}
}
