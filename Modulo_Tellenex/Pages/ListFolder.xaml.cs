/*
 * Lists one folder's child folders and then its nodes, fetched on a background task and added to
 * the page's stack on the UI thread. A spinner shows while loading, and a placeholder label
 * appears if the folder holds nothing.
 */
using Modulo_Tellenex.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListFolder : ContentPage
    {
        /// <summary>
        /// Minus one means no folder, and InitContent then returns without loading; the
        /// parameterless constructor leaves it at that value.
        /// </summary>
        private int folderId = -1;
        /// <summary>
        /// Setting this only stores the id, so InitContent has to be called afterwards to load
        /// anything.
        /// </summary>
        public int FolderId
        {
            get { return folderId; }
            set { folderId = value; }
        }
        public ListFolder()
        {
            InitializeComponent();
            InitStyle();
        }
        public ListFolder(int folderId)
        {
            this.folderId = folderId;
            InitializeComponent();
            InitStyle();
            InitContent();
        }
        public void InitStyle()
        {
            BackgroundColor = Configuration.Style.ColorFondo;
            _scroll.BackgroundColor = Configuration.Style.ColorFondo;
            _stack.BackgroundColor = Configuration.Style.ColorFondo;
        }
        public void InitContent()
        {
            if (folderId < 0)
                return;

            _stack.Children.Add(new ActivityIndicator() { Color = Configuration.Style.ColorPrimario, IsRunning = true, IsVisible = true, IsEnabled = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center });
            // The fetch runs off the UI thread, so every change to _stack is posted back with
            // BeginInvokeOnMainThread, since view children may only be touched on the main thread.
            Task.Run(async () =>
            {
                CarpetaModel carpetaPadre = await CarpetaModel.GetFolder(folderId.ToString());
                Device.BeginInvokeOnMainThread(() =>
                {
                    // This clear removes the spinner added above and is posted before any row, so
                    // the rows land on an empty stack.
                    _stack.Children.Clear();
                });
                foreach (CarpetaModel carpetaHija in carpetaPadre.Hijos)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The foreach variable is new on each iteration, so each posted lambda
                        // adds its own child folder rather than the last one.
                        _stack.Children.Add(Views.Templates.GetView(Views.Template.FolderFila, carpetaHija));
                    });
                }
                foreach (Models.NodoModel nodo in carpetaPadre.Nodos)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _stack.Children.Add(Views.Templates.GetView(Views.Template.Fecha_Titulo, nodo));
                    });
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    // This is posted after all the rows, so a count of zero means the folder had
                    // neither children nor nodes.
                    if (_stack.Children.Count < 1)
                    {
                        _stack.Children.Add(new Views.LabelNadaParaMostrar());
                    }
                });
            });
        }
    }
}
