using System.IO;
using Dorladex.Models;
using Dorladex.Utilities;

namespace Dorladex.Serialization
{
    /// <summary>
    /// Serializes objects as JSON or binary depending upon the detected source file format.
    /// </summary>
    internal class JsonFileWithBinaryFallbackSerializer : JsonFileSerializer
    {
        /// <summary>
        /// Reader for files saved before the JSON format, sharing this serializer's mismatch
        /// setting.
        /// </summary>
        private readonly BinaryFileSerializer binary;

        public JsonFileWithBinaryFallbackSerializer(DorladexFileSerializerVersionMismatchHandling mismatch)
            : base(mismatch)
        {
            binary = new BinaryFileSerializer(mismatch);
        }

        /// <summary>
        /// Sniffs the stream header first, so the stream must be at the start of the data and its
        /// position must survive the check for either reader to work.
        /// </summary>
        public override T Deserialize<T>(Stream stream)
        {
            // Determine whether file is binary or Gzip compressed.
            if(GzipUtility.IsGzip(stream) == false)
            {
                // If isn't GZip'ed...
                var type = typeof(T);
                // Only these two types ever had binary files on disk; any other type in a non-GZip
                // file is treated as unreadable.
                if(type == typeof(Session) || type == typeof(LocalSettings))
                {
                    return binary.Deserialize<T>(stream);
                }
                else
                {
                    // The isolated storage manager catches this and returns a default object
                    // instead of an error.
                    throw new DorladexFileSerializerFormatUnsupportedException(type, "binary");
                }
            }
            
            // GZip data goes through the versioned JSON path, including its version check.
            return base.Deserialize<T>(stream);
        }
    }
}
