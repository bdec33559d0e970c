// Stands in for Firebase.Iid and Firebase.Messaging (Xamarin.Firebase.Iid, Xamarin.Firebase.Messaging):
// the device's instance token, the messaging service an FCM message is delivered to, the message,
// and the device's set of subscribed topics, each change printed as "[topic] subscribe T" or
// "[topic] unsubscribe T".
using System;
using System.Collections.Generic;
using Android.OS;

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Token { get; } = "device-token-" + Guid.NewGuid().ToString("N");
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    /// <summary>An FCM message; its bundle's entries are the message's data.</summary>
    public class RemoteMessage
    {
        readonly Dictionary<string, string> data = new Dictionary<string, string>();

        public RemoteMessage(Bundle bundle)
        {
            foreach (var key in bundle.KeySet()) data[key] = bundle.GetString(key);
            MessageId = "0:" + DateTime.UtcNow.Ticks;
        }

        public IDictionary<string, string> Data => data;

        public string CollapseKey { get; }
        public string From { get; }
        public string MessageId { get; }
        public string To { get; }

        /// <summary>Null: the messages this device gets carry data only.</summary>
        public Notification GetNotification() => null;

        public class Notification
        {
            public string Title { get; }
            public string Body { get; }
            public string ClickAction { get; }
            public string Icon { get; }
            public Android.Net.Uri Link { get; }
            public string Sound { get; }
            public string Tag { get; }
        }
    }

    public class FirebaseMessaging
    {
        readonly object gate = new object();
        readonly SortedSet<string> topics = new SortedSet<string>(StringComparer.Ordinal);

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>The topics this device is subscribed to.</summary>
        public IReadOnlyCollection<string> Topics
        {
            get { lock (gate) return new List<string>(topics); }
        }

        public void SubscribeToTopic(string topic)
        {
            bool added;
            lock (gate) added = topics.Add(topic);
            if (added) Android.Device.Print("[topic] subscribe " + topic);
        }

        public void UnsubscribeFromTopic(string topic)
        {
            bool removed;
            lock (gate) removed = topics.Remove(topic);
            if (removed) Android.Device.Print("[topic] unsubscribe " + topic);
        }
    }
}
