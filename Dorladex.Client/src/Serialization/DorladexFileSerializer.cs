using System;
using System.IO;
using Dorladex.Utilities;

namespace Dorladex.Serialization
{
    /// <summary>
    /// Thrown when the serialization version mismatch handling is set to <c>Throw</c> and
    /// a version mismatch is detected.
    /// </summary>
    internal class DorladexFileSerializerVersionMismatchException : Exception
    {
        /// <summary>
        /// Version of the running app.
        /// </summary>
        private string expected;
        /// <summary>
        /// Version read from the file, which may be null when the payload carries no Version field.
        /// </summary>
        private string found;

        /// <summary>
        /// No message is passed to the base exception, so logs must read Expected and Found to see
        /// the versions.
        /// </summary>
        public DorladexFileSerializerVersionMismatchException(string expected, string found)
        {
            this.expected = expected;
            this.found = found;
        }

        /// <summary>
        /// The expected version.
        /// </summary>
        public string Expected { get { return expected; } }

        /// <summary>
        /// The version found in the payload file.
        /// </summary>
        public string Found { get { return found; } }
    }

    /// <summary>
    /// Thrown when a type does not support a serialization format. In the current
    /// implementation if a mobile app does not support a certain feature and it is
    /// saved in JSON or Binary format, the app files will not be writable.
    /// </summary>
    internal class DorladexFileSerializerFormatUnsupportedException : Exception
    {
        private string format;
        private Type type;

        /// <summary>
        /// Format names the on-disk format the type cannot read, such as "binary".
        /// </summary>
        public DorladexFileSerializerFormatUnsupportedException(Type type, string format)
        {
            this.format = format;
            this.type = type;
        }

        public string Format { get { return format; } }

        public Type Type { get { return type; } }
    }

    /// <summary>
    /// Base type for serializing objects.
    /// </summary>
    internal abstract class DorladexFileSerializer
    {
        /// <summary>
        /// Fixed at construction; derived serializers read it through VersionMismatchHandling when
        /// checking loaded data.
        /// </summary>
        private readonly DorladexFileSerializerVersionMismatchHandling mismatch;

        /// <summary>
        /// Serializes an object to a stream.
        /// </summary>
        /// <remarks>
        /// This should be considered a <c>Client</c> method only and no security
        /// method is utilized.
        /// </remarks>
        public abstract void Serialize<T>(Stream stream, T obj);

        /// <summary>
        /// Deserializes an object from a stream.
        /// </summary>
        /// <remarks>
        /// This should be considered a <c>Client</c> method only and no security
        /// method is utilized.
        /// </remarks>
        public abstract T Deserialize<T>(Stream stream)
            where T : new();

        /// <summary>
        /// Derived serializers must forward the caller's mismatch setting here.
        /// </summary>
        protected DorladexFileSerializer(DorladexFileSerializerVersionMismatchHandling mismatch)
        {
            this.mismatch = mismatch;
        }

        protected DorladexFileSerializerVersionMismatchHandling VersionMismatchHandling { get { return mismatch; } }

        /// <summary>
        /// Reads both GZip JSON and, for two legacy types, raw binary files, while writes are
        /// always JSON.
        /// </summary>
        public static DorladexFileSerializer Create(DorladexFileSerializerVersionMismatchHandling mismatch)
        {
            return new JsonFileWithBinaryFallbackSerializer(mismatch);
        }

        /// <summary>
        /// ToArray still works after the derived Serialize closes the memory stream, so compressed
        /// output is not lost when the GZip wrapper disposes it.
        /// </summary>
        public byte[] Serialize<T>(T obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The byte array must hold a complete serialized file; an empty array fails inside the
        /// derived Deserialize.
        /// </summary>
        public T Deserialize<T>(byte[] data)
            where T : new()
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return Deserialize<T>(stream);
            }
        }
    }
}
