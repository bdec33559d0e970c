using Modulo_Formacion.Controllers;
using Modulo_Formacion.Models;
using Modulo_Formacion.Resx;
using Modulo_Formacion.Views;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Modulo_Formacion
{
	/// <summary>
	/// Static entry points that hand the host app its views and account state; instance members
	/// talk to the host only through MessagingCenter.
	/// </summary>
	public class FormacionController
	{
		public static View GetHomeStack()
		{
			// The stored account's culture is applied before the view is built so its resources
			// load in that language.
			UpdateCulture();
			return new HomeStack();
		}

		public static View GetHomeStack(bool AttempAutoLogin)
		{
			UpdateCulture();
			return new HomeStack(AttempAutoLogin);
		}

		public static View GetSettingsStack(Page parent)
		{
			UpdateCulture();
			return new Views.Settings.SettingsView(parent);
		}

		public static View GetSettingsStack()
		{
			UpdateCulture();
			return new Views.Settings.SettingsView(null);
		}

		public static View GetNofificacionesStack()
		{
			UpdateCulture();
			return new NotificacionesStack();
		}

		public static bool IsAccountStored()
		{
			// Current alone is not enough: the account must still be retrievable from storage by
			// its username.
			return AccountController.Current != null && AccountController.GetAccount(AccountController.Current.Username) != null;
		}

		public static bool IsLoggedIn()
		{
			// An empty token means logged out even when an account is current.
			return AccountController.Current != null && AccountController.Token != "";
		}

		public static void OlvidarCuenta()
		{
			AccountController.DeleteAccount(AccountController.Current);
		}

		public static string GetCurrentAccountName()
		{
			// Throws if no account is current; check IsLoggedIn or IsAccountStored first.
			return AccountController.Current.Username;
		}

		public static void SetCulture(string cultureCode)
		{
			// The UI culture changes first, then the code is saved on the current account so
			// UpdateCulture restores it next time.
			Resx.CultureManager.SetCulture(Resx.CultureManager.ParseCultureCode(cultureCode));
			AccountController.SetCulture(AccountController.Current, cultureCode);
		}

		public static string GetCultureCode()
		{
			return CultureManager.GetCultureCode(CultureManager.CultureInfoToCulture(AppResources.Culture));
		}

		#region MessagingCenter

		/// <summary>
		/// MessagingCenter para indicar que se ha realizado correctamente el login en el módulo de modulo de formación
		/// </summary>
		/// <param name="user">Usuario de formación que se ha logeado </param>
		/// <param name="pass">Contraseña del usuario </param>
		internal void FormacionLoggedIn(string user, string pass)
		{
			Dictionary<string, string> data = new Dictionary<string, string>
			{
				{ "user",user },
				{ "pass",pass }
			};
			// The host app receives both user and pass in one dictionary under the keys "user" and
			// "pass".
			Xamarin.Forms.MessagingCenter.Send(this, "FormacionLoggedIn", data);
		}

		/// <summary>
		/// MessagingCenter para indicar a la aplicación principal que se realice una suscripción a un canal de firebase  
		/// </summary>
		/// <param name="chanel">Nombre del canal a suscribirse </param>
		internal void FirebaseSubscribeChanel(string chanel)
		{
			Xamarin.Forms.MessagingCenter.Send(this, "FirebaseSubscribe", chanel);
		}

		/// <summary>
		/// MessagingCenter para indicar a la aplicación principal que se realice una desuscripción a un canal de firebase  
		/// </summary>
		/// <param name="chanel">Nombre del canal a desuscribirse </param>
		internal void FirebaseUnsubscribeChanel(string chanel)
		{
			Xamarin.Forms.MessagingCenter.Send(this, "FirebaseUnsubscribe", chanel);
		}

		internal void EllipsisActionSheet()
		{
			// The host shows an action sheet whose option text maps to the action it runs.
			Xamarin.Forms.MessagingCenter.Send(this, "DisplayActionSheet", new Dictionary<string, Action>
			{
				{ AppResources.CerrarSesison, () => { CerrarSesion(); } },
			});
		}

		internal void CerrarSesion()
		{
			// The account logs out before the host is told, so handlers already see the logged-out
			// state.
			AccountController.LogOut();
			Xamarin.Forms.MessagingCenter.Send(this, "CerrarSesion");
		}

		#endregion MessagingCenter

		internal static void UpdateCulture()
		{
			// With no account signed in the existing culture is left as is; Current is never null.
			if (IsLoggedIn())
			{
                var culture = AccountController.GetCulture(AccountController.Current);
                CultureManager.SetCulture(CultureManager.ParseCultureCode(culture));
			}
		}

        /// <summary>
        /// async void: callers cannot await this, and an exception from GetTopics is not returned
        /// to them.
        /// </summary>
        public async void SubscribeToAllAvailable()
        {
            var topics = await CursoModel.GetTopics();
            // One subscribe message is sent per topic; an empty list sends nothing.
            foreach(var topic in topics)
            {
                FirebaseSubscribeChanel(topic);
            }
        }

        public async void UnsubscribeFromAll()
        {
            var topics = await CursoModel.GetTopics();
            foreach (var topic in topics)
            {
                FirebaseUnsubscribeChanel(topic);
            }
        }
	}
}
