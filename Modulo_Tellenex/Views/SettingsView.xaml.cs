/*
 * Builds a settings panel that loads the current account's push-notification choices into four
 * switches and saves each change back. The master switch shows or hides the stack of per-kind
 * switches. Every toggle stores its flag through AccountController for AccountController.Current,
 * then calls TellenexController.UpdateFirebaseSubscriptions so the subscriptions match the saved
 * flags.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Modulo_Tellenex.Controllers;
namespace Modulo_Tellenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView : ContentView
    {
        public SettingsView()
        {
            // This must run before Init, because it creates the named labels, switches and stack
            // that Init reads.
            InitializeComponent();

            Init();
        }

        /// <summary>
        /// Handlers are added rather than replaced, so each extra call would make every toggle save
        /// and resync once more.
        /// </summary>
        internal void Init()
        {
            _label_titulo.Text = "Tellenex";

            _label_push.Text = Resx.AppResources.RecibirPush;
            _label_suscripciones.Text = Resx.AppResources.RecibirDe;
            _label_push_circulares.Text = Resx.AppResources.Circulares;
            _label_push_noticias.Text = Resx.AppResources.Novedades;
            _label_push_bolsa.Text = Resx.AppResources.BolsaTrabajo;

            // The switches get their saved values here, before any handler is attached, so loading
            // them does not trigger a save or resync.
            _switch_push.IsToggled = AccountController.GetPushNotifications(AccountController.Current);
            // The three kind switches are filled whether push is on or not, so they show the saved
            // choices when the user enables push in this view; only their visibility follows push.
            _switch_push_noticias.IsToggled = AccountController.GetPushNotifications_Noticias(AccountController.Current);
            _switch_push_circulares.IsToggled = AccountController.GetPushNotifications_Circulares(AccountController.Current);
            _switch_push_bolsa.IsToggled = AccountController.GetPushNotifications_Bolsatrabajo(AccountController.Current);
            if (_switch_push.IsToggled)
            {
                _stack_pushoptions.IsVisible = true;
            }
            else
            {
                _stack_pushoptions.IsVisible = false;
            }

            // Turning push off only hides the kind switches; their stored flags stay unchanged.
            _switch_push.Toggled += (sender, args) =>
            {
                _stack_pushoptions.IsVisible = args.Value;
                AccountController.SetPushNotifications(AccountController.Current, args.Value);
                TellenexController.UpdateFirebaseSubscriptions();
            };

            // Each kind switch saves only its own flag, then resyncs all subscriptions.
            _switch_push_noticias.Toggled += (sender, args) =>
            {
                AccountController.SetPushNotifications_Noticias(AccountController.Current, args.Value);
                TellenexController.UpdateFirebaseSubscriptions();
            };

            _switch_push_circulares.Toggled += (sender, args) =>
            {
                AccountController.SetPushNotifications_Circulares(AccountController.Current, args.Value);
                TellenexController.UpdateFirebaseSubscriptions();
            };

            _switch_push_bolsa.Toggled += (sender, args) =>
            {
                AccountController.SetPushNotifications_Bolsatrabajo(AccountController.Current, args.Value);
                TellenexController.UpdateFirebaseSubscriptions();
            };
        }
    }
}
