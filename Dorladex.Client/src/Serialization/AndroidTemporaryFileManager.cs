/*
 * Roots temporary files in the Android application cache directory.
 */
using Android.App;
using Dorladex.Logging;

namespace Dorladex.Serialization
{
    internal class AndroidTemporaryFileManager: TemporaryFileManager
    {
        /// <summary>
        /// Construction creates the named subdirectory under that cache path.
        /// </summary>
        public AndroidTemporaryFileManager(DorladexLogger logger, string directoryName)
            :base(logger, directoryName, Application.Context.CacheDir.Path)
        {
        }
    }
}
