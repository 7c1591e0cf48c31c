// Stands in for Mono.Android: Android.Content.PM (PackageManager over the app's own components and the system's
// apps, launch and orientation enums).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        FullSensor = 10,
        Locked = 14,
    }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1,
        Mnc = 2,
        Locale = 4,
        Touchscreen = 8,
        Keyboard = 16,
        KeyboardHidden = 32,
        Navigation = 64,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
        LayoutDirection = 8192,
        FontScale = 1073741824,
    }

    public enum LaunchMode
    {
        Standard = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MetaData = 128,
        MatchDefaultOnly = 65536,
    }

    public class PackageItemInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public string PackageName { get; set; }
    }

    public class ActivityInfo : PackageItemInfo
    {
    }

    public class ApplicationInfo : PackageItemInfo
    {
        public string DataDir { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ResolveInfo()
        {
        }

        internal ResolveInfo(string packageName, string name)
        {
            ActivityInfo = new ActivityInfo { PackageName = packageName, Name = name };
        }

        public ActivityInfo ActivityInfo { get; set; }
    }

    public abstract class PackageManager : Java.Lang.Object
    {
        public abstract IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags);

        public abstract ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags);

        public abstract ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags);

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException(string name)
                : base(name)
            {
            }
        }
    }

    /// <summary>
    /// The packages on the device: this app, whose activities resolve intents by their [IntentFilter]s, and the
    /// system's own apps (browser, dialer, mail, messaging, settings) for the intents those take.
    /// </summary>
    internal sealed class PackageManagerImpl : PackageManager
    {
        private static readonly string[] SystemPackages = { "android", "com.android.browser", "com.android.dialer", "com.android.email", "com.android.messaging", "com.android.settings", "com.android.documentsui" };

        private readonly Context context;

        public PackageManagerImpl(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// The flags argument is not used here; on Android, MatchDefaultOnly keeps only activities
        /// whose filters carry the DEFAULT category.
        /// </summary>
        public override IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var result = ActivityThread.Resolve<Activity>(intent)
                .Select(t => new ResolveInfo(context.PackageName, ActivityThread.ComponentNameOf(t)))
                .ToList();

            var external = ActivityThread.ResolveExternal(intent);

            if (external != null)
            {
                result.Add(external);
            }

            return result;
        }

        public override ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags)
        {
            return QueryIntentActivities(intent, flags).FirstOrDefault();
        }

        public override ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == context.PackageName)
            {
                return new ApplicationInfo { PackageName = packageName, Name = packageName, DataDir = Application.DataRoot };
            }

            if (SystemPackages.Contains(packageName))
            {
                // Android fills in a data folder for every installed package; here only the app's
                // own package gets one, so DataDir is null for these.
                return new ApplicationInfo { PackageName = packageName, Name = packageName };
            }

            throw new NameNotFoundException(packageName);
        }
    }
}
