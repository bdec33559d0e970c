/*
 * Central colour palette: each colour is a hex string constant, and a matching static property
 * turns it into a Xamarin.Forms Color with Color.FromHex on every read, so views may use either
 * form and both follow a change to the constant.
 */
namespace Modulo_GalvaTor.Configuration
{
    class Style
    {
        /// <summary>
        /// Six hex digits with no leading '#', which FromHex accepts and reads as an opaque RRGGBB
        /// colour; a different length changes how it is parsed.
        /// </summary>
        public const string COLOR_PRIMARIO = "871026";
        public const string COLOR_SECUNDATIO = "163d54" ;
        public const string COLOR_FONDO = "eeeeee" ;
        public const string COLOR_TARJETA = "ffffff" ;
        public const string COLOR_TEXTO = "000000";
        
        public const string COLOR_TEXTO_SOBRE_PRIMARIO = "ffffff" ;
        public const string COLOR_OK = "5cb85c";
        public const string COLOR_WRONG = "d9534f";

        /// <summary>
        /// COLOR_BLUE and COLOR_MASTER_HEAD repeat COLOR_PRIMARIO's value rather than referencing
        /// it, so editing COLOR_PRIMARIO alone leaves them unchanged.
        /// </summary>
        public const string COLOR_BLUE = "871026";
        public const string COLOR_MASTER_HEAD = "871026";
        public const string COLOR_MASTER_TEXT = "eeeeee";

        /// <summary>
        /// Returns a new Color value per access; nothing is cached.
        /// </summary>
        public static Xamarin.Forms.Color ColorPrimario
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_PRIMARIO); }
        }

        public static Xamarin.Forms.Color ColorSecundario
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_SECUNDATIO); }
        }

        public static Xamarin.Forms.Color ColorFondo
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_FONDO); }
        }

        public static Xamarin.Forms.Color ColorTarjeta
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_TARJETA); }
        }

        public static Xamarin.Forms.Color ColorTexto
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_TEXTO); }
        }

        public static Xamarin.Forms.Color ColorTextoSobrePrimario
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_TEXTO_SOBRE_PRIMARIO); }
        }

        public static Xamarin.Forms.Color ColorOk
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_OK); }
        }

        public static Xamarin.Forms.Color ColorWrong
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_WRONG); }
        }

        public static Xamarin.Forms.Color ColorBlue
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_BLUE); }
        }

        public static Xamarin.Forms.Color ColorMasterHead
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_MASTER_HEAD); }
        }

        public static Xamarin.Forms.Color ColorMasterText
        {
            get { return Xamarin.Forms.Color.FromHex(COLOR_MASTER_TEXT); }
        }
    }
}
