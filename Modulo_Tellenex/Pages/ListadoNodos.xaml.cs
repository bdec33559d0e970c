/*
 * Loads a list of nodes, either for a category or for a search term, and renders each one into the
 * page's stack with the chosen template. Loading runs on a background task, with a spinner shown
 * until results arrive and a placeholder label when nothing is listed. Each property setter
 * reloads. The two parameterized constructors preset either category mode or search mode before
 * the first load.
 */
using Modulo_Tellenex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListadoNodos : ContentPage
    {
        private Modulo_Tellenex.Views.Template template;
        public Modulo_Tellenex.Views.Template TemplateNodos
        {
            // Every setter calls InitNodos, so each assignment starts a new background load and
            // adds another spinner.
            get { return template; } set {template = value; InitNodos(); }
        }
        private string categoria = "";
        public string Categoria
        {
            get { return categoria; }
            set {categoria = value; InitNodos();}
        }
        private string buscar = "";
        public string Buscar
        {
            get { return buscar; }
            set { buscar = value; InitNodos(); }
        }
        /// <summary>
        /// This only builds the UI. No style is applied, and InitNodos returns early until a
        /// template other than None and a category or search term are present.
        /// </summary>
        public ListadoNodos()
        {
            InitializeComponent();
        }
        public ListadoNodos(string categoria, Views.Template template)
        {
            this.categoria = categoria;
            this.template = template;
            InitializeComponent();
            InitStyle();
            InitNodos();
        }
        public ListadoNodos(Views.Template template, string buscar)
        {
            this.buscar = buscar;
            this.template = template;
            InitializeComponent();
            InitStyle();
            InitNodos();
        }

        public void InitStyle()
        {
            BackgroundColor = Configuration.Style.ColorFondo;
            _scroll.BackgroundColor = Configuration.Style.ColorFondo;
            _stack.BackgroundColor = Configuration.Style.ColorFondo;
        }
        public void InitNodos()
        {
            // These guards stop a query from running before there is anything to ask for; with
            // both category and search empty, no request is made.
            if (template == Views.Template.None)
                return;
            if (categoria == "" && buscar == "")
                return;

            _stack.Children.Add(new ActivityIndicator() { Color = Configuration.Style.ColorPrimario, IsRunning = true, IsVisible = true, IsEnabled=true, HorizontalOptions = LayoutOptions.Center, VerticalOptions=LayoutOptions.Center});
            Task.Run(async () => 
            {
                List<NodoModel> Nodos = new List<NodoModel>();
                // A failed call leaves the list empty, so the placeholder replaces the spinner.
                try
                {
                    // A category takes precedence over a search term when both are set: Categoria
                    // "x" with Buscar "y" queries by category only.
                    if (categoria != "")
                    {
                        // Every branch asks for POST_PER_CLICK items, passed as a string.
                        Nodos = await Models.NodoModel.GetNodos(categoria, "", "", false, Configuration.TellenexConfiguration.POST_PER_CLICK.ToString());
                    }
                    else if (buscar != "")
                    {
                        // The term "agenda" is not sent as search text; instead the query uses
                        // empty filters and passes true as the fourth argument.
                        if (buscar == "agenda")
                        {
                            Nodos = await Models.NodoModel.GetNodos("", "", "", true, Configuration.TellenexConfiguration.POST_PER_CLICK.ToString());
                        }
                        else
                        {
                            Nodos = await Models.NodoModel.GetNodos("", buscar, "", false, Configuration.TellenexConfiguration.POST_PER_CLICK.ToString());
                        }
                    }
                }
                catch (Exception)
                {
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    // This is posted first, so the spinner is removed before any node is added.
                    _stack.Children.Clear();
                });
                foreach (NodoModel nodo in Nodos)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Each lambda captures its own loop item, because a foreach variable is
                        // new on every iteration.
                        _stack.Children.Add(Views.Templates.GetView(template, nodo));
                    });
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A zero count here means the query returned no items or failed, so a
                    // placeholder replaces the blank page.
                    if(_stack.Children.Count < 1)
                    {
                        _stack.Children.Add(new Views.LabelNadaParaMostrar());
                    }
                });
            });
        }
    }
}
