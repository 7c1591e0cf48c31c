// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Support.V4.App (NotificationCompat,
// NotificationManagerCompat, TaskStackBuilder).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace Android.Support.V4.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public abstract class Style : Java.Lang.Object
        {
            internal abstract void Apply(Notification notification);
        }

        public class BigTextStyle : Style
        {
            private string bigText;

            public BigTextStyle BigText(string cs)
            {
                bigText = cs;
                return this;
            }

            internal override void Apply(Notification notification)
            {
                notification.BigText = bigText;
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();
            private Style style;

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetTicker(string tickerText) { notification.Ticker = tickerText; return this; }
            public Builder SetDefaults(int defaults) { notification.Defaults = (NotificationDefaults)defaults; return this; }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetLargeIcon(Bitmap icon) { notification.LargeIcon = icon; return this; }
            public Builder SetSound(Android.Net.Uri sound) { notification.Sound = sound; return this; }
            public Builder SetStyle(Style style) { this.style = style; return this; }

            public Notification Build()
            {
                // This stub rejects a missing small icon here in Build, whereas on Android Build
                // accepts it and the IllegalArgumentException comes only when the notification is
                // posted.
                if (notification.SmallIcon == 0)
                {
                    throw new Java.Lang.IllegalArgumentException("Invalid notification (no valid small icon)");
                }

                style?.Apply(notification);
                return notification;
            }
        }
    }

    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        private readonly NotificationManager manager;

        private NotificationManagerCompat(NotificationManager manager)
        {
            this.manager = manager;
        }

        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat((NotificationManager)context.GetSystemService(Context.NotificationService));
        }

        public bool AreNotificationsEnabled() { return manager.AreNotificationsEnabled(); }
        public void Notify(int id, Notification notification) { manager.Notify(id, notification); }
        public void Notify(string tag, int id, Notification notification) { manager.Notify(tag, id, notification); }
        public void Cancel(int id) { manager.Cancel(id); }
        public void Cancel(string tag, int id) { manager.Cancel(tag, id); }
        public void CancelAll() { manager.CancelAll(); }
    }

    /// <summary>A back stack of intents: an activity's parents (from [Activity(ParentActivity = ...)]) and then the activity.</summary>
    public sealed class TaskStackBuilder : Java.Lang.Object
    {
        private readonly Context context;
        private readonly List<Intent> intents = new List<Intent>();

        private TaskStackBuilder(Context context)
        {
            this.context = context;
        }

        public int IntentCount { get { return intents.Count; } }

        public static TaskStackBuilder Create(Context context)
        {
            return new TaskStackBuilder(context);
        }

        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass)
        {
            var index = intents.Count;
            var parent = sourceActivityClass.Type.GetCustomAttribute<ActivityAttribute>()?.ParentActivity;

            while (parent != null)
            {
                intents.Insert(index, new Intent(context, parent));
                parent = parent.GetCustomAttribute<ActivityAttribute>()?.ParentActivity;
            }

            return this;
        }

        public TaskStackBuilder AddNextIntent(Intent nextIntent)
        {
            intents.Add(nextIntent);
            return this;
        }

        public PendingIntent GetPendingIntent(int requestCode, int flags)
        {
            if (intents.Count == 0)
            {
                throw new Java.Lang.IllegalStateException("No intents added to TaskStackBuilder; cannot getPendingIntent");
            }

            var stack = intents.Select(i => new Intent(i)).ToArray();
            // Only NewTask and ClearTask are added to the root intent here; Android's
            // TaskStackBuilder also adds TaskOnHome.
            stack[0].AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            return PendingIntent.GetActivities(context, requestCode, stack, (PendingIntentFlags)flags);
        }
    }
}
