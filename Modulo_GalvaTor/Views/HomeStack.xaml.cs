/*
 * Shows a card whose body is either the signed-in content or a connect button. The constructors
 * style the card, hook up the ellipsis tap, then decide on a background task which body to show,
 * always switching to the main thread before touching the UI. With auto-login requested, the last
 * connected account signs in again if it allows auto-login and has a stored password. Otherwise,
 * or on failure, the connect button opens a modal login page and waits on a semaphore before
 * checking the token.
 */
using FormsPlugin.Iconize;
using Modulo_GalvaTor.Configuration;
using Modulo_GalvaTor.Controllers;
using Modulo_GalvaTor.Models;
using Modulo_GalvaTor.Pages;
using Modulo_GalvaTor.Resx;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Style = Modulo_GalvaTor.Configuration.Style;

namespace Modulo_GalvaTor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeStack : ContentView
    {
        /// <summary>
        /// Backing field for LoginButton, built on first use.
        /// </summary>
        public Button loginButton;

        public HomeStack()
        {
            InitializeComponent();
            InitStyle();            
            // The parameterless constructor never tries auto-login.
            InitItems(false);
        }

        public HomeStack(bool attempLogin)
        {
            InitializeComponent();
            InitStyle();            
            InitItems(attempLogin);
        }

        private void InitItems(bool attempLogin)
        {
            // Set on the background task and read later on that same task.
            bool autenticated = false;
            _stack_ellipsis.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { new GalvaTorController().EllipsisActionSheet(); }) });
            Task.Run(async () =>
            {
                // Auto-login runs only when the caller asks for it and the last connected account
                // has auto-login enabled.
                if (attempLogin && AccountController.GetAutoLogin(AccountController.GetLastConnectedAccount()))
                {
                    // Intento de login
                    Account account = AccountController.GetLastConnectedAccount();
                    // An account saved without a "Password" entry can't sign in, so it gets the
                    // connect button.
                    if (account != null && account.Properties.ContainsKey("Password"))
                    {
                        string username = account.Username;
                        string password = account.Properties["Password"];

                        // The token is set to empty before the request, so the non-empty check
                        // below depends on this login.
                        AccountController.UpdateToken(username, "");

                        var response = await LoginModel.Login(username, password);

                        // Success needs both an HTTP 200 response and a non-empty token.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK && AccountController.Token != "")
                        {
                            autenticated = true;
                            Device.BeginInvokeOnMainThread(() => { CargarContenidoAutentificado(); });
                        }
                    }
                }
                // Reached when auto-login was not requested, the account has no password, the
                // response was not OK or the token stayed empty.
                if (!autenticated)
                {
                    Device.BeginInvokeOnMainThread(() => {
                        // Clearing first replaces any previous body instead of stacking it, and
                        // the ellipsis menu is hidden while signed out.
                        _galvator_content.Children.Clear(); _galvator_content.Children.Add(LoginButton);
                        _title_ellipsis.IsVisible = false;
                    });
                }
            });        
        }

        private void InitStyle()
        {
            // Cuestiones estéticas
            if (Device.RuntimePlatform == Device.iOS) {
                // The frame shadow is turned off on iOS only.
                _frame.HasShadow = false;
            }
            _frame.BackgroundColor = Configuration.Style.ColorTarjeta;
            _title_box.BackgroundColor = Configuration.Style.ColorPrimario;
            _title_galvator.TextColor = Configuration.Style.ColorTextoSobrePrimario;
            _title_ellipsis.TextColor = Configuration.Style.ColorTextoSobrePrimario;
            _activityIndicator.Color = Configuration.Style.ColorBlue;
            _title_ellipsis.BackgroundColor = Configuration.Style.ColorPrimario;
        }

        private void CargarContenidoAutentificado()
        {       
            // Clears the current body so that only the signed-in view remains.
            _galvator_content.Children.Clear();
            _title_ellipsis.IsVisible = true;
            _galvator_content.Children.Add(new HomeStackLogged());
        }

        private Button LoginButton
        {
            get
            {
                // Built only once, so later reads return the same button and its click handler is
                // attached a single time.
                if (loginButton == null)
                {
                    loginButton = new Button
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        Margin = new Thickness(15, 0, 15, 5),
                        VerticalOptions = LayoutOptions.Start,
                        BackgroundColor = Configuration.Style.ColorPrimario,
                        TextColor = Configuration.Style.ColorTextoSobrePrimario,
                        Text = AppResources.Conectar,
                        CornerRadius = 20
                    };

                    loginButton.Clicked += (sender, args) =>
                    {
                        // The count starts at 1 and is taken at once, so the second Wait blocks
                        // until the login page given this semaphore calls Release.
                        SemaphoreSlim signal = new SemaphoreSlim(1);
                        signal.Wait();
                        Navigation.PushModalAsync(new LoginPage(signal));
                        // The wait runs on a background task so the main thread stays free while
                        // the modal page is open.
                        Task.Run(() =>
                        {
                            signal.Wait();
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // If the token is still empty, the connect button stays in place.
                                if (AccountController.Token != "")
                                {
                                    CargarContenidoAutentificado();
                                }
                            });
                        });
                    };
                }

                return loginButton;
            }
        }
    }
}
