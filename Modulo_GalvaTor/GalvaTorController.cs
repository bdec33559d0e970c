/*
 * Exposes the module's views and its account and culture state to a host app through static
 * factory and query methods. It also passes login, logout, push-channel, call and map requests to
 * the host as MessagingCenter messages, with this instance as the sender. Each view factory calls
 * UpdateCulture before building its view, so a signed-in account's stored culture is applied to
 * the resources that view reads. SetCulture both applies a culture and saves its code on the
 * current account, and UpdateCulture later reads that code back.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Modulo_GalvaTor.Controllers;
using Modulo_GalvaTor.Models;
using Modulo_GalvaTor.Pages;
using Modulo_GalvaTor.Resx;
using Modulo_GalvaTor.Views;
using Modulo_GalvaTor.Views.Settings;
using Xamarin.Auth;
using Xamarin.Forms;

namespace Modulo_GalvaTor
{
	public class GalvaTorController
	{
		public static View GetHomeStack(bool attempLogin){
			UpdateCulture ();
			return new HomeStack (attempLogin);
		}

		public static View GetMasterBody(MasterDetailPage master, bool loggedIn){
			UpdateCulture ();
			return new MasterBody (master, loggedIn);
		}

		public static View GetMasterHead(MasterDetailPage master, bool loggedIn){
			UpdateCulture ();
			return new MasterHead (master, loggedIn);
		}

		public static View GetSettingsStack(Page parent){
			UpdateCulture ();
			return new SettingsView (parent);
		}

		public static bool IsAccountStored(){
			// True only when there is a current account and a stored account is found under its
			// username. The && short-circuits, so GetAccount is not called without a current
			// account.
			return (AccountController.Current != null && AccountController.GetAccount (AccountController.Current.Username) != null);
		}

		public static bool IsLoggedIn (){
			return (AccountController.Current != null && AccountController.Token != "");
		}

		public static void OlvidarCuenta (){
			AccountController.DeleteAccount (AccountController.Current);
		}

		public static string GetCurrentAccountName()
		{
			// Reads Current without a check, so callers must ensure an account is current, for
			// example through IsLoggedIn. Otherwise this throws.
			return AccountController.Current.Username;
		}

		public static void SetCulture(string cultureCode){
			// The culture is applied first, then the same code is saved on the current account so
			// that UpdateCulture restores it when later views are built.
			CultureManager.SetCulture (CultureManager.ParseCultureCode (cultureCode));
			AccountController.SetCulture (AccountController.Current, cultureCode);
		}

		public static string GetCultureCode(){
			return CultureManager.GetCultureCode (
				CultureManager.CultureInfoToCulture (AppResources.Culture));
		}

		public static string PreviousCulture(){
			// Returns the culture saved on the most recently connected account, which can differ
			// from the culture now in effect.
			return AccountController.GetCulture (AccountController.GetLastConnectedAccount ());
		}

		//Messages Center Starts
		public void GalvaTorLoggedIn(String user, String pass){
			// The host listens for "GalvaTorLoggedIn" and reads the "user" and "pass" keys.
			Dictionary<string, string> accountInfo = new Dictionary<string, string>{ { "user", user }, { "pass", pass } };
			MessagingCenter.Send (this, "GalvaTorLoggedIn", accountInfo);
		}

		public void GalvaTorUserDataReady(){
			MessagingCenter.Send (this, "UserDataReady");
		}

		public void FirebaseSubscribeChanel(String chanel){
			MessagingCenter.Send (this, "FirebaseSubscribe", chanel);
		}

		public void FirebaseUnsubscribeChanel(String chanel){
			MessagingCenter.Send (this, "FirebaseUnsubscribe", chanel);
		}

		public void EllipsisActionSheet(){
			// The host receives a map from option label to action. Its single option, labelled
			// with the localized sign-out text, runs CerrarSesion when chosen.
			MessagingCenter.Send (this, "DisplayActionSheet", new Dictionary<string, Action> {
				{ AppResources.CerrarSesison, () => CerrarSesion () }
			});
		}

		public void CerrarSesion(){
			AccountController.LogOut ();
			// After logout the same "GalvaTorLoggedIn" message is sent with an empty user and
			// pass, so the host hears about sign-out through the login channel.
			Dictionary<string, string> accountInfo = new Dictionary<string, string> {
				{"user", ""}, { "pass", "" }
			};
			MessagingCenter.Send (this, "GalvaTorLoggedIn", accountInfo);
		}

		public void CallIntent(String tel){
			MessagingCenter.Send (this, "CallIntent", tel);
		}

		public void MapIntent(string map){
			MessagingCenter.Send (this, "MapIntent", map);
		}

		internal static void UpdateCulture(){
			// With no account signed in the culture already in effect is kept; Current is never null.
			if (IsLoggedIn ()) {
				CultureManager.SetCulture (CultureManager.ParseCultureCode(AccountController.GetCulture (AccountController.Current)));
			}
		}
	}
}
