/*
 * Exposes the static entry points a host app uses to build this module's home and settings views,
 * open its pages, switch the UI culture and keep push-notification channel subscriptions in step
 * with the current account. The private-access flag is stored in AccountManager and must be set
 * before a home stack is built, because the home stack reads it while filling its grid.
 * Subscription changes are not made here. They are sent as MessagingCenter messages named
 * "FirebaseSubscribe" or "FirebaseUnsubscribe", with the channel name as the payload, for whatever
 * listens for them to act on.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Forms;
using Modulo_Tellenex.Controllers;
using Modulo_Tellenex.Configuration;
using Modulo_Tellenex.Resx;
using Modulo_Tellenex.Models;
using Modulo_Tellenex.Pages;
using Modulo_Tellenex.Views;

namespace Modulo_Tellenex {
    public class TellenexController {

        public static void Init(bool privateAccess) {
            AccountManager.HasPrivateAccess = privateAccess;
        }

        public static ContentView GetHomeStack(bool privateAccess) {
            // This is set before construction because the TellenexHomeStack constructor reads the
            // flag to decide which buttons appear.
            AccountManager.HasPrivateAccess = privateAccess;
            return new TellenexHomeStack();
        }

        public static ContentView GetSettingsStack() {
            return new SettingsView();
        }

        public static async Task<Page> GetPubliPopUp() {
		    using (HttpClient client = new HttpClient())
		    {
		        // GetAsync buffers the whole body, so a response larger than 256000 bytes throws
		        // instead of returning.
		        client.MaxResponseContentBufferSize = 256000;
		        var uri = "https://www.portal.example/images/app/publi.html";
		        HttpResponseMessage response = await client.GetAsync(uri);
		        // The body is never read; only a success status decides between a new HtmlModal
		        // and null.
		        if (response.IsSuccessStatusCode) {
                    return new HtmlModal();
                } 
            }
            return null;
        }

        public static async Task<Page> GetNodePage(string nodeId) {
            // Nothing is awaited here, so the page is built synchronously and returned as an
            // already completed task.
            return new NodoViewer(nodeId);
        }

        public static void SetCulture(string cultureCode) {
            CultureManager.SetCulture(CultureManager.ParseCultureCode(cultureCode));
        }
        public static string GetCultureCode() {
            // Before any SetCulture the resources have no culture yet: the manager's default counts.
            return CultureManager.GetCultureCode(CultureManager.CultureInfoToCulture(AppResources.Culture ?? CultureManager.CurrentCulture));
        }

        internal void FirebaseSubscribeChanel(string chanel) {
            MessagingCenter.Send<TellenexController, string>(this, "FirebaseSubscribe", chanel);
        }

        internal void FirebaseUnsubscribeChanel(string chanel) {
            MessagingCenter.Send<TellenexController, string>(this, "FirebaseUnsubscribe", chanel);
        }

        public static void UpdateFirebaseSubscriptions() {
            // The sender instance exists only so MessagingCenter has a TellenexController to send
            // from; it holds no state.
            TellenexController controller = new TellenexController();
            // A channel is subscribed only when the account property equals "True", the string
            // form of true, and push notifications are enabled. Otherwise it is unsubscribed. For
            // example, a stored "true" fails the case-sensitive comparison and unsubscribes.
            foreach (Firebase.FirebaseChannel channel in Firebase.Canales) {
                if (AccountController.Current.Properties.ContainsKey(channel.Account_property)) {
                    if (AccountController.Current.Properties[channel.Account_property] == true.ToString() && AccountController.GetPushNotifications(AccountController.Current)) {
                        controller.FirebaseSubscribeChanel(channel.Canal);
                    } else {
                        controller.FirebaseUnsubscribeChanel(channel.Canal);
                    }
                } else {
                    controller.FirebaseUnsubscribeChanel(channel.Canal);
                }
            }
        }

    }
}
