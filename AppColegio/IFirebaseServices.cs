/*
 * Platform contract for Firebase messaging: subscribing and unsubscribing one topic or many,
 * showing a notification with extra data, and availability checks.
 */
using System.Collections.Generic;

namespace AppColegio
{
    public interface IFirebaseServices
    {
        void SubscribeTo(string topic);

        void SubscribeTo(string[] topics);

        void UnsubscribeTo(string topic);

        void UnsubscribeTo(string[] topics);

        bool AlertFirebaseCheck();

        void PopNotification(string title, string body, Dictionary<string, string> extraData);

        bool IsPlayServicesAvailable();
    }
}
