/*
 * Builds a tappable card for a NodoModel that shows its title, its start date, and either the
 * node's image or its parent category's icon. Tapping the card opens the node's Url with the
 * device when it is non-empty, and otherwise pushes a NodoViewer page for the node. Both
 * constructors run InitStyle right after InitializeComponent, because it styles controls that the
 * XAML creates.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Modulo_Tellenex.Models;
using Modulo_Tellenex.Configuration;
using Modulo_Tellenex.Pages;

namespace Modulo_Tellenex.Views.TemplatesTarjetas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TarjetaImagen_TitloFecha : ContentView
    {
        private string titulo;
        private string image;
        private string fecha;

        public TarjetaImagen_TitloFecha()
        {
            InitializeComponent();
            InitStyle();
        }

        public TarjetaImagen_TitloFecha(NodoModel nodo)
        {
            InitializeComponent();
            InitStyle();
            titulo = nodo.Titulo;
            image = nodo.Imagen;
            fecha = nodo.FechaInicio;

            _titulo.Text = titulo;
            _fecha.Text = fecha;

            //En caso de que tenga imagen, pongo la imagen en lugar del icono de la categoria
            if (image != "")
            {
                // A non-empty image takes the place of the icon label inside _icon_stack, so the
                // card shows the picture instead of the glyph.
                var img = new Image { Source = image, Aspect = Aspect.AspectFit, HeightRequest = 100 };
                img.VerticalOptions = LayoutOptions.Start;
                img.HorizontalOptions = LayoutOptions.Fill;
                _icon_stack.Children.Remove(_icon);
                _icon_stack.Children.Add(img);
            }
            else
            {
                // With an empty image, the label shows the icon for the node's parent category.
                _icon.Text = Categorias.GetIcon(nodo.CategoriaPadre);
            }

            _titulo.Text = titulo;

            // The tap handler captures nodo, so each card keeps its own node for the Url check and
            // for navigation.
            _frame.GestureRecognizers.Add(
                new TapGestureRecognizer()
                {
                    Command = new Command(() =>
                    {
                        //Si tenemos URL, la abrimos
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

        /// <summary>
        /// These setters only assign the backing fields, so changing them after construction does
        /// not update the labels.
        /// </summary>
        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        public string Image
        {
            get { return image; }
            set { image = value; }
        }

        public string Fecha
        {
            get { return fecha; }
            set { fecha = value; }
        }

        public void InitStyle()
        {
            // The shadow is turned off on iOS and kept on every other platform.
            _frame.HasShadow = Device.RuntimePlatform != Device.iOS;
            _frame.BackgroundColor = Configuration.Style.ColorTarjeta;
            _titulo.TextColor = Configuration.Style.ColorTexto;
        }
    }
}
