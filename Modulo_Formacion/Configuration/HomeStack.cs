using System.Collections.Generic;
using Modulo_Formacion.Resx;
using Modulo_Formacion.Views;

namespace Modulo_Formacion.Configuration
{
    class HomeStack
    {
     
        /// <summary>
        /// The number of columns in the home grid. Entries fill the grid in list order.
        /// </summary>
        public const int HOME_NUM_COLUMNAS = 3;

        public static List<HomeButton> ElementosDeInicio
        {
            get
            {
                List<HomeButton> hbs = new List<HomeButton>();
                // The third argument is the action a tap runs. The "Cursos" and "Activatie"
                // entries share the same icon but open different listings, 1 and 4.
                hbs.Add(new HomeButton("fa-book", AppResources.Cursos,1));
                hbs.Add(new HomeButton("fa-graduation-cap", AppResources.MisCursos,2));
                hbs.Add(new HomeButton("fa-user", AppResources.Perfil, 3));

                hbs.Add(new HomeButton("fa-book", AppResources.Activatie, 4));

                return hbs;

            }

        }
    }
}
