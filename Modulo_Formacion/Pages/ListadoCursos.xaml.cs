/*
 * Loads a list of courses in the background and shows each one as a card in a vertical stack. The
 * selector passed to the constructor decides which loader runs and what tapping a card does: one
 * kind opens the course URL externally, the others push a detail page. A null result or an
 * exception adds a red error label, and a cancelled load shows an authentication alert and marks
 * the shared configuration as logged out. Both constructors call InitializeComponent before
 * InitStyle and InitNodos, because those use the named XAML elements.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FormsPlugin.Iconize;
using Modulo_Formacion.Models;
using Modulo_Formacion.Configuration;
using Modulo_Formacion.Resx;
using Modulo_Formacion.Views;

namespace Modulo_Formacion.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListadoCursos : ContentPage
    {
        SelectorCursos tipoCursos;
        /// <summary>
        /// The selector is never assigned here, so InitNodos sees the enum's default value for
        /// tipoCursos.
        /// </summary>
        public ListadoCursos()
        {
            InitializeComponent();
            
            InitStyle();

            InitNodos();


        }

        public ListadoCursos(SelectorCursos tipoCursos)
        {
            // Stored before InitNodos runs, since the background load and the card loop both read
            // it.
            this.tipoCursos = tipoCursos;
            InitializeComponent();

            InitStyle();

            InitNodos();

        }
        private void InitStyle()
        {
            this.BackgroundColor = Configuration.Style.ColorFondo;
            _frameNodos.BackgroundColor = Configuration.Style.ColorFondo;


            // On iOS the frame's shadow is turned off, and the colour settings above apply on
            // every platform.
            if (Device.RuntimePlatform == Device.iOS)
            {
                _frameNodos.HasShadow = false;
            }
        
        }

        private void InitNodos()
        {
            // The load runs on a worker thread and the constructor returns before it finishes.
            // Every change to _stackNodos is sent back through BeginInvokeOnMainThread because
            // views may only be changed on the main thread.
            Task.Run(async () =>
            {
                CursoModel[] nodos = null;
                try
                {
                    // If tipoCursos matches none of the three branches, nodos stays null and the
                    // error label below is shown.
                    if (tipoCursos == SelectorCursos.TODOS)
                    {
                        nodos = await CursoModel.GetNodos();
                    }
                    else if (tipoCursos == SelectorCursos.MIS_CURSOS)
                    {
                        nodos = await CursoModel.GetMisCursos();
                    }
                    else if (tipoCursos == SelectorCursos.ACTIVATIE)
                    {
                        nodos = await CursoModel.GetNodos_SYDATO();
                    }

                    if (nodos != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {                         
                            foreach (var curso in nodos)
                            {
                                
                                // ACTIVATIE cards open the course URL, and every other kind
                                // navigates to the course's detail page.
                                if (tipoCursos == SelectorCursos.ACTIVATIE)
                                {
                                    _stackNodos.Children.Add(new NodoTarjeta(curso, GetGotToActivatieCommand(curso)));
                                }
                                else
                                {
                                    _stackNodos.Children.Add(new NodoTarjeta(curso, GetGotToNodeCommand(curso)));                                   
                                }
                              
                            }
                            // An empty result shows the "nothing to show" label. A null result, from
                            // a failed load, shows the error label below instead.
                            if(_stackNodos.Children.Count < 1)
                            {
                                _stackNodos.Children.Add(new LabelNadaParaMostrar());  
                            }

 
                        });

                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() => _stackNodos.Children.Add(new Label { TextColor = Color.Red, Text = AppResources.Error, HorizontalOptions = LayoutOptions.Center }));
                    }
                }
                catch (TaskCanceledException)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The alert is not awaited, so LoggedIn is cleared right away, while the
                        // alert is still showing.
                        DisplayAlert(AppResources.Error_AutentificacionTitulo, AppResources.Error_AutentificacionTexto, AppResources.Aceptar);
                        SharedConfiguration.Current.LoggedIn = false;
                    });
                }
                catch (Exception)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _stackNodos.Children.Add(new Label { TextColor = Color.Red, Text = AppResources.Error, HorizontalOptions = LayoutOptions.Center });
                    });
                }
            });
        }
        private Command GetGotToActivatieCommand(CursoModel curso)
        {
            return new Command(() =>
            {
				// A null or empty Url makes the tap do nothing.
				if (!string.IsNullOrEmpty(curso.Url))
					Device.OpenUri(new Uri(curso.Url));
            });
        }

        private Command GetGotToNodeCommand(CursoModel curso)
        {
            return new Command(() =>
            {
                GoToNodo(curso);
            });
        }

        private void GoToNodo(CursoModel curso)
        {
            // The pushed page's title is always the Informacion resource string, whatever course
            // is opened.
            Navigation.PushAsync(new NodoPage(curso) { Title = AppResources.Informacion });
        }  

    }
}
