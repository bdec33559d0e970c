/*
 * Shows a tappable tile made of an icon glyph and a caption, coloured from the module's style
 * settings, and the constructor used decides what a tap does. The integer constructor opens the
 * module's home web page, and only for action 1. The URL constructor first logs in again with the
 * last connected account's saved credentials and opens the URL only when that login returns OK.
 * The Icono and Texto setters keep their backing fields and the displayed controls in step.
 */
using System;
using FormsPlugin.Iconize;
using Modulo_GalvaTor.Configuration;
using Modulo_GalvaTor.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Auth;
using Modulo_GalvaTor.Controllers;
using Modulo_GalvaTor.Pages;
using Modulo_GalvaTor.Models;

namespace Modulo_GalvaTor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeButton : ContentView
	{
		private string icono = "fa-exclamation-circle";
		public string Icono {
			get { return icono; }
			set
			{
				icono = value;
				_icon.Text = icono;
			}
		}
		private string label = "Error";
		public string Texto {
			get { return label; }
			set
			{
				label = value;
				_label.Text = label;
			}
		}
		/// <summary>
		/// -1 marks a tile with no action. The setter changes only this field, so setting ActionId
		/// after construction does not change the tap handler.
		/// </summary>
		private int action = -1;
		public int ActionId {
			get { return action; }
			set
			{
				action = value;
			}
		}

		public HomeButton()
		{
			InitializeComponent();
			InitStyle();
		}

		public HomeButton(string icono, string label, int action)
		{
			InitializeComponent();
			InitStyle();

			this.icono = icono;
			this.label = label;
			this.action = action;

			_icon.Text = icono;
			_label.Text = label;
			// Any action other than 1 keeps this empty handler, so tapping does nothing.
			Action tapAction = () => { };
			if (action == 1) {
				tapAction = () => Navigation.PushAsync (new Pages.GalvaTorWebView (GalvaTorConfiguration.GALVATOR_PAGE_HOME) {Title = AppResources.GalvaTor});
			}
			_stack.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(tapAction) });
		}

		public HomeButton(string icono, string label, string url)
		{
			InitializeComponent();
			InitStyle();

			this.icono = icono;
			this.label = label;

			_icon.Text = icono;
			_label.Text = label;

			_stack.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => {
				Account account = AccountController.GetLastConnectedAccount();
				// With no last connected account the tap does nothing.
				if (account != null) {
					string user = account.Username;
					string pass = account.Properties["Password"];
					AccountController.UpdateToken (user, "");

					var response = await LoginModel.Login (user, pass);
					// Only an OK status opens the page; any other status leaves the current page
					// as it is.
					if (response.StatusCode == System.Net.HttpStatusCode.OK) {
						Navigation.PushAsync (new GalvaTorWebView (url) {Title = AppResources.GalvaTor});
					}
				}
			})});
		}

		void InitStyle()
		{
			_frame.BackgroundColor = Configuration.Style.ColorPrimario;
			_icon.TextColor = Configuration.Style.ColorTarjeta;
			_label.TextColor = Configuration.Style.ColorTarjeta;

			// Doubles whatever font size the XAML gave the icon, so 14 becomes 28.
			_icon.FontSize *= 2.0;
		}

		public void InitButton(){

		}
	}
}
