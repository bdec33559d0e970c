/*
 * Settings panel that binds two switches to the current account's auto-login and push-notification
 * preferences, and offers a button that forgets the stored account after confirmation. The
 * constructor keeps the host page, builds the XAML controls, wires texts and handlers, then
 * applies colors.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_GalvaTor.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView : ContentView
    {
        #region Libreria

        /// <summary>
        /// Host page used only to show the confirmation alert; when it is null, clicking the
        /// forget-account button does nothing.
        /// </summary>
        private Page parentPage;

        #endregion Libreria

        public SettingsView(Page parentPage)
        {
            this.parentPage = parentPage;

            // Must run before Init and InitStyle, since both use the named controls it creates.
            InitializeComponent();

            Init();

            InitStyle();
        }

        /*******************************************************************************/

        private void Init()
        {
            _label_titulo.Text = "galvaTor";
            _label_push.Text = Resx.AppResources.PushNotificaciones;
            _label_inicio.Text = Resx.AppResources.IniciarAutomaticamente;
            _button_olvidarCuenta.Text = " " + Resx.AppResources.OlvidarCuenta + " ";
            // With no stored account there is nothing to forget, so the button starts disabled.
            if (!GalvaTorController.IsAccountStored())
            {
                _button_olvidarCuenta.IsEnabled = false;
            }

            // The initial state is set before the handler is attached, so loading the saved value
            // does not write it back.
            _switch_inicio.IsToggled = Controllers.AccountController.GetAutoLogin(Controllers.AccountController.Current);
            _switch_inicio.Toggled += (sender, args) =>
            {
                // The account is read from Current at toggle time, not captured at construction.
                Controllers.AccountController.SetAutoLogin(Controllers.AccountController.Current, args.Value);
            };

            _switch_push.IsToggled = Controllers.AccountController.GetPushNotifications(Controllers.AccountController.Current);
            _switch_push.Toggled += (sender, args) =>
            {
                Controllers.AccountController.SetPushNotifications(Controllers.AccountController.Current, args.Value);
            };

            _button_olvidarCuenta.Clicked += (sender, args) =>
            {
                if (parentPage != null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        bool answer = await parentPage.DisplayAlert(Resx.AppResources.EliminarCuenta, Resx.AppResources.EliminarCuentaPregunta1 + " \"" + GalvaTorController.GetCurrentAccountName() + "\" " + Resx.AppResources.EliminarCuentaPregunta2, Resx.AppResources.Aceptar, Resx.AppResources.Cancelar);

                        if (answer)
                        {
                            // The session is closed before the account is forgotten; the button is
                            // then disabled, and nothing in this view enables it again.
                            new GalvaTorController().CerrarSesion();
                            GalvaTorController.OlvidarCuenta();
                            _button_olvidarCuenta.IsEnabled = false;
                        }
                    });
                }
            };
        }

        /*******************************************************************************/

        private void InitStyle()
        {
            _button_olvidarCuenta.BackgroundColor = Configuration.Style.ColorBlue;
            _button_olvidarCuenta.TextColor = Configuration.Style.ColorTextoSobrePrimario;
        }
    }
}
