using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Modulo_Formacion.Pages;
using Modulo_Formacion.Configuration;
using Modulo_Formacion.Resx;
using Modulo_Formacion.Models;
using Modulo_Formacion.Controllers;
using Xamarin.Auth;
using System.Threading;

namespace Modulo_Formacion.Views
{
    /// <summary>
    /// Contenido de la página principal del módulo de formación
    /// </summary>
    /// <remarks>
    /// Si al crearla ponemos attempAutologin a true, intentará realizar una autenticación automática mediante 
    /// el token de la última cuenta conectada
    /// </remarks>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeStack : ContentView
    {
        Button loginButton;

        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public HomeStack()
        {

            InitializeComponent();
            InitStyle();
            Init();

        }

        /// <summary>
        /// Constructor con posibilidad de realizar intento de conexión automática
        /// </summary>
        /// <param name="attempAutologin">Indica si se intentará realizar una autenticación automática mediante 
        /// el token de la última cuenta conectada</param>
        public HomeStack(bool attempAutologin)
        {
            InitializeComponent();
            InitStyle();
            Init(attempAutoLogin: attempAutologin);
        }


        /// <summary>
        /// Inicializa los componentes
        /// </summary>
        /// <param name="attempAutoLogin">Indica si se intentará realizar una autenticación automática mediante 
        /// el token de la última cuenta conectada</param>
        private void Init(bool attempAutoLogin = false)
        {

            // Captured by the background lambda and set only after a successful automatic login.
            // In every other case, including attempAutoLogin false or no saved account, the login
            // button is shown.
            bool autenticated = false;

            // Each tap creates a new FormacionController to show the options action sheet.
            _stack_ellipsis.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => new FormacionController().EllipsisActionSheet())
            });

            // The login runs on the thread pool, and every change to the view is sent back through
            // BeginInvokeOnMainThread. Until one branch runs, the activity indicator from the XAML
            // stays visible.
            Task.Run(async () =>
            {
                // Automatic login needs both the constructor flag and the auto-login setting
                // stored for the last connected account.
                if (attempAutoLogin == true &&
                    AccountController.GetAutoLogin(AccountController.GetLastConnectedAccount()) == true)
                {
                    var lastAccount = AccountController.GetLastConnectedAccount();
                    // An account stored without a password can't sign in, so it gets the login button.
                    if (lastAccount != null && lastAccount.Properties.ContainsKey("Password"))
                    {
                        string email = lastAccount.Username;
                        string password = lastAccount.Properties["Password"];

                        // Clearing the token first makes the check below reflect only this login
                        // attempt, since a token left from an earlier session would otherwise
                        // count as success.
                        AccountController.UpdateToken(email, "");
                        await Usuario.Login(email, password);

                        // An empty token after Usuario.Login means the automatic login failed.
                        if (AccountController.Token != "") //  si el login fué correcto
                        {
                            autenticated = true;
                            Device.BeginInvokeOnMainThread(
                                () => CargarContenidoAutentificado());
                        }
                    }
                }

                if (autenticated == false)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Clearing removes the activity indicator or any earlier content before
                        // adding the new view.
                        _formacion_content.Children.Clear();
                        _formacion_content.Children.Add(GetButtonsNotLoggedIn());
                        // The options menu is shown only when signed in, and
                        // CargarContenidoAutentificado makes it visible again.
                        _title_ellipsis.IsVisible = false;
                    });
                }
                
            });

            
        }

        /// <summary>
        /// Inicializa estilos
        /// </summary>
        private void InitStyle()
        {

            _frame.BackgroundColor = Configuration.Style.ColorTarjeta;
            _title_box.BackgroundColor = Configuration.Style.ColorPrimario;

            _title_formacion.TextColor = Configuration.Style.ColorTextoSobrePrimario;
            _title_ellipsis.TextColor = Configuration.Style.ColorTextoSobrePrimario;

            _activityIndicator.Color = Configuration.Style.ColorBlue;

            _title_ellipsis.BackgroundColor = Configuration.Style.ColorPrimario;

            // Ocultar sombra para iOS
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the frame is drawn without a shadow.
                _frame.HasShadow = false;
            }
        }

        /// <summary>
        /// Carga el contenido autentificado en el view del home del Módulo de formación
        /// </summary>
        private void CargarContenidoAutentificado()
        {
            // Always called on the main thread, because it changes the visual tree.
            _formacion_content.Children.Clear();
            _formacion_content.Children.Add(new HomeStackLogged());
            _title_ellipsis.IsVisible = true;
        }


        /// <summary>
        /// Obtiene el view de los botones de login y registro
        /// </summary>
        /// <returns>Botones de login y registro</returns>
        private View GetButtonsNotLoggedIn()
        {

            Grid grid = new Grid();
            // A single star column lets the button take the full width of the grid.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
            grid.Children.Add(LoginButton, 0, 0);

            return grid;
        }


        /// <summary>
        /// Obtiene el boton de Login
        /// </summary>
        private Button LoginButton
        {
            get
            {

                // Cached so repeated reads return the same button and its Clicked handler is
                // attached only once.
                if(loginButton != null)
                {
                    return loginButton;
                }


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

                    // The semaphore starts with one free slot and this Wait takes it, so the
                    // second Wait below blocks until LoginPage releases it when the login page
                    // finishes.
                    SemaphoreSlim signal = new SemaphoreSlim(1);
                    signal.Wait();
                    Navigation.PushModalAsync(new LoginPage(signal));

                    // The second Wait runs on a worker thread so the UI thread is not blocked
                    // while the modal login page is open.
                    Task.Run(() =>
                    {
                        signal.Wait();
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // An empty token is taken as a failed or cancelled login, and the
                            // not-logged-in buttons stay in place.
                            if (AccountController.Token != "") //  si el login fué correcto
                            {
                                CargarContenidoAutentificado();
                            }

                        });
                    });


                };

                return loginButton;
            }
        }

        /// <summary>
        /// Obtiene el boton de SignIn
        /// </summary>
        private Button SignInButton
        {
            get
            {
                Button signInButton = new Button
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(15, 0, 15, 5),
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = Configuration.Style.ColorPrimario,
                    TextColor = Configuration.Style.ColorTextoSobrePrimario,
                    Text = AppResources.Registrar,
                    CornerRadius = 20
                };
                signInButton.Clicked += (sender, args) =>
                {
                    Device.OpenUri(new System.Uri("https://formacion.example/project/login/registro_alumno.aspx"));

                };

                return signInButton;
            }
        }
    }
}
