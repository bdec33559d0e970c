/*
 * Resolves numeric template ids to Template layouts and builds the matching card view for a node
 * or a folder. An id missing from the table resolves to Template.None, for which no card exists. A
 * layout the given model type has no card for yields null rather than throwing, so callers must
 * check the result.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Modulo_Tellenex.Views.TemplatesTarjetas;
using Modulo_Tellenex.Models;

namespace Modulo_Tellenex.Views
{
    public class Templates
    {
        /// <summary>
        /// Ids 0 to 4 are the only known ones; any other id falls back to None in both lookups
        /// below.
        /// </summary>
        private static Dictionary<int, Template> TemplateViews = new Dictionary<int, Template>
        {
            { 0, Template.None },
            { 1, Template.Icon_TituloFecha},
            { 2, Template.FolderFila},
            { 3, Template.Fecha_Titulo },
            { 4, Template.Imagen_TituloFecha }
        };

        public static Template GetTemplate(int templateId)
        {
            if (!TemplateViews.ContainsKey(templateId))
                return Template.None;
            else
                return TemplateViews[templateId];
        }

        /// <summary>
        /// Only the three node layouts build a card; None and FolderFila return null.
        /// </summary>
        public static ContentView GetView(Template template, NodoModel nodo)
        {
            switch (template)
            {
                case Template.Icon_TituloFecha:
                    return new TarjetaNodo_Icon_TituloFecha(nodo);
                case Template.Fecha_Titulo:
                    return new TarjetaFecha_Titulo(nodo);
                case Template.Imagen_TituloFecha:
                    return new TarjetaImagen_TitloFecha(nodo);
                default:
                    return null;
            }
        }

        /// <summary>
        /// FolderFila is the only layout with a folder card; every other template returns null.
        /// </summary>
        public static ContentView GetView(Template template, CarpetaModel carpeta)
        {
            switch(template)
            {
                case Template.FolderFila:
                    return new TarjetaCarpeta(carpeta);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same lookup as GetTemplate, then the node overload: id 3 gives a Fecha_Titulo card,
        /// while id 2 (FolderFila) or an unknown id gives null.
        /// </summary>
        public static ContentView GetView(int templateId, NodoModel nodo)
        {
            return GetView(
                TemplateViews.ContainsKey(templateId) ? TemplateViews[templateId] : Template.None, 
                nodo);
        }
    }
}
