/*
 * Runs the login screen. It pre-fills the username and password from the last connected account,
 * and requires both entries to be non-empty. It then calls LoginModel.Login on a background task,
 * showing progress and the result in the message stack. UI changes from that task are posted back
 * to the main thread. A caller can pass a SemaphoreSlim to wait on. It is released when the user
 * leaves through the exit button or the back button, or once on a successful login, after which
 * the page closes itself a second later.
 */
using System;
using Modulo_GalvaTor.Configuration;
using Modulo_GalvaTor.Controllers;
using Modulo_GalvaTor.Models;
using Modulo_GalvaTor.Resx;
using FormsPlugin.Iconize;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading;

namespace Modulo_GalvaTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /* Para el login*/
        private SemaphoreSlim signal;

        #region Inicialización
        /// <summary>
        /// Init the page.
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();
            InitStyle();
            Init();
        }

        /// <summary>
        /// The semaphore lets a caller blocked on it resume when this page is done; the
        /// parameterless constructor leaves it null, which is why every release is null-checked.
        /// </summary>
        public LoginPage(SemaphoreSlim semaforo)
        {
            this.signal = semaforo;
            InitializeComponent();
            InitStyle();
            Init();
        }

        public void InitStyle()
        {
            // The size is multiplied, not set, so calling InitStyle more than once keeps enlarging
            // the exit icon.
            _exit_button.FontSize *= 1.5;
            _login_button.BackgroundColor = Configuration.Style.ColorBlue;
            _login_button.TextColor = Configuration.Style.ColorTextoSobrePrimario;
        }

        public void Init()
        {
            var last = AccountController.GetLastConnectedAccount();
            if (last != null)
            {
                _entry_usuario.Text = last.Username;
                // The password is kept in the account's Properties under the "Password" key; if
                // that key is absent the password entry stays as it was.
                if (last.Properties.ContainsKey("Password"))
                    _entry_password.Text = last.Properties["Password"];
            }
            // Exiting releases any waiting caller before closing the modal page, without
            // attempting a login.
            _exit_button.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    signal?.Release();
                    Navigation.PopModalAsync();
                })
            });

            _login_button.Clicked += (sender, args) =>
            {
                Login();
            };
        }

        private bool ValidEntries()
        {
            // A null Text, as on an entry never filled, counts as empty too.
            return !string.IsNullOrEmpty(_entry_usuario.Text) && !string.IsNullOrEmpty(_entry_password.Text);
        }
    
    
        /// <summary>
        /// The hardware back button also frees a waiting caller, so it is not left blocked when the
        /// page is dismissed this way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if(signal!=null)
                signal.Release();
            return base.OnBackButtonPressed();
        }
        #endregion

        #region UI handling methods
        protected void Login()
        {
            // Disabled so a second tap cannot start another login while one is running; every path
            // below (invalid form, success, failure) turns it back on.
            _login_button.IsEnabled = false;
            // Clears messages from the previous attempt so only the current state is shown.
            _stack_mensajes.Children.Clear();
            if (!ValidEntries())
            {
                _stack_mensajes.Children.Add(new Label
                {
                    Text = AppResources.mensajeErrorFormulario,
                    TextColor = Configuration.Style.ColorWrong,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Fill
                });
                _login_button.IsEnabled = true;
                return;
            }

            _stack_mensajes.Children.Add(new ActivityIndicator
            {
                Color = Configuration.Style.ColorBlue,
                IsRunning = true,
                IsEnabled = true,
                IsVisible = true,
                HorizontalOptions = LayoutOptions.Center
            });

            _stack_mensajes.Children.Add(new Label
            {
                Text = AppResources.mensajeLoginAutentificando,
                TextColor = Configuration.Style.ColorBlue,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill
            });


            // The request runs off the UI thread so the spinner keeps animating; each UI update
            // from here goes through BeginInvokeOnMainThread.
            System.Threading.Tasks.Task.Run(async () =>
            {

                var result = await LoginModel.Login(_entry_usuario.Text, _entry_password.Text);
                // Only HttpStatusCode.OK counts as success; any other status, for example 401,
                // falls to the generic error message.
                if (result.StatusCode == System.Net.HttpStatusCode.OK) 
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        _stack_mensajes.Children.Clear();
                        _login_button.IsEnabled = true;

                        _stack_mensajes.Children.Add(new Label
                        {
                            Text = AppResources.mensajeLoginCorrecto,
                            TextColor = Configuration.Style.ColorOk,
                            HorizontalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Fill
                        });
                        _stack_mensajes.Children.Add(new IconLabel
                        {
                            Text = "fa-check",
                            TextColor = Configuration.Style.ColorOk,
                            HorizontalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Fill
                        });

                        //CUANDO ESTA TODO BIEN
                        // Released once: closing the page during the wait below releases nothing more.
                        signal?.Release();
                        // Cleared so that a later exit tap or back press, which check for null, do
                        // not release the semaphore a second time.
                        signal = null;


                        // The one-second delay leaves the success message and check icon on screen
                        // before the page closes.
                        System.Threading.Tasks.Task.Run(async () =>
                        {
                            await System.Threading.Tasks.Task.Delay(1000);
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Any exception raised while popping is caught and ignored.
                                try
                                {
                                    // The user may have closed the page during the wait already.
                                    if (Navigation.ModalStack.Count > 0 && Navigation.ModalStack[Navigation.ModalStack.Count - 1] == this)
                                        Navigation.PopModalAsync();
                                }
                                catch (Exception e) { }
                            });
                        });


                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _stack_mensajes.Children.Clear();
                        _login_button.IsEnabled = true;

                        // On failure, the spinner and progress text are replaced by a single error
                        // text.
                        _stack_mensajes.Children.Add(new IconLabel
                        {
                            Text = AppResources.mensajeLoginError,
                            TextColor = Configuration.Style.ColorWrong,
                            HorizontalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Fill
                        });

                    });
                }
            });
        }
        #endregion
    }
}
