/*
 * Shows the AppResources.NadParaMostrar text in Configuration.Style.ColorFondo, with both set once
 * when the view is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelNadaParaMostrar : ContentView
    {
        public LabelNadaParaMostrar()
        {
            InitializeComponent();
            this._label.TextColor = Configuration.Style.ColorFondo;
            this._label.Text = Resx.AppResources.NadParaMostrar;
        }
    }
}
