using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppColegio.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notificaciones : ContentPage {
        public Notificaciones() {
            // Must run first; the named XAML elements stay null until then.
            this.InitializeComponent();
        }
    }
}
