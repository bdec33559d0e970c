/*
 * Checks the fixed lookup tables in the Tellenex module. Three category keys count as public.
 * Icons and names are kept in separate tables, and an unknown key gives an empty string from
 * either table. Numeric template ids map to Template values, and any id outside 1–4 gives
 * Template.None instead of an error.
 */
using Modulo_Tellenex.Configuration;
using Modulo_Tellenex.Views;
using Xunit;

namespace AppColegio.Tests.Rules
{
    // Modulo_Tellenex Configuration.Categorias and Views.Templates: the tables the home card and listings read.
    public class TellenexConfigurationTests
    {
        [Theory]
        [InlineData("novedades", true)]
        [InlineData("21", true)]
        [InlineData("18", true)]
        [InlineData("19", false)]
        [InlineData("agenda", false)]
        public void IsCategoriaPublica_OnlyNovedades21And18(string categoria, bool expected)
        {
            // "19" is a known category (it has an icon), yet it is not public. Being known and
            // being public are separate rules.
            Assert.Equal(expected, Categorias.IsCategoriaPublica(categoria));
        }

        [Theory]
        [InlineData("19", "fa-graduation-cap")]
        [InlineData("agenda", "fa-calendar")]
        [InlineData("999", "")]
        public void GetIcon_KnownKeyGivesIcon_UnknownGivesEmpty(string key, string expected)
        {
            // An unknown key gives an empty string, not null.
            Assert.Equal(expected, Categorias.GetIcon(key));
        }

        [Theory]
        [InlineData("18", "Consultas")]
        [InlineData("agenda", "Agenda")]
        [InlineData("19", "")] // has an icon but no name
        [InlineData("999", "")]
        public void GetNombre_KnownKeyGivesName_UnknownGivesEmpty(string key, string expected)
        {
            // The name table is separate from the icon table, so a key can appear in one and not
            // the other.
            Assert.Equal(expected, Categorias.GetNombre(key));
        }

        [Theory]
        [InlineData(0, Template.None)]
        [InlineData(1, Template.Icon_TituloFecha)]
        [InlineData(2, Template.FolderFila)]
        [InlineData(3, Template.Fecha_Titulo)]
        [InlineData(4, Template.Imagen_TituloFecha)]
        [InlineData(5, Template.None)]
        [InlineData(-1, Template.None)]
        public void GetTemplate_MapsIdsAndUnknownIsNone(int id, Template expected)
        {
            // Ids 1–4 each map to a template. 0, 5 and -1 all give None without throwing.
            Assert.Equal(expected, Templates.GetTemplate(id));
        }
    }
}
