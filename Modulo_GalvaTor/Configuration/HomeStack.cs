/*
 * Supplies the home menu as two HomeButton entries, each an icon name, a localized label and a
 * page route from GalvaTorConfiguration; the list is built anew on every read, so callers may
 * change it freely.
 */
using System.Collections.Generic;
using Modulo_GalvaTor.Resx;
using Modulo_GalvaTor.Views;

namespace Modulo_GalvaTor.Configuration
{
    class HomeStack
    {
        public const int HOME_NUM_COLUMNAS = 3;

        public static List<HomeButton> ElementosDeInicio
        {
            get
            {
                List<HomeButton> l = new List<HomeButton>();
                l.Add(new HomeButton("fa-home", AppResources.Inicio, Configuration.GalvaTorConfiguration.GALVATOR_PAGE_HOME));
                l.Add(new HomeButton("fa-eur", AppResources.Economico, Configuration.GalvaTorConfiguration.GALVATOR_PAGE_ECONOMICO));
                return l;
            }
        }
    }
}
