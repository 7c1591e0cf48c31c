// Stands in for Mono.Android: Android.App (Application, Activity with its lifecycle and window, Service and
// IntentService, PendingIntent, notifications, ActivityManager, and the [Activity], [Application], [Service],
// [IntentFilter] and [MetaData] attributes).
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public string TaskAffinity { get; set; }
        public Type ParentActivity { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; } = ScreenOrientation.Unspecified;
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AllowBackup { get; set; } = true;
        public Type BackupAgent { get; set; }
        public bool Debuggable { get; set; }
        public bool LargeHeap { get; set; }
        public bool HardwareAccelerated { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPath { get; set; }
        public string DataPathPrefix { get; set; }
        public string DataPathPattern { get; set; }
        public string DataMimeType { get; set; }
        public string DataPort { get; set; }
        public string[] DataSchemes { get; set; }
        public string[] DataHosts { get; set; }
        public string[] DataPathPrefixes { get; set; }
        public string[] DataMimeTypes { get; set; }
        public bool AutoVerify { get; set; }
        public string Label { get; set; }
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    public interface IActivityLifecycleCallbacks : IJavaObject
    {
        void OnActivityCreated(Activity activity, Bundle savedInstanceState);
        void OnActivityStarted(Activity activity);
        void OnActivityResumed(Activity activity);
        void OnActivityPaused(Activity activity);
        void OnActivityStopped(Activity activity);
        void OnActivitySaveInstanceState(Activity activity, Bundle outState);
        void OnActivityDestroyed(Activity activity);
    }

    /// <summary>
    /// The application. Application.Context is the application object once the device has created it
    /// (see ActivityThread.Boot); the app's data folder and package name are settings of the device.
    /// </summary>
    public class Application : ContextWrapper
    {
        private static MainThreadSynchronizationContext mainContext;
        private static string dataRoot;
        private static string packageName;
        private readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
            : base(null)
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The application's context (the application object, or a bare app context before one exists).</summary>
        public static Context Context
        {
            get { return (Context)ActivityThread.Application ?? ActivityThread.SystemContext; }
        }

        /// <summary>Posts to the main looper (the one of this boot); work sent or posted from the main thread runs at once.</summary>
        public static SynchronizationContext SynchronizationContext
        {
            get
            {
                var main = Looper.MainLooper;
                return mainContext?.Looper == main ? mainContext : (mainContext = new MainThreadSynchronizationContext(main));
            }
        }

        /// <summary>
        /// The app's data folder (files, cache, shared_prefs): ANDROID_DATA_ROOT if set, else a folder under the
        /// system's temp folder named after the package. The device may set it before booting.
        /// </summary>
        internal static string DataRoot
        {
            get
            {
                if (dataRoot == null)
                {
                    var fromEnvironment = System.Environment.GetEnvironmentVariable("ANDROID_DATA_ROOT");
                    dataRoot = !string.IsNullOrEmpty(fromEnvironment)
                        ? fromEnvironment
                        : System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-standin", "data", DevicePackageName);
                }

                System.IO.Directory.CreateDirectory(dataRoot);
                return dataRoot;
            }
            set
            {
                dataRoot = value;
            }
        }

        /// <summary>The package name: ANDROID_PACKAGE_NAME if set, else the device's setting, else the app assembly's name.</summary>
        internal static string DevicePackageName
        {
            get
            {
                return packageName
                    ?? (packageName = System.Environment.GetEnvironmentVariable("ANDROID_PACKAGE_NAME") is string name && name.Length > 0
                        ? name
                        : (System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "app").ToLowerInvariant());
            }
            set
            {
                packageName = value;
            }
        }

        internal void Attach(Context context)
        {
            AttachBaseContext(context);
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public virtual void OnLowMemory()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            callbacks.Add(callback);
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            callbacks.Remove(callback);
        }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in callbacks.ToArray())
            {
                call(callback);
            }
        }

        private sealed class MainThreadSynchronizationContext : SynchronizationContext
        {
            public MainThreadSynchronizationContext(Looper looper)
            {
                Looper = looper;
            }

            public Looper Looper { get; }

            public override void Post(SendOrPostCallback d, object state)
            {
                var main = Looper;

                if (main.IsCurrentThread)
                {
                    d(state);
                    return;
                }

                main.Enqueue(null, () => d(state), null, 0);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                var main = Looper;

                if (main.IsCurrentThread)
                {
                    d(state);
                    return;
                }

                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    // A looper that has quit (its process ended) takes no more work: the call is dropped.
                    var queued = main.Enqueue(null, () =>
                    {
                        try
                        {
                            d(state);
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, null, 0);

                    if (queued)
                    {
                        done.Wait();
                    }

                    if (error != null)
                    {
                        throw new System.Reflection.TargetInvocationException(error);
                    }
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    /// <summary>
    /// A screen. The device's ActivityThread creates it and makes its lifecycle calls; its window holds the
    /// content view and is attached (views get OnAttachedToWindow) once the activity first resumes.
    /// </summary>
    public class Activity : ContextThemeWrapper
    {
        private Intent intent;
        private Window window;

        public Activity()
            : base(null, 0)
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Intent Intent
        {
            get { return intent; }
            set { intent = value; }
        }

        public Window Window
        {
            get { return window ?? (window = new PhoneWindow(this)); }
        }

        public IWindowManager WindowManager
        {
            get { return (IWindowManager)GetSystemService(WindowService); }
        }

        public Application Application
        {
            get { return ActivityThread.Application; }
        }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get; internal set; }

        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        public Stream VolumeControlStream { get; set; }

        public string Title { get; set; }

        public View CurrentFocus
        {
            get { return window?.DecorView.FindFocus(); }
        }

        internal int PendingEnterAnimation { get; set; }

        internal int PendingExitAnimation { get; set; }

        internal ActivityState State { get; set; }

        internal void Attach(Context context, Intent intent)
        {
            AttachBaseContext(context);
            this.intent = intent;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            ActivityThread.Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        }

        protected virtual void OnStart()
        {
            ActivityThread.Application?.Dispatch(c => c.OnActivityStarted(this));
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
            ActivityThread.Application?.Dispatch(c => c.OnActivityResumed(this));
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
            ActivityThread.Application?.Dispatch(c => c.OnActivityPaused(this));
        }

        protected virtual void OnStop()
        {
            ActivityThread.Application?.Dispatch(c => c.OnActivityStopped(this));
        }

        protected virtual void OnDestroy()
        {
            ActivityThread.Application?.Dispatch(c => c.OnActivityDestroyed(this));
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>
        /// These calls never check that an override called the base method. Android throws
        /// SuperNotCalledException when a lifecycle override skips it, but here a skipped base call
        /// only skips the lifecycle callbacks.
        /// </summary>
        internal void PerformCreate(Bundle state) { OnCreate(state); }
        internal void PerformStart() { OnStart(); }
        internal void PerformRestart() { OnRestart(); }
        internal void PerformResume() { OnResume(); OnPostResume(); }
        internal void PerformPause() { OnPause(); }
        internal void PerformStop() { OnStop(); }
        internal void PerformDestroy() { OnDestroy(); }
        internal void PerformNewIntent(Intent newIntent) { OnNewIntent(newIntent); }

        public void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        public void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            Window.SetContentView(view, @params);
        }

        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            return Window.RequestFeature(featureId);
        }

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                new Handler(Looper.MainLooper).Post(action);
            }
        }

        public virtual void Finish()
        {
            ActivityThread.Finish(this);
        }

        public bool MoveTaskToBack(bool nonRoot)
        {
            return ActivityThread.MoveTaskToBack(this, nonRoot);
        }

        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
            PendingEnterAnimation = enterAnim;
            PendingExitAnimation = exitAnim;
        }

        public override void StartActivity(Intent intent)
        {
            StartActivity(intent, null);
        }

        public override void StartActivity(Intent intent, Bundle options)
        {
            ActivityThread.StartActivity(this, intent, options);
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            ActivityThread.RequestPermissions(this, permissions, requestCode);
        }
    }

    internal enum ActivityState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    public abstract class Service : ContextWrapper
    {
        protected Service()
            : base(null)
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Application Application
        {
            get { return ActivityThread.Application; }
        }

        internal void Attach(Context context)
        {
            AttachBaseContext(context);
        }

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual bool OnUnbind(Intent intent)
        {
            return false;
        }

        public virtual void OnDestroy()
        {
        }

        public void StopSelf()
        {
            ActivityThread.StopService(this);
        }
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        RedeliverIntent = 3,
        Sticky = 1,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    /// <summary>Handles each started intent in turn on one worker thread, then stops itself.</summary>
    public abstract class IntentService : Service
    {
        private readonly object gate = new object();
        private readonly Queue<Intent> pending = new Queue<Intent>();
        private Thread worker;

        protected IntentService()
        {
        }

        protected IntentService(string name)
        {
            Name = name;
        }

        protected IntentService(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        internal string Name { get; }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            lock (gate)
            {
                pending.Enqueue(intent);

                if (worker == null)
                {
                    worker = new Thread(Work) { IsBackground = true, Name = "IntentService[" + (Name ?? GetType().Name) + "]" };
                    worker.Start();
                }
            }

            return StartCommandResult.NotSticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        protected abstract void OnHandleIntent(Intent intent);

        private void Work()
        {
            while (true)
            {
                Intent next;

                lock (gate)
                {
                    if (pending.Count == 0)
                    {
                        worker = null;
                        break;
                    }

                    next = pending.Dequeue();
                }

                OnHandleIntent(next);
            }

            // Android's IntentService calls StopSelf with each intent's start id as it finishes
            // that intent. This stub posts one StopSelf to the main looper, and only once its
            // queue has drained.
            new Handler(Looper.MainLooper).Post(StopSelf);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 1073741824,
        NoCreate = 536870912,
        CancelCurrent = 268435456,
        UpdateCurrent = 134217728,
        Immutable = 67108864,
    }

    /// <summary>An intent to be sent later on the app's behalf.</summary>
    public sealed class PendingIntent : Java.Lang.Object, IParcelable
    {
        private enum Kind { Activity, Broadcast, Service }

        private readonly Kind kind;
        private readonly Context context;

        /// <summary>
        /// Every factory makes a new object. Android returns the same token for a matching intent
        /// and request code, and it acts on NoCreate (returning null when none exists),
        /// CancelCurrent and UpdateCurrent. Here the flags are only stored, and nothing is looked
        /// up or cancelled.
        /// </summary>
        private PendingIntent(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            this.kind = kind;
            this.context = context;
            RequestCode = requestCode;
            Intent = intent;
            Flags = flags;
        }

        internal int RequestCode { get; }
        internal Intent Intent { get; }
        internal PendingIntentFlags Flags { get; }

        public string CreatorPackage
        {
            get { return context.PackageName; }
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(Kind.Activity, context, requestCode, intent, flags);
        }

        internal static PendingIntent GetActivities(Context context, int requestCode, Intent[] intents, PendingIntentFlags flags)
        {
            var result = new PendingIntent(Kind.Activity, context, requestCode, intents[intents.Length - 1], flags);
            result.Stack = intents;
            return result;
        }

        private Intent[] Stack { get; set; }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(Kind.Broadcast, context, requestCode, intent, flags);
        }

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(Kind.Service, context, requestCode, intent, flags);
        }

        public void Send()
        {
            switch (kind)
            {
                case Kind.Activity:
                    foreach (var intent in Stack ?? new[] { Intent })
                    {
                        ActivityThread.StartActivity(null, new Intent(intent).AddFlags(ActivityFlags.NewTask), null);
                    }

                    break;
                case Kind.Broadcast:
                    context.SendBroadcast(Intent);
                    break;
                case Kind.Service:
                    context.StartService(Intent);
                    break;
            }
        }
    }

    public class ActivityManager : Java.Lang.Object
    {
        internal ActivityManager()
        {
        }

        public void GetMemoryInfo(MemoryInfo outInfo)
        {
            // The figures come from the .NET garbage collector's view of this process, its memory
            // limit and load. Android reports device-wide memory instead. LowMemory turns true
            // once the load reaches the collector's high-load threshold.
            var info = GC.GetGCMemoryInfo();
            outInfo.TotalMem = info.TotalAvailableMemoryBytes;
            outInfo.AvailMem = Math.Max(0, info.TotalAvailableMemoryBytes - info.MemoryLoadBytes);
            outInfo.Threshold = info.HighMemoryLoadThresholdBytes;
            outInfo.LowMemory = info.MemoryLoadBytes >= info.HighMemoryLoadThresholdBytes;
        }

        public sealed class MemoryInfo : Java.Lang.Object, IParcelable
        {
            public long AvailMem { get; set; }
            public long TotalMem { get; set; }
            public long Threshold { get; set; }
            public bool LowMemory { get; set; }
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1,
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
    }

    public enum NotificationImportance
    {
        Unspecified = -1000,
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5,
    }

    public sealed class Notification : Java.Lang.Object, IParcelable
    {
        internal Notification()
        {
        }

        public string ChannelId { get; internal set; }
        internal string Title { get; set; }
        internal string Text { get; set; }
        internal string BigText { get; set; }
        internal string Ticker { get; set; }
        internal int SmallIcon { get; set; }
        internal Android.Graphics.Bitmap LargeIcon { get; set; }
        internal Android.Net.Uri Sound { get; set; }
        internal NotificationDefaults Defaults { get; set; }
        internal bool AutoCancel { get; set; }

        public PendingIntent ContentIntent { get; internal set; }

        public long When { get; internal set; }
    }

    public sealed class NotificationChannel : Java.Lang.Object, IParcelable
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public Android.Net.Uri Sound { get; private set; }
        public AudioAttributes AudioAttributes { get; private set; }
        public bool ShouldVibrate { get; private set; }
        public bool ShouldShowLights { get; private set; }

        public void SetSound(Android.Net.Uri sound, AudioAttributes audioAttributes)
        {
            Sound = sound;
            AudioAttributes = audioAttributes;
        }

        public void EnableVibration(bool vibration)
        {
            ShouldVibrate = vibration;
        }

        public void EnableLights(bool lights)
        {
            ShouldShowLights = lights;
        }
    }

    /// <summary>The notification shade: the notifications the app has posted and not cancelled, and its channels.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        private readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        private readonly List<KeyValuePair<(string Tag, int Id), Notification>> posted = new List<KeyValuePair<(string, int), Notification>>();

        internal NotificationManager()
        {
        }

        public bool AreNotificationsEnabled()
        {
            // This is always true here. Android returns false when the user has turned off the
            // app's notifications.
            return true;
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
            {
                // A channel whose id already exists is kept unchanged. Android instead updates
                // that channel's name and description from the channel passed in.
                if (!channels.ContainsKey(channel.Id))
                {
                    channels[channel.Id] = channel;
                }
            }
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (channels)
            {
                return channels.TryGetValue(channelId, out var channel) ? channel : null;
            }
        }

        public void Notify(int id, Notification notification)
        {
            Notify(null, id, notification);
        }

        public void Notify(string tag, int id, Notification notification)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O && GetNotificationChannel(notification.ChannelId ?? string.Empty) == null)
            {
                // Android drops a notification whose channel does not exist (it only logs the failure).
                return;
            }

            lock (posted)
            {
                posted.RemoveAll(p => p.Key == (tag, id));
                // Stamps the current time at each Notify, overwriting any earlier value. On
                // Android, posting leaves a notification's When unchanged.
                notification.When = Java.Lang.JavaSystem.CurrentTimeMillis();
                posted.Add(new KeyValuePair<(string, int), Notification>((tag, id), notification));
            }
        }

        public void Cancel(int id)
        {
            Cancel(null, id);
        }

        public void Cancel(string tag, int id)
        {
            lock (posted)
            {
                posted.RemoveAll(p => p.Key == (tag, id));
            }
        }

        public void CancelAll()
        {
            lock (posted)
            {
                posted.Clear();
            }
        }

        /// <summary>The user's tap took the notification out of the shade.</summary>
        internal void Remove(Notification notification)
        {
            lock (posted)
            {
                posted.RemoveAll(p => p.Value == notification);
            }
        }

        /// <summary>What the shade shows, oldest first.</summary>
        internal IList<Notification> Active
        {
            get
            {
                lock (posted)
                {
                    return posted.ConvertAll(p => p.Value);
                }
            }
        }
    }
}

namespace Android.App
{
    /// <summary>Options for starting an activity: the custom enter and exit animations, carried in a Bundle.</summary>
    public class ActivityOptions : Java.Lang.Object
    {
        private readonly int enterResId;
        private readonly int exitResId;

        private ActivityOptions(int enterResId, int exitResId)
        {
            this.enterResId = enterResId;
            this.exitResId = exitResId;
        }

        public static ActivityOptions MakeCustomAnimation(Android.Content.Context context, int enterResId, int exitResId)
        {
            // The context is ignored. Android records its package name so the animation resources
            // are looked up in that package.
            return new ActivityOptions(enterResId, exitResId);
        }

        public Android.OS.Bundle ToBundle()
        {
            var bundle = new Android.OS.Bundle();
            bundle.PutInt("android:activity.animEnterRes", enterResId);
            bundle.PutInt("android:activity.animExitRes", exitResId);
            return bundle;
        }
    }
}
