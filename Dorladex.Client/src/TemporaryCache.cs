namespace Dorladex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Dorladex.Logging;
    using Dorladex.Scheduling;
    using Dorladex.Serialization;
    
    /// <summary>
    /// Provides a mechanism for storing files in a temporary directory
    /// with support for enqueued operations to preserve order.
    /// </summary>
    internal abstract class TemporaryCache
    {
        /// <summary>
        /// The logger is passed to the file manager when it is created, and it also records the
        /// timing and failure lines for every operation.
        /// </summary>
        private readonly DorladexLogger logger;
        private TemporaryFileManager fileManager;
        private string directory;
        /// <summary>
        /// This is true while one operation runs. Execute reads it to decide whether to queue a new
        /// callback, and Complete clears it.
        /// </summary>
        private bool executing;
        /// <summary>
        /// Operations that arrive while another is executing wait here and run in arrival order,
        /// one at a time.
        /// </summary>
        private readonly Queue<Action> callbacks;
    
        /// <summary>
        /// Initializes a new instance of the TemporaryCache class
        /// using the specified logger.
        /// </summary>
        /// <param name="logger">
        /// The logger to use.
        /// </param>
        /// <param name="directory">
        /// The subdirectory to use.
        /// </param>
        public TemporaryCache(DorladexLogger logger, string directory)
        {
            this.logger = logger;
            this.directory = directory;
            this.callbacks = new Queue<Action>();
        }
    
        /// <summary>
        /// Occurrs when the cache file operation failed for some reason.
        /// </summary>
        public event EventHandler<CacheFileOperationFailedEventArgs> OperationFailed;
    
        /// <summary>
        /// Gets the file manager for the cache.
        /// </summary>
        private TemporaryFileManager FileManager
        {
            get
            {
                // The file manager is created on first use, so constructing the cache does no file
                // work. The check is not locked, so it assumes a single calling thread, the same
                // as the queue.
                if (this.fileManager == null)
                {
                    this.fileManager = TemporaryFileManager.Create(this.logger, this.directory);
                }
    
                return this.fileManager;
            }
        }
    
        /// <summary>
        /// Determines whether an item associated with the specified key exists.
        /// </summary>
        /// <param name="fileName">
        /// The name of the file.
        /// </param>
        /// <returns>
        /// True if the item exists, otherwise false.
        /// </returns>
        /// <remarks>
        /// This method is not synchornized with the rest of the cache,
        /// so results may be inaccurate. Mainly used to determine if
        /// the cache has already been restored.
        /// </remarks>
        public bool Exists(string fileName)
        {
            // This goes to the file manager directly and skips Execute. A save or delete still
            // queued may not be reflected yet.
            return this.FileManager.Exists(fileName);
        }
    
        /// <summary>
        /// Loads the specified file from the cache.
        /// </summary>
        /// <param name="fileName">
        /// The name of the file to load.
        /// </param>
        /// <param name="callback">
        /// Callback to invoke when file has been loaded from the cache.
        /// </param>
        public void LoadAsync(string fileName, Action<string> callback)
        {
            this.Execute(() =>
                {
                    // The duration measures from when the operation starts running, not from when
                    // LoadAsync was called. Time spent waiting in the queue is therefore excluded.
                    DateTime start = DateTime.UtcNow;
    
                    this.FileManager.LoadAsync(fileName, (filePath, ex) =>
                    {
                        this.logger.LogInfo("TemporaryCache", "Loaded file. File={0} Exists={1} Duration={2} Failed={3}",
                            fileName,
                            filePath != null,
                            (DateTime.UtcNow - start).ToString(@"mm\:ss\.fff"),
                            ex != null);
    
                        // On failure the callback still runs, with whatever path the file manager
                        // reported, so callers must handle a null path.
                        if (ex != null)
                        {
                            // OnLoadFailed may queue a delete of this file. That delete runs after
                            // this load completes, so the failed file is removed before later
                            // operations.
                            this.OnLoadFailed(string.Format("Failed to load file. File={0} Exception={1}", fileName, ex.ToString()), fileName);
                        }
    
                        // The callback must run before Complete. Otherwise the next queued
                        // operation could start before the caller has seen this result.
                        try
                        {
                            callback(filePath);
                        }
                        catch (Exception callbackEx)
                        {
                            this.logger.LogException("TemporaryCache", callbackEx, "Load callback threw exception.");
                        }

                        // Complete has to be reached on every path. If it is skipped, executing
                        // stays true and every later operation waits in the queue forever.
                        this.Complete();
                    });
                });
        }
    
        /// <summary>
        /// Saves the specified file to the cache.
        /// </summary>
        /// <param name="fileName">
        /// The name of the file to save.
        /// </param>
        /// <param name="data">
        /// The data to write to the file.
        /// </param>
        /// <param name="callback">
        /// Callback to invoke when the file has been saved to the cache.
        /// </param>
        public void SaveAsync(string fileName, byte[] data, Action callback)
        {
            this.Execute(() =>
            {
                DateTime start = DateTime.UtcNow;
    
                this.FileManager.SaveAsync(fileName, data, (success, ex) =>
                {
                    string reason;
    
                    if (!success)
                    {
                        string reasonException;
                        
                        if (ex != null)
                        {
                            reasonException = ex.ToString();
                        }
                        else
                        {
                            // The file manager can report failure without an exception, so the log
                            // gets a literal text in its place.
                            reasonException = "Null";
                        }
    
                        reason = string.Format("Failed to save file. File={0} Exception={1}", fileName, reasonException);
                        this.OnSaveFailed(reason);
                    }
    
                    string duration = (DateTime.UtcNow - start).ToString(@"mm\:ss\.fff");
                    this.logger.LogInfo("TemporaryCache", "Saved file asynchronously. File={0} Duration={1} Failed={2}",
                        fileName, duration, !success);
    
                    // The callback runs whether or not the save succeeded. Failure is reported
                    // only through the OperationFailed event.
                    try
                    {
                        callback();
                    }
                    catch (Exception callbackEx)
                    {
                        this.logger.LogException("TemporaryCache", callbackEx, "Save callback threw exception.");
                    }
                    
                    this.Complete();
                });
            });
        }
    
        /// <summary>
        /// Saves the specified file to the cache.
        /// </summary>
        /// <param name="fileName">
        /// The name of the file to save.
        /// </param>
        /// <param name="data">
        /// The data to write to the file.
        /// </param>
        protected void Save(string fileName, byte[] data)
        {
            // Save runs synchronously only when the cache is idle. If another operation is
            // executing, it is queued and this method returns before anything is written.
            this.Execute(() =>
            {
                DateTime start = DateTime.UtcNow;
    
                Tuple<bool, Exception> result = this.FileManager.Save(fileName, data);
                bool success = result.Item1;
                string reason;
    
                if (!success)
                {
                    Exception ex = result.Item2;
                    string reasonException;
                        
                    if (ex != null)
                    {
                        reasonException = ex.ToString();
                    }
                    else
                    {
                        reasonException = "Null";
                    }
    
                    reason = string.Format("Failed to save file. File={0} Exception={1}", fileName, reasonException);
                    this.OnSaveFailed(reason);
                }
    
                string duration = (DateTime.UtcNow - start).ToString(@"mm\:ss\.fff");
                this.logger.LogInfo("TemporaryCache", "Saved file synchronously. File={0} Duration={1} Failed={2}",
                    fileName, duration, !success);
    
                this.Complete();
            });
        }
    
        /// <summary>
        /// Deletes the specified file from the cache.
        /// </summary>
        /// <param name="fileName">
        /// The name of the file to load.
        /// </param>
        /// <param name="callback">
        /// Callback to invoke when the file has been deleted from the cache.
        /// </param>
        public void DeleteAsync(string fileName, Action callback)
        {
            this.Execute(() =>
            {
                DateTime start = DateTime.UtcNow;
    
                // The file manager's Delete is synchronous and returns the success flag together
                // with any exception.
                Tuple<bool, Exception> result = this.FileManager.Delete(fileName);
                bool success = result.Item1;
    
                if (!success)
                {
                    Exception ex = result.Item2;
    
                    // do not raise OnSaveFailed although the file remains
                    string reasonException;
    
                    if (ex != null)
                    {
                        reasonException = ex.ToString();
                    }
                    else
                    {
                        reasonException = "Null";
                    }
    
                    this.logger.LogInfo("TemporaryCache", string.Format("Failed to delete file. File={0} Exception={1}", fileName, reasonException));
                }
    
                string duration = (DateTime.UtcNow - start).ToString(@"mm\:ss\.fff");
                this.logger.LogInfo("TemporaryCache", "Deleted file asynchronously. File={0} Duration={1} Failed={2}",
                    fileName, duration, !success);
    
                // The callback may be null here, unlike in LoadAsync and SaveAsync, where it is
                // invoked without a check.
                if (callback != null)
                {
                    callback();
                }
    
                this.Complete();
            });
        }
    
        /// <summary>
        /// Deletes the specified file from the cache.
        /// </summary>
        /// <param name="fileName">
        /// The name of the file to load.
        /// </param>
        protected void Delete(string fileName)
        {
            this.Execute(() =>
            {
                DateTime start = DateTime.UtcNow;
    
                Tuple<bool, Exception> result = this.FileManager.Delete(fileName);
                bool success = result.Item1;
    
                if (!success)
                {
                    Exception ex = result.Item2;
    
                    // do not raise OnSaveFailed although the file remains
                    string reasonException;
    
                    if (ex != null)
                    {
                        reasonException = ex.ToString();
                    }
                    else
                    {
                        reasonException = "Null";
                    }
    
                    this.logger.LogInfo("TemporaryCache", string.Format("Failed to delete file. File={0} Exception={1}", fileName, reasonException));
                }
    
                string duration = (DateTime.UtcNow - start).ToString(@"mm\:ss\.fff");
                this.logger.LogInfo("TemporaryCache", "Deleted file synchronously. File={0} Duration={1} Failed={2}",
                    fileName, duration, !success);
    
                this.Complete();
            });
        }
    
        /// <summary>
        /// Executes a cache-related callback in a serialized manner.
        /// </summary>
        /// <param name="callback">
        /// A callback to invoke.
        /// </param>
        private void Execute(Action callback)
        {
            // Any call made while an operation is in flight is queued. That includes calls from
            // inside a completion callback, which run after the current Complete.
            if (this.executing)
            {
                this.callbacks.Enqueue(callback);
                return;
            }
    
            // The flag is set before the callback is invoked, so a re-entrant call made during the
            // callback is queued rather than run nested.
            this.executing = true;
    
            try
            {
                callback();
            }
            catch (Exception ex)
            {
                // An exception escaping the callback would leave executing set and stall the
                // queue. Calling Complete here releases it, unless the callback had already
                // completed.
                this.logger.LogException("TemporaryCache", ex, "Execute caught unexpected exception.");
    
                // okay for this to be re-entered
                if (this.executing)
                {
                    this.Complete();
                }
            }
        }
    
        /// <summary>
        /// Completes an existing callback and processes queued callbacks.
        /// </summary>
        private void Complete()
        {
            // The flag must be cleared before dequeuing, because Execute starts a callback
            // immediately only when executing is false.
            this.executing = false;
    
            if (this.callbacks.Count > 0)
            {
                Action callback = this.callbacks.Dequeue();
                // Running the next callback through Execute sets the flag again. Each synchronous
                // completion adds a level to the call stack, so a long queue of synchronous
                // operations recurses deeply.
                this.Execute(callback);
            }
        }
    
        /// <summary>
        /// Raised when the cache file operation failed for some reason.
        /// </summary>
        /// <param name="reason">
        /// The reason why the cache file operation failed.
        /// </param>
        private void OnSaveFailed(string reason)
        {
            try
            {
                // The handler is copied to a local first so that an unsubscribe between the null
                // check and the call cannot cause a null reference.
                var eh = this.OperationFailed;
                if (eh != null)
                {
                    eh(this, new CacheFileOperationFailedEventArgs(CacheFileOperation.Save, reason));
                }
            }
            catch (Exception ex)
            {
                // A handler exception is logged and swallowed. This keeps the calling operation on
                // course to reach Complete.
                this.logger.LogException("TemporaryCache", ex, "Event handler for OnSaveFailed threw exception.");
            }
        }
    
        /// <summary>
        /// Raised when the cache file operation failed for some reason.
        /// </summary>
        /// <param name="reason">
        /// The reason why the cache file operation failed.
        /// </param>
        /// <param name="fileName">
        /// The name of the file that caused load failure.
        /// </param>
        private void OnLoadFailed(string reason, string fileName)
        {
            try
            {
                var eh = this.OperationFailed;
                if (eh != null)
                {
                    // The delete is queued only when someone handles OperationFailed. It runs
                    // after the current load completes.
                    if (!string.IsNullOrEmpty(fileName))
                        this.DeleteAsync(fileName, () => { });
    
                    eh(this, new CacheFileOperationFailedEventArgs(CacheFileOperation.Load, reason));
                }
            }
            catch (Exception ex)
            {
                this.logger.LogException("TemporaryCache", ex, "Event handler for OnLoadFailed threw exception.");
            }
        }
    }
}
