/*
 * Registers Android backup for three isolated-storage data files through a single file helper
 * under the key "data".
 */
using System;
using Android.App;
using Android.App.Backup;
using Android.Runtime;

namespace Dorladex
{
	[Register ("dorladex.DorladexBackupAgent")]
	public class DorladexBackupAgent : BackupAgentHelper
	{
		public DorladexBackupAgent ()
		{
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java instance.
		/// </summary>
		public DorladexBackupAgent (IntPtr ptr, JniHandleOwnership ownership) : base (ptr, ownership)
		{
		}

		public override void OnCreate ()
		{
			base.OnCreate ();

			// Paths are relative to the app's files directory, where FileBackupHelper resolves
			// them.
			AddFileBackupHelper ("data",
				"./.config/.isolated-storage/session.dat",
				"./.config/.isolated-storage/settings.dat",
				"./.config/.isolated-storage/local.dat");
		}

		void AddFileBackupHelper (string key, params string[] paths)
		{
			var helper = new FileBackupHelper (this, paths);
			AddHelper (key, helper);
		}
	}
}
