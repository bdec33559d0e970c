/*
 * Shows a web page in a modal page, with an enlarged exit control that closes it when tapped.
 */
using Modulo_Tellenex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HtmlModal : ContentPage
    {
        public HtmlModal()
        {
            InitializeComponent();
            _webview.Source = "https://www.portal.example/images/app/town/publi.html";
            _exit_button.FontSize *= 1.5;
            // The tap pops this page off the modal stack without awaiting the returned task.
            _exit_button.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { Navigation.PopModalAsync(); })});
        }
    }
}
