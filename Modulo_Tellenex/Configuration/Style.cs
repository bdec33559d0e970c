/*
 * Central colour and calendar constants. Colours are stored as six-digit hex text and turned into
 * Xamarin.Forms Color values by static getters, so changing one constant recolours everything
 * derived from it. The calendar arrow, selection and weekday colours all read ColorPrimario, and
 * the calendar border and background are transparent. The week starts on Monday.
 */
using System;
using Xamarin.Forms;

namespace Modulo_Tellenex.Configuration
{
	class Style
	{
		public const string COLOR_PRIMARIO = "871026";
		public const string COLOR_SECUNDATIO = "871026";
		public const string COLOR_FONDO = "eeeeee";
		public const string COLOR_TARJETA = "ffffff";
		public const string COLOR_TEXTO = "000000";
		public const string COLOR_TEXTO_SOBRE_PRIMARIO = "ffffff";

		/// <summary>
		/// Calendar border width, in the units the consuming control uses.
		/// </summary>
		public const int CALENDAR_BORDER_WIDTH = 3;

		public const bool REMOVE_STYLE = true;
		public const bool REMOVE_SCRIPTS = true;
		public static Color CALENDAR_BORDER_COLOR { get { return Color.Transparent; } }
		public static Color CALENDAR_BACKGROUND_COLOR { get { return Color.Transparent; } }
		public static DayOfWeek CALENDAR_START_DAY { get { return DayOfWeek.Monday; } }
		/// <summary>
		/// These getters are evaluated on every read, so they always follow COLOR_PRIMARIO.
		/// </summary>
		public static Color CALENDAR_TITLE_LEFT_ARROW_BORDER_COLOR { get { return Style.ColorPrimario; } }
		public static Color CALENDAR_TITLE_RIGHT_ARROW_BORDER_COLOR { get { return Style.ColorPrimario; } }
		public static Color CALENDAR_TITLE_LEFT_ARROW_TEXT_COLOR { get { return Style.ColorPrimario; } }
		public static Color CALENDAR_TITLE_RIGTH_ARROW_TEXT_COLOR { get { return Style.ColorPrimario; } }
		public static Color CALENDAR_SELECTED_BORDER_COLOR { get { return Style.ColorPrimario; } }
		public static Color CALENDAR_WEEKSDAYS_TEXT_COLOR { get { return Style.ColorPrimario; } }

		/// <summary>
		/// Each read parses the hex string again with Color.FromHex.
		/// </summary>
		public static Color ColorPrimario { get { return Color.FromHex(Style.COLOR_PRIMARIO); } }
		/// <summary>
		/// Built from COLOR_PRIMARIO, as the getter reads it.
		/// </summary>
		public static Color ColorSecundario { get { return Color.FromHex(Style.COLOR_PRIMARIO); } }
		public static Color ColorFondo { get { return Color.FromHex(Style.COLOR_FONDO); } }
		public static Color ColorTarjeta { get { return Color.FromHex(Style.COLOR_TARJETA); } }
		public static Color ColorTexto { get { return Color.FromHex(Style.COLOR_TEXTO); } }
		public static Color ColorTextoSobrePrimario { get { return Color.FromHex(Style.COLOR_TEXTO_SOBRE_PRIMARIO); } }
	}
}
