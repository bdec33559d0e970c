/*
 * Card view that shows a node's title and its start date split into day, month name and year,
 * coloured from Configuration.Style. The NodoModel constructor fills the title, parses the date
 * and makes the frame tappable. The parameterless constructor only applies styling.
 */
using Modulo_Tellenex.Configuration;
using Modulo_Tellenex.Models;
using Modulo_Tellenex.Resx;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Views.TemplatesTarjetas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TarjetaFecha_Titulo : ContentView
    {
        string titulo;
        DateTime fecha;

        public TarjetaFecha_Titulo()
        {
            InitializeComponent();
            // InitStyle sets properties on the named XAML elements, so it has to run after
            // InitializeComponent has created them.
            InitStyle();
        }

		public TarjetaFecha_Titulo(NodoModel nodo)
        {
			InitializeComponent();
			InitStyle();
			titulo = nodo.Titulo;
			SetFecha(nodo.FechaInicio);
			_titulo.Text = titulo;

			_frame.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					// Any non-empty Url is opened outside the app; only an empty string leads to
					// pushing a NodoViewer page onto the navigation stack.
					if(nodo.Url != "")
					{
						Device.OpenUri(new Uri(nodo.Url));
					}
                    else
                    {
                        Navigation.PushAsync(new Pages.NodoViewer(nodo));
                    }
				})
			});      
        }

        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        public DateTime Fecha
        {
            get { return fecha; }
            set { fecha = value; }
        }

        public void InitStyle()
        {
            // The frame has a shadow on every platform except iOS.
            _frame.HasShadow = Device.RuntimePlatform != Device.iOS;
            _frame.BackgroundColor = Configuration.Style.ColorTarjeta;
            _dia.TextColor = Configuration.Style.ColorPrimario;
            _mes.TextColor = Configuration.Style.ColorPrimario;
            _anio.TextColor = Configuration.Style.ColorPrimario;
            _titulo.TextColor = Configuration.Style.ColorTexto;
        }

        void SetFecha(string fecha)
        {
            // If parsing fails, the exception is swallowed, so fecha and the day, month and year
            // labels keep their previous values.
            try
            {

                var dateconvert = DateTime.Parse(fecha, CultureManager.CurrentCulture);
                this.fecha = dateconvert;
                // With "dd", day 5 renders as "05"; "MMMM" gives the full month name in the
                // current culture.
                _dia.Text = dateconvert.ToString("dd", CultureManager.CurrentCulture);
                _mes.Text = dateconvert.ToString("MMMM", CultureManager.CurrentCulture);
                _anio.Text = dateconvert.ToString("yyyy", CultureManager.CurrentCulture);
            }
            catch (Exception)
            {
                
            }
        }
    }
}
