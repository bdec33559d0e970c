using Xamarin.Forms;

namespace AppColegio.Controllers
{
    /// <summary>
    /// Hands the modules' topic requests, which Home receives through MessagingCenter, to the
    /// platform's IFirebaseServices.
    /// </summary>
    public class FirebaseController
    {
        public static void Subscribe(string topic)
        {
            DependencyService.Get<IFirebaseServices>().SubscribeTo(topic);
        }

        public static void unsubscribe(string topic)
        {
            DependencyService.Get<IFirebaseServices>().UnsubscribeTo(topic);
        }
    }
}
