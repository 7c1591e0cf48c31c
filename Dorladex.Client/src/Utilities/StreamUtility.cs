/*
 * Reads a stream to its end into one byte array.
 */
using System;
using System.IO;

namespace Dorladex.Utilities {
    internal static class StreamUtility {
        public static byte[] Read(Stream stream) {
            var result = new byte[0];
            var len = 0;
            var b = new byte[8092];

            // Each chunk grows the result by its length and is copied in at the end; an empty
            // stream yields a zero-length array.
            while ((len = stream.Read(b, 0, b.Length)) != 0) {
                Array.Resize(ref result, result.Length + len);
                Array.Copy(b, 0, result, result.Length - len, len);
            }

            return result;
        }
    }
}
