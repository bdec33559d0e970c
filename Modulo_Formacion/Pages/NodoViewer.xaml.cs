/*
 * Shows course HTML in a full-page WebView, built either from a raw string or from an
 * HtmlWebViewSource that first gets a fixed stylesheet prepended. In both cases, links whose URL
 * starts with http open outside the app instead of inside the page.
 */
using System;

using Modulo_Formacion.Models;
using Modulo_Formacion.Resx;
using Modulo_Formacion.Controllers;
using Modulo_Formacion.Configuration;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Modulo_Formacion.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NodoViewer : ContentPage
	{
		public NodoViewer()
		{
			InitializeComponent();
			this.BackgroundColor = Configuration.Style.ColorFondo;
		}

		public NodoViewer(string html)
		{
			InitializeComponent();

			HtmlWebViewSource source = new HtmlWebViewSource() { Html = html };
			WebView webview = new WebView() {Source = source, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand}; 
			// Setting Content replaces whatever the XAML layout put in the page.
			base.Content = webview;
			webview.Navigating += (s, e) => {
				// StartsWith("http") matches https too; URLs with other schemes still load inside
				// the WebView.
				if (e.Url.StartsWith("http"))
				{
					Device.OpenUri(new Uri(e.Url));
					e.Cancel = true;
				} };
		}

		public NodoViewer(HtmlWebViewSource htmlSource)
		{
			string style = "<style>"
			+ "body {margin-left:2%;" +
			"margin-right: 2%;" +
			"font-family: HelveticaNeue-Light,SanFrancisco,Arial,arial;" +
			"font-size: 16px;" +
			"}" +
			"p,h1,h2,h3,h4,h5,h6,a,span,label {" +
			"font-family: HelveticaNeue-Light,SanFrancisco,Arial,arial; " +
			"font-size: 16px;" +
			"}" +
			"hr {" +
			"border-color: #871026" +
			"}" +
			"img {" +
			"display: block;" +
			"margin-left: auto;" +
			"margin-right: auto;" +
			"max-width:99%" +
			"}" +
			".adjunto { " +
			"text-align: center;" +
			"font-size: 20px;" +
			"font-weight: bold;" +
			"display: block;" +
			"color: #871026;" +
			"}"
			+ "</style>";

			// The caller's source object is changed in place, so passing the same one twice adds
			// the stylesheet twice.
			htmlSource.Html = style + htmlSource.Html;
			WebView webview = new WebView() { Source = htmlSource, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand }; 
			base.Content = webview;
			webview.Navigating += (s, e) => {
				if (e.Url.StartsWith("http"))
				{
					Device.OpenUri(new Uri(e.Url));
					e.Cancel = true;
				} };
		}
	

	}
}
