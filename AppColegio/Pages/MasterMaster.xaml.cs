/*
 * Builds the side-menu page: Home and Notifications buttons at the top, a menu body supplied by
 * GalvaTorController in the middle, and Settings at the bottom. Each button navigates the current
 * master's detail page and then closes the menu. The head and body views live in static fields.
 * When GalvaTorController sends "UserDataReady", the most recently built page swaps them for
 * versions built with the user data.
 */
using Modulo_GalvaTor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppColegio.Configuration;
using Modulo_GalvaTor.Views;
using Xamarin.Forms.Internals;
using AppColegio.Resx;

namespace AppColegio.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MasterMaster : ContentPage
	{
		/// <summary>
		/// Stays null until the first "UserDataReady", so the handler has nothing to remove on its
		/// first run.
		/// </summary>
		static View iColegaiMasterHead;
		static View galvaTorMaster;
		static MasterMaster instance;
		/// <summary>
		/// The getter does not store the new page itself; the constructor assigns the instance
		/// field.
		/// </summary>
		public static MasterMaster Instance
		{
			get
			{
				return instance ?? new MasterMaster();
			}
		}

		public MasterMaster ()
		{
			InitializeComponent ();

			//Init color
			InitStyle();
			//Save instance
			// The side menu before this one stops following the user data, or its handler would
			// move the shared head and body views between the two pages.
			if (instance != null)
				MessagingCenter.Unsubscribe<GalvaTorController>(instance, "UserDataReady");
			instance = this;
			//Init items
			InitMenuItems();
			//Subscribes to messages
			InitMessagingServices();
		}

		private void InitStyle()
		{
			//BG Color
			_masterStack.BackgroundColor = AppColegio.Configuration.Style.ColorMaster;
		}

		private void InitMenuItems()
		{
			#region top
			var lineTop = new BoxView() { BackgroundColor = Color.FromHex("#11f"), HeightRequest = 1 };
			//Top Items
			_menuItems_top.Children.Add(new MasterButton(AppResources.Home, "fa-home", () =>
			{
				// Returns the detail stack to its root page, then hides the side menu.
				Master.CurrentMaster.Detail.Navigation.PopToRootAsync();
				Master.CurrentMaster.IsPresented = false;
			})
			{ Margin = new Thickness(10, 0, 10, 0) });
			_menuItems_top.Children.Add(new MasterButton(AppResources.Notificaciones, "fa-bell", () =>
			{
				Master.CurrentMaster.Detail.Navigation.PushAsync(new Notificaciones() { Title = AppResources.Notificaciones });
				Master.CurrentMaster.IsPresented = false;
			})
			{ Margin = new Thickness(10, 0, 10, 0) });
			#endregion

			// The body is first built with false; the message handler later removes it and adds a
			// body built with true.
			galvaTorMaster = GalvaTorController.GetMasterBody(Master.CurrentMaster, false);
			_menuItems.Children.Add(galvaTorMaster);

			#region bottom
			//Bottom Items
			_menuItems_bottom.Children.Add(new MasterButton(AppResources.Ajustes, "fa-cogs", () =>
			{
				Master.CurrentMaster.Detail.Navigation.PushAsync(new Settings() { Title = AppResources.Ajustes });
				Master.CurrentMaster.IsPresented = false;
			})
			{ Margin = new Thickness(10, 0, 10, 0) });
			#endregion
		}

		private void InitMessagingServices()
		{
			MessagingCenter.Subscribe<GalvaTorController>(this, "UserDataReady", (sender) =>
			{
				Task.Run(()=> {
					// Layout children must change on the UI thread, so the swap is posted there.
					Device.BeginInvokeOnMainThread(()=> {

						// Removing the old views before adding the rebuilt ones keeps a single
						// head and body in each stack.
						if (iColegaiMasterHead != null)
							_infoStack.Children.Remove(iColegaiMasterHead);
						if (galvaTorMaster != null)
							_menuItems.Children.Remove(galvaTorMaster);

						iColegaiMasterHead = GalvaTorController.GetMasterHead(Master.CurrentMaster, true);
						galvaTorMaster = GalvaTorController.GetMasterBody(Master.CurrentMaster, true);

						_infoStack.Children.Add(iColegaiMasterHead);
						_menuItems.Children.Add(galvaTorMaster);
					});
				});
			});
		}
	}
}
