/*
 * Builds a tabbed page with two tabs, each an HtmlPage loading a fixed web address, titled with
 * localized AppResources strings.
 */
namespace Modulo_GalvaTor.Pages
{
	using Modulo_GalvaTor.Resx;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;



	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ElColegio : TabbedPage
	{
		public ElColegio ()
		{
			InitializeComponent ();

			// Tabs appear in the order they are added, after anything InitializeComponent set up.
			this.Children.Add (new HtmlPage ("https://galvator.braronex.example/application/colegio/elcolegio.html") {
				Title = AppResources.ElColegio
			});
			this.Children.Add (new HtmlPage ("https://galvator.braronex.example/application/colegio/sede.html") {
				Title=AppResources.Sede
			});

		}
	}
}
