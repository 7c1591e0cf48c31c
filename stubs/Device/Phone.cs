// Stands in for the device's part of Android: it installs the app (its data folder, with the isolated storage that
// Mono keeps there, and its package), boots it as Android does (the application class, then the launcher activity
// with its intent), runs the main loop, and does what the user does with the phone: the back and home keys, opening a
// link, a screenshot, the notification shade, and (see Screen) touching the screen. It stands in for the push service too: at the
// app's first start it issues the app a messaging token, and it delivers pushes to the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views.InputMethods;

namespace Device
{
    public sealed class Phone
    {
        /// <summary>The app's assembly: the one the device installs and boots.</summary>
        public const string DefaultApp = "Dorladex.Android";

        private readonly Looper looper;

        private Phone(Application application)
        {
            Application = application;
            looper = Looper.MainLooper;
        }

        public Application Application { get; }

        /// <summary>What went wrong in the app's main-thread work, oldest first (Android would have stopped the app).</summary>
        public List<Exception> Crashes { get; } = new List<Exception>();

        /// <summary>Called with each crash as it happens.</summary>
        public Action<Exception> OnCrash { get; set; }

        /// <summary>The activity on screen, or null while the app is in the background.</summary>
        public Activity TopActivity
        {
            get { return ActivityThread.TopActivity; }
        }

        /// <summary>
        /// Installs the app with its files and preferences in dataFolder, boots it on the calling thread (which becomes
        /// the main thread), and starts the launcher activity with the launcher's intent. A boot after another ends
        /// the last one's process first (its activities, its main loop and posted work, its application); a new
        /// folder is a fresh device, the same folder a restart of the app.
        /// </summary>
        public static Phone Boot(string dataFolder, string app = DefaultApp)
        {
            // Android gives each start of the app a new process; the stand-in ends the last one in this process.
            if (ActivityThread.Application != null)
            {
                ActivityThread.EndProcess();
            }

            // The phone's language: Mono on Android takes .NET's culture from the device's locale; a host with none (the
            // invariant culture) is a US phone, Android's fallback.
            if (string.IsNullOrEmpty(CultureInfo.CurrentCulture.Name))
            {
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
            }

            Directory.CreateDirectory(dataFolder);
            Application.DataRoot = dataFolder;
            Application.DevicePackageName = app.ToLowerInvariant();
            MapIsolatedStorage(dataFolder);
            Install(app);

            var phone = new Phone(ActivityThread.Boot());
            ActivityThread.StartActivity(null, ActivityThread.CreateLauncherIntent(), null);

            // The push service issues the app its token at its first start (Firebase's INSTANCE_ID_EVENT).
            if (Firebase.Iid.FirebaseInstanceId.Instance.Token == null)
            {
                ActivityThread.StartService(new Intent("com.google.firebase.INSTANCE_ID_EVENT").PutExtra("token", Guid.NewGuid().ToString("N")));
            }

            return phone;
        }

        /// <summary>
        /// Puts the app's isolated storage (on Android, in its files) into dataFolder. .NET keeps it under XDG_DATA_HOME and
        /// fixes that root at its first use in the process, so the root is a link that each boot points at its own folder.
        /// </summary>
        private static void MapIsolatedStorage(string dataFolder)
        {
            var home = Path.Combine(Path.GetTempPath(), "android-standin", "xdg-" + System.Environment.ProcessId);
            var link = Path.Combine(home, "IsolatedStorage");
            var store = Path.Combine(dataFolder, "isolated");
            Directory.CreateDirectory(home);
            Directory.CreateDirectory(store);
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);

            if (new DirectoryInfo(link).LinkTarget != null)
            {
                File.Delete(link);
            }

            Directory.CreateSymbolicLink(link, Path.GetFullPath(store));
        }

