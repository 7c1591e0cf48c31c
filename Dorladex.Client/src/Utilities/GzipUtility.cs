/*
 * Detects and decompresses gzip data by its two magic bytes 1F 8B.
 */
using System.IO;
using System.IO.Compression;

namespace Dorladex.Utilities {
    internal static class GzipUtility {
        private static readonly ushort GzipMagicHeader = 0x1F8B;

        public static bool IsGzip(byte[] buffer) {
            // Reads the first two bytes big-endian; buffers shorter than two bytes are not gzip.
            return buffer.Length >= 2 && ((buffer[0] << 8) | buffer[1]) == GzipUtility.GzipMagicHeader;
        }

        public static bool IsGzip(Stream stream) {
            // Consumes two bytes, then rewinds to the start, so the stream must be seekable and
            // positioned at its beginning.
            var b = (stream.ReadByte() << 8) | stream.ReadByte();
            stream.Seek(0, SeekOrigin.Begin);
            return b == GzipUtility.GzipMagicHeader;
        }

        public static byte[] Decompress(byte[] buffer) {
            using (var stream = new MemoryStream(buffer))
            using (var gzip = new GZipStream(stream, CompressionMode.Decompress)) {
                return StreamUtility.Read(gzip);
            }
        }
    }
}
