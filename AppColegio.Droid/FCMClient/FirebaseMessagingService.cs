/*
 * Turns incoming Firebase Cloud Messaging data payloads into a local notification that reopens
 * MainActivity when tapped. OnMessageReceived copies a fixed set of data keys into a dictionary
 * and takes the title and body from the "Title" and "Body" keys. SendNotification then puts each
 * pair on the launch intent as an extra and posts the notification on the channel and id that
 * MainActivity defines. MainActivity.OnCreate reads those extras back and hands them to App.
 * MessageToString renders a message as multi-line text.
 */
using System.Collections.Generic;
using Android.App;
using AndroidX.Core.App;
using Android.Content;
using Android.Media;
using AppColegio.Droid;
using Firebase.Messaging;

namespace FCMClient
{
    /// <summary>
    /// The MESSAGING_EVENT filter is how the Firebase library finds this service to deliver
    /// messages to it.
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseMessagingService : Firebase.Messaging.FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            // If "Title" or "Body" is absent, these stay empty and the notification shows blank
            // text.
            var titulo = "";
            var body = "";
            // Only the seven keys tested below reach the intent, and any other data key is
            // dropped.
            var IntentBundle = new Dictionary<string, string>();
            if (message.Data.ContainsKey("node")) { IntentBundle.Add("node", message.Data["node"]); }
            if (message.Data.ContainsKey("id")) { IntentBundle.Add("id", message.Data["id"]); }
            if (message.Data.ContainsKey("Title")) { titulo = message.Data["Title"]; IntentBundle.Add("Title", message.Data["Title"]); }
            if (message.Data.ContainsKey("Body")) { body = message.Data["Body"]; IntentBundle.Add("Body", message.Data["Body"]); }
            if (message.Data.ContainsKey("idC")) { IntentBundle.Add("idC", message.Data["idC"]); }
            if (message.Data.ContainsKey("idP")) { IntentBundle.Add("idP", message.Data["idP"]); }
            if (message.Data.ContainsKey("idN")) { IntentBundle.Add("idN", message.Data["idN"]); }
            if (message.Data != null) { SendNotification(titulo, body, IntentBundle); }
        }

        public void SendNotification(string titulo, string body, Dictionary<string, string> intentExtras)
        {
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop makes a running MainActivity come to the top with the activities above it
            // closed, rather than stacking a second copy.
            intent.AddFlags(ActivityFlags.ClearTop);
            // Every value is put as a string extra, which is what MainActivity.OnCreate reads back
            // with GetString.
            foreach (var extra in intentExtras)
            {
                intent.PutExtra(extra.Key, extra.Value);
            }
            // Uses the same request code every time, so UpdateCurrent puts this message's extras on
            // a pending intent not yet tapped; OneShot lets the intent fire only once.
            var pendingintend = PendingIntent.GetActivity(this, MainActivity.NOTIFICATION_ID, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
            var alarmSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            // The channel id must match the one MainActivity registers, or Android 8.0 and later
            // won't show the notification.
            var notificationBuilder = new NotificationCompat.Builder(this, MainActivity.CHANNEL_ID)
                                                            .SetSmallIcon(Resource.Drawable.icon_about)
                                                            .SetSound(alarmSound)
                                                            .SetContentTitle(titulo)
                                                            .SetContentText(body)
                                                            .SetAutoCancel(true)
                                                            .SetContentIntent(pendingintend);

            var notificationManager = NotificationManagerCompat.From(this);
            // Reusing NOTIFICATION_ID replaces any notification this service posted earlier, so
            // only the latest message stays in the tray.
            notificationManager.Notify(MainActivity.NOTIFICATION_ID, notificationBuilder.Build());
        }

        // Lists the header fields, then the notification part, then every data pair, with one
        // value per line.
        public string MessageToString(RemoteMessage message)
        {
            var notification = message.GetNotification();
            string MessageLog = $"Message:\n" +
                                $" - CollapseKey: {message.CollapseKey}\n" +
                                $" - From: {message.From}\n" +
                                $" - MessageId: {message.MessageId}\n" +
                                $" - To: {message.To}\n" +
                                $" - NOTIFICATION:\n" +
                                $" - - Title: {notification.Title}\n" +
                                $" - - Body: {notification.Body}\n" +
                                $" - - ClickAction: {notification.ClickAction}\n" +
                                $" - - Icon: {notification.Icon}\n" +
                                $" - - Link: {notification.Link}\n" +
                                $" - - Sound: {notification.Sound}\n" +
                                $" - - Tag: {notification.Tag}\n";
            MessageLog += $" - DATA:\n";
            foreach (var d in message.Data)
            {
                MessageLog += $" - - " + d.Key + " : " + d.Value + "\n";
            }

            return MessageLog;
        }
    }


}
