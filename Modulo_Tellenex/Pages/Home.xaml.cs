/*
 * A Xamarin.Forms page whose content comes entirely from its XAML, compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        public Home()
        {
            // Builds the controls declared in the XAML, so it must run first.
            InitializeComponent();
        }
    }
}
