/*
 * Builds the side menu of a MasterDetailPage. Each menu item gets its text and a tap action that
 * pushes a page onto the detail navigation stack and then closes the menu. The account item is
 * shown only to logged-in users.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Modulo_GalvaTor.Configuration;
using Modulo_GalvaTor.Pages;
using Modulo_GalvaTor.Resx;

namespace Modulo_GalvaTor.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MasterBody : ContentView
	{
		private MasterDetailPage master = null;

		public MasterBody (MasterDetailPage master,bool LoggedIn)
		{
			this.master = master;
			InitializeComponent ();
			InitStyle ();
			Init ();

			// Removal happens after Init, so the account item still has its text and action set,
			// but it is no longer displayed.
			if (!LoggedIn)
				_stack.Children.Remove (_item_cuenta);
		}

		private void Init()
		{

			_item_contacto.Text = AppResources.Contacto;
			_item_contacto.Action = () =>
			{
				master.Detail.Navigation.PushAsync(new Contacto{Title = AppResources.Contacto});
				// Closes the menu pane so the pushed page is visible straight away.
				master.IsPresented = false;
			};

			_item_colegio.Text = AppResources.ElColegio;
			_item_colegio.Action = () =>
				{
					master.Detail.Navigation.PushAsync(new ElColegio{Title = AppResources.ElColegio});
					master.IsPresented = false;
				};

			_item_cuenta.Text = AppResources.MisDatos;
			_item_cuenta.Action = () =>
				{
					master.Detail.Navigation.PushAsync(new MiCuenta{Title = AppResources.MisDatos});
					master.IsPresented = false;
				};
		}

		private void InitStyle()
		{
			// Background and line colour both take the primary colour.
			_separataor.BackgroundColor = Configuration.Style.ColorPrimario;
			_separataor.Color 			= Configuration.Style.ColorPrimario;
		}
	}
}
