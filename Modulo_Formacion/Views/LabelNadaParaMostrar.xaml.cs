/*
 * Shows a placeholder label whose colour comes from the shared style settings and whose text comes
 * from the localized resources, applied once the XAML is loaded.
 */
using Modulo_Formacion.Resx;
using Modulo_Formacion.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Formacion.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelNadaParaMostrar : ContentView
    {
        public LabelNadaParaMostrar()
        {
            InitializeComponent();
            _label.TextColor = Modulo_Formacion.Configuration.Style.ColorTexto;
            _label.Text = AppResources.NadaParaMostrar;
        }
    }
}
