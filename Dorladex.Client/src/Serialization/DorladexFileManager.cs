using System;
using System.IO.IsolatedStorage;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Serialization;
using Dorladex.Utilities;

namespace Dorladex.Serialization
{
    /// <summary>
    /// Provides basic file IO and automatic serialization of objects to JSON +
    /// ZLib compression.
    /// </summary>
    /// <remarks>
    /// This class is currently used by ConfigurationStore and SessionStore. Those
    /// classes manage the lifetime of their *own* DorladexFileManager objects. Due
    /// to Android permissions usage of multiple file managers by multiple app layers
    /// is discouraged and considered bad practice. When possible it is encouraged to
    /// access the stored data through the store objects.
    /// </remarks>
    internal abstract class DorladexFileManager
    {
        /// <summary>
        /// Deletes the underlying file.
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Determines whether or not the file exists.
        /// </summary>
        public abstract bool Exists();

        /// <summary>
        /// Deserializes the underlying file.
        /// </summary>
        public abstract Tuple<T, Exception> Load<T>(DorladexFileSerializer serializer)
            where T : new();

        /// <summary>
        /// Deserializes the underlying file asynchronously.
        /// </summary>
        public abstract void LoadAsync<T>(DorladexFileSerializer serializer, Action<T, Exception> callback)
            where T : new();

        /// <summary>
        /// Serializes an object to the underlying file.
        /// </summary>
        /// <remarks>
        /// This method is synchronous, storage must be thread safe.
        /// </remarks>
        public abstract Tuple<bool, Exception> Save<T>(T item, DorladexFileSerializer serializer);

        /// <summary>
        /// Asynchronously serializes an object to the underlying file.
        /// </summary>
        /// <remarks>
        /// This method is asynchronous, callback is invoked by async thread.
        /// </remarks>
        public abstract void SaveAsync<T>(T item, DorladexFileSerializer serializer, Action<bool, Exception> callback);

        /// <summary>
        /// Creates empty file, if it doesn't already exists.
        /// </summary>
        public abstract void Create();

        /// <summary>
        /// Creates the appropriate <c>DorladexFileManager</c> for the current
        /// application platform.
        /// </summary>
        public static DorladexFileManager Create(string path, DorladexLogger logger)
        {
            // Every caller receives an isolated storage manager regardless of platform; the path
            // is relative to the application's user store, not the file system root.
            return new IsolatedStorageFileManager(path, logger);
        }
    }
}
