// Stands in for Android.App (Mono.Android): activities and services with their manifest
// attributes, the activity launcher, notification channels, the notification manager and pending
// intents. A posted notification is printed as "[notification] ..." and kept, with its content
// intent, until it is tapped or replaced.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Service.Notification;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>The device's back key; with nothing to go back to, the activity finishes.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Device.Print("[activity] finish " + GetType().FullName);
        }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformStart() => OnStart();

        internal void PerformDestroy() => OnDestroy();
    }

    public class Service : Context
    {
    }

    /// <summary>The app's process-wide context, as Android.App.Application.Context gives it.</summary>
    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    /// <summary>
    /// Launches activities on the main thread, as Android does: a new instance gets the intent,
    /// then OnCreate and OnStart. With ClearTop the running instance of that class is destroyed
    /// first and replaced.
    /// </summary>
    static class ActivityThread
    {
        static Activity current;

        internal static void Launch(Intent intent)
        {
            Looper.MainLooper.Post(() =>
            {
                if (current != null && current.GetType() == intent.ComponentType && (intent.Flags & ActivityFlags.ClearTop) != 0)
                {
                    current.PerformDestroy();
                }
                var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
                activity.Intent = intent;
                current = activity;
                activity.PerformCreate(null);
                activity.PerformStart();
            });
        }
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
    }

    public class NotificationChannel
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
    }

    public class Notification
    {
        public string ChannelId { get; internal set; }
        public int SmallIcon { get; internal set; }
        public Android.Net.Uri Sound { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    /// <summary>The device's notification shade: channels and the notifications showing, in posting order.</summary>
    public class NotificationManager
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        readonly object gate = new object();
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly List<StatusBarNotification> active = new List<StatusBarNotification>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (gate) channels[channel.Id] = channel;
        }

        /// <summary>
        /// Shows the notification, replacing one with the same id. From Android 8 a notification
        /// whose channel was never created is dropped.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            lock (gate)
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O && !channels.ContainsKey(notification.ChannelId ?? ""))
                {
                    Device.Print("[notification] dropped: no channel " + notification.ChannelId);
                    return;
                }
                active.RemoveAll(n => n.Id == id);
                active.Add(new StatusBarNotification(id, notification));
            }
            var extras = notification.ContentIntent?.Intent?.Extras;
            var text = new List<string>();
            if (extras != null)
                foreach (var key in extras.KeySet()) text.Add(key + "=" + extras.GetString(key));
            Device.Print("[notification] " + notification.ContentTitle + ": " + notification.ContentText
                + (text.Count > 0 ? " (" + string.Join(" ", text) + ")" : ""));
        }

        public void Cancel(int id)
        {
            lock (gate) active.RemoveAll(n => n.Id == id);
        }

        public StatusBarNotification[] GetActiveNotifications()
        {
            lock (gate) return active.ToArray();
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000,
        OneShot = 0x40000000,
    }

    /// <summary>
    /// An intent to be started later by the device, e.g. when a notification is tapped. As on
    /// Android, asking again with the same request code, flags and target (extras aside) gives the
    /// pending intent the device already holds, with its old extras unless UpdateCurrent puts the
    /// new ones on it; a OneShot one is dropped once sent.
    /// </summary>
    public sealed class PendingIntent
    {
        static readonly List<PendingIntent> held = new List<PendingIntent>();

        readonly Context context;
        readonly int requestCode;
        bool sent;

        PendingIntent(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            this.context = context;
            this.requestCode = requestCode;
            Intent = intent;
            Flags = flags & ~PendingIntentFlags.UpdateCurrent;
        }

        internal Intent Intent { get; private set; }

        public PendingIntentFlags Flags { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var asked = new PendingIntent(context, requestCode, intent, flags);
            lock (held)
            {
                var same = held.Find(p => p.requestCode == requestCode && p.Flags == asked.Flags && p.Intent.ComponentType == intent.ComponentType
                    && p.Intent.Action == intent.Action && p.Intent.Data?.ToString() == intent.Data?.ToString());
                if (same == null)
                {
                    held.Add(asked);
                    return asked;
                }
                if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
                    same.Intent = intent;
                return same;
            }
        }

        /// <summary>Starts the intent; a OneShot intent can be sent only once.</summary>
        public void Send()
        {
            if (sent && (Flags & PendingIntentFlags.OneShot) != 0)
                throw new CanceledException();
            sent = true;
            if ((Flags & PendingIntentFlags.OneShot) != 0)
                lock (held) held.Remove(this);
            context.StartActivity(Intent);
        }

        public class CanceledException : Exception
        {
            public CanceledException() : base("PendingIntent was canceled (OneShot, already sent)")
            {
            }
        }
    }
}

namespace Android.Service.Notification
{
    public class StatusBarNotification
    {
        internal StatusBarNotification(int id, Android.App.Notification notification)
        {
            Id = id;
            Notification = notification;
        }

        public int Id { get; }

        public Android.App.Notification Notification { get; }
    }
}
