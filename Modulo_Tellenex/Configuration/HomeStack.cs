/*
 * Defines the home screen's buttons in display order. Each button names its content either by
 * Buscar (a keyword) or by Categoria (an id). It also sets a push Canal where one applies, an item
 * Template, and a HomePage grid or list layout. The keys match those in Categorias, which supply
 * the button icons and names.
 */
using System.Collections.Generic;
using Modulo_Tellenex.Controllers;
using Modulo_Tellenex.Models;
using Modulo_Tellenex.Views;

namespace Modulo_Tellenex.Configuration
{
	public class HomeStack
	{
		public const int HOME_NUM_COLUMNAS = 3;

		/// <summary>
		/// Returns a new list on every read, so callers can change it without affecting later
		/// reads.
		/// </summary>
		internal static List<HomeButton> ElementosDeInicio
		{
			get
			{
				return new List<HomeButton>
				{
					new HomeButton { Buscar="novedades", Canal = "noticias", TemplateID = (int)Template.Icon_TituloFecha, PagePlantilla = (int)HomePage.Template.Grid},
					new HomeButton { Categoria="17", Canal ="bolsatrabajo", TemplateID = (int)Template.Fecha_Titulo, PagePlantilla = (int)HomePage.Template.Grid},
					new HomeButton { Categoria="18", TemplateID = (int)Template.Imagen_TituloFecha, PagePlantilla = (int)HomePage.Template.List},
					new HomeButton { Categoria="195", Canal = "circulares", TemplateID = (int)Template.Imagen_TituloFecha, PagePlantilla = (int)HomePage.Template.List},
					new HomeButton { Categoria="1", TemplateID = (int)Template.Fecha_Titulo, PagePlantilla = (int)HomePage.Template.List},
					new HomeButton { Buscar="agenda", Canal = "agenda", TemplateID = (int)Template.Icon_TituloFecha, PagePlantilla = (int)HomePage.Template.List},
					new HomeButton { Categoria="21", TemplateID = (int)Template.Fecha_Titulo, PagePlantilla = (int)HomePage.Template.Grid},
					new HomeButton { Categoria="53", TemplateID = (int)Template.Fecha_Titulo, PagePlantilla = (int)HomePage.Template.Grid},
					new HomeButton { Categoria="20", TemplateID = (int)Template.Fecha_Titulo, PagePlantilla = (int)HomePage.Template.Grid}
				};
			}
		}
	}
}
