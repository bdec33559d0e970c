/*
 * Maps category keys, which are numeric ids held as strings or names such as "novedades" and
 * "agenda", to a public flag, a Font Awesome icon class and a localized display name. Both lookups
 * return "" for an unknown key. A null key throws, because Dictionary.ContainsKey rejects null.
 */
using System.Collections.Generic;
using Modulo_Tellenex.Resx;

namespace Modulo_Tellenex.Configuration
{
	public class Categorias
	{
		private static List<string> categoriasPublicas = new List<string> { "novedades", "21", "18" };

		public static bool IsCategoriaPublica(string categoria)
		{
			return categoriasPublicas.Contains(categoria);
		}


		/// <summary>
		/// Some ids ("19", "55", "59", "57") have an icon but no entry in Nombres, so GetNombre
		/// returns "" for them.
		/// </summary>
		static Dictionary<string, string> Iconos = new Dictionary<string, string>
		{
			{"", "" },
			{"novedades", "fa-newspaper-o" },
			{"19", "fa-graduation-cap" },
			{"55", "fa-graduation-cap" },
			{"59", "fa-envelope-o" },
			{"57", "fa-briefcase" },
			{"agenda", "fa-calendar" },
			{"6", "fa-newspaper-o" },
			{"17", "fa-briefcase" },
			{"18", "fa-question-circle-o" },
			{"4", "fa-envelope-o" },
			{"195", "fa-envelope-o" },
			{"1", "fa-folder-open-o" },
			{"21", "fa-external-link" },
			{"53", "fa-laptop" },
			{"20", "fa-download" }
		};
		public static string GetIcon(string nameOrCategoria)
		{
			if (!Iconos.ContainsKey(nameOrCategoria))
				return "";
			return Iconos[nameOrCategoria];
		}


		/// <summary>
		/// Builds a new dictionary on every access, so each lookup reads the AppResources strings
		/// afresh, in whatever culture is current at that moment.
		/// </summary>
		static Dictionary<string, string> Nombres
		{
			get
			{
				return new Dictionary<string, string>()
				{
					{"", "" },
					{"agenda", AppResources.Agenda },
					{"novedades", AppResources.Novedades },
					{"6", AppResources.Novedades },
					{"17", AppResources.BolsaTrabajo },
					{"18", AppResources.Consultas },
					{"4", AppResources.Circulares },
					{"195", AppResources.Circulares },
					{"1", AppResources.Normativa },
					{"21", AppResources.Enlaces },
					{"53", AppResources.Software },
					{"20", AppResources.Descargas }
				};
			}
		}
		/// <summary>
		/// Reading Nombres twice here builds the dictionary twice, once for ContainsKey and once
		/// for the indexer.
		/// </summary>
		public static string GetNombre(string nameOrCategoria)
		{
			if (!Nombres.ContainsKey(nameOrCategoria))
				return "";
			return Nombres[nameOrCategoria];
		}
	}
}
