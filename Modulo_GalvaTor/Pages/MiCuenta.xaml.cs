/*
 * Fills an account page: after the XAML controls are built, the card colors are set, the captions
 * are loaded from localized resources, and the labels are filled from the current user.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_GalvaTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MiCuenta : ContentPage
    {
        public MiCuenta()
        {
            // The named controls are created here, so the three setup calls after it must come
            // later.
            InitializeComponent();

            InitStyle();
            InitText();
            InitUser();
        }

        private void InitText()
        {
            _label_alta_title.Text = Resx.AppResources.SituacionColegial;
            _label_direccion_title.Text = Resx.AppResources.Direccion;
            _label_email_title.Text = Resx.AppResources.Email;
            _label_movil_title.Text = Resx.AppResources.Movil;
            _label_numCol_title.Text = Resx.AppResources.NumeroDeColegiado;
            _label_oficina_title.Text = Resx.AppResources.Oficina;
            _label_telefono_title.Text = Resx.AppResources.Telefono;
        }

        private void InitStyle()
        {
            Content.BackgroundColor = Configuration.Style.ColorFondo;
            // Every child of the stack must be a Frame, or the cast throws.
            foreach (Frame view in _stack_frames.Children)
            {
                view.BackgroundColor = Configuration.Style.ColorTarjeta;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    view.HasShadow = false;
                }
            }
        }

        private void InitUser()
        {
            // If an exception occurs, filling stops partway: labels set before it keep their
            // values, and the page still opens.
            try
            {
                Models.ModelUsuario user = Models.ModelUsuario.CurrentUser;
                // With no current user, the value labels keep their XAML contents.
                if (user != null)
                {
                    _img_usuario.Source = user.Imagen;
                    _label_alta.Text = user.Situacion;
                    // For example, "Mayor 1" and "Soria" become "Mayor 1,Soria", with no space; if
                    // both are null, the label shows ",".
                    _label_direccion.Text = user.Direccion + "," + user.Poblacion;
                    _label_email.Text = user.EmailGeneral;
                    _label_movil.Text = user.TlfMovil;
                    _label_nombre.Text = user.Nombre;
                    _label_numCol.Text = user.Num_colegiado;
                    _label_oficina.Text = user.TlfOficina;
                    _label_telefono.Text = user.TlfParticular;
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
