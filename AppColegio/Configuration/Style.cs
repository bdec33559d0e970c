/*
 * Holds the app's colour scheme as six-digit hex strings and exposes each one as a Xamarin.Forms
 * Color property that converts its constant with Color.FromHex on every read. Primary, secondary
 * and master share one value, but each property reads only its own constant, so changing one
 * constant changes only that colour.
 */
using Xamarin.Forms;

namespace AppColegio.Configuration
{
    class Style
    {
        public const string COLOR_PRIMARIO = "871026";
        public const string COLOR_SECUNDATIO = "871026";
        public const string COLOR_FONDO = "eeeeee";
        public const string COLOR_TARJETA = "ffffff";

        /// <summary>
        /// The master colours are for the top and bottom bars, and COLOR_MASTER_TEXT uses the same
        /// gray as COLOR_FONDO.
        /// </summary>
        public const string COLOR_MASTER = "871026";
        public const string COLOR_MASTER_TEXT = "eeeeee";


        // Colores

        // colores principales
        public static Color ColorPrimario
        {
            get
            {
                return Color.FromHex(COLOR_PRIMARIO);
            }
        }

        public static Color ColorSecundario
        {
            get
            {
                return Color.FromHex(COLOR_SECUNDATIO);
            }
        }

        public static Color ColorFondo
        {
            get
            {
                return Color.FromHex(COLOR_FONDO);
            }
        }

        public static Color ColorTarjeta
        {
            get
            {
                return Color.FromHex(COLOR_TARJETA);
            }
        }

        // color master: barra superior, barra inferior
        public static Color ColorMaster
        {
            get
            {
                return Color.FromHex(COLOR_MASTER);
            }
        }

        public static Color ColorMasterText
        {
            get
            {
                return Color.FromHex(COLOR_MASTER_TEXT);
            }
        }



    }
}
