/*
 * Lays out the configured home elements in a grid of equal-width star columns, filling each row
 * left to right and then moving down.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_GalvaTor.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class HomeStackLogged : ContentView
	{
		public HomeStackLogged ()
		{
			InitializeComponent ();
			InitStyle ();
			InitItems ();
		}

		private void InitStyle()
		{
			for (int i = 0; i < Configuration.HomeStack.HOME_NUM_COLUMNAS; i++)
				_grid_items.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)});
		}
		private void InitItems()
		{
			int     column = 0;
			int 	row	   = 0;

			foreach(var item in Configuration.HomeStack.ElementosDeInicio)
			{
				_grid_items.Children.Add (item, column, row);

				column++;
				
				// Once a row is full, the next item wraps to the start of the next row; with 3
				// columns the fourth item lands at column 0, row 1.
				if(column >= Configuration.HomeStack.HOME_NUM_COLUMNAS)
				{
					column = 0;
					row++;
				}
			}
		}

	}
}
