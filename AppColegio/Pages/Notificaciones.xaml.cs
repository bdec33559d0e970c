using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppColegio.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notificaciones : ContentPage {
        public Notificaciones() {
            // Must run first; the named XAML elements stay null until then.
            this.InitializeComponent();
            // Formación's list loads its notifications by itself, so it takes the spinner's place.
            _stackNotificaciones.Children.Clear();
            _stackNotificaciones.Children.Add(Modulo_Formacion.FormacionController.GetNofificacionesStack());
        }
    }
}
