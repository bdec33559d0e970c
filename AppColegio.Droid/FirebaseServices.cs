using System.Collections.Generic;
using Firebase.Messaging;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppColegio.Droid.FirebaseServices))]

namespace AppColegio.Droid
{
    /// <summary>
    /// Topics go to the device's FirebaseMessaging; the other checks and the notification go
    /// through the running MainActivity and the messaging service.
    /// </summary>
    class FirebaseServices : IFirebaseServices
    {
        public void SubscribeTo(string topic)
        {
            FirebaseMessaging.Instance.SubscribeToTopic(topic);
        }

        public void SubscribeTo(string[] topics)
        {
            foreach (var topic in topics)
            {
                SubscribeTo(topic);
            }
        }

        public void UnsubscribeTo(string topic)
        {
            FirebaseMessaging.Instance.UnsubscribeFromTopic(topic);
        }

        public void UnsubscribeTo(string[] topics)
        {
            foreach (var topic in topics)
            {
                UnsubscribeTo(topic);
            }
        }

        /// <summary>
        /// True when push messages can arrive; otherwise the user is told so in an alert and false
        /// is returned.
        /// </summary>
        public bool AlertFirebaseCheck()
        {
            if (IsPlayServicesAvailable())
            {
                return true;
            }
            Xamarin.Forms.Application.Current?.MainPage?.DisplayAlert("Notificaciones",
                "Google Play Services no está disponible: no se recibirán notificaciones.", "Aceptar");
            return false;
        }

        /// <summary>
        /// Posted like a received push, so tapping it opens the app with extraData as its extras.
        /// </summary>
        public void PopNotification(string title, string body, Dictionary<string, string> extraData)
        {
            new FCMClient.FirebaseMessagingService().SendNotification(title, body, extraData);
        }

        /// <summary>
        /// Relies on Forms.Context being the running MainActivity, as PlatformFunctions does.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            MainActivity main = Forms.Context as MainActivity;
            return main.IsPlayServicesAvailable();
        }
    }
}
