/*
 * Lays out the module's home buttons in a grid with HomeStack.HOME_NUM_COLUMNAS equal-width
 * columns and subscribes to the "mensajes" channel. A button is shown only when its category or
 * search is public or the app has private access. Each shown button with a channel name also
 * subscribes to that channel. InitStyle creates the columns before InitItems places buttons row by
 * row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Modulo_Tellenex.Configuration;
using Modulo_Tellenex.Models;

namespace Modulo_Tellenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TellenexHomeStack : ContentView
    {
        int columnas = HomeStack.HOME_NUM_COLUMNAS;
        public TellenexHomeStack()
        {
            InitializeComponent();
            InitStyle();
            InitItems();
            TellenexController controller = new TellenexController();
            controller.FirebaseSubscribeChanel("mensajes");
        }

        void InitStyle() {
            _frame.BackgroundColor = Configuration.Style.ColorTarjeta;
            _title_box.BackgroundColor = Configuration.Style.ColorPrimario;
            _title_tellenex.TextColor = Configuration.Style.ColorTextoSobrePrimario;
            if (Device.RuntimePlatform == Device.iOS)
            {
                _frame.HasShadow = false;
            }
            for (int i = 0; i < columnas; i++)
            {
                _grid_items.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
            }
        }

        void InitItems() {
            // Buttons fill a row before wrapping. With 3 columns, the shown buttons go to (0,0),
            // (1,0), (2,0), (0,1), (1,1), and so on. Hidden buttons take no cell.
            int x = 0;
            int y = 0;
            foreach (HomeButton b in HomeStack.ElementosDeInicio)
            {
                if (IsAuthorizedOrPublic(b.Categoria) || IsAuthorizedOrPublic(b.Buscar)) {
                    _grid_items.Children.Add(b, x, y);
                    TellenexController controller = new TellenexController();
                    // An empty channel name means the button has no subscription.
                    if (b.Canal != "")
                    {
                        controller.FirebaseSubscribeChanel(b.Canal);
                    }
                    
                    x = x + 1;
                    if (x >= columnas) {
                        x = 0;
                        y = y + 1;
                    }     
                } 
            }
        }

        bool IsAuthorizedOrPublic(string categoria) {
            bool isAuthorized = AccountManager.HasPrivateAccess;
            // The non-short-circuit | evaluates the public-category check even when private access
            // already grants the button.
            return Categorias.IsCategoriaPublica(categoria) | isAuthorized;
        }

        void NavToHome() {
            Navigation.PushAsync(new Pages.Home());
        }
    }
}
