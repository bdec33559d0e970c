using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Modulo_Formacion.Controllers;
using Modulo_Formacion.Resx;

namespace Modulo_Formacion.Views.Settings
{
	/// <summary>
	/// Clase <c>SettingsView</c>
	/// </summary>
	/// 
	/// <summary>
	/// Es la vista principal de la opción Configuración del menú lateral.
	/// </summary>
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SettingsView : ContentView
	{

		private Page parentPage; //Necesaria para mostrar el dialog del botón olvidar cuenta

		/// <sumary>
		/// Constructor de la clase <c>SettingsView</c>.
		/// </sumary>
		public SettingsView (Page parentPage)
		{
			this.parentPage = parentPage;

			InitializeComponent ();

			// Init needs the XAML-created controls, so it runs after InitializeComponent;
			// otherwise the named fields are still null.
			Init ();
			InitStyle ();
		}

		/// <summary>
		/// Inicializa los componentes de la vista dinámicamente.
		/// </summary>
		private void Init()
		{
			_label_titulo.Text = "Formación";
			_label_push.Text = AppResources.PushNotificaciones;
			_label_inicio.Text = AppResources.IniciarAutomaticamente;
			// The spaces pad the text away from the rounded corners of the button.
			_button_olvidarCuenta.Text = " " + AppResources.OlvidarCuenta + " ";

			//Deshabilitamos el botón de olvidar cuenta en caso de no haber ninguna cuenta guardada
			if (!FormacionController.IsAccountStored ())
			{
				_button_olvidarCuenta.IsEnabled = false;
			}

			// The switch is set from the stored value before the handler is attached, so this
			// initial load does not write the setting back.
			_switch_inicio.IsToggled = AccountController.GetAutoLogin (AccountController.Current);
			_switch_inicio.Toggled += (object sender, ToggledEventArgs args) => {
				AccountController.SetAutoLogin (AccountController.Current, args.Value);
			};

			_switch_push.IsToggled = AccountController.GetPushNotifications (AccountController.Current);
			_switch_push.Toggled += (object sender, ToggledEventArgs args) => {
				AccountController.SetPushNotifications (AccountController.Current, args.Value);
			};

			_button_olvidarCuenta.Clicked += (sender, args) => {
				// Without a parent page no confirmation dialog can be shown, so the click does
				// nothing.
				if (parentPage != null)
				{
					Device.BeginInvokeOnMainThread (async () => {
						if (await parentPage.DisplayAlert (AppResources.EliminarCuenta, AppResources.EliminarCuentaPregunta1 + " \"" + FormacionController.GetCurrentAccountName () + "\" " + AppResources.EliminarCuentaPregunta2, AppResources.Aceptar, AppResources.Cancelar))
						{
							// The session is closed before the account is forgotten; the button is
							// then disabled, as on an empty store.
							new FormacionController().CerrarSesion ();
							FormacionController.OlvidarCuenta ();
							_button_olvidarCuenta.IsEnabled = false;
						}
					});
				}
			};
		}

		/// <summary>
		/// Inicializa los estilos de la vista.
		/// </summary>
		private void InitStyle()
		{
			_button_olvidarCuenta.BackgroundColor = Modulo_Formacion.Configuration.Style.ColorBlue;
			_button_olvidarCuenta.TextColor = Modulo_Formacion.Configuration.Style.ColorTextoSobrePrimario;
		}
	}
}
