// Stands in for Mono.Android: Java.IO (File over the local file system, and the I/O exceptions).
using System;
using System.IO;
using Android.Runtime;

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
        public IOException(string message, System.Exception inner) : base(message, inner) { }
        public IOException(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class InterruptedIOException : IOException
    {
        public InterruptedIOException() { }
        public InterruptedIOException(string message) : base(message) { }
        public InterruptedIOException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
    }

    /// <summary>A path on this machine's file system.</summary>
    public class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            if (pathname == null)
            {
                throw new ArgumentNullException(nameof(pathname));
            }

            Path = pathname;
        }

        public File(string parent, string child)
            : this(parent == null ? child : System.IO.Path.Combine(parent, child))
        {
        }

        public File(File parent, string child)
            : this(parent?.Path, child)
        {
        }

        public string Path { get; }

        public string AbsolutePath
        {
            // GetFullPath also resolves "." and ".." segments, which Java's getAbsolutePath leaves
            // in the path (only getCanonicalPath resolves them).
            get { return System.IO.Path.GetFullPath(Path); }
        }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Path.TrimEnd(System.IO.Path.DirectorySeparatorChar)); }
        }

        public string Parent
        {
            get { return System.IO.Path.GetDirectoryName(Path); }
        }

        public bool IsDirectory
        {
            get { return Directory.Exists(Path); }
        }

        public bool IsFile
        {
            get { return System.IO.File.Exists(Path); }
        }

        public bool Exists()
        {
            return System.IO.File.Exists(Path) || Directory.Exists(Path);
        }

        public long Length()
        {
            return System.IO.File.Exists(Path) ? new FileInfo(Path).Length : 0;
        }

        public bool Mkdirs()
        {
            if (Directory.Exists(Path))
            {
                return false;
            }

            // If the path names an existing file, CreateDirectory throws an IOException here,
            // whereas Java's mkdirs returns false.
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
            {
                System.IO.File.Delete(Path);
                return true;
            }

            if (Directory.Exists(Path) && Directory.GetFileSystemEntries(Path).Length == 0)
            {
                Directory.Delete(Path);
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            return Path;
        }
    }
}
