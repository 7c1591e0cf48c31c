/*
 * Answers device questions for the rest of the app from static state. A static constructor runs
 * once, on first use, and caches screen metrics and two package-installed checks taken from
 * Application.Context; the size properties then combine those cached values. Screen widths and
 * heights are held in density-independent units, the diagonal in inches and the layout as its size
 * bucket. Most other properties query the platform each time they are read.
 * GatherConfigurationInfo collects build, display, locale, settings, memory, battery, CPU and
 * storage details into one JSON string, and wraps each fragile probe in SafeGetValue so a failed
 * read becomes a default value instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Net;
using Android.Nfc;
using Android.OS;
using Android.Provider;
using Android.Telephony;
using Android.Util;
using Dorladex.Utilities;

namespace Dorladex
{
    public static class DeviceInfo
    {
        // Internals
        static bool hasFacebookApp;
        static bool hasTwitterApp;
        /// <summary>
        /// Pixels per dp as reported by DisplayMetrics.Density. PhysicalScreenWidth and
        /// PhysicalScreenHeight multiply by it to get back to pixels.
        /// </summary>
        static float screenDensity;
        /// <summary>
        /// Height in dp, not pixels: 1920 pixels at density 3 gives 640.
        /// </summary>
        static float screenHeight;
        /// <summary>
        /// Only the size bits of the configuration's layout, compared against SizeNormal, SizeLarge
        /// and SizeXlarge by the tablet checks.
        /// </summary>
        static ScreenLayout screenLayout;
        /// <summary>
        /// Diagonal in inches, computed from pixel counts and per-axis dpi. It is used by the
        /// tablet checks on API 24 and later.
        /// </summary>
        static float screenSize;
        static float screenWidth;
        /// <summary>
        /// Kept so GatherConfigurationInfo can report raw pixel sizes and scaled density.
        /// </summary>
        static DisplayMetrics screenMetrics;

        // Constructors
        static DeviceInfo()
        {
            // Check for facebook and twitter
            hasFacebookApp = IsAppInstalled("com.facebook.katan");
            // Each check asks the package manager for the named package; see IsAppInstalled.
            hasTwitterApp = IsAppInstalled("com.twitter.android");

            // Calculate screen info
            DisplayMetrics metrics = Application.Context.Resources.DisplayMetrics;
            // These fields are assigned only here, so a later rotation or display change is not
            // reflected in any of them.
            DeviceInfo.screenMetrics = metrics;
            DeviceInfo.screenDensity = metrics.Density;
            DeviceInfo.screenHeight = metrics.HeightPixels / metrics.Density;
            DeviceInfo.screenWidth = metrics.WidthPixels / metrics.Density;
            // Physical size uses dpi per axis instead of density. For example, 1080 px at 440 xdpi
            // is about 2.45 in and 1920 px at 440 ydpi about 4.36 in, giving a diagonal near 5.0
            // in.
            float inchesWidth = metrics.WidthPixels / metrics.Xdpi;
            float inchesHeight = metrics.HeightPixels / metrics.Ydpi;
            // The mask drops the other layout flags so the value equals exactly one size bucket.
            DeviceInfo.screenLayout = Application.Context.Resources.Configuration.ScreenLayout & ScreenLayout.SizeMask;

            // Figure out what device type this is
            DeviceInfo.screenSize = (float)System.Math.Sqrt(
                (inchesWidth * inchesWidth) + (inchesHeight * inchesHeight));
        }

        // Properties
        public static string CarrierName
        {
            get
            {
                TelephonyManager telephonyManager = TelephonyManager.FromContext(Application.Context);
                // A blank or whitespace operator name is reported as null, so callers only need to
                // test for null.
                if (!String.IsNullOrWhiteSpace(telephonyManager.NetworkOperatorName))
                    return telephonyManager.NetworkOperatorName;
                return null;
            }
        }
        public static bool HasFacebookApp { get { return hasFacebookApp; } }
        public static bool HasKeyboardActionButton { get { return true; } }
        public static bool HasSystemReviewPrompt { get { return true; } }
        public static bool HasTwitterApp { get { return hasTwitterApp; } }
        /// <summary>
        /// Compares the manufacturer string exactly, so case variants do not match.
        /// </summary>
        public static bool IsAmazonFire { get { return Build.Manufacturer == "Amazon"; } }
        public static bool IsAndroid { get { return true; } }
        public static bool IsAlwaysFinishActivitiesEnabled
        {
            get
            {
                // Any failure reading the setting, including a missing key, is reported as false.
                try
                {
                    ContentResolver resolver = Application.Context.ContentResolver;
                    // From API 17 the setting is read from Settings.Global; older levels read
                    // Settings.System.
                    if (DeviceInfo.IsLevelJellybeanMr1)
                        return Settings.Global.GetInt(resolver, Settings.Global.AlwaysFinishActivities) == 1;
                    return Settings.System.GetInt(resolver, Settings.System.AlwaysFinishActivities) == 1;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Width of 320 dp or less, unless the device counts as tall. Because IsTall covers
        /// tablets, a tablet is never extra narrow.
        /// </summary>
        public static bool IsExtraNarrow { get { return DeviceInfo.screenWidth <= 320 && !DeviceInfo.IsTall; } }
        public static bool IsIOS { get { return false; } }
        public static bool IsLargeTablet
        {
            get
            {
                // On API 24 and later the diagonal decides once the layout is not Normal, and only
                // a diagonal above 9 inches makes a large tablet. A Normal layout, or an older
                // level, falls through to the bucket check, which needs SizeXlarge.
                if (DeviceInfo.IsLevelNougat && DeviceInfo.screenLayout != ScreenLayout.SizeNormal)
                    return DeviceInfo.screenSize > 9;
                return screenLayout == ScreenLayout.SizeXlarge;
            }
        }
        public static bool IsLevelIceCreamSandwich { get { return DeviceInfo.Level >= 14; } }
        public static bool IsLevelJellybean { get { return DeviceInfo.Level >= 16; } }
        public static bool IsLevelJellybeanMr1 { get { return DeviceInfo.Level >= 17; } }
        public static bool IsLevelJellybeanMr2 { get { return DeviceInfo.Level >= 18; } }
        public static bool IsLevelKitKat { get { return DeviceInfo.Level >= 19; } }
        public static bool IsLevelLollipop { get { return DeviceInfo.Level >= 21; } }
        public static bool IsLevelMarshmallow { get { return DeviceInfo.Level >= 23; } }
        public static bool IsLevelNougat { get { return DeviceInfo.Level >= 24; } }
        public static bool IsLevelNougatMr1 { get { return DeviceInfo.Level >= 25; } }
        public static bool IsLevelOreo { get { return DeviceInfo.Level >= 26; } }
        public static bool IsLevelPie { get { return DeviceInfo.Level >= 28; } }
        public static bool IsLockScreenSupported { get { return false; } }
        public static bool IsMaterialDesign { get { return true; } }
        public static bool IsMedium
        {
            // Height strictly between 568 and 667 dp on a non-tablet. A 640 dp phone is medium,
            // while exactly 568 counts as short and exactly 667 as tall.
            get { return !DeviceInfo.IsTablet && DeviceInfo.screenHeight > 568 && DeviceInfo.screenHeight < 667; }
        }
        /// <summary>
        /// Example: 1080 px at density 3 is 360 dp, which is not narrow because the test is
        /// strictly below 360. A tall device is never narrow.
        /// </summary>
        public static bool IsNarrow { get { return DeviceInfo.screenWidth < 360 && !DeviceInfo.IsTall; } }
        public static bool IsIPhoneX { get { return false; } }
        public static bool IsShort { get { return DeviceInfo.screenHeight <= 568 && !DeviceInfo.IsTablet; } }
        /// <summary>
        /// The three conditions overlap, so a device can match more than one of them.
        /// </summary>
        public static bool IsSmall { get { return DeviceInfo.IsNarrow || DeviceInfo.IsShort || DeviceInfo.IsMedium; } }
        public static bool IsTablet
        {
            get
            {
                // Same split as IsLargeTablet with a lower bar. A 7 inch diagonal with a Large
                // layout on API 24 is a tablet but not a large tablet. An API 24 device with a
                // Normal layout falls to the bucket test and is not a tablet.
                if (DeviceInfo.IsLevelNougat && DeviceInfo.screenLayout != ScreenLayout.SizeNormal)
                    return DeviceInfo.screenSize >= 6.5f;
                return DeviceInfo.screenLayout == ScreenLayout.SizeLarge || screenLayout == ScreenLayout.SizeXlarge;
            }
        }
        public static bool IsTall
        {
            // Any tablet counts as tall, whatever its height in dp.
            get { return DeviceInfo.screenHeight >= 667 || DeviceInfo.IsTablet; }
        }
        /// <summary>
        /// Because IsNarrow excludes tall devices, every tall device is wide.
        /// </summary>
        public static bool IsWide { get { return !DeviceInfo.IsNarrow; } }
        public static string Language { get { return Java.Util.Locale.Default.Language; } }
        /// <summary>
        /// The running API level, which every IsLevel property compares against.
        /// </summary>
        public static int Level { get { return (int)Build.VERSION.SdkInt; } }
        public static string MarketplaceUrl
        {
            get
            {
                // The store link scheme follows IsAmazonFire, and ReviewUrl returns this same
                // value.
                return DeviceInfo.IsAmazonFire ? "amzn://apps/android?p=com.dorladex.android" : "market://details?id=com.dorladex.android";
            }
        }
        public static string Name { get { return Build.Model; } }
        public static string ReviewUrl { get { return DeviceInfo.MarketplaceUrl; } }
        static int ScreenHeight { get { return (int)DeviceInfo.screenHeight; } }
        /// <summary>
        /// Converts the cached dp size back to pixels. The cast truncates, so the result can be one
        /// pixel below WidthPixels when the division was not exact.
        /// </summary>
        public static int PhysicalScreenWidth { get { return (int)(DeviceInfo.screenWidth * DeviceInfo.screenDensity); } }
        public static int PhysicalScreenHeight { get { return (int)(DeviceInfo.screenHeight * DeviceInfo.screenDensity); } }
        public static int SoftKeyBarHeight
        {
            get
            {
                // Only devices for which IsAmazonFire holds get a model-specific height, and each
                // listed model returns its own fixed value. Every other model, like every other
                // manufacturer, gets 0.
                if (IsAmazonFire)
                {
                    switch (Build.Model)
                    {
                        case "SD4930UR":
                            return 0;
                        case "KFSAWA":
                        case "KFSAWI":
                            return 117;
                        case "KFASWI":
                            return 78;
                        case "KFARWI":
                            return 78;
                        case "KFAPWA":
                        case "KFAPWI":
                            return 122;
                        case "KFTHWA":
                        case "KFTHWI":
                            return 117;
                        case "KFSOWI":
                            return 78;
                        case "KFJWA":
                        case "KFJWI":
                            return 90;
                        case "KFTT":
                            return 78;
                        case "KFOT":
                            return 60;
                    }
                }
                return 0;
            }
        }
        public static string TimeZone { get { return Java.Util.TimeZone.Default.ID; } }
        public static string SimpleType
        {
            get
            {
                return DeviceInfo.IsAmazonFire ? "Kindle Fire" : "Android";
            }
        }
        public static string Type
        {
            get
            {
                // A prefix plus the release string, so release "9" on a device where IsAmazonFire
                // is false gives "ANDROID-9".
                return DeviceInfo.IsAmazonFire ? "FIRE-" + Build.VERSION.Release : "ANDROID-" + Build.VERSION.Release;
            }
        }
        public static string UniqueId
        {
            get
            {
                // Read from Settings.Secure on every access; nothing is cached.
                return Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);
            }
        }

        // Methods
        public static bool CanOpenUrl(string str)
        {
            // Returns true only when the string parses and some installed activity resolves a VIEW
            // intent for it. A parse error, a null Uri or any exception gives false.
            try
            {
                Android.Net.Uri url = Android.Net.Uri.Parse(str);
                if (url != null)
                {
                    Intent intent = new Intent(Intent.ActionView, url);
                    return Application.Context.PackageManager.ResolveActivity(intent, 0) != null;
                }
            }
            catch { }
            return false;
        }
        public static string GatherConfigurationInfo()
        {
            var context = Android.App.Application.Context;
            // Without an application context nothing can be queried, so the method returns null
            // rather than partial JSON.
            if (context == null)
                return null;
            var resolver = context.ContentResolver;
            var properties = Java.Lang.JavaSystem.Properties;

            var javaInfo = new Dictionary<string, string>();

            // Allow-list of system properties: only these keys are copied into javaInfo, whichever
            // of the two sources below supplies them.
            string[] propertyNames = {
				"ro.bootimage.build.fingerprint",
				"ro.build.description",
				"ro.build.display.id",
				"ro.build.fingerprint",
				"ro.build.user",
				"ro.build.version.incremental",
				"ro.bootloader",
				"ro.bootmode",
				"ro.hardware",
				"ro.kernel.android.qemud",
				"ro.kernel.qemu.gles",
				"ro.kernel.qemu",
				"ro.product.device",
				"ro.product.model",
				"ro.product.name",
				"ro.serialno",
				"ro.product.manufacturer",
			};

            javaInfo["java.vm.version"] = properties.GetProperty("java.vm.version");
            javaInfo["os.arch"] = properties.GetProperty("os.arch");
            javaInfo["os.name"] = properties.GetProperty("os.name");
            javaInfo["os.version"] = properties.GetProperty("os.version");

            // First source: read the build properties file directly, keep lines starting with
            // "ro." and split each at the first '=' only, so a value that itself contains '='
            // stays whole. A line whose key is not listed, or that has no '=', is dropped.
            var buildProps = SafeGetValue<KeyValuePair<string, string>[]>(() => System.IO.File.ReadAllLines("/system/build.prop")
                .Select(l => l.Trim())
                .Where(l => l.StartsWith("ro."))
                .Select(l => l.Split(new[] { '=' }, 2))
                .Where(kvp => (kvp.Length == 2) && propertyNames.Contains(kvp[0]))
                .Select(kvp => new KeyValuePair<string, string>(kvp[0], kvp[1]))
                .ToArray());
            // Second source, used when the file could not be read or yielded nothing: call
            // SystemProperties.get through reflection once for each listed name.
            if (buildProps == null || buildProps.Length == 0)
                buildProps = SafeGetValue<KeyValuePair<string, string>[]>(() =>
                {
                    Java.Lang.Class c = context.ClassLoader.LoadClass("android.os.SystemProperties");
                    Java.Lang.Reflect.Method get = c.GetMethod("get", new Java.Lang.Class[] { Java.Lang.Class.FromType(typeof(Java.Lang.String)) });
                    return propertyNames.Select(p => new KeyValuePair<string, string>(p, (String)get.Invoke(null, p))).ToArray();
                });
            // If both sources failed, javaInfo keeps only the four JVM properties set above.
            if (buildProps != null)
                foreach (var kvp in buildProps)
                    javaInfo[kvp.Key] = kvp.Value;

            // If the activity service is not available, the null-conditional call is skipped and
            // the memory figures stay at the MemoryInfo defaults.
            ActivityManager.MemoryInfo memoryInfo = new ActivityManager.MemoryInfo();
            (context.GetSystemService(Context.ActivityService) as ActivityManager)?.GetMemoryInfo(memoryInfo);
            // For the storage figures, API 18 and later use the long accessors. Older levels cast
            // the block count to long before multiplying, because 1,000,000 blocks of 4096 bytes
            // is 4,096,000,000 bytes, beyond the int maximum of 2,147,483,647.
            StatFs statfs = new StatFs(Android.OS.Environment.DataDirectory.Path);

            // Registering a null receiver for the sticky battery broadcast returns the last
            // battery intent without subscribing. That intent can be null, which leaves the -1
            // defaults in place.
            var batteryStatus = context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));
            int batteryLevelRaw = -1, batteryMaxLevel = -1, batteryLevelPercentage = 0;
            string batteryHealth = null;
            int batteryTemperature = -1, batteryVoltage = -1;
            if (batteryStatus != null)
            {
                batteryLevelRaw = batteryStatus.GetIntExtra(Android.OS.BatteryManager.ExtraLevel, -1);
                batteryMaxLevel = batteryStatus.GetIntExtra(Android.OS.BatteryManager.ExtraScale, -1);
                // The percentage is rounded from level over scale, so level 45 of scale 50 gives
                // 90. A missing level, a missing scale or a zero scale gives -100 instead of
                // dividing by zero.
                batteryLevelPercentage = ((batteryLevelRaw == -1) || (batteryMaxLevel == -1) || (batteryMaxLevel == 0))
                    ? -100
                    : (int)System.Math.Round((float)batteryLevelRaw / batteryMaxLevel * 100);
                batteryHealth = batteryStatus.GetStringExtra(Android.OS.BatteryManager.ExtraTechnology);
                // The temperature is later divided by 10 with integer division, so 312 becomes 31,
                // and the -1 default is reported as 0.
                batteryTemperature = batteryStatus.GetIntExtra(Android.OS.BatteryManager.ExtraTemperature, -1);
                batteryVoltage = batteryStatus.GetIntExtra(Android.OS.BatteryManager.ExtraVoltage, -1);
            }
            // Battery capacity comes from the internal PowerProfile class through reflection. A
            // missing class, constructor or method, or any exception, leaves the value null.
            var powerCapcity = SafeGetValue<double?>(() =>
            {
                Java.Lang.Class c = context.ClassLoader.LoadClass("com.android.internal.os.PowerProfile");
                if (c != null)
                {
                    Java.Lang.Reflect.Constructor ctor = c.GetConstructor(new Java.Lang.Class[] { Java.Lang.Class.FromType(typeof(Context)) });
                    if (ctor != null)
                    {
                        Java.Lang.Reflect.Method get = c.GetMethod("getBatteryCapacity", new Java.Lang.Class[0]);
                        if (get != null)
                        {
                            var instance = ctor.NewInstance(new Java.Lang.Object[] { context });
                            var value = (double)get.Invoke(instance, new Java.Lang.Object[0]);
                            return value;
                        }
                    }
                }
                return null;
            });

            // Get CPU info
            var dalvik = "N";
            // A VM version starting with "2." keeps "N", and any other non-null version sets "O".
            // The result is emitted as lowMemory.
            var vm = Java.Lang.JavaSystem.GetProperty("java.vm.version");
            if (vm != null && !vm.StartsWith("2."))
                dalvik = "O";
            string cpuModelName = null, cpuRevision = null, cpuHz = null, cpuFlags = null;
            // cpuinfo lines are split at the first ':', and keys are trimmed and lowercased so
            // "Model Name" and "model name" meet the same lookup below. If the file or any key is
            // absent, those fields stay null.
            var cpuInfo = SafeGetValue<Dictionary<string, string>>(() => System.IO.File.ReadAllLines("/proc/cpuinfo")
                    .Where(l => !string.IsNullOrWhiteSpace(l))
                    .Select(l => l.Trim().Split(new[] { ':' }, 2))
                    .Where(kvp => kvp.Length == 2)
                    .ToDictionaryWithDuplicateKeys(kvp => kvp[0].Trim().ToLower(), kvp => kvp[1].Trim()));
            if (cpuInfo != null)
            {
                cpuInfo.TryGetValue("model name", out cpuModelName);
                cpuInfo.TryGetValue("cpu revision", out cpuRevision);
                cpuInfo.TryGetValue("cpu mhz", out cpuHz);
                cpuInfo.TryGetValue("flags", out cpuFlags);
            }
            // The core count is the number of entries under the CPU sysfs directory that
            // RegexUtility.IsMatch accepts for the pattern. It is null if the directory cannot be
            // listed.
            int? cpuCores = SafeGetValue<int?>(() => System.IO.Directory.EnumerateDirectories("/sys/devices/system/cpu/")
                    .Count(f => RegexUtility.IsMatch(f, "cpu[0-9]+")));

            // API 24 and later use the ICU classes and older levels use java.util. A locale
            // without a currency, or any exception, gives null.
            var currency = SafeGetValue<string>(() => IsLevelNougat
                ? Android.Icu.Util.Currency.GetInstance(Java.Util.Locale.Default)?.CurrencyCode
                : Java.Util.Currency.GetInstance(Java.Util.Locale.Default)?.CurrencyCode);
            var timeZoneName = SafeGetValue<string>(() => IsLevelNougat
                ? Android.Icu.Util.TimeZone.Default.GetDisplayName(true, Android.Icu.Util.TimeZoneNameStyle.Short)
                : Java.Util.TimeZone.Default.GetDisplayName(true, Java.Util.TimeZoneStyle.Short));
            var board = Build.Board; // 	The name of the underlying board, like "goldfish".
            var bootloader = Build.Bootloader; // 	The system bootloader version number.
            var brand = Build.Brand; // 	The consumer-visible brand with which the product/hardware will be associated, if any.
            // CpuAbi and CpuAbi2 are read only below API 21, and from API 21 the three
            // supported-ABI lists are filled instead, so each of these JSON fields is null on one
            // side.
            var cpuAbi = DeviceInfo.IsLevelLollipop ? null : Build.CpuAbi; // 	The name of the instruction set (CPU type + ABI convention) of native code.
            var cpuAbi2 = DeviceInfo.IsLevelLollipop ? null : Build.CpuAbi2; // 	The name of the second instruction set (CPU type + ABI convention) of native code.
            var device = Build.Device; // 	The name of the industrial design.
            var display = Build.Display; // 	A build ID string meant for displaying to the user.
            var fingerprint = Build.Fingerprint; // 	A string that uniquely identifies this build.
            var hardware = Build.Hardware; // 	The name of the hardware (from the kernel command line or /proc).
            var host = Build.Host;
            var buildId = Build.Id; // 	Either a changelist number, or a label like "M4-rc20".
            var manufacturer = Build.Manufacturer; // 	The manufacturer of the product/hardware.
            var model = Build.Model; // 	The end-user-visible name for the end product.
            var product = Build.Product; // 	The name of the overall product.
            var radio = "unknown";
            var radioVersion = Android.OS.Build.RadioVersion;
            var serial = Build.Serial; // 	The serial number of the device.
            var supportedABIs = IsLevelLollipop ? Build.SupportedAbis.ToList() : null; // 	An ordered list of ABIs supported by this device.
            var supported32BitABIs = IsLevelLollipop ? Build.Supported32BitAbis.ToList() : null; // 	An ordered list of 32 bit ABIs supported by this device.
            var supported64BitABIs = IsLevelLollipop ? Build.Supported64BitAbis.ToList() : null; // 	An ordered list of 64 bit ABIs supported by this device.
            var tags = Build.Tags; // 	Comma-separated tags describing the build, like "unsigned,debug".
            var time = Build.Time; // 	The time at which the build was produced, given in milliseconds since the UNIX epoch.
            var type = Build.Type; // 	The type of build, like "user" or "eng".
            var user = Build.User; // 	The user ID that created the build.
            // The base OS, preview SDK and security patch values are read only from API 23 and are
            // null before it.
            var baseOS = IsLevelMarshmallow ? Build.VERSION.BaseOs : null; // 	The base OS build the product is based on.
            var codename = Build.VERSION.Codename; // 	The current development codename, or the string "REL" if this is a release build.
            var incremental = Build.VERSION.Incremental; // 	The internal value used by the underlying source control to represent this build.
            var previewSDK = DeviceInfo.IsLevelMarshmallow ? (int?)Build.VERSION.PreviewSdkInt : null; // 	The developer preview revision ID.
            var release = Build.VERSION.Release; // 	The user-visible version string.
            var securityPatch = IsLevelMarshmallow ? Build.VERSION.SecurityPatch : null; // 	The user-visible security patch level.
            var sdk = Build.VERSION.Sdk; // 	The user-visible SDK version of the framework.
            var sdkInt = Build.VERSION.SdkInt; // 	The SDK version of the software currently running on this hardware device.
            // Each settings pair is filled from Global at API 17 and later, or from Secure or
            // System before it, and the other member stays null. Uptime is the uptime in
            // milliseconds divided by 1000.
            return JsonUtility.Serialize(new
            {
                build = new
                {
                    board = board,
                    bootloader = bootloader,
                    brand = brand,
                    cpu_abi = cpuAbi,
                    cpu_abi2 = cpuAbi2,
                    device = device,
                    display = display,
                    fingerprint = fingerprint,
                    hardware = hardware,
                    host = host,
                    id = buildId,
                    manufacturer = manufacturer,
                    model = model,
                    product = product,
                    radio = radio,
                    radioVersion = radioVersion,
                    serial = serial,
                    supportedABIs = supportedABIs,
                    supported32BitABIs = supported32BitABIs,
                    supported64BitABIs = supported64BitABIs,
                    tags = tags,
                    time = time,
                    type = type,
                    user = user,
                    version = new
                    {
                        baseOS = baseOS,
                        codename = codename,
                        incremental = incremental,
                        previewSDK = previewSDK,
                        release = release,
                        securityPatch = securityPatch,
                        sdk = sdk,
                        sdkInt = sdkInt,
                    },
                },
                display = new
                {
                    height = screenMetrics.HeightPixels,
                    scaledDensity = screenMetrics.ScaledDensity,
                    width = screenMetrics.WidthPixels,
                },
                internationalization = new
                {
                    country = Java.Util.Locale.Default.Country,
                    currency = currency,
                    language = Java.Util.Locale.Default.Language,
                    timeZoneName = timeZoneName,
                },
                settings = new
                {
                    global = new
                    {
                        alwaysFinishActivities = DeviceInfo.IsLevelJellybeanMr1 ? Settings.Global.GetString(resolver, Settings.Global.AlwaysFinishActivities) : null,
                        developmentSettingsEnabled = DeviceInfo.IsLevelJellybeanMr1 ? Settings.Global.GetString(resolver, Settings.Global.DevelopmentSettingsEnabled) : null,
                    },
                    secure = new
                    {
                        androidId = Settings.Secure.GetString(resolver, Settings.Secure.AndroidId),
                        developmentSettingsEnabled = DeviceInfo.IsLevelJellybeanMr1 ? null : Settings.Secure.GetString(resolver, Settings.Secure.DevelopmentSettingsEnabled),
                    },
                    system = new
                    {
                        alwaysFinishActivities = DeviceInfo.IsLevelJellybeanMr1 ? null : Settings.System.GetString(resolver, Settings.System.AlwaysFinishActivities),
                    },
                },
                system = new
                {
                    availMemory = memoryInfo.AvailMem,
                    batteryCapacity = powerCapcity,
                    batteryLevelPercentage = batteryLevelPercentage,
                    batteryHealth = batteryHealth,
                    batteryTemperature = (batteryTemperature != -1) ? (batteryTemperature / 10) : 0,
                    batteryVoltage = batteryVoltage,
                    //CPU
                    cpuHz = cpuHz,
                    cpuCount = cpuCores,
                    cpuDescription = cpuFlags,
                    cpuModel = cpuModelName,
                    cpuRevision = cpuRevision,
                    javaInfo = javaInfo,
                    //RAM
                    lowMemory = dalvik,
                    totalMemory = memoryInfo.TotalMem,
                    uptime = SystemClock.UptimeMillis() / 1000L,
                    storageAvailable = DeviceInfo.IsLevelJellybeanMr2 ? (statfs.AvailableBlocksLong * statfs.BlockSizeLong) : ((long)statfs.AvailableBlocks * statfs.BlockSize),
                    storageTotal = DeviceInfo.IsLevelJellybeanMr2 ? (statfs.BlockCountLong * statfs.BlockSizeLong) : ((long)statfs.BlockCount * statfs.BlockSize),
                },
            });
        }

        // Helpers
        static bool IsAppInstalled(string name)
        {
            // GetApplicationInfo throws when the package is absent, so reaching the return means
            // it is installed; any exception counts as not installed.
            try
            {
                Application.Context.PackageManager.GetApplicationInfo(name, 0);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs a probe and turns every exception into default(T), which is null for the reference
        /// and nullable types used in this class.
        /// </summary>
        static T SafeGetValue<T>(Func<T> getter)
        {
            try
            {
                return getter();
            }
            catch
            {
                return default(T);
            }
        }
    }
}
