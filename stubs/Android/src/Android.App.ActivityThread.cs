// Stands in for Mono.Android: the part of the Android system that runs the app's components (Android's
// ActivityThread and activity manager): it creates the application, starts, pauses, stops and finishes activities
// in one task, runs services and delivers broadcasts, all on the main looper. The device program drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.App
{
    internal static class ActivityThread
    {
        private static readonly List<Activity> activities = new List<Activity>();
        private static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        private static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        private static readonly List<(IServiceConnection Connection, Service Service, ComponentName Name)> bindings = new List<(IServiceConnection, Service, ComponentName)>();
        private static readonly Dictionary<string, Java.Lang.Object> systemServices = new Dictionary<string, Java.Lang.Object>();
        private static readonly List<Intent> externalIntents = new List<Intent>();
        private static List<Type> componentTypes;
        private static int componentAssemblies;
        private static ContextImpl systemContext;
        private static Handler mainHandler;
        private static bool taskInBackground;

        /// <summary>Width of the screen in pixels (the device may change it before booting).</summary>
        public static int ScreenWidth { get; set; } = 1080;

        /// <summary>Height of the screen in pixels.</summary>
        public static int ScreenHeight { get; set; } = 1920;

        /// <summary>Density: pixels per dp (3 is xxhdpi, 480 dpi).</summary>
        public static float Density { get; set; } = 3f;

        /// <summary>Answer the system gives to runtime permission requests.</summary>
        public static Permission PermissionAnswer { get; set; } = Permission.Granted;

        public static Application Application { get; private set; }

        public static ContextImpl SystemContext
        {
            get { return systemContext ?? (systemContext = new ContextImpl()); }
        }

        /// <summary>The task's activities, bottom first.</summary>
        public static IList<Activity> Activities
        {
            get { return activities.ToList(); }
        }

        /// <summary>The activity the user sees, or null when the task is empty or in the background.</summary>
        public static Activity TopActivity
        {
            get { return taskInBackground ? null : activities.LastOrDefault(a => !a.IsFinishing); }
        }

        /// <summary>Intents that went to other apps (browser, store, dialer, share sheet, settings), oldest first.</summary>
        public static IList<Intent> ExternalIntents
        {
            get { return externalIntents.ToList(); }
        }

        public static List<KeyValuePair<string, Android.Net.Uri>> UriGrants { get; } = new List<KeyValuePair<string, Android.Net.Uri>>();

        private static Handler Main
        {
            get { return mainHandler ?? (mainHandler = new Handler(Looper.MainLooper)); }
        }

        internal static DisplayMetrics CreateDisplayMetrics()
        {
            return new DisplayMetrics
            {
                WidthPixels = ScreenWidth,
                HeightPixels = ScreenHeight,
                Density = Density,
                ScaledDensity = Density,
                DensityDpi = (int)(Density * 160),
                Xdpi = Density * 160,
                Ydpi = Density * 160,
            };
        }

        internal static Configuration CreateConfiguration()
        {
            var widthDp = ScreenWidth / Density;
            var heightDp = ScreenHeight / Density;
            var smallest = Math.Min(widthDp, heightDp);
            var largest = Math.Max(widthDp, heightDp);
            var size = largest >= 960 && smallest >= 720 ? ScreenLayout.SizeXlarge
                : largest >= 640 && smallest >= 480 ? ScreenLayout.SizeLarge
                : largest >= 470 && smallest >= 320 ? ScreenLayout.SizeNormal
                : ScreenLayout.SizeSmall;

            return new Configuration
            {
                ScreenLayout = size | (largest / smallest >= 1.67f ? ScreenLayout.LongYes : ScreenLayout.LongNo),
                ScreenWidthDp = (int)widthDp,
                ScreenHeightDp = (int)heightDp,
                SmallestScreenWidthDp = (int)smallest,
                Orientation = ScreenWidth > ScreenHeight ? Orientation.Landscape : Orientation.Portrait,
                DensityDpi = (int)(Density * 160),
                Locale = Java.Util.Locale.Default,
            };
        }

        /// <summary>
        /// Starts the app as Android does: makes the calling thread the main thread (if not yet), creates the
        /// application class, attaches it, and calls OnCreate. Then the device starts the launcher activity.
        /// </summary>
        public static Application Boot(Type applicationType)
        {
            if (Looper.MyLooper() == null)
            {
                Looper.PrepareMainLooper();
            }

            var application = (Application)Create(applicationType);
            var context = new ContextImpl();
            context.OuterContext = application;
            application.Attach(context);
            Application = application;
            application.OnCreate();
            return application;
        }

        /// <summary>
        /// Ends the app's process, so that the next Boot starts as on a fresh device: the task's activities are
        /// destroyed, services, receivers and bindings dropped, the main looper quits with the work posted to it (the
        /// calling thread gets a new one), and the process's state goes: the application, the preferences loaded in
        /// memory, the keyboard, the granted permissions, the intents sent to other apps.
        /// </summary>
        internal static void EndProcess()
        {
            foreach (var activity in activities.AsEnumerable().Reverse().ToList())
            {
                try
                {
                    Destroy(activity);
                }
                catch (Exception ex)
                {
                    // The process ends anyway (Android would not even call OnDestroy).
                    Log.Warn("ActivityThread", "Destroying " + activity.GetType().Name + " as the process ends: " + ex);
                    activities.Remove(activity);
                }
            }

            services.Clear();
            bindings.Clear();

            lock (receivers)
            {
                receivers.Clear();
            }

            lock (systemServices)
            {
                systemServices.Clear();
            }

            lock (externalIntents)
            {
                externalIntents.Clear();
            }

            UriGrants.Clear();
            Application = null;
            systemContext = null;
            mainHandler = null;
            taskInBackground = false;
            ContextImpl.EndProcess();
            Android.Views.InputMethods.InputMethodManager.EndProcess();
            Android.Support.V4.Hardware.Fingerprint.FingerprintManagerCompat.EndProcess();
            GrantedPermissions.Clear();
            Looper.RestartMain();
        }

        /// <summary>Boots the app's application class: the one named by [Application], else the only subclass of Application.</summary>
        public static Application Boot()
        {
            var candidates = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetName().Name != "Mono.Android")
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        return ex.Types.Where(t => t != null).ToArray();
                    }
                })
                .Where(t => !t.IsAbstract && typeof(Application).IsAssignableFrom(t))
                .ToList();
            var type = candidates.FirstOrDefault(t => t.IsDefined(typeof(ApplicationAttribute), false)) ?? candidates.SingleOrDefault() ?? typeof(Application);
            return Boot(type);
        }

        /// <summary>Makes a component as Android does: its default constructor, else the (IntPtr, JniHandleOwnership) one.</summary>
        internal static object Create(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }

            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null);
        }

        /// <summary>The intent Android starts the launcher activity with.</summary>
        public static Intent CreateLauncherIntent()
        {
            var launcher = ComponentTypes.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity has MainLauncher = true.");
            var intent = new Intent(Intent.ActionMain);
            intent.AddCategory(Intent.CategoryLauncher);
            intent.SetClass(Application.Context, launcher);
            intent.AddFlags(ActivityFlags.NewTask);
            return intent;
        }

        // ---- components ----------------------------------------------------------------------------------

        private static List<Type> ComponentTypes
        {
            get
            {
                var loaded = AppDomain.CurrentDomain.GetAssemblies();

                if (componentTypes == null || componentAssemblies != loaded.Length)
                {
                    componentAssemblies = loaded.Length;
                    var assemblies = loaded.Where(a => !a.IsDynamic && a.GetName().Name != "Mono.Android");
                    componentTypes = assemblies.SelectMany(a =>
                    {
                        try
                        {
                            return a.GetTypes();
                        }
                        catch (ReflectionTypeLoadException ex)
                        {
                            return ex.Types.Where(t => t != null).ToArray();
                        }
                    }).Where(t => !t.IsAbstract && (t.IsDefined(typeof(ActivityAttribute), false) || t.IsDefined(typeof(ServiceAttribute), false) || t.IsDefined(typeof(BroadcastReceiverAttribute), false))).ToList();
                }

                return componentTypes;
            }
        }

        internal static string ComponentNameOf(Type type)
        {
            var name = type.GetCustomAttribute<ActivityAttribute>()?.Name
                ?? type.GetCustomAttribute<ServiceAttribute>()?.Name
                ?? type.GetCustomAttribute<BroadcastReceiverAttribute>()?.Name;

            return name ?? ((type.Namespace ?? string.Empty).ToLowerInvariant() + "." + type.Name).TrimStart('.');
        }

        internal static Type FindComponentType(string className)
        {
            return ComponentTypes.FirstOrDefault(t => ComponentNameOf(t) == className) ?? Java.Lang.Class.FindType(className);
        }

        private static string Expand(string value)
        {
            return value?.Replace("@PACKAGE_NAME@", Application.DevicePackageName);
        }

        /// <summary>Whether an [IntentFilter] accepts the intent (action, categories, data scheme/host/path).</summary>
        private static bool Matches(IntentFilterAttribute filter, Intent intent, bool activity)
        {
            if (intent.Action == null || filter.Actions == null || !filter.Actions.Contains(intent.Action))
            {
                return false;
            }

            var categories = (filter.Categories ?? new string[0]).Select(Expand).ToList();

            if (intent.Categories != null && intent.Categories.Any(c => !categories.Contains(c)))
            {
                return false;
            }

            if (activity && !categories.Contains(Intent.CategoryDefault) && intent.Action != Intent.ActionMain && (intent.Categories == null || !intent.Categories.Contains(Intent.CategoryBrowsable)))
            {
                return false;
            }

            var schemes = (filter.DataSchemes ?? new string[0]).Concat(filter.DataScheme == null ? new string[0] : new[] { filter.DataScheme }).ToList();
            var data = intent.Data;

            if (schemes.Count == 0)
            {
                return data == null;
            }

            if (data == null || !schemes.Contains(data.Scheme))
            {
                return false;
            }

            var hosts = (filter.DataHosts ?? new string[0]).Concat(filter.DataHost == null ? new string[0] : new[] { filter.DataHost }).ToList();

            if (hosts.Count > 0 && !hosts.Any(h => h == "*" || string.Equals(h, data.Host, StringComparison.OrdinalIgnoreCase) || (h.StartsWith("*.", StringComparison.Ordinal) && (data.Host ?? string.Empty).EndsWith(h.Substring(1), StringComparison.OrdinalIgnoreCase))))
            {
                return false;
            }

            var prefixes = (filter.DataPathPrefixes ?? new string[0]).Concat(filter.DataPathPrefix == null ? new string[0] : new[] { filter.DataPathPrefix }).ToList();

            if (prefixes.Count > 0 && !prefixes.Any(p => (data.Path ?? string.Empty).StartsWith(p, StringComparison.Ordinal)))
            {
                return false;
            }

            return filter.DataPath == null || filter.DataPath == data.Path;
        }

        /// <summary>The app's components of kind T that handle the intent (the named one, or those whose filters match).</summary>
        internal static List<Type> Resolve<T>(Intent intent)
        {
            if (intent.ComponentType != null)
            {
                return typeof(T).IsAssignableFrom(intent.ComponentType) ? new List<Type> { intent.ComponentType } : new List<Type>();
            }

            if (intent.Component != null)
            {
                var named = intent.Component.PackageName == Application.DevicePackageName ? FindComponentType(intent.Component.ClassName) : null;
                return named != null && typeof(T).IsAssignableFrom(named) ? new List<Type> { named } : new List<Type>();
            }

            if (intent.Package != null && intent.Package != Application.DevicePackageName)
            {
                return new List<Type>();
            }

            return ComponentTypes
                .Where(t => typeof(T).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => Matches(f, intent, typeof(T) == typeof(Activity))))
                .ToList();
        }

        /// <summary>What other apps on the device would take an intent the app's own components do not handle.</summary>
        internal static ResolveInfo ResolveExternal(Intent intent)
        {
            var scheme = intent.Data?.Scheme;

            // The other apps on the device are a fixed table keyed by action, scheme and type; any
            // intent not in it has no handler. On Android, the package manager matches the intent
            // against the filters of whatever apps are installed, so the answer depends on the
            // device.
            switch (intent.Action)
            {
                case Intent.ActionView when scheme == "http" || scheme == "https":
                    return new ResolveInfo("com.android.browser", "com.android.browser.BrowserActivity");
                case Intent.ActionView when scheme == "market":
                    return new ResolveInfo("com.android.vending", "com.google.android.finsky.activities.MainActivity");
                case Intent.ActionView when intent.Type == "application/pdf":
                    return new ResolveInfo("com.android.documentsui", "com.android.documentsui.ViewerActivity");
                case Intent.ActionDial:
                case Intent.ActionView when scheme == "tel":
                    return new ResolveInfo("com.android.dialer", "com.android.dialer.DialtactsActivity");
                case Intent.ActionSendto when scheme == "mailto":
                    return new ResolveInfo("com.android.email", "com.android.email.activity.ComposeActivityEmail");
                case Intent.ActionSendto when scheme == "sms" || scheme == "smsto":
                    return new ResolveInfo("com.android.messaging", "com.android.messaging.ui.conversation.LaunchConversationActivity");
                case Intent.ActionChooser:
                    return new ResolveInfo("android", "com.android.internal.app.ChooserActivity");
                case "android.settings.APPLICATION_DETAILS_SETTINGS":
                    return new ResolveInfo("com.android.settings", "com.android.settings.applications.InstalledAppDetails");
                default:
                    return null;
            }
        }

        // ---- activities ----------------------------------------------------------------------------------

        /// <summary>Starts the activity the intent names or that handles it; the launch happens on the main looper.</summary>
        public static void StartActivity(Activity caller, Intent intent, Bundle options)
        {
            var targets = Resolve<Activity>(intent);

            if (targets.Count == 0)
            {
                if (ResolveExternal(intent) == null)
                {
                    throw new ActivityNotFoundException("No Activity found to handle " + intent);
                }

                lock (externalIntents)
                {
                    externalIntents.Add(intent);
                }

                if (caller != null && caller == TopActivity)
                {
                    // Another app comes to the front: this task's activity is paused and stopped.
                    Main.Post(() => Background());
                }

                return;
            }

            var type = targets[0];
            Main.Post(() => Launch(caller, type, new Intent(intent)));
        }

        private static void Launch(Activity caller, Type type, Intent intent)
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>() ?? new ActivityAttribute();
            var existing = activities.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            var top = activities.LastOrDefault(a => !a.IsFinishing);
            var wasBackground = taskInBackground;
            taskInBackground = false;

            // A SingleInstance activity is handled here like SingleTask and stays in this single
            // task with the app's other activities. On Android, a singleInstance activity runs
            // alone in a task of its own, and activities it starts go to another task.
            if (existing != null && (attribute.LaunchMode == LaunchMode.SingleTask || attribute.LaunchMode == LaunchMode.SingleInstance || (intent.Flags & ActivityFlags.ClearTop) != 0))
            {
                var keep = attribute.LaunchMode != LaunchMode.Standard || (intent.Flags & ActivityFlags.SingleTop) != 0;

                foreach (var above in activities.Skip(activities.IndexOf(existing) + 1).Where(a => !a.IsFinishing).Reverse().ToList())
                {
                    Destroy(above);
                }

                if (keep)
                {
                    existing.PerformNewIntent(intent);
                    Bring(existing, wasBackground);
                    return;
                }

                Destroy(existing);
                top = activities.LastOrDefault(a => !a.IsFinishing);
            }
            else if (top != null && top.GetType() == type && (attribute.LaunchMode == LaunchMode.SingleTop || (intent.Flags & ActivityFlags.SingleTop) != 0))
            {
                top.PerformNewIntent(intent);
                Bring(top, wasBackground);
                return;
            }

            if (top != null && top.State == ActivityState.Resumed)
            {
                Pause(top);
            }

            var activity = (Activity)Create(type);
            var context = new ContextImpl { OuterContext = activity };
            activity.Attach(context, intent);
            activities.Add(activity);

            activity.PerformCreate(null);
            activity.State = ActivityState.Created;

            if (activity.IsFinishing)
            {
                Destroy(activity);
                Bring(activities.LastOrDefault(a => !a.IsFinishing), false);
                return;
            }

            activity.PerformStart();
            activity.State = ActivityState.Started;
            Resume(activity);

            if (top != null && top != activity && !top.IsFinishing)
            {
                Stop(top);

                if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                {
                    Destroy(top);
                }
            }
        }

        private static void Bring(Activity activity, bool fromBackground)
        {
            if (activity == null)
            {
                return;
            }

            if (activity.State == ActivityState.Stopped)
            {
                activity.PerformRestart();
                activity.PerformStart();
                activity.State = ActivityState.Started;
            }

            if (activity.State != ActivityState.Resumed)
            {
                Resume(activity);
            }
        }

        private static void Resume(Activity activity)
        {
            activity.PerformResume();
            activity.State = ActivityState.Resumed;
            ((PhoneWindow)activity.Window).MakeVisible();
        }

        private static void Pause(Activity activity)
        {
            activity.PerformPause();
            activity.State = ActivityState.Paused;
        }

        private static void Stop(Activity activity)
        {
            if (activity.State == ActivityState.Resumed)
            {
                Pause(activity);
            }

            if (activity.State == ActivityState.Paused || activity.State == ActivityState.Started)
            {
                activity.PerformStop();
                activity.State = ActivityState.Stopped;
            }
        }

        private static void Destroy(Activity activity)
        {
            activity.IsFinishing = true;
            Stop(activity);

            if (activity.State != ActivityState.Destroyed)
            {
                activity.PerformDestroy();
                activity.State = ActivityState.Destroyed;
                activity.IsDestroyed = true;
                ((PhoneWindow)activity.Window).Detach();
            }

            activities.Remove(activity);
        }

        public static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
            {
                return;
            }

            activity.IsFinishing = true;

            Main.Post(() =>
            {
                var wasTop = activity.State == ActivityState.Resumed;

                if (wasTop)
                {
                    Pause(activity);
                }

                var next = activities.LastOrDefault(a => !a.IsFinishing);

                if (wasTop && !taskInBackground)
                {
                    Bring(next, false);
                }

                Destroy(activity);
            });
        }

        public static bool MoveTaskToBack(Activity activity, bool nonRoot)
        {
            if (!nonRoot && activities.FirstOrDefault(a => !a.IsFinishing) != activity)
            {
                return false;
            }

            Main.Post(() => Background());
            return true;
        }

        /// <summary>The task goes behind another app (or the home screen): its top activity pauses and stops.</summary>
        private static void Background()
        {
            var top = activities.LastOrDefault(a => !a.IsFinishing);
            taskInBackground = true;

            if (top != null)
            {
                Stop(top);
            }
        }

        /// <summary>The device's back key: the top activity's OnBackPressed.</summary>
        public static bool Back()
        {
            var top = TopActivity;

            if (top == null)
            {
                return false;
            }

            top.OnBackPressed();
            return true;
        }

        /// <summary>The user returns to the app from the recent apps list: its task comes to the front.</summary>
        public static void BringTaskToFront()
        {
            Main.Post(() =>
            {
                taskInBackground = false;
                Bring(activities.LastOrDefault(a => !a.IsFinishing), true);
            });
        }

        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            // Every requested permission gets the same fixed answer from PermissionAnswer, with no
            // dialog shown. On Android, the user sees a dialog and can grant some permissions and
            // deny others, and permissions already granted or denied for good are answered without
            // asking.
            var results = permissions.Select(p => PermissionAnswer).ToArray();

            if (PermissionAnswer == Permission.Granted)
            {
                foreach (var permission in permissions)
                {
                    GrantedPermissions.Add(permission);
                }
            }

            Main.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }

        // ---- services ------------------------------------------------------------------------------------

        private static Service GetOrCreateService(Type type)
        {
            if (!services.TryGetValue(type, out var service))
            {
                service = (Service)Create(type);
                service.Attach(new ContextImpl { OuterContext = service });
                services[type] = service;
                service.OnCreate();
            }

            return service;
        }

        public static ComponentName StartService(Intent intent)
        {
            var type = Resolve<Service>(intent).FirstOrDefault();

            if (type == null)
            {
                return null;
            }

            var copy = new Intent(intent);
            // Each start passes flags 0 and start id 1. On Android, the start id grows with every
            // start request to a running service, so that StopSelf(startId) can tell whether newer
            // starts have arrived.
            Main.Post(() => GetOrCreateService(type).OnStartCommand(copy, 0, 1));
            return new ComponentName(Application.DevicePackageName, ComponentNameOf(type));
        }

        public static bool StopService(Intent intent)
        {
            var type = Resolve<Service>(intent).FirstOrDefault();
            return type != null && services.TryGetValue(type, out var service) && StopService(service);
        }

        public static bool StopService(Service service)
        {
            if (!services.ContainsKey(service.GetType()) || bindings.Any(b => b.Service == service))
            {
                return false;
            }

            services.Remove(service.GetType());
            service.OnDestroy();
            return true;
        }

        public static bool BindService(Intent intent, IServiceConnection connection, Bind flags)
        {
            var type = Resolve<Service>(intent).FirstOrDefault();

            if (type == null)
            {
                return false;
            }

            var copy = new Intent(intent);
            Main.Post(() =>
            {
                if (!services.ContainsKey(type) && (flags & Bind.AutoCreate) == 0)
                {
                    return;
                }

                var service = GetOrCreateService(type);
                // OnBind runs on every bind, and its binder goes only to this connection. On
                // Android, OnBind runs once for each distinct intent, and later clients binding
                // with an equal intent get the cached binder without another call.
                var binder = service.OnBind(copy);
                var name = new ComponentName(Application.DevicePackageName, ComponentNameOf(type));
                bindings.Add((connection, service, name));

                if (binder != null)
                {
                    connection.OnServiceConnected(name, binder);
                }
            });
            return true;
        }

        public static void UnbindService(IServiceConnection connection)
        {
            var binding = bindings.FirstOrDefault(b => b.Connection == connection);

            if (binding.Connection == null)
            {
                throw new Java.Lang.IllegalArgumentException("Service not registered: " + connection);
            }

            // The binding is only dropped: OnUnbind is not called, and a service that was only
            // bound and not started keeps running. On Android, OnUnbind runs when the last client
            // unbinds, and a service that was never started is then destroyed.
            bindings.Remove(binding);
        }

        // ---- broadcasts ----------------------------------------------------------------------------------

        public static Intent RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            if (receiver != null)
            {
                lock (receivers)
                {
                    receivers.Add((receiver, filter, context));
                }
            }

            return filter.HasAction(Intent.ActionBatteryChanged) ? BatteryStatus() : null;
        }

        public static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers)
            {
                if (receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                {
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
                }
            }
        }

        /// <summary>Delivers the intent, on the main looper, to registered receivers and to the app's own receivers that handle it.</summary>
        public static void SendBroadcast(Intent intent)
        {
            var copy = new Intent(intent);
            List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> registered;

            lock (receivers)
            {
                registered = intent.Component == null ? receivers.Where(r => r.Filter.Matches(copy)).ToList() : new List<(BroadcastReceiver, IntentFilter, Context)>();
            }

            foreach (var r in registered)
            {
                Main.Post(() => r.Receiver.OnReceive(r.Context, copy));
            }

            foreach (var type in Resolve<BroadcastReceiver>(copy))
            {
                Main.Post(() => ((BroadcastReceiver)Create(type)).OnReceive(Application.Context, copy));
            }
        }

        /// <summary>The sticky battery broadcast, from the host's battery when it has one (else mains power, full).</summary>
        private static Intent BatteryStatus()
        {
            var intent = new Intent(Intent.ActionBatteryChanged);
            var battery = System.IO.Directory.Exists("/sys/class/power_supply")
                ? System.IO.Directory.GetDirectories("/sys/class/power_supply").FirstOrDefault(d => System.IO.File.Exists(System.IO.Path.Combine(d, "capacity")))
                : null;

            string Read(string name)
            {
                var path = System.IO.Path.Combine(battery, name);
                return System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path).Trim() : null;
            }

            if (battery != null)
            {
                intent.PutExtra(BatteryManager.ExtraLevel, int.TryParse(Read("capacity"), out var level) ? level : -1);
                intent.PutExtra(BatteryManager.ExtraScale, 100);
                intent.PutExtra(BatteryManager.ExtraTechnology, Read("technology") ?? string.Empty);
                intent.PutExtra(BatteryManager.ExtraTemperature, int.TryParse(Read("temp"), out var temp) ? temp : -1);
                intent.PutExtra(BatteryManager.ExtraVoltage, int.TryParse(Read("voltage_now"), out var voltage) ? voltage / 1000 : -1);
            }
            else
            {
                intent.PutExtra(BatteryManager.ExtraLevel, 100);
                intent.PutExtra(BatteryManager.ExtraScale, 100);
                intent.PutExtra(BatteryManager.ExtraTechnology, string.Empty);
                intent.PutExtra(BatteryManager.ExtraPlugged, 1);
            }

            return intent;
        }

        // ---- system services -----------------------------------------------------------------------------

        public static Java.Lang.Object GetSystemService(string name)
        {
            lock (systemServices)
            {
                if (!systemServices.TryGetValue(name ?? string.Empty, out var service))
                {
                    switch (name)
                    {
                        case Context.ActivityService: service = new ActivityManager(); break;
                        case Context.ClipboardService: service = new ClipboardManager(); break;
                        case Context.InputMethodService: service = new Android.Views.InputMethods.InputMethodManager(); break;
                        case Context.NotificationService: service = new NotificationManager(); break;
                        case Context.PowerService: service = new PowerManager(); break;
                        case Context.TelephonyService: service = new Android.Telephony.TelephonyManager(); break;
                        case Context.VibratorService: service = new SystemVibrator(); break;
                        case Context.WindowService: service = new WindowManagerImpl(); break;
                        // Only the eight names above yield a manager, and any other name gives
                        // null. On Android, many more system services are available by name, such
                        // as location, audio, connectivity and alarms.
                        default: return null;
                    }

                    systemServices[name] = service;
                }

                return service;
            }
        }
    }
}
