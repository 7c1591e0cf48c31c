using System;
using Dorladex.Logging;

using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using Dorladex.Models;
#if __ANDROID__
using Android.App;
#endif

namespace Dorladex.Serialization
{
    /// <summary>
    /// Persists a single file in isolated storage, wrapping the shared
    /// GZip+JSON serialization capability.
    /// </summary>
    /// <remarks>
    /// <c>ConfigurationStore</c> and <c>SessionStore</c> depend on this class
    /// to persist small amounts of data to disk.
    /// </remarks>
    internal class IsolatedStorageFileManager : DorladexFileManager
    {
        private readonly DorladexLogger logger;

        /// <summary>
        /// Fully qualified path to relevant file.
        /// </summary>
        private readonly string file;

        /// <summary>
        /// Constructor.
        /// </summary>
        public IsolatedStorageFileManager(string file, DorladexLogger logger)
        {
            this.logger = logger;
            this.file = file;
        }

        /// <summary>
        /// Deletes the underlying file.
        /// </summary>
        public override void Delete()
        {
            try
            {
                using (IsolatedStorageFile f = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (f.FileExists(file) == true)
                    {
                        f.DeleteFile(file);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogException("IsolatedStorageFileManager", ex, "Unable to delete file '{0}'.", file);
            }
        }

        /// <summary>
        /// Determines whether or not the file exists.
        /// </summary>
        public override bool Exists()
        {
            try
            {
                using (IsolatedStorageFile f = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    return f.FileExists(file);
                }
            }
            catch (Exception ex)
            {
                logger.LogException("IsolatedStorageFileManager", ex, "Unable to check whether file exists '{0}'.", file);
                return false;
            }
        }

        /// <summary>
        /// Deserializes the underlying file.
        /// </summary>
        public override Tuple<T, Exception> Load<T>(DorladexFileSerializer serializer)
        {
            try
            {
                // Load the file and parse the data into the destination object.
                using (IsolatedStorageFile f = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Only deserialize from the settings file if it exists.
                    if(f.FileExists(file) == true)
                    {
                        using (IsolatedStorageFileStream stream = f.OpenFile(file, FileMode.Open))
                        {
                            // After some field testing it appears devices may return zero
                            // byte file streams if the application was torn down before the
                            // file could be flushed to disk. Ignore the settings and start
                            // over.
                            if (stream.Length == 0)
                            {
                                return Tuple.Create<T, Exception>(default(T), null);
                            }
                            else
                            {
                                return Tuple.Create<T, Exception>(serializer.Deserialize<T>(stream), null);
                            }
                        }
                    }

                    return Tuple.Create<T, Exception>(default(T), null);
                }
            }
            catch (DorladexFileSerializerVersionMismatchException ex)
            {
                logger.LogException("IsolatedStorageFileManager", ex, "Unable to load file '{0}'. Version mismatch detected. Expected={1} Found={2}", file, ex.Expected, ex.Found);
                return Tuple.Create<T, Exception>(default(T), null);
            }
            catch (DorladexFileSerializerFormatUnsupportedException ex)
            {
                logger.LogException("IsolatedStorageFileManager", ex, "Unable to read file for type {0}. Format {1} unsupported.", ex.Type, ex.Format);
                return Tuple.Create<T, Exception>(default(T), null);
            }
            catch (Exception ex)
            {
                logger.LogException("IsolatedStorageFileManager", ex, "Unable to load file '{0}'.", file);
                return Tuple.Create<T, Exception>(default(T), ex);
            }
        }

        /// <summary>
        /// Deserializes the underlying file asynchronously.
        /// </summary>
        public override void LoadAsync<T>(DorladexFileSerializer serializer, Action<T, Exception> callback)
        {
            // Capture current synchronization context or all callbacks must support
            // multiple threads. The synchronization context callback may choose to
            // handle threading internally, in which case the callback *may* not be
            // executed on the captured synchronization context! It depends 100% on
            // the synchronization context callback implementation.
            var syncCtx = SynchronizationContext.Current ?? new SynchronizationContext();

            ThreadPool.QueueUserWorkItem((state) =>
            {
                // Load the file on the background thread.
                var result = Load<T>(serializer);

                // Execute the callback on the captured synchronization context.
                if (callback != null)
                {
                    syncCtx.Post(() =>
                    {
                        callback(result.Item1, result.Item2);
                    });
                }
            });
        }

        /// <summary>
        /// Serializes an object to the underlying file.
        /// </summary>
        /// <remarks>
        /// This method is synchronous, storage must be thread safe.
        /// </remarks>
        public override Tuple<bool, Exception> Save<T>(T item, DorladexFileSerializer serializer)
        {
            try
            {
                var data = Serialize(item, serializer);
                return Save(data);
            }
            catch (Exception ex)
            {
                logger.LogException("IsolatedStorageFileManager", ex, "Unable to save file '{0}'.", file);
                return Tuple.Create(false, ex);
            }
        }

        /// <summary>
        /// Asynchronously serializes an object to the underlying file.
        /// </summary>
        /// <remarks>
        /// This method is asynchronous. Callback invoked on same context as calling thread.
        /// </remarks>
        public override void SaveAsync<T>(T item, DorladexFileSerializer serializer, Action<bool, Exception> callback)
        {
            // Capture current synchronization context or all callbacks must support
            // multiple threads. The synchronization context callback may choose to
            // handle threading internally, in which case the callback *may* not be
            // executed on the captured synchronization context! It depends 100% on
            // the synchronization context callback implementation.
            var syncCtx = SynchronizationContext.Current ?? new SynchronizationContext();

            // Pre-serialize data on current thread to avoid issues with the object
            // changing on a different thread. We can also elect to clone the object
            // if it supports it avoiding the serialization call altogether.
            byte[] data = null;
            if(item is ICloneable<T>)
            {
                item = (item as ICloneable<T>).Clone();
            }
            else
            {
                try
                {
                    data = Serialize(item, serializer);
                }
                catch (Exception ex)
                {
                    logger.LogException("IsolatedStorageFileManager", ex, "Unable to save file '{0}'.", file);

                    if(callback != null)
                    {
                        callback(false, ex);
                    }

                    return;
                }
            }

            ThreadPool.QueueUserWorkItem((state) =>
            {
                if(data == null)
                {
                    try
                    {
                        data = Serialize(item, serializer);
                    }
                    catch (Exception ex)
                    {
                        logger.LogException("IsolatedStorageFileManager", ex, "Unable to save file '{0}'.", file);

                        if(callback != null)
                        {
                            syncCtx.Post(() =>
                            {
                                callback(false, ex);
                            });
                        }

                        return;
                    }
                }

                // Save the serialized data on the background thread.
                var result = Save(data);

                // Execute the callback on the captured synchronization context.
                if (callback != null)
                {
                    syncCtx.Post(() =>
                    {
                        callback(result.Item1, result.Item2);
                    });
                }
            });
        }

        /// <summary>
        /// Creates empty file, if it doesn't already exists.
        /// </summary>
        public override void Create()
        {
            if (!Exists())
            {
                using (IsolatedStorageFile f = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    f.CreateFile(file);
                }
            }
        }

        /// <summary>
        /// Saves byte array to file.
        /// </summary>
        private Tuple<bool, Exception> Save(byte[] data)
        {
            try
            {
                if (data.Length == 0)
                {
                    return Tuple.Create(false, new Exception("Data length is zero."));
                }

                // Save the file, overwriting if necessary.
                using (IsolatedStorageFile f = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // IsolatedStorage may report available space larger than actual
                    // file system. Log a warning. Even if a mismatch between allocated
                    // and actual file size is detected the file may save/load correctly.
                    // When initial diagnosis does not provide useful information, increase
                    // the logger level to 'debug' to provide additional debugging info.
                    if (f.AvailableFreeSpace <= data.Length)
                    {
                        logger.LogWarning("IsolatedStorageFileManager", "IsolatedStorage is reporting available space less than data length. Available={0}, Data={1}", f.AvailableFreeSpace, data.Length);
                    }

                    // In order to slow down corruption of Android's Isolated Storage
                    // we save to a unique temp file, then if successful there copy to
                    // the actual file. Comparisons between the input byte[] and the
                    // file length are made to ensure a succesful save.
                    
                    // Choose a unique temporary filename.
                    string temp = Path.GetRandomFileName();
                    temp = Path.Combine("temp", temp);

                    try
                    {
                        f.CreateDirectory("temp");

                        // Save to *temp* file.
                        using (IsolatedStorageFileStream stream = f.OpenFile(temp, FileMode.Create))
                        {
                            stream.Write(data, 0, data.Length);
                        }

                        // Compare the written data to the file size on disk.
                        using (IsolatedStorageFileStream stream = f.OpenFile(temp, FileMode.Open))
                        {
                            if (stream.Length != data.Length)
                            {
                                throw new IOException(String.Format("Temporary file size on disk does not match data length. Disk={0}, Data={1}", stream.Length, data.Length));
                            }
                        }

                        // Now overwrite actual file.
                        f.CopyFile(temp, file, true);

                        // Compare file size on disk to data length ensuring that it
                        // saved successfully.
                        using (IsolatedStorageFileStream stream = f.OpenFile(file, FileMode.Open))
                        {
                            if (stream.Length != data.Length)
                            {
                                throw new IOException(String.Format("File size on disk does not match data length. Disk={0}, Data={1}", stream.Length, data.Length));
                            }
                        }
                    }
                    finally
                    {
                        // Always delete the temp file, even on error.
                        try
                        {
                            f.DeleteFile(temp);
                        }
                        catch (Exception ex)
                        {
                            logger.LogException("IsolatedStorageFileManager", ex, "Unable to delete temp file '{0}'.", temp);
                            // Ignore.
                        }
                    }
                }
                
                // Signal success.
                return Tuple.Create<bool, Exception>(true, null);
            }
            catch (Exception ex)
            {
                logger.LogException("IsolatedStorageFileManager", ex, "Unable to save file '{0}'.", file);
                return Tuple.Create<bool, Exception>(false, ex);
            }
        }

        /// <summary>
        /// Serializes data using the provided serializer.
        /// </summary>
        private byte[] Serialize<T>(T item, DorladexFileSerializer serializer)
        {
            return serializer.Serialize<T>(item);
        }
    }
}
