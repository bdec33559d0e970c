/*
 * Checks how Tellenex content JSON becomes nodes and folders. String fields whose keys are absent
 * become empty strings rather than null. Malformed input gives an empty list or an empty folder
 * instead of an exception. A folder takes its own id and name from the last entry of its path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Modulo_Tellenex.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppColegio.Tests.Rules
{
    // Modulo_Tellenex Models: NodoModel.ParseJsonArray / ParseNodoJson and CarpetaModel.ParseJson. The two
    // array parsers are private, so they are reached by reflection.
    public class TellenexModelTests
    {
        /// <summary>
        /// The private method is looked up by name. If it is renamed, GetMethod returns null and
        /// the Invoke call throws. An exception raised inside the method would come out wrapped in
        /// a TargetInvocationException, so tests expecting empty results also show that the method
        /// does not throw.
        /// </summary>
        static List<NodoModel> ParseJsonArray(string json) =>
            (List<NodoModel>)typeof(NodoModel).GetMethod("ParseJsonArray", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { json });

        static CarpetaModel ParseCarpeta(string json) =>
            (CarpetaModel)typeof(CarpetaModel).GetMethod("ParseJson", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { json });

        [Fact]
        public void ParseJsonArray_ReadsEachNodeAndMissingKeysAreEmpty()
        {
            // The second node carries only an id. FechaAgenda is kept as the raw string, not
            // parsed into a date.
            var nodos = ParseJsonArray(@"[{""id"":""30"",""Titulo"":""Acta"",""Categoria"":""4"",""Url"":""http://x.example/"",""FechaAgenda"":""05/03/2020""},{""id"":""31""}]");

            Assert.Equal(new[] { "30", "31" }, nodos.Select(n => n.Id));
            Assert.Equal("Acta", nodos[0].Titulo);
            Assert.Equal("4", nodos[0].Categoria);
            Assert.Equal("http://x.example/", nodos[0].Url);
            Assert.Equal("05/03/2020", nodos[0].FechaAgenda);
            Assert.Equal("", nodos[1].Titulo);
            Assert.Equal("", nodos[1].Imagen);
        }

        /// <summary>
        /// An empty string, truncated JSON, and an array whose item is not an object all give an
        /// empty list.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("[{\"id\":")]
        [InlineData("[5]")]
        public void ParseJsonArray_MalformedGivesEmptyList(string json)
        {
            Assert.Empty(ParseJsonArray(json));
        }

        [Fact]
        public void ParseNodoJson_ReadsFieldsAndMissingKeysAreEmpty()
        {
            var nodo = NodoModel.ParseNodoJson(JObject.Parse(@"{""id"":""30"",""Contenido"":""<p>Hola</p>"",""Adjunto"":""http://x.example/a.pdf""}"));

            Assert.Equal("30", nodo.Id);
            Assert.Equal("<p>Hola</p>", nodo.Contenido);
            Assert.Equal("http://x.example/a.pdf", nodo.Adjunto);
            Assert.Equal("", nodo.Titulo);
            Assert.Equal("", nodo.Url);
        }

        [Fact]
        public void ParseNodoJson_NotAnObjectGivesNull()
        {
            // A token that is not an object gives null.
            Assert.Null(NodoModel.ParseNodoJson(new JValue(5)));
        }

        [Fact]
        public void CarpetaParseJson_ReadsPathSubfoldersAndNodes()
        {
            var c = ParseCarpeta(@"{""ruta"":[{""id"":""1"",""nombre"":""Inicio""},{""id"":""5"",""nombre"":""Actas""}],
                ""subcarpetas"":[{""id"":""7"",""nombre"":""2020""}],""nodos"":[{""id"":""30"",""Titulo"":""Acta""}]}");

            // The path [1 Inicio, 5 Actas] gives Id "5" and Nombre "Actas", and both entries stay
            // in Padres.
            Assert.Equal("5", c.Id);
            Assert.Equal("Actas", c.Nombre);
            Assert.Equal(new[] { "1", "5" }, c.Padres.Select(p => p.Id)); // ends with the folder itself
            Assert.Equal("2020", Assert.Single(c.Hijos).Nombre);
            Assert.Equal("Acta", Assert.Single(c.Nodos).Titulo);
        }

        [Fact]
        public void CarpetaParseJson_EmptyGivesEmptyFolder()
        {
            // An empty input still gives a folder: Id is null and the three lists are empty, not
            // null.
            var c = ParseCarpeta("");

            Assert.Null(c.Id);
            Assert.Empty(c.Padres);
            Assert.Empty(c.Hijos);
            Assert.Empty(c.Nodos);
        }

        [Fact]
        public void CarpetaParseJson_KeepsWhatWasReadBeforeAMissingPart()
        {
            // Only ruta is present. Its folder data is kept, and the absent subcarpetas and nodos
            // leave empty lists.
            var c = ParseCarpeta(@"{""ruta"":[{""id"":""5"",""nombre"":""Actas""}]}");

            Assert.Equal("Actas", c.Nombre);
            Assert.Single(c.Padres);
            Assert.Empty(c.Hijos);
        }
    }
}
