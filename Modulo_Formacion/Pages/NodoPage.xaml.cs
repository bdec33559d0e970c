using System;
using System.Threading.Tasks;

using Modulo_Formacion.Models;
using Modulo_Formacion.Controllers;
using Modulo_Formacion.Resx;
using Modulo_Formacion.Configuration;
using Modulo_Formacion.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Formacion.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NodoPage : ContentPage
	{
		/// <summary>
		/// Stays null until the background load finishes. It also stays null if the load fails.
		/// </summary>
		InfoCursoModel curso = null;

		public NodoPage()
		{
			InitializeComponent();
			InitStyle();
		}

		public NodoPage(string pubId, string cursoId)
		{
			InitializeComponent();
			InitStyle();
			InitCurso(pubId, cursoId);
		}

		public NodoPage(CursoModel nodo)
		{
			InitializeComponent();
			InitStyle();
			InitCurso(nodo.IdPb, "");
		}

		private void InitStyle()
		{
			Color primaryColor = Configuration.Style.ColorPrimario;
			Color bgColor = Configuration.Style.ColorFondo;

			this.BackgroundColor = Configuration.Style.ColorFondo;
			_stack0.BackgroundColor = Color.Transparent;
			_activityIndicator.Color = primaryColor;
			_scroll.BackgroundColor = bgColor;
		}

		/// <summary>
		/// Loads the course off the UI thread. Every change to the page is posted back to the main
		/// thread. If no course is returned, the activity indicator gives way to the error label.
		/// </summary>
		private void InitCurso(string pubId, string cursoId)
		{
			Task.Run(async () =>
			{
				try
				{
					curso = await GetCursoInfo(pubId, cursoId);
				}
				catch(TaskCanceledException)
				{
					// A TaskCanceledException means the session could not be renewed, so an
					// authentication alert is shown instead of the course.
					Device.BeginInvokeOnMainThread(() =>  {  DisplayAlert(AppResources.Error_AutentificacionTitulo, AppResources.Error_AutentificacionTexto, AppResources.Aceptar); });
				}
				catch(Exception)
				{ 
					Device.BeginInvokeOnMainThread(() =>  {  return; });
				}
            
				// If the course is null, for any reason, the spinner is replaced by the error label.
				if (curso != null)
				{
					Device.BeginInvokeOnMainThread(() =>  { 
						InfoCursoView iv = new InfoCursoView(curso);
						// Clearing the children first removes the activity indicator, so only the
						// course view remains.
						_stack0.Children.Clear();
						_stack0.Children.Add(iv); 	
					});
				}
				else
				{
					Device.BeginInvokeOnMainThread(() =>  {
						_stack0.Children.Clear();
						_stack0.Children.Add(new Label { TextColor = Color.Red, Text = AppResources.Error, HorizontalOptions = LayoutOptions.Center });
					});
				}
			});
		}

		private async Task<InfoCursoModel> GetCursoInfo(string pubId, string cursoId)
		{

			return await CursoModel.GetCurso(pubId, cursoId);
		}
	}
}
