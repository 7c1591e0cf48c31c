/*
 * Watches a content URI and raises ScreenshotTaken when a change looks like a new screenshot. On
 * each change it queries the URI for id, display name and date added, newest first. It walks the
 * rows until it finds one added within the last five seconds whose name starts with screenshot,
 * ignoring case. Query failures and read errors are logged and swallowed.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Database;
using Dorladex.Logging;
using DroidApplication = Android.App.Application;
using JavaSystem = Java.Lang.JavaSystem;

namespace Dorladex.Observers
{
	internal sealed class ScreenshotObserver : ContentObserver
	{
		//External

		private DorladexLogger logger;

		public ScreenshotObserver(DorladexLogger logger, Handler handler)
			: base(handler)
		{
			this.logger = logger;
		}
		public ScreenshotObserver(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		//Events

		public event EventHandler ScreenshotTaken;

		//Members

		public override void OnChange(bool selfChange, Android.Net.Uri uri)
		{
			ContentResolver contentResolver = DroidApplication.Context.ContentResolver;
			ICursor cursor = null;
			try
			{
				cursor = contentResolver.Query(
					uri,
					new [] { "_id", "_display_name", "date_added" },
					null,
					null,
					"date_added DESC");
			}
			catch (Exception ex)
			{
				logger.LogException("ScreenshotObserver", ex);
				
				return;
			}

			if (cursor == null)
				return;

			try
			{
				if (!cursor.MoveToFirst())
					return;

				// Although rows are sorted newest first, the loop keeps scanning older rows until
				// one matches or the cursor ends.
				while (true)
				{
					// Check file name
					if (cursor.ColumnCount == 3)
					{
						long dateAdded = cursor.GetLong(2);
						string fileName = cursor.GetString(1);

						// date_added is in seconds, so the millisecond clock is divided by 1000.
						// Example: a row added at 1000 s is accepted while the clock reads up to
						// 1005 s.
						bool screenshotTaken = (JavaSystem.CurrentTimeMillis() / 1000 - dateAdded <= 5)
							&& fileName.StartsWith("screenshot", StringComparison.OrdinalIgnoreCase);

						if (screenshotTaken)
						{
							OnScreenshotTaken();

							return;
						}
					}

					if (!cursor.MoveToNext())
						return;
				}
			}
			catch (Exception ex)
			{
				logger.LogException("ScreenshotObserver", ex);
			}
			finally
			{
				// Runs on every exit, including the early returns inside the loop, so the cursor
				// is always closed.
				cursor.Close();
				cursor.Dispose();
			}
		}
		
		private void OnScreenshotTaken()
		{
			EventHandler callback = ScreenshotTaken;

			if (callback != null)
				callback(this, EventArgs.Empty);
		}
	}
}
