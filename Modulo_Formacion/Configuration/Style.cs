/*
 * Defines the app palette as hex text constants and exposes each one as a Xamarin.Forms Color
 * built on demand with Color.FromHex.
 */
using Xamarin.Forms;

namespace Modulo_Formacion.Configuration
{
    class Style
    {
        /// <summary>
        /// Values are written without a leading '#' and are parsed by Color.FromHex in the getters
        /// below.
        /// </summary>
        public const string COLOR_PRIMARIO = "871026";
        public const string COLOR_SECUNDATIO = "163d54";
        public const string COLOR_FONDO = "eeeeee";
        public const string COLOR_TARJETA = "ffffff";
        public const string COLOR_TEXTO = "000000";
        public const string COLOR_TEXTO_SOBRE_PRIMARIO = "ffffff";
        public const string COLOR_OK = "5cb85c";
        public const string COLOR_WRONG = "d9534f";
        public const string COLOR_BLUE = "871026";
        public const string COLOR_MASTER_TEXT = "eeeeee";

        /// <summary>
        /// Each getter parses its string again on every read and returns a new Color; nothing is
        /// cached.
        /// </summary>
        public static Color ColorPrimario { get { return Color.FromHex(Modulo_Formacion.Configuration.Style.COLOR_PRIMARIO); } }
        public static Color ColorSecundario { get { return Color.FromHex(Modulo_Formacion.Configuration.Style.COLOR_SECUNDATIO); } }
        public static Color ColorFondo { get { return Color.FromHex(Modulo_Formacion.Configuration.Style.COLOR_FONDO); } }
        public static Color ColorTarjeta { get { return Color.FromHex(Modulo_Formacion.Configuration.Style.COLOR_TARJETA); } }
        public static Color ColorTexto { get { return Color.FromHex(Modulo_Formacion.Configuration.Style.COLOR_TEXTO); } }
        public static Color ColorTextoSobrePrimario { get { return Color.FromHex(Modulo_Formacion.Configuration.Style.COLOR_TEXTO_SOBRE_PRIMARIO); } }
        public static Color ColorOk { get { return Color.FromHex(Modulo_Formacion.Configuration.Style.COLOR_OK); } }
        public static Color ColorWrong { get { return Color.FromHex(Modulo_Formacion.Configuration.Style.COLOR_WRONG); } }
        /// <summary>
        /// Reads COLOR_PRIMARIO, not COLOR_BLUE; the two hold the same text, so editing COLOR_BLUE
        /// alone leaves this color unchanged.
        /// </summary>
        public static Color ColorBlue { get { return Color.FromHex(Modulo_Formacion.Configuration.Style.COLOR_PRIMARIO); } }
        public static Color ColorMasterText { get { return Color.FromHex(Modulo_Formacion.Configuration.Style.COLOR_MASTER_TEXT); } }

    }
}