        /// <summary>Loads the app's assembly: one the device program was built with, else the file beside it.</summary>
        private static void Install(string app)
        {
            try
            {
                Assembly.Load(app);
            }
            catch (FileNotFoundException)
            {
                Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, app + ".dll"));
            }
        }

        /// <summary>Runs one piece of the main thread's work, waiting up to wait for one. Returns whether one ran.</summary>
        public bool RunOnce(TimeSpan wait)
        {
            try
            {
                return looper.RunOnce(wait);
            }
            catch (Exception ex)
            {
                Crashes.Add(ex);
                OnCrash?.Invoke(ex);
                return true;
            }
        }

        /// <summary>Runs the main loop until it has been idle for quiet, or for at most limit.</summary>
        public void Settle(TimeSpan quiet, TimeSpan limit)
        {
            var end = DateTime.UtcNow + limit;
            var idleSince = DateTime.UtcNow;

            while (DateTime.UtcNow < end)
            {
                if (RunOnce(TimeSpan.FromMilliseconds(10)))
                {
                    idleSince = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow - idleSince >= quiet)
                {
                    return;
                }
            }
        }

        /// <summary>Runs the main loop until condition holds (checked between pieces of work) or timeout passes.</summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;

            while (!condition())
            {
                if (DateTime.UtcNow >= end)
                {
                    return false;
                }

                RunOnce(TimeSpan.FromMilliseconds(20));
            }

            return true;
        }

        /// <summary>The back key: it closes the keyboard when one is shown, else goes to the activity on screen.</summary>
        public bool Back()
        {
            var typing = InputMethodManager.ShownView;

            if (typing != null && typing.WindowToken != null)
            {
                return InputMethodManager.FromContext(typing.Context).HideSoftInputFromWindow(typing.WindowToken, HideSoftInputFlags.None);
            }

            return ActivityThread.Back();
        }

        /// <summary>
        /// A screenshot as Android takes one: a blank PNG of the screen's size in Pictures/Screenshots of the data folder,
        /// added to the media store's images (display name "Screenshot_...", file path, date added in seconds), whose
        /// observers are notified. Returns the file's path.
        /// </summary>
        public string Screenshot()
        {
            var name = "Screenshot_" + DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + ".png";
            var path = Path.Combine(Application.DataRoot, "Pictures", "Screenshots", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            using (var file = File.Create(path))
            {
                Android.Graphics.Bitmap.CreateBitmap(ActivityThread.ScreenWidth, ActivityThread.ScreenHeight, Android.Graphics.Bitmap.Config.Argb8888)
                    .Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, file);
            }

            var values = new ContentValues();
            values.Put("_display_name", name);
            values.Put("_data", path);
            values.Put("mime_type", "image/png");
            values.Put("date_added", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            Application.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, values);
            return path;
        }

        /// <summary>The home key: the app's task goes to the background.</summary>
        public void Home()
        {
            if (TopActivity != null)
            {
                ActivityThread.MoveTaskToBack(TopActivity, true);
            }
        }

        /// <summary>A push from the push service: the MESSAGING_EVENT intent with the message's data as extras.</summary>
        public void Push(IEnumerable<KeyValuePair<string, string>> data)
        {
            var intent = new Intent("com.google.firebase.MESSAGING_EVENT");

            foreach (var field in data)
            {
                intent.PutExtra(field.Key, field.Value);
            }

            ActivityThread.StartService(intent);
        }

        /// <summary>The notification shade, newest first.</summary>
        public IList<Notification> Shade
        {
            get { return ((NotificationManager)Application.GetSystemService(Context.NotificationService)).Active.Reverse().ToList(); }
        }

        /// <summary>A tap on a notification in the shade: it leaves the shade if it cancels itself, and its content intent is sent.</summary>
        public void TapNotification(Notification notification)
        {
            if (notification.AutoCancel)
            {
                ((NotificationManager)Application.GetSystemService(Context.NotificationService)).Remove(notification);
            }

            notification.ContentIntent?.Send();
        }

        /// <summary>A link opened from another app: a VIEW intent for the url, to the app's launcher activity.</summary>
        public void Open(string url)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            intent.AddCategory(Intent.CategoryBrowsable);
            intent.SetComponent(ActivityThread.CreateLauncherIntent().Component);
            intent.AddFlags(ActivityFlags.NewTask);
            ActivityThread.StartActivity(null, intent, null);
        }
    }
}
