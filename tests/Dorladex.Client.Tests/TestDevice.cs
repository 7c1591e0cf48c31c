using System;
using System.IO;
using System.Runtime.CompilerServices;
using Dorladex.Logging;
using Dorladex.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorladex.Client.Tests
{
	/// <summary>
	/// The device the client runs on in these tests: its storage (the isolated store and the Android data folder)
	/// lives in a folder of its own, emptied before each client starts, and the client is pointed at a server through
	/// LocalSettings as the debug environment screen does.
	/// </summary>
	internal static class TestDevice
	{
		private static readonly string Root = Path.Combine(Path.GetTempPath(), "dorladex-client-tests");

		[ModuleInitializer]
		internal static void Initialize()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "store"));
			Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Root, "android"));
		}

		/// <summary>A fresh install: empty storage, an initialized client pointed at the given API base.</summary>
		public static DorladexClient NewClient(MainLoop loop, string baseUrl)
		{
			// The system keeps preferences in memory once read, so the backed-up session is cleared through them.
			Android.App.Application.Context.GetSharedPreferences("session.dat", Android.Content.FileCreationMode.Private).Edit().Clear().Commit();
			foreach (var folder in new[] { "store", "android" })
			{
				var path = Path.Combine(Root, folder);
				if (Directory.Exists(path))
					Directory.Delete(path, true);
				Directory.CreateDirectory(path);
			}

			return loop.Run<DorladexClient>(done =>
			{
				var client = new DorladexClient(new DorladexLogger());
				client.EnsureInitialized(() =>
				{
					client.UpdateLocalSettings(usesPreviewEnvironment: true, host: baseUrl, splitTestGroup: SplitTestGroups4.None);
					done(client);
				});
			});
		}
	}
}
