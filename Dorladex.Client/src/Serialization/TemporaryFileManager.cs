using System;
using System.Threading;
using Dorladex.Logging;
using Dorladex.Models;
using System.IO;

namespace Dorladex.Serialization
{
    /// <summary>
    /// Manages plain files in one subfolder of a base directory; unlike the isolated storage
    /// manager it writes straight to the target file with no temp copy.
    /// </summary>
    internal abstract class TemporaryFileManager
    {
        private readonly DorladexLogger logger;
        private readonly string directoryName;
        private readonly string baseDirectory;

        /// <summary>
        /// The folder is created on construction, so an unwritable base directory makes the
        /// constructor throw.
        /// </summary>
        protected TemporaryFileManager(DorladexLogger logger, string directoryName, string baseDirectory)
        {
            this.logger = logger;
            this.directoryName = directoryName;
            this.baseDirectory = baseDirectory;

            // CreateDirectory does nothing when the folder already exists.
            CreateDirectory(baseDirectory, directoryName);
        }

        public string DirectoryPath { get { return Path.Combine(baseDirectory, directoryName); } }

        /// <summary>
        /// Always builds the Android variant.
        /// </summary>
        public static TemporaryFileManager Create(DorladexLogger logger, string directoryName)
        {
            return new AndroidTemporaryFileManager(logger, directoryName);
        }

        /// <summary>
        /// The name is combined with the folder path, so a rooted fileName replaces the folder
        /// entirely.
        /// </summary>
        public bool Exists(string fileName)
        {
            return File.Exists(Path.Combine(DirectoryPath, fileName));
        }

        /// <summary>
        /// An empty array is rejected without touching disk, and an existing file with the same
        /// name is overwritten.
        /// </summary>
        public Tuple<bool, Exception> Save(string fileName, byte[] data)
        {
            try
            {
                // A null array throws here and is reported through the catch below.
                if (data.Length == 0)
                {
                    return Tuple.Create(false, new Exception("Data length is zero."));
                }

                string path = Path.Combine(DirectoryPath, fileName);
                using (FileStream stream = File.Create(path))
                {
                    stream.Write(data, 0, data.Length);
                }

                // Reading the length back catches short writes; the content itself is not
                // compared.
                using (FileStream stream = File.OpenRead(path))
                {
                    if (stream.Length != data.Length)
                    {
                        throw new IOException(String.Format("File size on disk does not match data length. Disk={0}, Data={1}", stream.Length, data.Length));
                    }
                }

                // Signal success.
                return Tuple.Create<bool, Exception>(true, null);
            }
            catch (Exception ex)
            {
                logger.LogException("TemporaryFileManager", ex, "Unable to save file '{0}'.", fileName);
                return Tuple.Create<bool, Exception>(false, ex);
            }
        }

        /// <summary>
        /// The data array is used on a pool thread later, so the caller must not change it until
        /// the callback runs.
        /// </summary>
        public void SaveAsync(string fileName, byte[] data, Action<bool, Exception> callback)
        {
            // Capture current synchronization context or all callbacks must support
            // multiple threads. The synchronization context callback may choose to
            // handle threading internally, in which case the callback *may* not be
            // executed on the captured synchronization context! It depends 100% on
            // the synchronization context callback implementation.
            var syncCtx = SynchronizationContext.Current ?? new SynchronizationContext();

            // When the calling thread had no synchronization context, the default context
            // runs the callback on a pool thread.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                // Save the serialized data on the background thread.
                var result = Save(fileName, data);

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
        /// The callback receives the full file path, not the contents, or null when the file is
        /// missing.
        /// </summary>
        public void LoadAsync(string fileName, Action<string, Exception> callback)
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
                var result = Load(fileName);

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
        /// A missing file is not an error: both tuple items are null.
        /// </summary>
        public Tuple<string, Exception> Load(string fileName)
        {
            try
            {
                if (Exists(fileName))
                {
                    return Tuple.Create<string, Exception>(Path.Combine(DirectoryPath, fileName), null);
                }

                return Tuple.Create<string, Exception>(null, null);
            }
            catch (Exception ex)
            {
                logger.LogException("TemporaryFileManager", ex, "Unable to load file path for '{0}'.", fileName);
                return Tuple.Create<string, Exception>(null, ex);
            }
        }

        /// <summary>
        /// Deleting a missing file counts as success.
        /// </summary>
        public Tuple<bool, Exception> Delete(string fileName)
        {
            try
            {
                if (Exists(fileName))
                {
                    File.Delete(Path.Combine(DirectoryPath, fileName));
                }
                return Tuple.Create<bool, Exception>(true, null);
            }
            catch (Exception ex)
            {
                logger.LogException("TemporaryFileManager", ex, "Unable to delete file '{0}'.", fileName);
                return Tuple.Create<bool, Exception>(false, ex);
            }
        }

        /// <summary>
        /// Same threading rules as SaveAsync: without a synchronization context the callback
        /// runs on a pool thread.
        /// </summary>
        public void DeleteAsync(string fileName, Action<bool, Exception> callback)
        {
            // Capture current synchronization context or all callbacks must support
            // multiple threads. The synchronization context callback may choose to
            // handle threading internally, in which case the callback *may* not be
            // executed on the captured synchronization context! It depends 100% on
            // the synchronization context callback implementation.
            var syncCtx = SynchronizationContext.Current ?? new SynchronizationContext();

            ThreadPool.QueueUserWorkItem((state) =>
            {
                // Delete the file on the background thread.
                var result = Delete(fileName);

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

        private void CreateDirectory(string baseDirectory, string directoryName)
        {
            Directory.CreateDirectory(Path.Combine(baseDirectory, directoryName));
        }
    }
}
