namespace Dorladex.Serialization
{
    /// <summary>
    /// Envelope written around every saved object so a load can reject data saved by a different
    /// app version.
    /// </summary>
    internal class JsonSerializerPayload<T>
    {
        /// <summary>
        /// Version of this build.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Wrapped object.
        /// </summary>
        public T Data { get; set; }
    }
}
