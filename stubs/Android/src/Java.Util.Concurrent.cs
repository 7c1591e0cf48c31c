// Stands in for Mono.Android: Java.Util.Concurrent (TimeoutException).

namespace Java.Util.Concurrent
{
    public class TimeoutException : Java.Lang.Exception
    {
        public TimeoutException() { }
        public TimeoutException(string message) : base(message) { }
    }
}
