/*
 * Checks how server JSON becomes course, course-detail and notification models. An Inscripcion
 * string is turned into a numeric Estado by exact match. Dates are read day first, and a date that
 * is absent stays DateTime.MinValue. Prices are read into a fixed six-slot array. Failures are
 * handled differently per model: an unreadable date makes InfoCursoModel.FromJson return null,
 * while NotificacionModel keeps the notification. A token that is not an object gives null.
 */
using System;
using Modulo_Formacion.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppColegio.Tests.Rules
{
    // Modulo_Formacion Models: CursoModel.ParseFromJson, InfoCursoModel.FromJson with PrecioInfo.ParseJson,
    // NotificacionModel.FromJson.
    public class FormacionModelTests
    {
        /// <summary>
        /// "no" → 0, "pendiente" → 1, "confirmado" → 2. The "Confirmado" row shows that case
        /// matters, and an unmatched value gives 0, the same as "no".
        /// </summary>
        [Theory]
        [InlineData("no", 0)]
        [InlineData("pendiente", 1)]
        [InlineData("confirmado", 2)]
        [InlineData("Confirmado", 0)]
        public void CursoModel_InscripcionGivesEstado(string inscripcion, int estado)
        {
            // Only id and Inscripcion are present, so every other absent key must be tolerated.
            var curso = CursoModel.ParseFromJson(new JObject { ["id"] = "9", ["Inscripcion"] = inscripcion });

            Assert.Equal(estado, curso.Estado);
        }

        [Fact]
        public void CursoModel_ReadsFieldsAndSpanishDates()
        {
            var curso = CursoModel.ParseFromJson(JObject.Parse(
                @"{""id"":""9"",""idPb"":""4"",""Titulo"":""Excel"",""FechaLimite"":""05/03/2020"",""FechaFin"":""20/03/2020""}"));

            Assert.Equal("9", curso.Id);
            Assert.Equal("4", curso.IdPb);
            Assert.Equal("Excel", curso.Titulo);
            // "05/03/2020" must give 5 March, not 3 May, so the date is read as day/month/year.
            Assert.Equal(new DateTime(2020, 3, 5), curso.FechaLimite);
            Assert.Equal(new DateTime(2020, 3, 20), curso.FechaFin);
            Assert.Equal("icon.png", curso.Imagen); // no image: the bundled icon
        }

        [Fact]
        public void CursoModel_MissingDateStaysMinValue()
        {
            // FechaLimite is present and FechaFin is absent. The absent date stays at its default
            // instead of failing the parse.
            var curso = CursoModel.ParseFromJson(JObject.Parse(@"{""id"":""9"",""FechaLimite"":""05/03/2020""}"));

            Assert.Equal(new DateTime(2020, 3, 5), curso.FechaLimite);
            Assert.Equal(DateTime.MinValue, curso.FechaFin);
        }

        [Fact]
        public void InfoCursoModel_ReadsFieldsDatesStateAndPrices()
        {
            // Unlike CursoModel, this parser takes a JSON string, and its keys differ in case
            // (idC, titulo, fechaInicio).
            var curso = InfoCursoModel.FromJson(
                @"{""idC"":""9"",""idPb"":""4"",""titulo"":""Excel"",""fechaInicio"":""05/03/2020"",""Inscripcion"":""pendiente"",
                   ""precios"":{""precio1"":""10"",""descripcion1"":""Colegiados"",""precio3"":""30""}}");

            Assert.Equal("9", curso.IdC);
            Assert.Equal("4", curso.IdPb);
            Assert.Equal("Excel", curso.Titulo);
            Assert.Equal(new DateTime(2020, 3, 5), curso.FechaInicio);
            Assert.Equal(DateTime.MinValue, curso.FechaFin);
            Assert.Equal(1, curso.Estado);
            // There are six slots whatever the input holds. precio1 lands in index 0 and precio3
            // in index 2, so precioN fills slot N-1. The missing precio2 leaves slot 1 as an
            // object whose Precio is null.
            Assert.Equal(6, curso.Precios.Length);
            Assert.Equal("10", curso.Precios[0].Precio);
            Assert.Equal("Colegiados", curso.Precios[0].Descripcion);
            Assert.Null(curso.Precios[1].Precio);
            Assert.Equal("30", curso.Precios[2].Precio);
        }

        [Theory]
        [InlineData("no", 0)]
        [InlineData("pendiente", 1)]
        [InlineData("confirmado", 2)]
        [InlineData("Confirmado", 0)]
        public void InfoCursoModel_InscripcionGivesEstado(string inscripcion, int estado)
        {
            Assert.Equal(estado, InfoCursoModel.FromJson(new JObject { ["Inscripcion"] = inscripcion }.ToString()).Estado);
        }

        [Fact]
        public void InfoCursoModel_WithoutPreciosHasNoPrices()
        {
            // With no precios key, Precios is null rather than six empty slots.
            Assert.Null(InfoCursoModel.FromJson(@"{""idC"":""9""}").Precios);
        }

        [Fact]
        public void InfoCursoModel_UnparseableDateGivesNull()
        {
            // An unreadable date makes the whole result null. Compare an absent date, which only
            // leaves MinValue.
            Assert.Null(InfoCursoModel.FromJson(@"{""idC"":""9"",""fechaFin"":""mañana""}"));
        }

        [Fact]
        public void PrecioInfo_NotAnObjectGivesSixEmptySlots()
        {
            // A price value that is not an object still yields six slots, but each slot is itself
            // null.
            var precios = PrecioInfo.ParseJson(new JValue("10"));

            Assert.Equal(6, precios.Length);
            Assert.All(precios, Assert.Null);
        }

        /// <summary>
        /// A "0" id and an absent key both become an empty string, and any other id is copied
        /// through unchanged.
        /// </summary>
        [Theory]
        [InlineData("0", "")]
        [InlineData(null, "")] // keys absent
        [InlineData("12", "12")]
        public void NotificacionModel_ZeroOrMissingIdsBecomeEmpty(string id, string expected)
        {
            var json = new JObject { ["id"] = "1" };
            // The null row leaves the three keys out of the JSON entirely; it does not set them to
            // JSON null.
            if (id != null)
            {
                json["idC"] = id;
                json["idPb"] = id;
                json["idNodo"] = id;
            }

            var n = NotificacionModel.FromJson(json);

            Assert.Equal(expected, n.IdCurso);
            Assert.Equal(expected, n.IdPublicacion);
            Assert.Equal(expected, n.IdNodo);
        }

        [Fact]
        public void NotificacionModel_MapsServerKeys()
        {
            // Server keys map to differently named properties (bodyApp → Asunto, topic → Canal),
            // and Fecha carries a time as well, read day first.
            var n = NotificacionModel.FromJson(JObject.Parse(
                @"{""id"":""3"",""titulo"":""Aviso"",""mensaje"":""Texto"",""bodyApp"":""Asunto"",""topic"":""general"",""Fecha"":""05/03/2020 10:30""}"));

            Assert.Equal("3", n.Id);
            Assert.Equal("Aviso", n.Titulo);
            Assert.Equal("Texto", n.Mensaje);
            Assert.Equal("Asunto", n.Asunto);
            Assert.Equal("general", n.Canal);
            Assert.Equal(new DateTime(2020, 3, 5, 10, 30, 0), n.Fecha);
        }

        [Fact]
        public void NotificacionModel_BadDateKeepsTheNotification()
        {
            // Unlike InfoCursoModel, a bad Fecha only leaves MinValue and the rest of the
            // notification is kept.
            var n = NotificacionModel.FromJson(JObject.Parse(@"{""id"":""3"",""Fecha"":""ayer""}"));

            Assert.Equal("3", n.Id);
            Assert.Equal(DateTime.MinValue, n.Fecha);
        }

        [Fact]
        public void NotificacionModel_NotAnObjectGivesNull()
        {
            Assert.Null(NotificacionModel.FromJson(new JValue(5)));
        }
    }
}
