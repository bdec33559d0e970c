/*
 * Card view that shows a node's category icon, title and start date, styled from
 * Configuration.Style. The NodoModel constructor fills the labels and attaches a tap handler that
 * either opens the node's Url or pushes a NodoViewer page. The parameterless constructor only
 * styles the card. Each property setter updates its backing field and its label together.
 */
using Modulo_Tellenex.Models;
using Modulo_Tellenex.Configuration;
using Modulo_Tellenex.Pages;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Views.TemplatesTarjetas
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TarjetaNodo_Icon_TituloFecha : ContentView
	{
        private string titulo	="";
        private string icono	="";
        private string fecha	="";

        public string Titulo
        {
            get => titulo;
            set {
                titulo = value;
                _titulo.Text = titulo;
            }
        }
        public string Icono
        {
            get => icono;
            set
            {
                icono = value;
                _icon.Text = icono;
            }
        }
        public string Fecha
        {
            get => fecha;
            set
            {
                fecha = value;
                _fecha.Text = fecha;
            }
        }


        public TarjetaNodo_Icon_TituloFecha()
		{
			InitializeComponent();
            // InitStyle touches _frame and the labels, so it must follow InitializeComponent,
            // which creates them.
            InitStyle();
		}

        public TarjetaNodo_Icon_TituloFecha(NodoModel nodo)
        {
            InitializeComponent();
            InitStyle();
            // Writes the fields directly, bypassing the property setters, so the labels are set
            // explicitly below.
            titulo = nodo.Titulo;
            icono = Categorias.GetIcon(nodo.CategoriaPadre);
            // An empty result from Categorias.GetIcon is replaced with a fixed default icon name.
            if(icono == "")
            {
                icono = "fa-newspaper-o";
            }
            fecha = nodo.FechaInicio;

            _titulo.Text = titulo;
            _icon.Text = icono;
            _fecha.Text = fecha;

                _frame.GestureRecognizers.Add(
                    new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // Only an exactly empty Url takes the in-app path. Any other value is
                            // parsed as a Uri and handed to Device.OpenUri.
                            if (nodo.Url != "")
                            {
                                Device.OpenUri(new Uri(nodo.Url));
                            }
                            else
                            {
                                Navigation.PushAsync(new NodoViewer(nodo));
                            }
                        })
                    }
                );
            
        }

        public void InitStyle()
        {
            // The shadow is off on iOS and on for every other platform.
            _frame.HasShadow = (Device.iOS == Device.RuntimePlatform ? false : true);
            _frame.BackgroundColor = Configuration.Style.ColorTarjeta;
            _icon.TextColor = Configuration.Style.ColorTexto;
            _titulo.TextColor = Configuration.Style.ColorTexto;
            _fecha.TextColor = Configuration.Style.ColorPrimario;

        }
	}
}
