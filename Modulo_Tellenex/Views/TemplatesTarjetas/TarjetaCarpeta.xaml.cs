/*
 * Folder card that shows a folder's name next to an icon glyph, coloured from the shared style
 * settings. When the folder id parses as a non-negative integer, tapping the card pushes a
 * folder-list page for that id.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Modulo_Tellenex.Configuration;
using Modulo_Tellenex.Models;
using Modulo_Tellenex.Pages;

namespace Modulo_Tellenex.Views.TemplatesTarjetas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TarjetaCarpeta : ContentView
    {
        private string nombre = "";
        private string icono = "";

        /// <summary>
        /// The setter writes straight to the label, so it only works after InitializeComponent has
        /// created _nombre.
        /// </summary>
        public string Nombre
        {
            get
            {
                return nombre;
            }
            set
            {
                nombre = value;
                _nombre.Text = nombre;
            }
        }

        public string Icono
        {
            get
            {
                return icono;
            }
            set
            {
                icono = value;
                _icon.Text = icono;
            }
        }

        public TarjetaCarpeta()
        {
            InitializeComponent();
            InitStyle();
        }

        /// <summary>
        /// Fields are filled before InitializeComponent because the property setters would touch
        /// labels that do not exist yet; the labels are then set by hand.
        /// </summary>
        public TarjetaCarpeta(CarpetaModel carpeta)
        {
            this.nombre = carpeta.Nombre;
            this.icono = "fa-folder";
            InitializeComponent();
            InitStyle();
            _nombre.Text = nombre;
            _icon.Text = icono;

            // -1 marks no usable id: a null, empty, non-numeric or overflowing Id makes the parse
            // throw, catId stays -1 and the card gets no tap action. For example, "12" opens
            // folder 12, while "abc" does nothing.
            int catId = -1;

            try
            {
                catId = int.Parse(carpeta.Id);
            }
            catch (Exception e) { }

            if (catId >= 0)
            {
                _grid.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // The page title comes from the captured model, so it is the folder name
                        // as it was when the card was built.
                        Navigation.PushAsync(new ListFolder(catId)
                        {
                            Title = carpeta.Nombre
                        });
                    })
                });
            }
        }

        public void InitStyle()
        {
            this._frame.BackgroundColor = Configuration.Style.ColorTarjeta;
            // The shadow is turned off on iOS only.
            this._frame.HasShadow = Device.RuntimePlatform != Device.iOS;
            this._icon.TextColor = Configuration.Style.ColorTexto;
            this._nombre.TextColor = Configuration.Style.ColorTexto;
        }
    }
}
