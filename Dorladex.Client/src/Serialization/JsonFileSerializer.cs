using System.IO;
using System.IO.Compression;
using Dorladex.Utilities;

namespace Dorladex.Serialization
{
    /// <summary>
    /// Serializes objects as JSON data wrapped with a GZip stream and
    /// a simple wrapper that includes version information.
    /// </summary>
    internal class JsonFileSerializer : DorladexFileSerializer
    {
        /// <summary>
        /// The mismatch setting decides whether a version difference on load throws or is ignored.
        /// </summary>
        public JsonFileSerializer(DorladexFileSerializerVersionMismatchHandling mismatch)
            : base(mismatch)
        {
        }

        /// <summary>
        /// Expects the whole stream to be GZip data holding one JSON payload; disposing the GZip
        /// stream also closes the caller's stream.
        /// </summary>
        public override T Deserialize<T>(Stream stream)
        {
            // Wrap the stream in ZLib for compression/decompression of the file.
            using (GZipStream zlibz = new GZipStream(stream, CompressionMode.Decompress))
            {
                // Wrap the zlib stream.
                using (StreamReader reader = new StreamReader(zlibz))
                {
                    // Read the file and deserialize the data.
                    var data = JsonUtility.Deserialize<JsonSerializerPayload<T>>(reader.ReadToEnd());

                    // Compare file version with app version to determine whether the object is
                    // compatible with the app.
                    if (data.Version != AppInfo.Version && VersionMismatchHandling != DorladexFileSerializerVersionMismatchHandling.Ignore)
                    {
                        // Callers such as the isolated storage manager treat this as "no data" and
                        // start from a default object.
                        throw new DorladexFileSerializerVersionMismatchException(AppInfo.Version, data.Version);
                    }

                    // A payload without a Data field yields the property's default, which is null
                    // for reference types.
                    return data.Data;
                }
            }
        }

        /// <summary>
        /// Disposing the GZip stream flushes the compressed trailer and closes the target stream,
        /// so the stream cannot be read back after this returns.
        /// </summary>
        public override void Serialize<T>(Stream stream, T obj)
        {
            // Wrap the stream in ZLib for compression/decompression of the file.
            using (GZipStream zlibz = new GZipStream(stream, CompressionMode.Compress))
            {
                // Wrap object in a container that includes version information.
                var payload = new JsonSerializerPayload<T>()
                {
                    Data = obj,
                    Version = AppInfo.Version
                };

                // Serialize the wrapped object.
                JsonUtility.Serialize(zlibz, payload);
            }
        }
    }
}
