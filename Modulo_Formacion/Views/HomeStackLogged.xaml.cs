/*
 * Places the configured home buttons in a grid with one equal-width column per configured column
 * count, filling each row left to right before moving to the next row. The constructor loads the
 * XAML layout, then adds the columns, then places the buttons.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FormsPlugin.Iconize;
using Modulo_Formacion.Configuration;

namespace Modulo_Formacion.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeStackLogged : ContentView
    {
        public HomeStackLogged()
        {
            InitializeComponent();
            // The columns are added before any button is placed, so each button lands in a column
            // that has an equal share of the width.
            this.InitStyle();
            this.InitItems();
        }


        #region Init
        private void InitStyle()
        {
            for (int i = 0; i < Configuration.HomeStack.HOME_NUM_COLUMNAS; i++)
                this._grid_items.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
        }
        private void InitItems()
        {
            int _currentColumnIndex = 0;
            int _currentRowIndex = 0;
            foreach (HomeButton button in Configuration.HomeStack.ElementosDeInicio)
            {
                _grid_items.Children.Add(button, _currentColumnIndex, _currentRowIndex);
                _currentColumnIndex++;
                // With three columns, the fourth button wraps back to column 0 on row 1.
                if (_currentColumnIndex >= Configuration.HomeStack.HOME_NUM_COLUMNAS)
                {
                    _currentColumnIndex = 0;
                    _currentRowIndex++;

                }
            }
        }
        #endregion
    }
}
