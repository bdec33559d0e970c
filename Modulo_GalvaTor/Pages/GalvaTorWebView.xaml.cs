/*
 * Shows a portal page inside a web view whose address is built from the stored account token.
 * Navigation stays on the portal hosts, and other links go to the system browser. When the web
 * view reaches a login page, the page logs in again in the background with the saved account
 * password and rebuilds the web view at the last address it was heading to. If that fails, the
 * user is warned and the page closes. The back button walks the web history before leaving the
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Auth;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Modulo_GalvaTor.Configuration;
using Modulo_GalvaTor.Controllers;
using Modulo_GalvaTor.Models;

namespace Modulo_GalvaTor.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GalvaTorWebView : ContentPage
	{
		// VARIABLES
		private string URL_Given = "";
		/// <summary>
		/// Last in-portal address the web view was heading to; after a background re-login, the web
		/// view is rebuilt at this address.
		/// </summary>
		private string attemping_URL = "";
		public string Attemping_URL
		{
			get { return attemping_URL; }
			set { attemping_URL = value; }
		}
		private WebView wb;
		private BoxView top = new BoxView
		{
			HeightRequest = 0
		};
		/// <summary>
		/// Shown in place of the web view until its first page finishes loading.
		/// </summary>
		private ActivityIndicator loadingIndicator = new ActivityIndicator
		{
			IsEnabled = true,
			IsRunning = true,
			IsVisible = true,
			Color = Modulo_GalvaTor.Configuration.Style.ColorBlue
		};


		// CONTRUCTORES Y CONFIGURADORES
		public GalvaTorWebView (string url)
		{
			URL_Given = url;
			InitializeComponent ();

			Init(url);
		}
		private void Init(string uri)
		{
			URL_Given = FixURL(uri);
			Attemping_URL = URL_Given;

			SetWB(URL_Given);
		}
		private string FixURL(string uri)
		{
			if (uri.Contains ("https://portal.example/")) {
				URL_Given = uri.Replace ("https://portal.example/", "");
			} else if (uri.Contains ("https://portal.example")) {
				URL_Given = uri.Replace ("https://portal.example", "");
			} else if (uri.Contains ("portal.example")) {
				URL_Given = uri.Replace ("portal.example", "");
			}

			if (URL_Given.Contains ("https://portal.example/application/loginApp") || URL_Given.Contains ("login")) {
				URL_Given = GalvaTorConfiguration.GALVATOR_DEFAULT_URL;
			}

			return URL_Given;
		}
		private void InitStack(bool loading)
		{
			// Clearing also drops any previous web view, so a rebuild by SetWB leaves only the new
			// one on screen.
			_mainstack.Children.Clear ();

			if (loading) {
				_mainstack.Children.Add (loadingIndicator);
			}
		}
		/// <summary>
		/// Null or unparsable addresses count as external. Only the GalvaTor domain, which serves the
		/// redirect address, and portal.example with its subdomains, matched without regard to case,
		/// stay in the web view.
		/// </summary>
		private bool IsExternalUrl(string url)
		{
			Uri parsed;
			if (url == null || !Uri.TryCreate (url, UriKind.Absolute, out parsed)) {
				return true;
			}

			string host = parsed.Host;
			return !(string.Equals (host, GalvaTorConfiguration.GALVATOR_DOMINIO_NOHTTP, StringComparison.OrdinalIgnoreCase) ||
				string.Equals (host, "portal.example", StringComparison.OrdinalIgnoreCase) ||
				host.EndsWith (".portal.example", StringComparison.OrdinalIgnoreCase));
		}


		// WEBVIEW
		private void SetWB(string uri)
		{
			InitStack (true);

			// CREO EL WEBVIEW Y ASI CONFIGURO SU URL A MOSTRAR
			Uri redireccionUri = GalvaTorConfiguration.GetRedireccionUri (AccountController.Token, uri);

			// Hidden until Navigated fires, so only the loading indicator shows while the first
			// page loads.
			wb = new WebView
			{
				Source = redireccionUri,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsVisible = false
			};

			wb.Navigated += (object s, WebNavigatedEventArgs e) =>
			{
				if (_mainstack.Children.Contains(loadingIndicator))
				{
					_mainstack.Children.Remove(loadingIndicator);
				}

				wb.IsVisible = true;
			};

			wb.Navigating += (object s, WebNavigatingEventArgs e) =>
			{
				// Off-portal links are cancelled here and handed to the system browser; a failure
				// to open them is ignored.
				if (IsExternalUrl(e.Url))
				{
					e.Cancel = true;
					try{
						Device.OpenUri(new Uri(e.Url));
					}catch(Exception) {}
				}
				else
				{
					// The login page is never shown: navigation stops, and LoginAttemp logs in
					// again in the background.
					if (e.Url.EndsWith ("login.asp")) {
						LoginAttemp ();
						e.Cancel = true;
					} else {
						Attemping_URL = e.Url;

						if (e.Url.EndsWith ("economico/historiconew.asp")) {
							Title = Modulo_GalvaTor.Resx.AppResources.Economico;
						} else {
							Title = Modulo_GalvaTor.Resx.AppResources.GalvaTor;
						}
					}
				}
			};

			_mainstack.Children.Add (wb);
		}
		private bool LoginAttemp()
		{
			Task.Run (() => {
				Device.BeginInvokeOnMainThread(() => {
					InitStack(true);
				});
			});

			Task.Run (async() => {
				bool autenticated = false;

				Account acc = AccountController.GetLastConnectedAccount();

				if (acc != null && acc.Properties.ContainsKey("Password"))
				{
					string username = acc.Username;
					string pw = acc.Properties["Password"];

					// The token is cleared before logging in, and success needs both an OK status
					// and a non-empty token afterwards.
					AccountController.UpdateToken(username, "");
					var response = await LoginModel.Login(username, pw);

					if (response.StatusCode == System.Net.HttpStatusCode.OK && AccountController.Token != "") {
						autenticated = true;
						Device.BeginInvokeOnMainThread(() =>
						{
							SetWB(Attemping_URL);
						});
					}
				}

				// A missing stored account or password, or a failed login, all end here: the user
				// is warned, and the page closes after the alert is dismissed.
				if (!autenticated) {
					Device.BeginInvokeOnMainThread(async () => {
						await DisplayAlert(Modulo_GalvaTor.Resx.AppResources.Error_Credenciales_titulo, 
							Modulo_GalvaTor.Resx.AppResources.Error_Credenciales_texto,
							Modulo_GalvaTor.Resx.AppResources.Aceptar);
						await Navigation.PopAsync();
					});
				}
			});

			return false;
		}


		// BOTONES, GAESTOS, ...
		protected override bool OnBackButtonPressed()
		{
			// Steps back through the web view's own history before leaving the page.
			if (wb != null && wb.CanGoBack)
			{
				wb.GoBack();
				return true;
			}
			else
			{
				return base.OnBackButtonPressed ();
			}
		}
	}
}
