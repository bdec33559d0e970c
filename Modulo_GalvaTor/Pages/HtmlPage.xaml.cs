/*
 * Shows the given address in a full-page web view. Any other address starting with "http" is
 * opened in the system browser instead, while the starting address and non-http links load in
 * place.
 */
using System;

using Xamarin.Forms;
using Xamarin.Auth;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Modulo_GalvaTor.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HtmlPage : ContentPage
	{
		public HtmlPage (string url)
		{
			InitializeComponent ();

			WebView webview = new WebView
			{
				Source = new Uri(url),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			Content = webview;

			webview.Navigating += (s, e) =>
			{
				if (e.Url.StartsWith("http"))
				{
					if (e.Url != url)
					{
						Device.OpenUri(new Uri(e.Url));
						e.Cancel = true;
					}
				}
			};
		}
	}
}
