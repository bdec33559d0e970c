using System;
using System.Threading;
using System.Threading.Tasks;
using FormsPlugin.Iconize;
using Modulo_Tellenex;
using Modulo_Formacion.Configuration;
using Modulo_Formacion.Controllers;
using Modulo_Formacion.Models;
using Modulo_Formacion.Resx;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Formacion.Pages
{
    /// <summary>
    /// Página de login
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Semaforo que desbloqueara la espera de la fracción del código en la que se requiere el login
        /// </summary>
        SemaphoreSlim signal;

        /// <summary>
        /// Constructor de la página de login
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();
            InitStyle();
            Init();
        }

        /// <summary>
        /// Constructor de la página de login
        /// </summary>
        /// <param name="semaforo">Semaforo que desbloqueara la espera de la fracción del código en la que se requiere el login</param>
        public LoginPage(SemaphoreSlim semaforo)
        {
            // With the parameterless constructor signal stays null, and every Release call below
            // is skipped through the null-conditional operator.
            signal = semaforo;
            InitializeComponent();
            InitStyle();
            Init();
        }

        /// <summary>
        /// Método que establece los estilos gráficos de la página
        /// </summary>
        public void InitStyle()
        {
            // The icon is drawn at one and a half times the Large font size set in the XAML.
            _exit_button.FontSize *= 1.5;
            _login_button.BackgroundColor = Modulo_Formacion.Configuration.Style.ColorBlue;
            _login_button.TextColor = Modulo_Formacion.Configuration.Style.ColorTextoSobrePrimario;
        }

        /// <summary>
        /// Método que inicializa los elementos de la página
        /// </summary>
        public void Init()
        {
            Account account = AccountController.GetLastConnectedAccount();
            if (account != null)
            {
                _entry_usuario.Text = account.Username;
                // A saved account without a "Password" property leaves the password box empty, so
                // validation fails until the user types one.
                _entry_password.Text = account.Properties.ContainsKey("Password") ? account.Properties["Password"] : "";
            }

            // Closing with the cross releases the semaphore before popping, so a caller waiting
            // for login resumes without LoggedIn having been set here.
            _exit_button.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => 
            {
                signal?.Release();
                Navigation.PopModalAsync();
            })});

            _login_button.Clicked += (sender, args) => Login();
        }

        /// <summary>
        /// Método que comprueba los campos del formulario de login
        /// </summary>
        /// <returns>Booleano que indica si los datos introducidos por el usuario son válidos</returns>
        private bool ValidEntries()
        {
            // Text that is only whitespace passes this check; only null or empty fields are
            // rejected.
            return !string.IsNullOrEmpty(_entry_usuario.Text) && !string.IsNullOrEmpty(_entry_password.Text);
        }

        /// <summary>
        /// Método que libera el semáforo al pulsar el botón de "atrás"
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // The hardware back button also releases the waiting caller; without this the caller
            // would stay blocked once the page is gone.
            signal?.Release();
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Método que se encarga de realizar el login contra el servidor y restringir el acceso a svisor en función del resultado
        /// </summary>
        protected void Login()
        {
            // The button stays disabled while a login is in flight so repeated taps cannot start
            // parallel requests; every exit path below re-enables it.
            _login_button.IsEnabled = false;
            _stack_mensajes.Children.Clear();

            #region Comprobación de validez de campos
            if (!ValidEntries())
            {
                _stack_mensajes.Children.Add(new Label()
                {
                    Text = AppResources.mensajeErrorFormulario,
                    TextColor = Modulo_Formacion.Configuration.Style.ColorWrong,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Fill
                });
                _login_button.IsEnabled = true;
                return;
            }
            #endregion

            #region Inicio mensaje de espera y conexión con el servidor
            _stack_mensajes.Children.Add(new ActivityIndicator()
            {
                Color = Modulo_Formacion.Configuration.Style.ColorBlue,
                IsRunning = true,
                IsEnabled = true,
                IsVisible = true,
                HorizontalOptions = LayoutOptions.Center
            });

            _stack_mensajes.Children.Add(new Label()
            {
                Text = AppResources.mensajeLoginAutentificando,
                TextColor = Modulo_Formacion.Configuration.Style.ColorBlue,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill
            });

            // The request runs off the UI thread; the entry texts are read inside this task, so
            // they are taken when the task runs, not when the button was tapped.
            Task.Run(async () =>
            {
                // Only status 200 counts as success; any other code takes the failure path below.
                if ((await Usuario.Login(_entry_usuario.Text, _entry_password.Text)).StatusCode == System.Net.HttpStatusCode.OK)
                #endregion
                { // Login correcto
                    // Establecer comportamiento tras login satisfactorio
                    SharedConfiguration.Current.LoggedIn = true;

                    // Modificación del comportamiento gráfico
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _stack_mensajes.Children.Clear();
                        _login_button.IsEnabled = true;
                        _stack_mensajes.Children.Add(new Label()
                        {
                            Text = AppResources.mensajeLoginCorrecto,
                            TextColor = Modulo_Formacion.Configuration.Style.ColorOk,
                            HorizontalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Fill
                        });
                        _stack_mensajes.Children.Add(new IconLabel()
                        {
                            Text = "fa-check",
                            TextColor = Modulo_Formacion.Configuration.Style.ColorOk,
                            HorizontalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Fill
                        });

                        // The waiting caller is released as soon as success is shown, before the
                        // page closes, so it may resume while this page is still on screen for the
                        // one-second delay. Released once: closing the page meanwhile releases
                        // nothing more.
                        signal?.Release();
                        signal = null;
                        Task.Run(async () =>
                        {
                            // The one-second pause leaves the success message visible before the
                            // modal is dismissed.
                            await Task.Delay(1000);
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Popped only while still the top modal page, as the user may have
                                // closed it during the wait.
                                try
                                {
                                    if (Navigation.ModalStack.Count > 0 && Navigation.ModalStack[Navigation.ModalStack.Count - 1] == this)
                                        Navigation.PopModalAsync(true);
                                }
                                catch (Exception) { }
                            });
                        });
                    });
                    // Returning here keeps the failure handling below from also running after a
                    // successful login.
                    return;
                }

                #region Login erroneo, establecer comportamiento y modificación gráfica
                // Any non-200 result sets the shared logged-in flag to false, even if an earlier
                // login had set it to true.
                SharedConfiguration.Current.LoggedIn = false;

                Device.BeginInvokeOnMainThread(() =>
                {
                    _stack_mensajes.Children.Clear();
                    _login_button.IsEnabled = true;
                    _stack_mensajes.Children.Add(new IconLabel()
                    {
                        Text = AppResources.mensajeLoginError,
                        TextColor = Modulo_Formacion.Configuration.Style.ColorWrong,
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.Fill
                    });
                });
                #endregion
            });
        }
    }
}
