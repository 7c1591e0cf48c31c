using System;
using System.Collections.Generic;
using Android;
using Android.Content.PM;
using Android.Support.V4.Content;

namespace Dorladex.Permissions
{
	/// <summary>
	/// Android's runtime permissions by kind. A request goes out from the current controller with
	/// the PermissionType as its request code; the controller's OnRequestPermissionsResult hands
	/// the answer back to OnAskPermissionResult, which calls the waiting callback once.
	/// </summary>
	internal sealed class PermissionsService : IPermissionsService
	{
		private readonly DorladexApplication application;
		private readonly Dictionary<PermissionType, Action<bool>> callbacks = new Dictionary<PermissionType, Action<bool>>();

		public PermissionsService(DorladexApplication application)
		{
			this.application = application;
		}

		public void AskPermission(PermissionType permission, Action<bool> callback)
		{
			if (HasPermission(permission))
			{
				callback(true);
				return;
			}
			if (!SupportsPermission(permission))
			{
				callback(false);
				return;
			}
			// A second request for the same kind replaces the waiting callback.
			callbacks[permission] = callback;
			application.Controller.RequestPermissions(new[] { GetAndroidPermission(permission) }, (int) permission);
		}

		public bool HasPermission(PermissionType permission)
		{
			return SupportsPermission(permission) &&
				ContextCompat.CheckSelfPermission(application, GetAndroidPermission(permission)) == Permission.Granted;
		}

		public bool SupportsPermission(PermissionType permission)
		{
			return GetAndroidPermission(permission) != null;
		}

		public void OnAskPermissionResult(PermissionType permission, bool granted)
		{
			Action<bool> callback;
			if (callbacks.TryGetValue(permission, out callback))
			{
				callbacks.Remove(permission);
				callback(granted);
			}
		}

		private static string GetAndroidPermission(PermissionType permission)
		{
			switch (permission)
			{
				// Screenshots are found by reading the newest images in the media store.
				case PermissionType.DetectScreenshot:
					return Manifest.Permission.ReadExternalStorage;
				default:
					return null;
			}
		}
	}
}
