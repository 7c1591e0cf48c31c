// Stands in for Mono.Android: Java.Nio.FileNio (file-system exceptions).

namespace Java.Nio.FileNio
{
    public class FileSystemException : Java.IO.IOException
    {
        public FileSystemException(string file) : base(file) { }
    }

    public class NoSuchFileException : FileSystemException
    {
        public NoSuchFileException(string file) : base(file) { }
    }
}
