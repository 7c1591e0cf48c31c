// Stands in for Mono.Android: Android.Provider (the device's Settings tables, the media store's images).
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;

namespace Android.Provider
{
    /// <summary>The device's settings tables; the secure ANDROID_ID is made once per data folder and kept there.</summary>
    public sealed class Settings
    {
        public class SettingNotFoundException : Android.Util.AndroidException
        {
            public SettingNotFoundException(string name) : base(name) { }
        }

        /// <summary>
        /// Fixed values in this stub: both settings read "0" on every device, and any other name is
        /// unset (GetString gives null, GetInt throws SettingNotFoundException), whereas on Android
        /// these tables hold the device's current settings.
        /// </summary>
        private static readonly Dictionary<string, string> global = new Dictionary<string, string>
        {
            { "always_finish_activities", "0" },
            { "development_settings_enabled", "0" },
        };

        private static string Lookup(Dictionary<string, string> table, string name)
        {
            lock (table)
            {
                return table.TryGetValue(name, out var value) ? value : null;
            }
        }

        private static int LookupInt(Dictionary<string, string> table, string name)
        {
            var value = Lookup(table, name);

            if (value == null || !int.TryParse(value, out var result))
            {
                throw new SettingNotFoundException(name);
            }

            return result;
        }

        public sealed class Global
        {
            public const string AlwaysFinishActivities = "always_finish_activities";
            public const string DevelopmentSettingsEnabled = "development_settings_enabled";

            /// <summary>
            /// Every getter in these tables ignores the resolver argument in this stub, while
            /// Android reads the settings provider through it.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) { return Lookup(global, name); }
            public static int GetInt(ContentResolver resolver, string name) { return LookupInt(global, name); }
        }

        public sealed class System
        {
            public const string AlwaysFinishActivities = "always_finish_activities";

            public static string GetString(ContentResolver resolver, string name) { return Lookup(global, name); }
            public static int GetInt(ContentResolver resolver, string name) { return LookupInt(global, name); }
        }

        public sealed class Secure
        {
            public const string AndroidId = "android_id";
            public const string DevelopmentSettingsEnabled = "development_settings_enabled";

            public static string GetString(ContentResolver resolver, string name)
            {
                return name == AndroidId ? DeviceId() : Lookup(global, name);
            }

            public static int GetInt(ContentResolver resolver, string name)
            {
                return name == AndroidId ? throw new SettingNotFoundException(name) : LookupInt(global, name);
            }

            private static string DeviceId()
            {
                var path = global::System.IO.Path.Combine(Application.DataRoot, ".device", "android_id");

                lock (global)
                {
                    if (File.Exists(path))
                    {
                        return File.ReadAllText(path).Trim();
                    }

                    var bytes = new byte[8];
                    global::System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
                    var id = BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
                    Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(path));
                    File.WriteAllText(path, id);
                    return id;
                }
            }
        }
    }

    /// <summary>The media store's tables, kept by the ContentResolver (authority "media").</summary>
    public sealed class MediaStore
    {
        public sealed class Images
        {
            public sealed class Media
            {
                /// <summary>The images on the device's shared storage.</summary>
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }
    }
}
