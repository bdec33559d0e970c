/*
 * Profile page that colours its controls from shared style settings, sets localized label
 * captions, then fetches a user record in the background and copies its fields into the detail
 * labels. The constructor styles the page first and then starts the load, so captions and colours
 * appear before the data arrives.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Modulo_Formacion.Models;
using Modulo_Formacion.Configuration;

namespace Modulo_Formacion.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MiPerfil : ContentPage
    {
        /// <summary>
        /// Assigned on a background thread and read only inside the main-thread callback, so it
        /// stays null until the fetch finishes.
        /// </summary>
        Usuario datos;

        public MiPerfil()
        {
            // Must run first because InitStyle and Init use the named controls that the XAML
            // loading creates.
            InitializeComponent();
            InitStyle();
            Init();
        }
        public void InitStyle()
        {
            BackgroundColor = Configuration.Style.ColorFondo;

            //FRAMES
            //PRINCIPAL
            _frame.BackgroundColor = Configuration.Style.ColorFondo;
            //ICONOS
            icon_arrow.TextColor = Configuration.Style.ColorPrimario; 
            icon_phone.TextColor = Configuration.Style.ColorPrimario;
            _label_contacto.TextColor = Configuration.Style.ColorTexto;
            _label_direccion.TextColor = Configuration.Style.ColorTexto;
            _label_nombre.TextColor = Configuration.Style.ColorTexto;
            _label_contacto.BackgroundColor = Configuration.Style.ColorTarjeta;
            _label_direccion.BackgroundColor = Configuration.Style.ColorTarjeta;
            _label_nombre.BackgroundColor = Configuration.Style.ColorTarjeta;
            
            _label_nombre.Text = Resx.AppResources.Nombre;
            _label_titulacion.Text = Resx.AppResources.Titulacion;
            _label_contacto.Text = Resx.AppResources.Contacto;
            _label_mail.Text = Resx.AppResources.Email;
            _label_telefono.Text = Resx.AppResources.Telefono;
            _label_direccion.Text = Resx.AppResources.Direccion;
            _label_direccion2.Text = Resx.AppResources.Direccion;
            _label_poblacion.Text = Resx.AppResources.Población;
            _label_provincia.Text = Resx.AppResources.Provincia;

            // Shadows on the three frames are turned off only on iOS and left as they are on other
            // platforms.
            if (Device.RuntimePlatform == Device.iOS)
            {
                _frame.HasShadow = false;
                _frame_contacto.HasShadow = false;
                _frame_datos.HasShadow = false;
            }
        }
        public void Init()
        {

            // Running the fetch with Task.Run lets the constructor return at once instead of
            // waiting for the user data.
            Task.Run(async() => {
                datos = await Usuario.GetUserData();
                // The fetch finishes off the UI thread, so the controls are only written after
                // returning to the main thread.
                Device.BeginInvokeOnMainThread(() => {
                    _user_direccion.Text = datos.Direccion;
                    // The full name joins Nombre and Apellidos with one space, for example "Ana"
                    // and "Ruiz" give "Ana Ruiz".
                    _user_fullname.Text = datos.Nombre + " "+ datos.Apellidos;
                    // Only an exactly empty RutaImg switches to the fixed default image, because
                    // null is not equal to "" and is used as the source as it is.
                    _user_image.Source = datos.RutaImg != "" ? datos.RutaImg : "https://profiles.example/images/user.png";
                    _user_mail.Text = datos.Email;
                    _user_poblacion.Text = datos.Poblacion;
                    _user_provincia.Text = datos.Provincia;
                    _user_telefono.Text = datos.Telefono;
                    _user_titulacion.Text = datos.Titulacion;
                });
            });
        }
    }
}
