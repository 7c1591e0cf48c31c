// Stands in for the backend's files: biller logos (PNG, one plain colour per biller), support agents' pictures (a
// blank JPEG) and statement documents (a one-page PDF), made in code.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Dorladex.Server
{
    internal static class Images
    {
        /// <summary>A square PNG in one colour derived from the seed.</summary>
        public static byte[] Png(string seed, int size)
        {
            var colour = BitConverter.GetBytes(seed.Aggregate(17, (h, ch) => h * 31 + ch));
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (int y = 0; y < size; y++)
                {
                    zlib.WriteByte(0);
                    for (int x = 0; x < size; x++)
                        zlib.Write(colour, 0, 3);
                }

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            Chunk(png, "IHDR", BigEndian(size).Concat(BigEndian(size)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length), 0, 4);
            png.Write(body, 0, body.Length);
            png.Write(BigEndian((int)Crc32(body)), 0, 4);
        }

        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }

        /// <summary>An 8x8 mid-grey baseline JPEG: one block whose coefficients are all zero.</summary>
        public static byte[] Jpeg()
        {
            var jpeg = new List<byte> { 0xFF, 0xD8 };
            jpeg.AddRange(new byte[] { 0xFF, 0xDB, 0x00, 0x43, 0x00 });
            jpeg.AddRange(Enumerable.Repeat((byte)1, 64));
            jpeg.AddRange(new byte[] { 0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x08, 0x00, 0x08, 0x01, 0x01, 0x11, 0x00 });
            foreach (byte table in new byte[] { 0x00, 0x10 })
            {
                // One Huffman code of length 1 for symbol 0: DC difference category 0, and AC end-of-block.
                jpeg.AddRange(new byte[] { 0xFF, 0xC4, 0x00, 0x14, table, 1 });
                jpeg.AddRange(Enumerable.Repeat((byte)0, 15));
                jpeg.Add(0x00);
            }
            jpeg.AddRange(new byte[] { 0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00 });
            // Bits "0" (DC) and "0" (EOB), padded with ones.
            jpeg.Add(0x3F);
            jpeg.AddRange(new byte[] { 0xFF, 0xD9 });
            return jpeg.ToArray();
        }

        /// <summary>A one-page PDF with a title and a line of text.</summary>
        public static byte[] Pdf(string title, string text)
        {
            string Escape(string s) => new string((s ?? string.Empty).Where(ch => ch >= ' ' && ch < 127).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var content = "BT /F1 18 Tf 72 720 Td (" + Escape(title) + ") Tj /F1 12 Tf 0 -28 Td (" + Escape(text) + ") Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
