// Stands in for AndroidX.Core.App (Xamarin.AndroidX.Core): NotificationCompat.Builder and
// NotificationManagerCompat, which hand the notification to the device's NotificationManager.
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }

            public Builder SetSound(Android.Net.Uri sound) { notification.Sound = sound; return this; }

            public Builder SetContentTitle(string title) { notification.ContentTitle = title; return this; }

            public Builder SetContentText(string text) { notification.ContentText = text; return this; }

            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }

            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }

            /// <summary>
            /// Returns the builder's one Notification object on every call, so later setters change
            /// notifications already built; the library builds a new Notification each time.
            /// </summary>
            public Notification Build() => notification;
        }
    }

    public class NotificationManagerCompat
    {
        NotificationManagerCompat()
        {
        }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public void Notify(int id, Notification notification) => NotificationManager.Instance.Notify(id, notification);
    }
}
