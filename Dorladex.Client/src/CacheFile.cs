namespace Dorladex
{
	using System;
	using System.Collections.Generic;

	using Backup;
	using Logging;
	using Serialization;

	/// <summary>
	/// Represents a generic cache file instance containing a specific type <typeparamref name="T"/>.
	/// </summary>
	/// <typeparam name="T">The type of <see cref="CacheFile{T}"/>.</typeparam>
	abstract class CacheFile<T>
		where T : new()
	{
		readonly DorladexLogger logger;
		readonly DorladexCloudBackup backupCloud;
		readonly DorladexLocalBackup backupLocal;
		readonly string file;
		readonly Queue<Action> callbacks;

		bool executing;
		bool loaded;
		T item;

		bool backupCloudEnabled;
		bool backupKeyValueEnabled;

		DorladexFileManager fileManager;
		DorladexFileSerializer fileSerializer;
		DorladexFileSerializerVersionMismatchHandling versionMismatchHandling;

		/// <summary>
		/// Initializes a new instance of the <see cref="CacheFile{T}"/> class.
		/// </summary>
		/// <param name="logger">The <see cref="DorladexLogger"/>.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		/// <param name="file">The file to manage.</param>
		/// <param name="item">The item to use if loading fails.</param>
		protected CacheFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal, string file, T item)
			: this(logger, backupCloud, backupLocal, file, item, DorladexFileSerializerVersionMismatchHandling.Fail)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CacheFile{T}"/> class.
		/// </summary>
		/// <param name="logger">The <see cref="DorladexLogger"/>.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		/// <param name="file">The file to manage.</param>
		/// <param name="item">The item to use if loading fails.</param>
		/// <param name="versionMismatchHandling">The way to handle version mismatches.</param>
		protected CacheFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal, string file, T item, DorladexFileSerializerVersionMismatchHandling versionMismatchHandling)
		{
			this.backupCloud = backupCloud;
			this.backupLocal = backupLocal;
			// Holds operations that arrive while another is running; they run one at a time in
			// arrival order through Complete.
			callbacks = new Queue<Action>();
			this.file = file;
			// The starting item is kept when nothing loads; loaded data is passed to OnLoad, and
			// each subclass decides how to apply it.
			this.item = item;
			this.logger = logger;

			this.versionMismatchHandling = versionMismatchHandling;
		}

		/// <summary>
		/// An event to be raised when an operation failes.
		/// </summary>
		public event EventHandler<CacheFileOperationFailedEventArgs> OperationFailed;

		/// <summary>
		/// Gets a flag indicating whether the cached file has been loaded.
		/// </summary>
		/// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
		public bool IsLoaded { get { return loaded; } }

		/// <summary>
		/// Gets or protectedly sets a flag indicating whether system cloud backup should be enabled.
		/// </summary>
		/// <value><c>true</c> if this instance is cloud backup enabled; otherwise, <c>false</c>.</value>
		public bool IsCloudBackupEnabled
		{
			get
			{
				return backupCloudEnabled;
			}
			protected set
			{
				backupCloudEnabled = value;
			}
		}

		/// <summary>
		/// Gets or protectedly sets a flag indicating whether system local backup should be enabled.
		/// </summary>
		/// <value><c>true</c> if this instance is key value backup enabled; otherwise, <c>false</c>.</value>
		public bool IsKeyValueBackupEnabled
		{
			get
			{
				return backupKeyValueEnabled;
			}
			protected set
			{
				backupKeyValueEnabled = value;
			}
		}

		/// <summary>
		/// Gets or protected sets the item contained within this <see cref="CacheFile{T}"/>.
		/// </summary>
		/// <value>The item.</value>
		public T Item
		{
			get
			{
				return item;
			}
			protected set
			{
				item = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="DorladexFileManager"/> associated with this file.
		/// </summary>
		/// <value>The file manager.</value>
		DorladexFileManager FileManager
		{
			get
			{
				// This method is deliberately inlined instead of using auto properties
				// so that we have exclusive control over when the property is instantiated.
				if (fileManager == null)
					fileManager = CreateFileMananger();
				return fileManager;
			}
		}

		/// <summary>
		/// Gets the <see cref="DorladexFileSerializer"/> associated with this file.
		/// </summary>
		/// <value>The file serializer.</value>
		DorladexFileSerializer FileSerializer
		{
			get
			{
				// This method is deliberately inlined instead of using auto properties
				// so that we have exclusive control over when the property is instantiated.
				if (fileSerializer == null)
					fileSerializer = CreateFileSerializer(versionMismatchHandling);
				return fileSerializer;
			}
		}

		/// <summary>
		/// Handles the case where the item has been loaded from disk.
		/// </summary>
		/// <param name="item">The loaded item.</param>
		protected abstract void OnLoad(T item);

		/// <summary>
		/// Handles the case where the item is being deleted from disk.
		/// </summary>
		protected abstract void OnDelete();

		/// <summary>
		/// Loads the cached file from disk if required.
		/// </summary>
		public void Load()
		{
			if (!loaded)
			{
				// The synchronous path never tries a backup restore; a missing file only raises a
				// load failure.
				if (FileManager.Exists())
				{
					LoadFile();
					return;
				}

				logger.LogInfo("CacheFile", "File doesn't exist. File={0}", file);
				OnLoadFailed("File not found");
				// Marked as loaded even on failure, so later calls keep the default item and do
				// not retry.
				loaded = true;
			}
		}

		/// <summary>
		/// Asynchronously loads the cached file from disk if required.  If the cached file doesn't exist, backup restore is initiated.  If the
		/// cached file can't be created then the primary item is used instead.  This method must be called before all others.
		/// </summary>
		/// <param name="callback">The callback to be invoked when operation is complete.</param>
		public void LoadAsync(Action callback)
		{
			Execute(() =>
			{
				// A second LoadAsync after a load finished only runs the callback; it must still
				// call Complete to release the queue.
				if (loaded)
				{
					Defer(callback);
					Complete();
				}
				else if (FileManager.Exists())
				{
					// Restore is null here, so OnRestore runs only on the backup paths.
					LoadFileAsync(callback, null);
				}
				else if (SupportsKeyValueBackup())
				{
					logger.LogInfo("CacheFile", "Attempting to restore from key/value backup. File={0}", file);
					RestoreKeyValueBackup(callback);
				}
				else if (SupportsCloudBackup())
				{
					logger.LogInfo("CacheFile", "Attempting to restore from cloud backup. File={0}", file);
					RestoreCloudBackup(callback);
				}
				else
				{
					logger.LogInfo("CacheFile", "File doesn't exist. File={0}", file);
					OnLoadFailed("File not found");

					loaded = true;
					Defer(callback);
					Complete();
				}
			});
		}

		/// <summary>
		/// Creates the <see cref="DorladexFileManager"/> used by this file.
		/// </summary>
		/// <returns>A <see cref="DorladexFileManager"/> associated with the specified file.</returns>
		protected virtual DorladexFileManager CreateFileMananger()
		{
			return DorladexFileManager.Create(file, logger);
		}

		/// <summary>
		/// Creates the <see cref="DorladexFileSerializer"/> used by this file.
		/// </summary>
		/// <param name="versionMismatchHandling">The specified version miss-match handling.</param>
		/// <returns>A <see cref="DorladexFileSerializer"/> associated with the specified file.</returns>
		protected virtual DorladexFileSerializer CreateFileSerializer(DorladexFileSerializerVersionMismatchHandling versionMismatchHandling)
		{
			return DorladexFileSerializer.Create(versionMismatchHandling);
		}

		/// <summary>
		/// Loads the specified file synchronously.
		/// </summary>
		void LoadFile()
		{
			var start = DateTime.UtcNow;

			var result = FileManager.Load<T>(FileSerializer);
			var item = result.Item1;
			var ex = result.Item2;

			// Exists here means an item was deserialized; Failed means an exception came back.
			// Both can be false when the file holds no data.
			logger.LogInfo("CacheFile", "Loaded file. File={0} Exists={1} Duration={2} Failed={3}", file, item != null, (DateTime.UtcNow - start).ToString(@"mm\:ss\.fff"), ex != null);
			// Set before OnLoad so code run from OnLoad sees the file as loaded.
			loaded = true;
			if (ex != null)
				OnLoadFailed(string.Format("Failed to load file. File={0} Exception={1}", file, ex.ToString()));
			if (item != null)
				OnLoad(item);
		}

		/// <summary>
		/// Loads the specified file asynchronously.
		/// </summary>
		/// <param name="callback">The callback used when asynchronous operation is complete.</param>
		/// <param name="restoreCallback">The restore callback.</param>
		void LoadFileAsync(Action callback, Action<T> restoreCallback)
		{
			var start = DateTime.UtcNow;

			// Complete must be reached in this callback; until it is, every other queued operation
			// on this file waits.
			FileManager.LoadAsync<T>(FileSerializer, (item, ex) =>
				{
					logger.LogInfo("CacheFile", "Loaded file. File={0} Exists={1} Duration={2} Failed={3}", file, item != null, (DateTime.UtcNow - start).ToString(@"mm\:ss\.fff"), ex != null);
					loaded = true;
					if (ex != null)
						OnLoadFailed(string.Format("Failed to load file. File={0} Exception={1}", file, ex.ToString()));
					if (item != null)
					{
						// Deferred, so OnRestore runs after OnLoad has applied the item, and not
						// inside this callback.
						if (restoreCallback != null)
							Defer(() => restoreCallback(item));
						OnLoad(item);
					}
					Defer(callback);
					Complete();
				});
		}

		/// <summary>
		/// Deletes all data associated with this partcular file.
		/// </summary>
		/// <param name="callback">The callback used when the operation is complete.</param>
		public void Delete(Action callback = null)
		{
			// Logged before queueing, so Executing shows whether the delete has to wait behind
			// another operation.
			logger.LogInfo("CacheFile", "Deleting file. File={0} Loaded={1} Executing={2}", file, loaded, executing);

			Execute(() =>
			{
				FileManager.Delete();
				// Cleared so the next LoadAsync reads from disk or backup again instead of
				// returning at once.
				loaded = false;
				OnDelete();

				// Both backups are saved after deleting, so they receive the cleared state. Only
				// the cloud step releases the queue.
				SaveKeyValueBackup(() => { });

				SaveCloudBackup(() =>
				{
					Defer(callback);
					Complete();
				});
			});
		}

		/// <summary>
		/// Asynchronously saves the data to the associated file.
		/// </summary>
		protected void SaveAsync()
		{
			Execute(() =>
			{
				var start = DateTime.UtcNow;

				// The item is serialized when this queued step runs, not when SaveAsync was
				// called, so changes made in between are written too.
				FileManager.SaveAsync(item, FileSerializer, (success, ex) =>
				{
					// A failed write still updates both backups from the in-memory item.
					if (!success)
					{
						var reason = string.Format("Failed to save file. File={0} Exception={1}", file, ex != null ? ex.ToString() : "Null");
						OnSaveFailed(reason);
					}

					var duration = (DateTime.UtcNow - start).ToString(@"mm\:ss\.fff");
					logger.LogInfo("CacheFile", "Saved file asynchronously. File={0} Duration={1} Failed={2}", file, duration, !success);

					SaveKeyValueBackup(() => { });

					SaveCloudBackup(() =>
					{
						Complete();
					});
				});
			});
		}

		/// <summary>
		/// Saves the data to the associated file.
		/// </summary>
		protected void Save()
		{
			Execute(() =>
			{
				var start = DateTime.UtcNow;

				// Runs on the caller's thread only when nothing else is executing; otherwise it is
				// queued and runs later like SaveAsync.
				var result = FileManager.Save(item, FileSerializer);
				var success = result.Item1;
				if (!success)
				{
					var ex = result.Item2;

					var reason = string.Format("Failed to save file. File={0} Exception={1}", file, ex != null ? ex.ToString() : "Null");
					OnSaveFailed(reason);
				}

				var duration = (DateTime.UtcNow - start).ToString(@"mm\:ss\.fff");
				logger.LogInfo("CacheFile", "Saved file synchronously. File={0} Duration={1} Failed={2}", file, duration, !success);

				SaveKeyValueBackup(() => { });

				SaveCloudBackup(() =>
				{
					Complete();
				});
			});
		}

		/// <summary>
		/// Handles the case where the item has been restored from a backup.  This might be because the cache file failed to load or because
		/// the cache file doesn't exist.
		/// </summary>
		/// <param name="item">The item if any that was restored.</param>
		protected virtual void OnRestore(T item)
		{
		}

		/// <summary>
		/// Executes the specified callback that is associated with this file.
		/// </summary>
		/// <param name="callback">The callback to be executed.</param>
		void Execute(Action callback)
		{
			// Only one operation runs at a time. Each one must call Complete, directly or from its
			// callback, or the queue stops.
			if (executing)
			{
				callbacks.Enqueue(callback);
				return;
			}

			executing = true;

			try
			{
				callback();
			}
			catch (Exception ex)
			{
				logger.LogException("CacheFile", ex, "Execute caught unexpected exception.");
				// Reported as a load failure whatever the operation was, a save or delete
				// included.
				OnLoadFailed(ex.ToString());

				// Most likely the exception occurred without the previous operation calling Complete.  An example of this can be seen when
				// LoadAsync is called and an unexpected error occurs during "FileManager.LoadAsync".
				if (executing)
					Complete();
			}
		}

		/// <summary>
		/// Gets a flag indicating whether or not cloud backup or restore is supported and enabled.
		/// </summary>
		/// <returns><c>true</c> if this instance supports cloud backup; otherwise, <c>false</c>.</returns>
		bool SupportsCloudBackup()
		{
			// Needs all three: a handler, platform support, and the per-file flag, which is off
			// unless a subclass turns it on.
			return backupCloud != null && backupCloud.IsSupported() && backupCloudEnabled;
		}

		/// <summary>
		/// Restores all data by pulling it from its known location. 
		/// </summary>
		/// <param name="callback">The callback.</param>
		void RestoreCloudBackup(Action callback)
		{
			if (SupportsCloudBackup())
			{
				// The success flag is ignored: the file is read whatever happened, and a missing
				// file ends the load through the LoadFileAsync callback.
				backupCloud.Restore(file, success =>
				{
					LoadFileAsync(callback, OnRestore);
				});
			}
			else
			{
				logger.LogInfo("CacheFile", "File doesn't exist. File={0}", file);
				OnLoadFailed("File not found");

				// Same end state as a missing file with no backup: loaded, the default item kept,
				// and the queue released.
				loaded = true;
				Defer(callback);
				Complete();
			}
		}

		/// <summary>
		/// Saves all data to its known location.
		/// </summary>
		/// <param name="callback">The callback.</param>
		void SaveCloudBackup(Action callback)
		{
			if (SupportsCloudBackup())
			{
				backupCloud.Backup(file, success =>
				{
					// The callback is deferred when a backup actually ran, but called directly
					// when cloud backup is off, so Complete runs synchronously then.
					Defer(callback);
				});
			}
			else
				callback();
		}

		/// <summary>
		/// Gets a flag indicating whether or not key/value backup or restore is supported.
		/// </summary>
		/// <returns><c>true</c> if this instance supports key/value backup; otherwise, <c>false</c>.</returns>
		bool SupportsKeyValueBackup()
		{
			return backupLocal != null && backupLocal.IsSupported() && backupKeyValueEnabled;
		}

		/// <summary>
		/// Restores all data by pulling it from its known location. 
		/// </summary>
		/// <param name="callback">The callback.</param>
		void RestoreKeyValueBackup(Action callback)
		{
			// With no branch for unsupported backup, this must only be called after
			// SupportsKeyValueBackup returned true, or Complete is never called.
			if (SupportsKeyValueBackup())
			{
				// A new empty T is passed for the backup handler to fill; T's parameterless
				// constructor is required here.
				var restored = new T();
				backupLocal.Restore(file, restored, success =>
				{
					if (success)
					{
						logger.LogInfo("CacheFile", "Loaded file. File={0}", file);

						loaded = true;
						// OnLoad comes before OnRestore, so a subclass restore step sees the item
						// already applied.
						OnLoad(restored);

						OnRestore(restored);

						Defer(callback);
						Complete();
					}
					else
						RestoreCloudBackup(callback);
				});
			}
		}

		/// <summary>
		/// Saves all data to its known location.
		/// </summary>
		/// <param name="callback">The callback.</param>
		void SaveKeyValueBackup(Action callback)
		{
			if (SupportsKeyValueBackup())
			{
				backupLocal.Backup(file, item, success =>
				{
					Defer(callback);
				});
			}
			else
				Defer(callback);
		}

		/// <summary>
		/// Handles the completion of the current operation and executes the next callback if there is one.
		/// </summary>
		void Complete()
		{
			// Cleared before the next operation is taken so that Execute runs it at once instead
			// of queueing it again.
			executing = false;
			if (callbacks.Count > 0)
			{
				var next = callbacks.Dequeue();
				Execute(next);
			}
		}

		/// <summary>
		/// Defers the specified callback if there is one.
		/// </summary>
		/// <param name="callback">The callback.</param>
		void Defer(Action callback)
		{
			// A null callback is skipped, so callers may pass an optional one without checking.
			if (callback != null)
				Scheduling.Scheduler.Defer(callback);
		}

		/// <summary>
		/// Called when save operation fails.  Raises the <see cref="OperationFailed"/> event.
		/// </summary>
		/// <param name="reason">The reason for the failure.</param>
		void OnSaveFailed(string reason)
		{
			try
			{
				// The delegate is copied first so a handler removed meanwhile cannot leave a null
				// to invoke.
				var operationFailed = OperationFailed;
				if (operationFailed != null)
					operationFailed(this, new CacheFileOperationFailedEventArgs(CacheFileOperation.Save, reason));
			}
			catch (Exception ex)
			{
				// A throwing handler is logged and dropped, so the save step still reaches
				// Complete.
				logger.LogException("CacheFile", ex, "Event handler for OnSaveFailed threw exception.");
			}
		}

		/// <summary>
		/// Called when load operation fails.  Raises the <see cref="OperationFailed"/> event.
		/// </summary>
		/// <param name="reason">The reason for the failure.</param>
		void OnLoadFailed(string reason)
		{
			try
			{
				var operationFailed = OperationFailed;
				if (operationFailed != null)
					operationFailed(this, new CacheFileOperationFailedEventArgs(CacheFileOperation.Load, reason));
			}
			catch (Exception ex)
			{
				logger.LogException("CacheFile", ex, "Event handler for OnLoadFailed threw exception.");
			}
		}
	}
}
