// Stands in for Mono.Android: Android.Graphics.Pdf (PdfRenderer reading page count and page sizes from the file;
// rendering leaves the bitmap blank).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Android.OS;

namespace Android.Graphics.Pdf
{
    public enum PdfRenderMode
    {
        ForDisplay = 1,
        ForPrint = 2,
    }

    /// <summary>Opens a PDF file: its pages and their sizes (points) come from the file's page objects.</summary>
    public sealed class PdfRenderer : Java.Lang.Object
    {
        private readonly List<(int Width, int Height)> pages = new List<(int, int)>();
        private Page current;
        private bool closed;

        public PdfRenderer(ParcelFileDescriptor input)
        {
            byte[] data;

            using (var stream = input.OpenStream())
            using (var buffer = new System.IO.MemoryStream())
            {
                stream.CopyTo(buffer);
                data = buffer.ToArray();
            }

            var text = System.Text.Encoding.Latin1.GetString(data);

            if (!text.StartsWith("%PDF", StringComparison.Ordinal))
            {
                throw new Java.IO.IOException("file not in PDF format or corrupted");
            }

            var defaultBox = Regex.Match(text, @"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");

            foreach (Match page in Regex.Matches(text, @"/Type\s*/Page(?![s\w])(.{0,2000}?)(endobj|$)", RegexOptions.Singleline))
            {
                var box = Regex.Match(page.Groups[1].Value, @"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");

                if (!box.Success)
                {
                    box = defaultBox;
                }

                pages.Add(box.Success ? Size(box) : (612, 792));
            }
        }

        private static (int Width, int Height) Size(Match box)
        {
            float Value(int i) => float.Parse(box.Groups[i].Value, System.Globalization.CultureInfo.InvariantCulture);
            return ((int)Math.Round(Value(3) - Value(1)), (int)Math.Round(Value(4) - Value(2)));
        }

        public int PageCount
        {
            get
            {
                Check();
                return pages.Count;
            }
        }

        public Page OpenPage(int index)
        {
            Check();

            if (current != null)
            {
                throw new Java.Lang.IllegalStateException("Current page not closed");
            }

            if (index < 0 || index >= pages.Count)
            {
                throw new Java.Lang.IllegalArgumentException("Invalid page index");
            }

            current = new Page(this, index, pages[index].Width, pages[index].Height);
            return current;
        }

        public void Close()
        {
            closed = true;
        }

        private void Check()
        {
            if (closed)
            {
                throw new Java.Lang.IllegalStateException("Already closed");
            }
        }

        public sealed class Page : Java.Lang.Object
        {
            private readonly PdfRenderer owner;

            internal Page(PdfRenderer owner, int index, int width, int height)
            {
                this.owner = owner;
                Index = index;
                Width = width;
                Height = height;
            }

            public int Index { get; }
            public int Width { get; }
            public int Height { get; }

            /// <summary>
            /// Only the open-page and pixel-format checks run, so the bitmap's pixels are left as
            /// they were; Android draws the page into them.
            /// </summary>
            public void Render(Bitmap destination, Rect destClip, Matrix transform, PdfRenderMode renderMode)
            {
                if (owner.current != this)
                {
                    throw new Java.Lang.IllegalStateException("Already closed");
                }

                if (destination.GetConfig() != Bitmap.Config.Argb8888 && destination.GetConfig() != Bitmap.Config.Argb4444)
                {
                    throw new Java.Lang.IllegalArgumentException("Unsupported pixel format");
                }
            }

            /// <summary>
            /// Closing a page a second time does nothing here; Android throws IllegalStateException
            /// for a page that is already closed.
            /// </summary>
            public void Close()
            {
                if (owner.current == this)
                {
                    owner.current = null;
                }
            }
        }
    }
}
