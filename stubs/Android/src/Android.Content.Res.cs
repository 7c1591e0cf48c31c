// Stands in for Mono.Android: Android.Content.Res (Resources with ids for any name and blank-bitmap drawables,
// Configuration, TypedArray, AssetManager).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    [Flags]
    public enum ScreenLayout
    {
        SizeUndefined = 0,
        SizeSmall = 1,
        SizeNormal = 2,
        SizeLarge = 3,
        SizeXlarge = 4,
        SizeMask = 15,
        LongNo = 16,
        LongYes = 32,
        LongMask = 48,
    }

    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public sealed class Configuration : Java.Lang.Object
    {
        public ScreenLayout ScreenLayout { get; set; }
        public Orientation Orientation { get; set; }
        public int ScreenWidthDp { get; set; }
        public int ScreenHeightDp { get; set; }
        public int SmallestScreenWidthDp { get; set; }
        public int DensityDpi { get; set; }
        public Java.Util.Locale Locale { get; set; }
    }

    /// <summary>The app's assets: files under the folder ANDROID_ASSETS names (none when it is not set).</summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        internal AssetManager()
        {
        }

        public Stream Open(string fileName)
        {
            var root = System.Environment.GetEnvironmentVariable("ANDROID_ASSETS");
            var path = string.IsNullOrEmpty(root) ? null : System.IO.Path.Combine(root, fileName);

            if (path == null || !File.Exists(path))
            {
                throw new Java.IO.FileNotFoundException(fileName);
            }

            return File.OpenRead(path);
        }

        public string[] List(string path)
        {
            var root = System.Environment.GetEnvironmentVariable("ANDROID_ASSETS");
            var folder = string.IsNullOrEmpty(root) ? null : System.IO.Path.Combine(root, path);
            return folder != null && Directory.Exists(folder) ? Directory.GetFileSystemEntries(folder).Select(System.IO.Path.GetFileName).ToArray() : new string[0];
        }
    }

    /// <summary>
    /// The app's resources. Every (package, type, name) has an id (given on first request, the same afterwards),
    /// so GetIdentifier answers for any name; a drawable is a blank bitmap, sized from a PNG of that name in the
    /// folder ANDROID_RESOURCES names (drawable*/name.png) when there is one. Dimensions Android defines
    /// (status_bar_height, navigation_bar_height) are known in dp.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, (string Package, string Type, string Name)> names = new Dictionary<int, (string, string, string)>();
        private static readonly Dictionary<string, float> systemDimensionsDp = new Dictionary<string, float>
        {
            { "status_bar_height", 24 },
            { "navigation_bar_height", 48 },
            { "action_bar_default_height", 56 },
        };

        private readonly AssetManager assets;
        private readonly DisplayMetrics metrics;
        private readonly Configuration config;

        public Resources(AssetManager assets, DisplayMetrics metrics, Configuration config)
        {
            this.assets = assets;
            this.metrics = metrics;
            this.config = config;
        }

        protected Resources(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public AssetManager Assets { get { return assets; } }
        public DisplayMetrics DisplayMetrics { get { return metrics; } }
        public Configuration Configuration { get { return config; } }

        public static Resources System
        {
            get { return ActivityThread.SystemContext.Resources; }
        }

        public Theme NewTheme()
        {
            return new Theme(this);
        }

        /// <summary>
        /// Android returns 0 for a name that no resource has. Here every non-empty name gets an id,
        /// made up by IdOf on its first request, so a misspelt name never gives 0.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (string.IsNullOrEmpty(name))
            {
                return 0;
            }

            // "package:type/name" and "type/name" forms, as Android accepts.
            var colon = name.IndexOf(':');
            if (colon >= 0)
            {
                defPackage = name.Substring(0, colon);
                name = name.Substring(colon + 1);
            }

            var slash = name.IndexOf('/');
            if (slash >= 0)
            {
                defType = name.Substring(0, slash);
                name = name.Substring(slash + 1);
            }

            return IdOf(defPackage ?? Application.DevicePackageName, defType, name);
        }

        internal static int IdOf(string package, string type, string name)
        {
            var key = package + ":" + type + "/" + name;

            lock (ids)
            {
                if (!ids.TryGetValue(key, out var id))
                {
                    var packageId = package == "android" ? 0x01 : 0x7f;
                    var typeIndex = names.Values.Where(n => n.Package == package).Select(n => n.Type).Distinct().ToList().IndexOf(type);
                    if (typeIndex < 0)
                    {
                        typeIndex = names.Values.Where(n => n.Package == package).Select(n => n.Type).Distinct().Count();
                    }

                    var entry = names.Values.Count(n => n.Package == package && n.Type == type);
                    id = (packageId << 24) | ((typeIndex + 1) << 16) | entry;
                    ids[key] = id;
                    names[id] = (package, type, name);
                }

                return id;
            }
        }

        internal static (string Package, string Type, string Name) NameOf(int id)
        {
            lock (ids)
            {
                if (names.TryGetValue(id, out var name))
                {
                    return name;
                }

                // An id the app was built with (its Resource class) rather than one looked up by name.
                var package = (id >> 24) & 0xff;

                if (package == 0x7f || package == 0x01)
                {
                    // Android throws NotFoundException for an id it holds no resource for. Here
                    // any id whose top byte is 0x01 or 0x7f gets a made-up name instead, with type
                    // res and the id in hex as the entry.
                    return (package == 0x01 ? "android" : Application.DevicePackageName, "res", "0x" + id.ToString("x8"));
                }

                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
        }

        public string GetResourceName(int resid)
        {
            var name = NameOf(resid);
            return name.Package + ":" + name.Type + "/" + name.Name;
        }

        public string GetResourceEntryName(int resid)
        {
            return NameOf(resid).Name;
        }

        public int GetDimensionPixelSize(int id)
        {
            var name = NameOf(id);

            // Only the three android dimensions listed above are known. A dimension of the app's
            // own throws here, where Android would return its value.
            if (name.Type != "dimen" || name.Package != "android" || !systemDimensionsDp.TryGetValue(name.Name, out var dp))
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + GetResourceName(id) + ") is not a known dimension");
            }

            return (int)(dp * metrics.Density + 0.5f);
        }

        public string GetString(int id)
        {
            var name = NameOf(id);

            if (name.Type != "string")
            {
                throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            }

            // Android returns the string's text. Here the result is the resource's entry name,
            // because no string values are loaded.
            return name.Name;
        }

        public virtual Drawable GetDrawable(int id)
        {
            return GetDrawable(id, null);
        }

        public virtual Drawable GetDrawable(int id, Theme theme)
        {
            // The theme is ignored and no image is decoded. Android returns the drawable itself;
            // this returns an empty bitmap that only has the image's size.
            return new BitmapDrawable(this, DecodeBlank(id));
        }

        internal Bitmap DecodeBlank(int id)
        {
            var name = NameOf(id);
            var size = FindImageSize(name.Name);
            return Bitmap.CreateBitmap(size.Width, size.Height, Bitmap.Config.Argb8888);
        }

        /// <summary>The pixel size of the PNG named name in the app's resource folder, or 1×1 when there is none.</summary>
        private static (int Width, int Height) FindImageSize(string name)
        {
            var root = global::System.Environment.GetEnvironmentVariable("ANDROID_RESOURCES");

            if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
            {
                foreach (var folder in Directory.GetDirectories(root, "drawable*").Concat(Directory.GetDirectories(root, "mipmap*")))
                {
                    var path = global::System.IO.Path.Combine(folder, name + ".png");

                    if (File.Exists(path))
                    {
                        var size = BitmapFactory.ReadPngSize(File.ReadAllBytes(path));

                        if (size.HasValue)
                        {
                            return size.Value;
                        }
                    }
                }
            }

            return (1, 1);
        }

        public class NotFoundException : Android.Util.AndroidRuntimeException
        {
            public NotFoundException(string message)
                : base(message)
            {
            }
        }

        public sealed class Theme : Java.Lang.Object
        {
            internal Theme(Resources resources)
            {
                Resources = resources;
            }

            public Resources Resources { get; }

            internal int Style { get; set; }

            public TypedArray ObtainStyledAttributes(int[] attrs)
            {
                return new TypedArray(Resources, attrs);
            }
        }
    }

    /// <summary>Values of attributes read from a theme; attributes the theme does not set read as their defaults.</summary>
    public sealed class TypedArray : Java.Lang.Object
    {
        private readonly int[] attrs;
        private bool recycled;

        internal TypedArray(Resources resources, int[] attrs)
        {
            Resources = resources;
            this.attrs = attrs ?? new int[0];
        }

        public Resources Resources { get; }

        public int Length()
        {
            return attrs.Length;
        }

        public bool HasValue(int index)
        {
            // Android reports whether the theme sets the attribute at index. This always answers
            // false, and the getters below always return the default they are given.
            return false;
        }

        public int GetInt(int index, int defValue) { Check(); return defValue; }
        public bool GetBoolean(int index, bool defValue) { Check(); return defValue; }
        public float GetDimension(int index, float defValue) { Check(); return defValue; }

        public void Recycle()
        {
            Check();
            recycled = true;
        }

        private void Check()
        {
            if (recycled)
            {
                throw new Java.Lang.RuntimeException("Cannot make calls to a recycled instance!");
            }
        }
    }
}
