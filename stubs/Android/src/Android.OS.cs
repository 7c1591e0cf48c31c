// Stands in for Mono.Android: Android.OS (Build and VERSION, Bundle, Looper/Handler running posted work on one
// main thread, SystemClock, StatFs, PowerManager, Vibrator, BatteryManager, Environment, binders).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Runtime;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Base = 1,
        IceCreamSandwich = 14,
        JellyBean = 16,
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
    }

    /// <summary>The build of this stand-in device: a generic Android 9 (API 28) phone build.</summary>
    public static class Build
    {
        public static string Board { get { return "standin"; } }
        public static string Bootloader { get { return "unknown"; } }
        public static string Brand { get { return "generic"; } }
        public static string CpuAbi { get { return SupportedAbis[0]; } }
        public static string CpuAbi2 { get { return SupportedAbis.Length > 1 ? SupportedAbis[1] : string.Empty; } }
        public static string Device { get { return "standin"; } }
        public static string Display { get { return Id + " " + VERSION.Incremental; } }
        public static string Fingerprint { get { return Brand + "/" + Product + "/" + Device + ":" + VERSION.Release + "/" + Id + "/" + VERSION.Incremental + ":" + Type + "/" + Tags; } }
        public static string Hardware { get { return "standin"; } }
        public static string Host { get { return System.Environment.MachineName; } }
        public static string Id { get { return "PSR1.180720.012"; } }
        public static string Manufacturer { get { return "unknown"; } }
        public static string Model { get { return "Android stand-in"; } }
        public static string Product { get { return "standin"; } }
        public static string RadioVersion { get { return null; } }
        public static string Serial { get { return "unknown"; } }
        public static string Tags { get { return "test-keys"; } }
        public static long Time { get { return 1532131200000L; } }
        public static string Type { get { return "userdebug"; } }
        public static string User { get { return System.Environment.UserName; } }

        public static string[] SupportedAbis
        {
            get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture == System.Runtime.InteropServices.Architecture.Arm64 ? new[] { "arm64-v8a", "armeabi-v7a" } : new[] { "x86_64", "x86" }; }
        }

        public static string[] Supported32BitAbis
        {
            get { return SupportedAbis.Skip(1).ToArray(); }
        }

        public static string[] Supported64BitAbis
        {
            get { return SupportedAbis.Take(1).ToArray(); }
        }

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.P; } }
            public static string Sdk { get { return ((int)SdkInt).ToString(); } }
            public static string Release { get { return "9"; } }
            public static string Codename { get { return "REL"; } }
            public static string Incremental { get { return "standin"; } }
            public static string BaseOs { get { return string.Empty; } }
            public static int PreviewSdkInt { get { return 0; } }
            public static string SecurityPatch { get { return "2018-08-05"; } }
        }
    }

    public interface IParcelable : IJavaObject
    {
    }

    /// <summary>A map of keys to values; values read back as Java objects (strings as Java.Lang.String).</summary>
    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle b)
        {
            PutAll(b);
        }

        public int Size() { return values.Count; }
        public bool IsEmpty { get { return values.Count == 0; } }
        public bool ContainsKey(string key) { return values.ContainsKey(key); }
        public void Remove(string key) { values.Remove(key); }
        public void Clear() { values.Clear(); }
        /// <summary>
        /// The result is a copy, so changing it leaves the bundle alone. Android's key set is a
        /// live view of the bundle's map.
        /// </summary>
        public ICollection<string> KeySet() { return values.Keys.ToList(); }

        /// <summary>
        /// A null bundle is ignored here. Android's putAll dereferences its argument and throws
        /// NullPointerException.
        /// </summary>
        public void PutAll(Bundle bundle)
        {
            if (bundle != null)
            {
                foreach (var pair in bundle.values)
                {
                    values[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// Every put and get throws ArgumentNullException for a null key, because the dictionary
        /// rejects it. Android's bundles accept null as a key.
        /// </summary>
        internal void PutObject(string key, object value) { values[key] = value; }
        internal object GetObject(string key) { return values.TryGetValue(key, out var value) ? value : null; }

        public void PutString(string key, string value) { values[key] = value; }
        public void PutInt(string key, int value) { values[key] = value; }
        public void PutLong(string key, long value) { values[key] = value; }
        public void PutBoolean(string key, bool value) { values[key] = value; }
        public void PutDouble(string key, double value) { values[key] = value; }
        public void PutFloat(string key, float value) { values[key] = value; }
        public void PutStringArray(string key, string[] value) { values[key] = value; }
        public void PutBundle(string key, Bundle value) { values[key] = value; }
        public void PutParcelable(string key, IParcelable value) { values[key] = value; }

        public Java.Lang.Object Get(string key) { return Java.Lang.Object.FromManaged(GetObject(key)); }
        public string GetString(string key) { return GetObject(key) as string; }
        public string GetString(string key, string defaultValue) { return GetObject(key) as string ?? defaultValue; }
        public int GetInt(string key, int defaultValue = 0) { return GetObject(key) is int value ? value : defaultValue; }
        public long GetLong(string key, long defaultValue = 0) { return GetObject(key) is long value ? value : defaultValue; }
        public bool GetBoolean(string key, bool defaultValue = false) { return GetObject(key) is bool value ? value : defaultValue; }
        public double GetDouble(string key, double defaultValue = 0) { return GetObject(key) is double value ? value : defaultValue; }
        public float GetFloat(string key, float defaultValue = 0) { return GetObject(key) is float value ? value : defaultValue; }
        public string[] GetStringArray(string key) { return GetObject(key) as string[]; }
        public Bundle GetBundle(string key) { return GetObject(key) as Bundle; }
        public IParcelable GetParcelable(string key) { return GetObject(key) as IParcelable; }

        public override string ToString()
        {
            return "Bundle[{" + string.Join(", ", values.Select(p => p.Key + "=" + Java.Lang.Object.FromManaged(p.Value))) + "}]";
        }
    }

    public static class SystemClock
    {
        private static readonly System.Diagnostics.Stopwatch uptime = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>Milliseconds since this process (the device) started.</summary>
        public static long UptimeMillis()
        {
            return uptime.ElapsedMilliseconds;
        }

        /// <summary>
        /// This reads the same clock as UptimeMillis, so the two never differ. Android's elapsed
        /// realtime also counts time spent in deep sleep.
        /// </summary>
        public static long ElapsedRealtime()
        {
            return uptime.ElapsedMilliseconds;
        }
    }

    /// <summary>
    /// A thread's message loop. The main looper belongs to the device's main thread: PrepareMainLooper makes it,
    /// and the device pumps it (Loop, or RunPending/RunOnce between its own steps). Posted work is kept in time order.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic]
        private static Looper current;

        private static Looper main;
        private static readonly object mainLock = new object();

        private readonly List<Message> queue = new List<Message>();
        private long sequence;
        private bool quitting;

        private Looper(Thread thread)
        {
            Thread = thread;
        }

        internal sealed class Message
        {
            public long When;
            public long Sequence;
            public Action Callback;
            public object Token;
            public Handler Target;
        }

        public Thread Thread { get; }

        public bool IsCurrentThread
        {
            get { return Thread == Thread.CurrentThread; }
        }

        /// <summary>The main thread's looper; made for the first thread that needs one if the device has not prepared it.</summary>
        public static Looper MainLooper
        {
            get
            {
                lock (mainLock)
                {
                    if (main == null)
                    {
                        PrepareMainLooper();
                    }

                    return main;
                }
            }
        }

        public static Looper MyLooper()
        {
            return current;
        }

        public static void Prepare()
        {
            if (current != null)
            {
                throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            }

            current = new Looper(Thread.CurrentThread);
        }

        /// <summary>Makes the calling thread the main thread, with the application's synchronization context.</summary>
        public static void PrepareMainLooper()
        {
            lock (mainLock)
            {
                if (main != null)
                {
                    throw new Java.Lang.IllegalStateException("The main Looper has already been prepared.");
                }

                if (current == null)
                {
                    Prepare();
                }

                main = current;
            }

            SynchronizationContext.SetSynchronizationContext(Android.App.Application.SynchronizationContext);
        }

        /// <summary>
        /// The main thread of a new process (the device boots the app again): the old main looper quits, dropping the
        /// work posted to it, and the calling thread gets a new one with the application's synchronization context.
        /// </summary>
        internal static void RestartMain()
        {
            lock (mainLock)
            {
                main?.Quit();
                current = main = new Looper(Thread.CurrentThread);
            }

            SynchronizationContext.SetSynchronizationContext(Android.App.Application.SynchronizationContext);
        }

        /// <summary>Runs the calling thread's queue until Quit.</summary>
        public static void Loop()
        {
            var looper = current ?? throw new Java.Lang.RuntimeException("No Looper; Looper.prepare() wasn't called on this thread.");

            while (!looper.quitting)
            {
                looper.RunOnce(Timeout.InfiniteTimeSpan);
            }
        }

        public void Quit()
        {
            lock (queue)
            {
                quitting = true;
                queue.Clear();
                Monitor.PulseAll(queue);
            }
        }

        internal bool Enqueue(Handler target, Action callback, object token, long delayMillis)
        {
            lock (queue)
            {
                if (quitting)
                {
                    return false;
                }

                var message = new Message
                {
                    When = SystemClock.UptimeMillis() + Math.Max(0, delayMillis),
                    Sequence = sequence++,
                    Callback = callback,
                    Token = token,
                    Target = target,
                };
                var index = queue.FindIndex(m => m.When > message.When);
                queue.Insert(index < 0 ? queue.Count : index, message);
                Monitor.PulseAll(queue);
                return true;
            }
        }

        internal void Remove(Handler target, object token)
        {
            lock (queue)
            {
                queue.RemoveAll(m => m.Target == target && (token == null || ReferenceEquals(m.Token, token)));
            }
        }

        internal bool HasPending(Handler target)
        {
            lock (queue)
            {
                return queue.Any(m => m.Target == target);
            }
        }

        /// <summary>Milliseconds until the next message is due (0 when one is due now), or -1 when the queue is empty.</summary>
        internal long MillisUntilNext
        {
            get
            {
                lock (queue)
                {
                    return queue.Count == 0 ? -1 : Math.Max(0, queue[0].When - SystemClock.UptimeMillis());
                }
            }
        }

        /// <summary>Runs one message, waiting up to wait for one to fall due. Returns whether one ran.</summary>
        internal bool RunOnce(TimeSpan wait)
        {
            CheckThread();
            Message next = null;
            var deadline = wait == Timeout.InfiniteTimeSpan ? long.MaxValue : SystemClock.UptimeMillis() + (long)wait.TotalMilliseconds;

            lock (queue)
            {
                while (!quitting)
                {
                    var now = SystemClock.UptimeMillis();

                    if (queue.Count > 0 && queue[0].When <= now)
                    {
                        next = queue[0];
                        queue.RemoveAt(0);
                        break;
                    }

                    var until = Math.Min(deadline, queue.Count > 0 ? queue[0].When : long.MaxValue);

                    if (until <= now)
                    {
                        break;
                    }

                    Monitor.Wait(queue, until == long.MaxValue ? Timeout.Infinite : (int)Math.Min(int.MaxValue, until - now));
                }
            }

            if (next == null)
            {
                return false;
            }

            next.Callback();
            return true;
        }

        /// <summary>Runs every message already due (and those they post that are due at once). Returns how many ran.</summary>
        internal int RunPending()
        {
            var count = 0;

            while (RunOnce(TimeSpan.Zero))
            {
                count++;
            }

            return count;
        }

        private void CheckThread()
        {
            if (!IsCurrentThread)
            {
                throw new Java.Lang.RuntimeException("A looper runs only on its own thread.");
            }
        }
    }

    public class Handler : Java.Lang.Object
    {
        public Handler()
            : this(Looper.MyLooper() ?? throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()"))
        {
        }

        public Handler(Looper looper)
        {
            Looper = looper ?? throw new ArgumentNullException(nameof(looper));
        }

        /// <summary>
        /// This leaves Looper null, so any post through a handler built this way fails with
        /// NullReferenceException. A bound Android handler keeps the looper of its Java object.
        /// </summary>
        public Handler(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public Looper Looper { get; }

        public bool Post(Action action) { return Looper.Enqueue(this, action, action, 0); }
        public bool Post(Java.Lang.IRunnable r) { return Looper.Enqueue(this, r.Run, r, 0); }
        public bool PostDelayed(Action action, long delayMillis) { return Looper.Enqueue(this, action, action, delayMillis); }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { return Looper.Enqueue(this, r.Run, r, delayMillis); }
        /// <summary>
        /// A null runnable or action removes every message this handler posted, because a null
        /// token matches all of them. Android ignores a null runnable.
        /// </summary>
        public void RemoveCallbacks(Java.Lang.IRunnable r) { Looper.Remove(this, r); }
        public void RemoveCallbacks(Action action) { Looper.Remove(this, action); }

        /// <summary>Null removes every callback this handler posted.</summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
            Looper.Remove(this, token);
        }
    }

    public interface IBinder : IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
        public Binder()
        {
        }

        public Binder(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }
    }

    /// <summary>Space on the file system that holds path.</summary>
    public class StatFs : Java.Lang.Object
    {
        /// <summary>
        /// The block size is fixed at 4096. Android reports the file system's real block size.
        /// </summary>
        private const int Block = 4096;
        private readonly System.IO.DriveInfo drive;

        public StatFs(string path)
        {
            var full = System.IO.Path.GetFullPath(path);
            // The path need not exist, and a path under no drive root makes First throw
            // InvalidOperationException. Android's StatFs throws IllegalArgumentException when it
            // cannot stat the path.
            drive = System.IO.DriveInfo.GetDrives()
                .Where(d => full.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal))
                .OrderByDescending(d => d.RootDirectory.FullName.Length)
                .First();
        }

        public int BlockSize { get { return Block; } }
        public long BlockSizeLong { get { return Block; } }
        public int BlockCount { get { return (int)Math.Min(int.MaxValue, BlockCountLong); } }
        public long BlockCountLong { get { return drive.TotalSize / Block; } }
        public int AvailableBlocks { get { return (int)Math.Min(int.MaxValue, AvailableBlocksLong); } }
        public long AvailableBlocksLong { get { return drive.AvailableFreeSpace / Block; } }
        public long FreeBlocksLong { get { return drive.TotalFreeSpace / Block; } }
    }

    public class BatteryManager : Java.Lang.Object
    {
        public const string ExtraLevel = "level";
        public const string ExtraScale = "scale";
        public const string ExtraTechnology = "technology";
        public const string ExtraTemperature = "temperature";
        public const string ExtraVoltage = "voltage";
        public const string ExtraPlugged = "plugged";
        public const string ExtraStatus = "status";
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1,
        ScreenDim = 6,
        ScreenBright = 10,
        Full = 26,
    }

    public class PowerManager : Java.Lang.Object
    {
        internal PowerManager()
        {
        }

        public static PowerManager FromContext(Context context)
        {
            return context.GetSystemService(Context.PowerService) as PowerManager;
        }

        /// <summary>
        /// Flags are ignored and any tag, null included, is accepted. Android throws
        /// IllegalArgumentException for an unknown level or a null tag.
        /// </summary>
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
        {
            return new WakeLock(tag);
        }

        /// <summary>A counted lock (as Android's default is).</summary>
        public sealed class WakeLock : Java.Lang.Object
        {
            private int count;

            internal WakeLock(string tag)
            {
                Tag = tag;
            }

            internal string Tag { get; }

            public bool IsHeld
            {
                get { return count > 0; }
            }

            public void Acquire()
            {
                count++;
            }

            public void Acquire(long timeout)
            {
                count++;
                // Each timed acquire posts its own release, and nothing cancels it. If the app
                // releases first, this timer later throws under-locked on the main looper. Android
                // keeps one timer, which it moves on each timed acquire and cancels once the count
                // reaches zero.
                new Handler(Looper.MainLooper).PostDelayed(Release, timeout);
            }

            public void Release()
            {
                if (count == 0)
                {
                    throw new Java.Lang.RuntimeException("WakeLock under-locked " + Tag);
                }

                count--;
            }
        }
    }

    public abstract class VibrationEffect : Java.Lang.Object
    {
        public const int DefaultAmplitude = -1;

        internal long Duration { get; private set; }
        internal int Amplitude { get; private set; }

        /// <summary>
        /// The amplitude is not checked. Android throws IllegalArgumentException unless it is
        /// DefaultAmplitude or between 1 and 255.
        /// </summary>
        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude)
        {
            if (milliseconds <= 0)
            {
                throw new Java.Lang.IllegalArgumentException("Timing must be greater than 0 (timing=" + milliseconds + ")");
            }

            return new OneShot { Duration = milliseconds, Amplitude = amplitude };
        }

        private sealed class OneShot : VibrationEffect
        {
        }
    }

    /// <summary>The device's vibrator: it records each vibration (the last one is what a device would feel).</summary>
    public abstract class Vibrator : Java.Lang.Object
    {
        public abstract bool HasVibrator { get; }

        internal long LastDuration { get; set; }

        internal int Count { get; set; }

        public void Vibrate(long milliseconds)
        {
            Count++;
            LastDuration = milliseconds;
        }

        public void Vibrate(VibrationEffect vibe)
        {
            Count++;
            LastDuration = vibe.Duration;
        }

        public void Cancel()
        {
            LastDuration = 0;
        }
    }

    internal sealed class SystemVibrator : Vibrator
    {
        public override bool HasVibrator
        {
            get { return true; }
        }
    }

    public class Environment : Java.Lang.Object
    {
        /// <summary>The device's data folder (see Android.App.Application.DataRoot).</summary>
        public static Java.IO.File DataDirectory
        {
            get { return new Java.IO.File(Android.App.Application.DataRoot); }
        }
    }

    [Flags]
    public enum ParcelFileMode
    {
        ReadOnly = 268435456,
        WriteOnly = 536870912,
        ReadWrite = 805306368,
    }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        private ParcelFileDescriptor(Java.IO.File file, ParcelFileMode mode)
        {
            File = file;
            Mode = mode;
        }

        internal Java.IO.File File { get; }

        internal ParcelFileMode Mode { get; }

        /// <summary>
        /// Nothing is opened here, and only read-only mode checks that the file exists. OpenStream
        /// later opens write modes for reading and writing and creates a missing file. Android
        /// opens the file at once and, without its create flag, fails on a missing file.
        /// </summary>
        public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
        {
            if (mode == ParcelFileMode.ReadOnly && !file.Exists())
            {
                throw new Java.IO.FileNotFoundException("No such file: " + file.Path);
            }

            return new ParcelFileDescriptor(file, mode);
        }

        internal System.IO.Stream OpenStream()
        {
            return Mode == ParcelFileMode.ReadOnly
                ? (System.IO.Stream)System.IO.File.OpenRead(File.Path)
                : System.IO.File.Open(File.Path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
        }

        /// <summary>
        /// This does nothing, so streams from OpenStream stay open until their users close them.
        /// Android's close releases the descriptor.
        /// </summary>
        public void Close()
        {
        }
    }
}
