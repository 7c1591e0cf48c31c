// Stands in for Mono.Android: the permission names of the Android manifest, and the support library's
// ContextCompat.CheckSelfPermission over the device's record of the runtime permissions it granted.
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Content.PM
{
    /// <summary>The runtime permissions the user granted to the app (none until asked); the system adds to it when it answers a request.</summary>
    internal static class GrantedPermissions
    {
        private static readonly HashSet<string> granted = new HashSet<string>();

        public static bool Contains(string permission)
        {
            lock (granted)
            {
                return granted.Contains(permission);
            }
        }

        /// <summary>A new install of the app: no permission is granted.</summary>
        public static void Clear()
        {
            lock (granted)
            {
                granted.Clear();
            }
        }

        public static void Add(string permission)
        {
            lock (granted)
            {
                granted.Add(permission);
            }
        }
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }
}
