// Stands in for Mono.Android: Android.Content (Context and ContextWrapper, Intent and its extras, IntentFilter,
// ComponentName, BroadcastReceiver, ContentResolver with an in-memory media store, SharedPreferences kept as XML
// files in the app's data folder, the clipboard, service connections).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        NoHistory = 1073741824,
        SingleTop = 536870912,
        NewTask = 268435456,
        MultipleTask = 134217728,
        ClearTop = 67108864,
        ReorderToFront = 131072,
        NoAnimation = 65536,
        ClearTask = 32768,
    }

    [Flags]
    public enum Bind
    {
        AutoCreate = 1,
        DebugUnbind = 2,
        NotForeground = 4,
    }

    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768,
    }

    /// <summary>Access to the app's environment; ContextWrapper hands everything on to a base context.</summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";
        public const string WindowService = "window";
        public const string BatteryService = "batterymanager";

        protected Context()
        {
        }

        protected Context(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public abstract Context ApplicationContext { get; }
        public abstract AssetManager Assets { get; }
        public abstract Java.IO.File CacheDir { get; }
        public abstract Java.Lang.ClassLoader ClassLoader { get; }
        public abstract ContentResolver ContentResolver { get; }
        public abstract Java.IO.File FilesDir { get; }
        public abstract PackageManager PackageManager { get; }
        public abstract string PackageName { get; }
        public abstract Resources Resources { get; }
        public abstract Resources.Theme Theme { get; }

        public abstract bool BindService(Intent service, IServiceConnection conn, Bind flags);
        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);
        public abstract Java.Lang.Object GetSystemService(string name);
        public abstract void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags);
        public abstract Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter);
        public abstract void SendBroadcast(Intent intent);
        public abstract void StartActivity(Intent intent);
        public abstract void StartActivity(Intent intent, Bundle options);
        public abstract ComponentName StartService(Intent service);
        public abstract bool StopService(Intent service);
        public abstract void UnbindService(IServiceConnection conn);
        public abstract void UnregisterReceiver(BroadcastReceiver receiver);

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        public TypedArray ObtainStyledAttributes(int[] attrs)
        {
            return Theme.ObtainStyledAttributes(attrs);
        }
    }

    public class ContextWrapper : Context
    {
        private Context baseContext;

        public ContextWrapper(Context @base)
        {
            baseContext = @base;
        }

        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public Context BaseContext
        {
            get { return baseContext; }
        }

        protected void AttachBaseContext(Context @base)
        {
            if (baseContext != null)
            {
                throw new Java.Lang.IllegalStateException("Base context already set");
            }

            baseContext = @base;
        }

        private Context Base
        {
            get { return baseContext ?? throw new Java.Lang.NullPointerException("The context has no base context."); }
        }

        public override Context ApplicationContext { get { return Base.ApplicationContext; } }
        public override AssetManager Assets { get { return Base.Assets; } }
        public override Java.IO.File CacheDir { get { return Base.CacheDir; } }
        public override Java.Lang.ClassLoader ClassLoader { get { return Base.ClassLoader; } }
        public override ContentResolver ContentResolver { get { return Base.ContentResolver; } }
        public override Java.IO.File FilesDir { get { return Base.FilesDir; } }
        public override PackageManager PackageManager { get { return Base.PackageManager; } }
        public override string PackageName { get { return Base.PackageName; } }
        public override Resources Resources { get { return Base.Resources; } }
        public override Resources.Theme Theme { get { return Base.Theme; } }

        public override bool BindService(Intent service, IServiceConnection conn, Bind flags) { return Base.BindService(service, conn, flags); }
        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) { return Base.GetSharedPreferences(name, mode); }
        public override Java.Lang.Object GetSystemService(string name) { return Base.GetSystemService(name); }
        public override void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags) { Base.GrantUriPermission(toPackage, uri, modeFlags); }
        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { return Base.RegisterReceiver(receiver, filter); }
        public override void SendBroadcast(Intent intent) { Base.SendBroadcast(intent); }
        public override void StartActivity(Intent intent) { Base.StartActivity(intent); }
        public override void StartActivity(Intent intent, Bundle options) { Base.StartActivity(intent, options); }
        public override ComponentName StartService(Intent service) { return Base.StartService(service); }
        public override bool StopService(Intent service) { return Base.StopService(service); }
        public override void UnbindService(IServiceConnection conn) { Base.UnbindService(conn); }
        public override void UnregisterReceiver(BroadcastReceiver receiver) { Base.UnregisterReceiver(receiver); }
    }

    /// <summary>The app's own context: its data folder, resources, preferences and the system services.</summary>
    internal sealed class ContextImpl : Context
    {
        private static readonly Dictionary<string, SharedPreferencesImpl> preferences = new Dictionary<string, SharedPreferencesImpl>();
        private static Resources sharedResources;
        private static ContentResolver sharedResolver;
        private readonly Resources resources;
        private readonly Resources.Theme theme;
        private readonly ContentResolver contentResolver;
        private readonly PackageManager packageManager;

        /// <summary>One context of the app's process: resources, content resolver and preferences are the process's own, shared.</summary>
        public ContextImpl()
        {
            resources = sharedResources ?? (sharedResources = new Resources(new AssetManager(), ActivityThread.CreateDisplayMetrics(), ActivityThread.CreateConfiguration()));
            theme = resources.NewTheme();
            contentResolver = sharedResolver ?? (sharedResolver = new ContentResolverImpl(this));
            packageManager = new PackageManagerImpl(this);
        }

        internal Context OuterContext { get; set; }

        public override Context ApplicationContext { get { return (Context)ActivityThread.Application ?? this; } }
        public override AssetManager Assets { get { return resources.Assets; } }
        public override Java.IO.File CacheDir { get { return DataFolder("cache"); } }
        public override Java.Lang.ClassLoader ClassLoader { get { return Java.Lang.AppClassLoader.Instance; } }
        public override ContentResolver ContentResolver { get { return contentResolver; } }
        public override Java.IO.File FilesDir { get { return DataFolder("files"); } }
        public override PackageManager PackageManager { get { return packageManager; } }
        public override string PackageName { get { return Application.DevicePackageName; } }
        public override Resources Resources { get { return resources; } }
        public override Resources.Theme Theme { get { return theme; } }

        /// <summary>The end of the process: the preferences it loaded, its resources and its content resolver go with it.</summary>
        internal static void EndProcess()
        {
            lock (preferences)
            {
                preferences.Clear();
            }

            sharedResources = null;
            sharedResolver = null;
        }

        private static Java.IO.File DataFolder(string name)
        {
            var path = Path.Combine(Application.DataRoot, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name ?? "null", out var result))
                {
                    var folder = Path.Combine(Application.DataRoot, "shared_prefs");
                    preferences[name ?? "null"] = result = new SharedPreferencesImpl(Path.Combine(folder, (name ?? "null") + ".xml"));
                }

                return result;
            }
        }

        public override Java.Lang.Object GetSystemService(string name)
        {
            return ActivityThread.GetSystemService(name);
        }

        public override void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags)
        {
            // modeFlags is dropped and only the package and URI are recorded. Android grants read
            // or write access according to those flags.
            ActivityThread.UriGrants.Add(new KeyValuePair<string, Android.Net.Uri>(toPackage, uri));
        }

        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            return ActivityThread.RegisterReceiver(OuterContext ?? this, receiver, filter);
        }

        public override void UnregisterReceiver(BroadcastReceiver receiver)
        {
            ActivityThread.UnregisterReceiver(receiver);
        }

        public override void SendBroadcast(Intent intent)
        {
            ActivityThread.SendBroadcast(intent);
        }

        public override void StartActivity(Intent intent)
        {
            StartActivity(intent, null);
        }

        public override void StartActivity(Intent intent, Bundle options)
        {
            if (!(OuterContext is Activity) && (intent.Flags & ActivityFlags.NewTask) == 0)
            {
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            }

            ActivityThread.StartActivity(OuterContext as Activity, intent, options);
        }

        public override ComponentName StartService(Intent service)
        {
            return ActivityThread.StartService(service);
        }

        public override bool StopService(Intent service)
        {
            return ActivityThread.StopService(service);
        }

        public override bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            return ActivityThread.BindService(service, conn, flags);
        }

        public override void UnbindService(IServiceConnection conn)
        {
            ActivityThread.UnbindService(conn);
        }
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public ComponentName(Context pkg, string cls)
            : this(pkg.PackageName, cls)
        {
        }

        public ComponentName(Context pkg, Type cls)
            : this(pkg.PackageName, ActivityThread.ComponentNameOf(cls))
        {
        }

        public string PackageName { get; }
        public string ClassName { get; }

        public string ShortClassName
        {
            get { return ClassName.StartsWith(PackageName + ".", StringComparison.Ordinal) ? ClassName.Substring(PackageName.Length) : ClassName; }
        }

        public string FlattenToString()
        {
            return PackageName + "/" + ClassName;
        }

        public string FlattenToShortString()
        {
            return PackageName + "/" + ShortClassName;
        }

        public override bool Equals(object obj)
        {
            return obj is ComponentName other && other.PackageName == PackageName && other.ClassName == ClassName;
        }

        public override int GetHashCode()
        {
            return (PackageName + "/" + ClassName).GetHashCode();
        }

        public override string ToString()
        {
            return "ComponentInfo{" + FlattenToString() + "}";
        }
    }

    /// <summary>A description of an operation to perform, with its extras.</summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private Bundle extras;
        private readonly HashSet<string> categories = new HashSet<string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            SetClass(packageContext, type);
        }

        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Type = o.Type;
            Package = o.Package;
            Component = o.Component;
            ComponentType = o.ComponentType;
            Flags = o.Flags;
            categories.UnionWith(o.categories);
            extras = o.extras == null ? null : new Bundle(o.extras);
        }

        public Intent(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString { get { return Data?.ToString(); } }
        public string Type { get; set; }
        public string Package { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        /// <summary>
        /// Android hands back the intent's own set, so adding to it changes the intent. Here the
        /// caller gets a copy, and changes to it are lost.
        /// </summary>
        public ICollection<string> Categories { get { return categories.Count == 0 ? null : categories.ToList(); } }

        /// <summary>The managed class named by SetClass, when the target is one of the app's own components.</summary>
        internal Type ComponentType { get; private set; }

        public Bundle Extras
        {
            get { return extras == null ? null : new Bundle(extras); }
        }

        private Bundle ExtrasForWrite
        {
            get { return extras ?? (extras = new Bundle()); }
        }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }
        public bool HasCategory(string category) { return categories.Contains(category); }
        public Intent SetComponent(ComponentName component) { Component = component; ComponentType = component == null ? null : ActivityThread.FindComponentType(component.ClassName); return this; }

        public Intent SetClass(Context packageContext, Type cls)
        {
            Component = new ComponentName(packageContext.PackageName, ActivityThread.ComponentNameOf(cls));
            ComponentType = cls;
            return this;
        }

        public Intent SetClassName(string packageName, string className)
        {
            return SetComponent(new ComponentName(packageName, className));
        }

        public Intent SetClassName(Context packageContext, string className)
        {
            return SetClassName(packageContext.PackageName, className);
        }

        /// <summary>The MIME type of the intent: its explicit type, else none.</summary>
        public string ResolveType()
        {
            // Android also asks the content resolver for the type of a content: URI when none is
            // set. Here only the explicit type counts, so such an intent resolves to null.
            return Type;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public bool HasExtra(string name) { return extras != null && extras.ContainsKey(name); }

        public Intent PutExtra(string name, string value) { ExtrasForWrite.PutString(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { ExtrasForWrite.PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, int value) { ExtrasForWrite.PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { ExtrasForWrite.PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { ExtrasForWrite.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { ExtrasForWrite.PutDouble(name, value); return this; }
        public Intent PutExtra(string name, float value) { ExtrasForWrite.PutFloat(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { ExtrasForWrite.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { ExtrasForWrite.PutParcelable(name, value); return this; }
        public Intent PutExtras(Bundle extras) { ExtrasForWrite.PutAll(extras); return this; }
        public Intent PutExtras(Intent src) { ExtrasForWrite.PutAll(src.extras); return this; }
        public void RemoveExtra(string name) { extras?.Remove(name); }

        public string GetStringExtra(string name) { return extras?.GetString(name); }
        public string[] GetStringArrayExtra(string name) { return extras?.GetStringArray(name); }
        public int GetIntExtra(string name, int defaultValue) { return extras == null ? defaultValue : extras.GetInt(name, defaultValue); }
        public long GetLongExtra(string name, long defaultValue) { return extras == null ? defaultValue : extras.GetLong(name, defaultValue); }
        public bool GetBooleanExtra(string name, bool defaultValue) { return extras == null ? defaultValue : extras.GetBoolean(name, defaultValue); }
        public double GetDoubleExtra(string name, double defaultValue) { return extras == null ? defaultValue : extras.GetDouble(name, defaultValue); }
        public Bundle GetBundleExtra(string name) { return extras?.GetBundle(name); }
        public IParcelable GetParcelableExtra(string name) { return extras?.GetParcelable(name); }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (categories.Count > 0) parts.Add("cat=[" + string.Join(",", categories) + "]");
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (Package != null) parts.Add("pkg=" + Package);
            if (Component != null) parts.Add("cmp=" + Component.FlattenToShortString());
            if (extras != null) parts.Add("(has extras)");
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> actions = new List<string>();
        private readonly List<string> categories = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            actions.Add(action);
        }

        public void AddAction(string action) { actions.Add(action); }
        public void AddCategory(string category) { categories.Add(category); }
        public bool HasAction(string action) { return actions.Contains(action); }
        internal IList<string> Actions { get { return actions; } }

        internal bool Matches(Intent intent)
        {
            // Android also checks the intent's data and type against the filter, and it lets an
            // intent with no action pass any filter that lists an action. Here only the action and
            // the categories decide, and an intent without an action never matches.
            return intent.Action != null && actions.Contains(intent.Action)
                && (intent.Categories == null || intent.Categories.All(c => categories.Contains(c)));
        }
    }

    public interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver()
        {
        }

        protected BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public int ResultCode { get; set; }
        public string ResultData { get; set; }
        public Bundle ResultExtras { get; set; }

        public abstract void OnReceive(Context context, Intent intent);

        public void SetResult(Result code, string data, Bundle extras)
        {
            ResultCode = (int)code;
            ResultData = data;
            ResultExtras = extras;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
    }

    public sealed class ContentValues : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Put(string key, string value) { values[key] = value; }
        public void Put(string key, int value) { values[key] = value; }
        public void Put(string key, long value) { values[key] = value; }
        public void Put(string key, bool value) { values[key] = value; }
        public void Put(string key, double value) { values[key] = value; }
        public bool ContainsKey(string key) { return values.ContainsKey(key); }
        public Java.Lang.Object Get(string key) { return Java.Lang.Object.FromManaged(values.TryGetValue(key, out var v) ? v : null); }
        public int Size() { return values.Count; }
        internal IDictionary<string, object> Values { get { return values; } }
    }

    /// <summary>
    /// Access to the content providers on the device. The only provider here is the media store
    /// (authority "media"), kept in memory; any other authority is unknown, as it is when its app is not installed.
    /// </summary>
    public abstract class ContentResolver : Java.Lang.Object
    {
        public const string SchemeAndroidResource = "android.resource";
        public const string SchemeContent = "content";
        public const string SchemeFile = "file";

        private readonly List<(Android.Net.Uri Uri, bool Descendants, ContentObserver Observer)> observers = new List<(Android.Net.Uri, bool, ContentObserver)>();
        private readonly Dictionary<string, List<Dictionary<string, object>>> tables = new Dictionary<string, List<Dictionary<string, object>>>();

        protected ContentResolver(Context context)
        {
        }

        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            var rows = Table(url);
            var row = new Dictionary<string, object>(values.Values);

            lock (rows)
            {
                row["_id"] = (long)rows.Count + 1;
                rows.Add(row);
            }

            var inserted = Android.Net.Uri.Parse(url + "/" + row["_id"]);
            NotifyChange(inserted, null);
            return inserted;
        }

        /// <summary>Rows of the table at uri (a row uri selects one row), ordered by "column [ASC|DESC]".</summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Android hands the selection to the provider as a WHERE clause, and it returns null
            // for an authority that has no provider. Here any selection throws, and so does any
            // authority other than media (through Table).
            if (selection != null)
            {
                throw new Java.Lang.IllegalArgumentException("Selections are not supported by this provider: " + selection);
            }

            var segments = uri.PathSegments;
            long id = 0;
            var isRow = segments.Count > 0 && long.TryParse(segments[segments.Count - 1], out id);
            var rows = Table(isRow ? Android.Net.Uri.Parse(uri.ToString().Substring(0, uri.ToString().LastIndexOf('/'))) : uri);
            List<Dictionary<string, object>> result;

            lock (rows)
            {
                result = rows.Where(r => !isRow || Equals(r["_id"], id)).ToList();
            }

            if (!string.IsNullOrEmpty(sortOrder))
            {
                // sortOrder is split on single spaces into one column and an optional direction:
                // "title DESC" sorts by title, descending. Android passes the whole clause to the
                // provider, so lists of columns work there but not here.
                var parts = sortOrder.Split(' ');
                var column = parts[0];
                var descending = parts.Length > 1 && string.Equals(parts[1], "DESC", StringComparison.OrdinalIgnoreCase);
                result = (descending ? result.OrderByDescending(r => r.TryGetValue(column, out var v) ? v : null) : result.OrderBy(r => r.TryGetValue(column, out var v) ? v : null)).ToList();
            }

            var columns = projection ?? result.SelectMany(r => r.Keys).Distinct().ToArray();
            return new MatrixCursor(columns, result.Select(r => columns.Select(c => r.TryGetValue(c, out var v) ? v : null).ToArray()).ToList());
        }

        public void RegisterContentObserver(Android.Net.Uri uri, bool notifyForDescendants, ContentObserver observer)
        {
            lock (observers)
            {
                observers.Add((uri, notifyForDescendants, observer));
            }
        }

        public void UnregisterContentObserver(ContentObserver observer)
        {
            lock (observers)
            {
                observers.RemoveAll(o => o.Observer == observer);
            }
        }

        public void NotifyChange(Android.Net.Uri uri, ContentObserver observer)
        {
            List<ContentObserver> targets;
            var text = uri.ToString();

            lock (observers)
            {
                targets = observers
                    .Where(o => o.Observer != observer && (o.Uri.ToString() == text || (o.Descendants && text.StartsWith(o.Uri.ToString().TrimEnd('/') + "/", StringComparison.Ordinal))))
                    .Select(o => o.Observer).ToList();
            }

            foreach (var target in targets)
            {
                target.DispatchChange(false, uri);
            }
        }

        private List<Dictionary<string, object>> Table(Android.Net.Uri uri)
        {
            if (uri.Scheme != SchemeContent || uri.Authority != "media")
            {
                throw new Java.Lang.IllegalArgumentException("Unknown URL " + uri);
            }

            lock (tables)
            {
                var key = uri.Path.TrimEnd('/');

                if (!tables.TryGetValue(key, out var rows))
                {
                    tables[key] = rows = new List<Dictionary<string, object>>();
                }

                return rows;
            }
        }
    }

    internal sealed class ContentResolverImpl : ContentResolver
    {
        public ContentResolverImpl(Context context)
            : base(context)
        {
        }
    }

    /// <summary>A cursor over rows held in memory.</summary>
    internal sealed class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] columns;
        private readonly List<object[]> rows;
        private int position = -1;

        public MatrixCursor(string[] columns, List<object[]> rows)
        {
            this.columns = columns;
            this.rows = rows;
        }

        public int ColumnCount { get { return columns.Length; } }
        public int Count { get { return rows.Count; } }
        public int Position { get { return position; } }
        public bool IsClosed { get; private set; }

        public bool MoveToFirst() { position = 0; return rows.Count > 0; }
        public bool MoveToNext() { if (position < rows.Count) position++; return position < rows.Count; }
        /// <summary>
        /// Android clamps an out-of-range position to -1 or Count. Here p is stored as given, so
        /// Position can read back any number.
        /// </summary>
        public bool MoveToPosition(int p) { position = p; return p >= 0 && p < rows.Count; }
        public int GetColumnIndex(string columnName) { return Array.IndexOf(columns, columnName); }
        public string GetColumnName(int columnIndex) { return columns[columnIndex]; }
        public string GetString(int columnIndex) { return Value(columnIndex)?.ToString(); }
        public long GetLong(int columnIndex) { return Convert.ToInt64(Value(columnIndex) ?? 0L); }
        public int GetInt(int columnIndex) { return Convert.ToInt32(Value(columnIndex) ?? 0); }
        public double GetDouble(int columnIndex) { return Convert.ToDouble(Value(columnIndex) ?? 0d); }
        public bool IsNull(int columnIndex) { return Value(columnIndex) == null; }
        public void Close() { IsClosed = true; }

        private object Value(int columnIndex)
        {
            if (IsClosed)
            {
                throw new Java.Lang.IllegalStateException("Cursor is closed");
            }

            if (position < 0 || position >= rows.Count)
            {
                throw new Android.Database.CursorIndexOutOfBoundsException("Index " + position + " requested, with a size of " + rows.Count);
            }

            return rows[position][columnIndex];
        }
    }

    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    /// <summary>Preferences kept in an XML file in the app's shared_prefs folder, in Android's own format.</summary>
    internal sealed class SharedPreferencesImpl : Java.Lang.Object, ISharedPreferences
    {
        private readonly string path;
        private Dictionary<string, object> values;

        public SharedPreferencesImpl(string path)
        {
            this.path = path;
        }

        private Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = Load(path);
                }

                return values;
            }
        }

        public IDictionary<string, object> All
        {
            get
            {
                lock (this)
                {
                    return new Dictionary<string, object>(Values);
                }
            }
        }

        public bool Contains(string key) { lock (this) { return Values.ContainsKey(key); } }
        public ISharedPreferencesEditor Edit() { return new Editor(this); }
        public string GetString(string key, string defValue) { return Get(key, defValue); }
        public int GetInt(string key, int defValue) { return Get(key, defValue); }
        public long GetLong(string key, long defValue) { return Get(key, defValue); }
        public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }
        public float GetFloat(string key, float defValue) { return Get(key, defValue); }

        private T Get<T>(string key, T defValue)
        {
            lock (this)
            {
                if (!Values.TryGetValue(key, out var value))
                {
                    return defValue;
                }

                // A key stored as null fails this test and throws, where Android returns defValue.
                // A value of the wrong type throws InvalidCastException, where Android throws
                // ClassCastException.
                if (value is T typed)
                {
                    return typed;
                }

                throw new InvalidCastException(value?.GetType().Name + " cannot be cast to " + typeof(T).Name);
            }
        }

        private bool Apply(Dictionary<string, object> changes, HashSet<string> removals, bool clear)
        {
            lock (this)
            {
                if (clear)
                {
                    Values.Clear();
                }

                foreach (var key in removals)
                {
                    Values.Remove(key);
                }

                foreach (var change in changes)
                {
                    Values[change.Key] = change.Value;
                }

                try
                {
                    Save(path, Values);
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
            }
        }

        private static Dictionary<string, object> Load(string path)
        {
            var result = new Dictionary<string, object>();

            if (!File.Exists(path))
            {
                return result;
            }

            foreach (var element in XDocument.Load(path).Root.Elements())
            {
                var name = (string)element.Attribute("name");
                var value = (string)element.Attribute("value");

                switch (element.Name.LocalName)
                {
                    case "string": result[name] = element.Value; break;
                    case "int": result[name] = int.Parse(value); break;
                    case "long": result[name] = long.Parse(value); break;
                    case "boolean": result[name] = bool.Parse(value); break;
                    case "float": result[name] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                    case "null": result[name] = null; break;
                }
            }

            return result;
        }

        private static void Save(string path, Dictionary<string, object> values)
        {
            var map = new XElement("map");

            foreach (var pair in values)
            {
                switch (pair.Value)
                {
                    case null: map.Add(new XElement("null", new XAttribute("name", pair.Key))); break;
                    case string s: map.Add(new XElement("string", new XAttribute("name", pair.Key), s)); break;
                    case int i: map.Add(new XElement("int", new XAttribute("name", pair.Key), new XAttribute("value", i))); break;
                    case long l: map.Add(new XElement("long", new XAttribute("name", pair.Key), new XAttribute("value", l))); break;
                    case bool b: map.Add(new XElement("boolean", new XAttribute("name", pair.Key), new XAttribute("value", b ? "true" : "false"))); break;
                    case float f: map.Add(new XElement("float", new XAttribute("name", pair.Key), new XAttribute("value", f.ToString("R", System.Globalization.CultureInfo.InvariantCulture)))); break;
                }
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var temp = path + ".bak";
            new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(temp);
            File.Move(temp, path, true);
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferencesImpl owner;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            private readonly HashSet<string> removals = new HashSet<string>();
            private bool clear;

            public Editor(SharedPreferencesImpl owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
            public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
            public ISharedPreferencesEditor PutLong(string key, long value) { return Put(key, value); }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
            public ISharedPreferencesEditor PutFloat(string key, float value) { return Put(key, value); }

            public ISharedPreferencesEditor Remove(string key)
            {
                lock (this)
                {
                    changes.Remove(key);
                    removals.Add(key);
                    return this;
                }
            }

            public ISharedPreferencesEditor Clear()
            {
                lock (this)
                {
                    clear = true;
                    return this;
                }
            }

            public bool Commit()
            {
                lock (this)
                {
                    var result = owner.Apply(new Dictionary<string, object>(changes), new HashSet<string>(removals), clear);
                    changes.Clear();
                    removals.Clear();
                    clear = false;
                    return result;
                }
            }

            public void Apply()
            {
                // Android's Apply writes to disk in the background and returns at once. Here it
                // writes synchronously through Commit, and the result is discarded.
                Commit();
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                lock (this)
                {
                    removals.Remove(key);
                    // A null value is kept as a key that holds null and is saved as a null
                    // element. On Android, putting null removes the key instead.
                    changes[key] = value;
                    return this;
                }
            }
        }
    }

    public sealed class ClipData : Java.Lang.Object, IParcelable
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; }
        internal string Text { get; }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, text);
        }
    }

    /// <summary>The device's clipboard.</summary>
    public class ClipboardManager : Java.Lang.Object
    {
        internal ClipboardManager()
        {
        }

        public ClipData PrimaryClip { get; set; }

        public bool HasPrimaryClip
        {
            get { return PrimaryClip != null; }
        }
    }

    public class ActivityNotFoundException : Android.Util.AndroidRuntimeException
    {
        public ActivityNotFoundException(string message)
            : base(message)
        {
        }
    }
}
