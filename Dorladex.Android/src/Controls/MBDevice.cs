/*
 * Static helpers for device features, all reached through the application's current instance: a
 * half-second vibration that respects the user's vibration setting, a plain-text clipboard copy,
 * and screen and status bar sizes in pixels. The vibration and clipboard calls swallow every
 * exception, so callers get no signal when they fail. The status bar height is read from the
 * current page's resources, so it is zero whenever there is no controller or page.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Dorladex.Models;
using Dorladex.Controllers;

namespace Dorladex.Controls {
	internal static class MBDevice {

		public static void Buzz ()
		{
			// Any failure here is ignored, including a missing controller or settings object.
			try {
				var context = DorladexApplication.Current;
				var settings = DorladexApplication.Current.Client.Settings;
				var vibrator = context.GetSystemService ("vibrator").JavaCast<Vibrator> ();
				
				if (vibrator != null && vibrator.HasVibrator && !settings.VibrationsDisabled) {
					// Newer platform levels take a VibrationEffect, and older ones use the
					// millisecond overload.
					if (DeviceInfo.IsLevelOreo) {
						vibrator.Vibrate (VibrationEffect.CreateOneShot (500, -1));
					}
					else {
						vibrator.Vibrate (500);
					}
				}
			}
			catch {}
		}

		public static void CopyToClipboard (String text)
		{  
			try {
		      	var clipboard = DorladexApplication.Current.GetSystemService (Context.ClipboardService).JavaCast<ClipboardManager> ();
				
				if (clipboard != null) {
					var clip = ClipData.NewPlainText("Prism", text);
					clipboard.PrimaryClip = clip;
				}
			}
			catch {}
		}
		
		public static int GetScreenWidth ()
		{
			return GetScreenSize ().X;
		}

		public static int GetScreenHeight ()
		{
			// This subtracts the status bar on every platform level, whereas GetStatusBarHeight
			// reports it only from KitKat on.
			return GetScreenSize ().Y - GetVisualStatusBarHeight ();
		}	

		public static int GetStatusBarHeight ()
		{
			// Below KitKat this reports zero.
			if (DeviceInfo.IsLevelKitKat) {
				return GetVisualStatusBarHeight ();
			}
			else {
				return 0;
			}	
		}

		private static int GetVisualStatusBarHeight ()
		{
			var controller = DorladexApplication.Current.Controller;
			

			if (controller != null) {
				var page = controller.Page;
				
				if (page != null) {
					var resources = page.View.Resources;
					// This looks up the platform's own dimension resource; an id of zero means it
					// was not found.
					var resourceId = resources.GetIdentifier ("status_bar_height", "dimen", "android");
					
					if (resourceId > 0) {
						return resources.GetDimensionPixelSize (resourceId);
					}
				}
			}
						
			return 0;
		}

		private static Point GetScreenSize ()
		{
			var size = new Point ();
			var manager = DorladexApplication.Current.GetSystemService (Context.WindowService).JavaCast<IWindowManager> ();
			// GetSize fills the Point in place with the default display's width and height.
			manager.DefaultDisplay.GetSize (size);
			return size;
		}
	}
}
