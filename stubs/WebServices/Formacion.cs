// Stand-in for the school's web services (servers that can't be had here): Formación, the training
// courses (/project/WebServices/) and the Activatie feed (/web/formacion_json.php). Sign-in issues a
// token kept in memory; courses, enrolments and notifications are computed for the user of the token
// from Data/formacion/, and new enrolments are kept in memory.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace WebServices
{
    static class Formacion
    {
        static readonly string[] camposUsuario =
        {
            "id", "nombre", "apellidos", "direccion", "poblacion", "provincia", "titulacion", "email",
            "telefono", "imagen", "id_Colegio"
        };

        static readonly string[] camposDetalle =
        {
            "titulo", "descripcion", "objetivos", "programa", "requisitos", "tipoActividad", "areaTematica",
            "modalidad", "lugarCelebracion", "horasLectivas", "imagen", "adjunto", "adjuntoNombre", "url"
        };

        static readonly string[] camposNotificacion = { "id", "titulo", "mensaje", "bodyApp", "topic", "Fecha", "idC", "idPb", "idNodo" };

        static List<JsonObject> usuarios;
        static List<JsonObject> cursos;
        static List<JsonObject> notificaciones;
        static List<JsonObject> activatie;
        static readonly ConcurrentDictionary<string, JsonObject> tokens = new ConcurrentDictionary<string, JsonObject>();
        /// <summary>User id → (course id → "pendiente" or "confirmado").</summary>
        static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> inscripciones =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();

        internal static void Mapear(IEndpointRouteBuilder app)
        {
            usuarios = Datos.Lista("formacion/usuarios.json");
            cursos = Datos.Lista("formacion/cursos.json");
            notificaciones = Datos.Lista("formacion/notificaciones.json");
            activatie = Datos.Lista("formacion/activatie.json");
            foreach (var u in usuarios)
            {
                var suyas = new ConcurrentDictionary<string, string>();
                foreach (var par in (u["inscripciones"] as JsonObject) ?? new JsonObject())
                {
                    suyas[par.Key] = Datos.Texto(u["inscripciones"], par.Key);
                }
                inscripciones[Datos.Texto(u, "id")] = suyas;
            }

            var ws = app.MapGroup("/project/WebServices");
            ws.MapPost("/loginApp.aspx", Login);
            ws.MapGet("/GetUsuario.aspx", (HttpRequest r) => ConUsuario(r, GetUsuario));
            ws.MapGet("/GetNodos.aspx", (HttpRequest r) => ConUsuario(r, u => Cursos(u, false)));
            ws.MapGet("/GetMisCursos.aspx", (HttpRequest r) => ConUsuario(r, u => Cursos(u, true)));
            ws.MapGet("/GetCurso.aspx", (HttpRequest r) => ConUsuario(r, u => GetCurso(u, r.Query["idC"].ToString(), r.Query["idPb"].ToString())));
            ws.MapGet("/SetInscripcion.aspx", (HttpRequest r) => ConUsuario(r, u => SetInscripcion(u, r.Query["idC"].ToString(), r.Query["idPb"].ToString())));
            ws.MapGet("/GetNotificaciones.aspx", (HttpRequest r) => ConUsuario(r, GetNotificaciones));
            app.MapGet("/web/formacion_json.php", Activatie);
        }

        /// <summary>Form user and pass: 200 with {id, token}, 401 otherwise.</summary>
        static async Task<IResult> Login(HttpRequest r)
        {
            string token = await Datos.IniciarSesion(r, usuarios, tokens);
            if (token == null)
            {
                return Results.StatusCode(401);
            }
            return Datos.Json(new JsonObject { ["id"] = Datos.Texto(tokens[token], "id"), ["token"] = token });
        }

        /// <summary>Runs the answer for the user of the query's token; 401 for an unknown token.</summary>
        static IResult ConUsuario(HttpRequest r, Func<JsonObject, IResult> respuesta)
        {
            string token = r.Query["token"].ToString();
            return tokens.TryGetValue(token, out var usuario) ? respuesta(usuario) : Results.StatusCode(401);
        }

        static IResult GetUsuario(JsonObject usuario)
        {
            var salida = new JsonObject();
            foreach (string campo in camposUsuario)
            {
                salida[campo] = Datos.Texto(usuario, campo);
            }
            return Datos.Json(salida);
        }

        static string Inscripcion(JsonObject usuario, JsonObject curso)
        {
            var suyas = inscripciones.GetOrAdd(Datos.Texto(usuario, "id"), _ => new ConcurrentDictionary<string, string>());
            return suyas.TryGetValue(Datos.Texto(curso, "id"), out string estado) ? estado : "no";
        }

        /// <summary>Every course, or only the user's (enrolled, pending or confirmed), soonest deadline
        /// first, each with this user's enrolment state.</summary>
        static IResult Cursos(JsonObject usuario, bool soloLosSuyos)
        {
            var lista = cursos
                .Where(c => !soloLosSuyos || Inscripcion(usuario, c) != "no")
                .OrderBy(c => Datos.Fecha(Datos.Texto(c, "fechaLimite")))
                .Select(c => (JsonNode)new JsonObject
                {
                    ["id"] = Datos.Texto(c, "id"),
                    ["idPb"] = Datos.Texto(c, "idPb"),
                    ["Titulo"] = Datos.Texto(c, "titulo"),
                    ["Contenido"] = Datos.Texto(c, "resumen"),
                    ["Categoria"] = Datos.Texto(c, "categoria"),
                    ["Imagen"] = Datos.Texto(c, "imagen"),
                    ["Adjunto"] = Datos.Texto(c, "adjunto"),
                    ["AdjuntoNombre"] = Datos.Texto(c, "adjuntoNombre"),
                    ["Url"] = Datos.Texto(c, "url"),
                    ["FechaLimite"] = Datos.Texto(c, "fechaLimite"),
                    ["FechaFin"] = Datos.Texto(c, "fechaFin"),
                    ["Inscripcion"] = Inscripcion(usuario, c)
                });
            return Datos.Json(new JsonArray(lista.ToArray()));
        }

        /// <summary>The course whose id is idC and whose publication is idPb (each only when given).</summary>
        static JsonObject Buscar(string idC, string idPb)
        {
            if (idC == "" && idPb == "")
            {
                return null;
            }
            return cursos.FirstOrDefault(c => (idC == "" || Datos.Texto(c, "id") == idC) && (idPb == "" || Datos.Texto(c, "idPb") == idPb));
        }

        /// <summary>The course's detail with prices precio1..6/descripcion1..6 and this user's enrolment;
        /// 404 for a course the data doesn't have. Empty dates are left out.</summary>
        static IResult GetCurso(JsonObject usuario, string idC, string idPb)
        {
            var curso = Buscar(idC, idPb);
            if (curso == null)
            {
                return Results.NotFound();
            }
            var salida = new JsonObject { ["idPb"] = Datos.Texto(curso, "idPb"), ["idC"] = Datos.Texto(curso, "id") };
            foreach (string campo in camposDetalle)
            {
                salida[campo] = Datos.Texto(curso, campo);
            }
            foreach (string campo in new[] { "fechaInicio", "fechaFin", "fechaLimite" })
            {
                if (Datos.Texto(curso, campo) != "")
                {
                    salida[campo] = Datos.Texto(curso, campo);
                }
            }
            var precios = (curso["precios"] as JsonArray) ?? new JsonArray();
            var tabla = new JsonObject();
            for (int i = 1; i <= 6; i++)
            {
                tabla["precio" + i] = i <= precios.Count ? Datos.Texto(precios[i - 1], "precio") : "";
                tabla["descripcion" + i] = i <= precios.Count ? Datos.Texto(precios[i - 1], "descripcion") : "";
            }
            salida["precios"] = tabla;
            salida["Inscripcion"] = Inscripcion(usuario, curso);
            return Datos.Json(salida);
        }

        /// <summary>Enrols the user in the course (idC, else idPb): pending until the school confirms it;
        /// an existing enrolment stays as it is. 404 for a course the data doesn't have.</summary>
        static IResult SetInscripcion(JsonObject usuario, string idC, string idPb)
        {
            var curso = idC != "" ? Buscar(idC, "") : Buscar("", idPb);
            if (curso == null)
            {
                return Results.NotFound();
            }
            var suyas = inscripciones.GetOrAdd(Datos.Texto(usuario, "id"), _ => new ConcurrentDictionary<string, string>());
            string estado = suyas.GetOrAdd(Datos.Texto(curso, "id"), "pendiente");
            return Datos.Json(new JsonObject { ["idC"] = Datos.Texto(curso, "id"), ["idPb"] = Datos.Texto(curso, "idPb"), ["Inscripcion"] = estado });
        }

        /// <summary>The notifications of the user's topics (general, usuario_ID, colegio_ID and curso_ID
        /// of each of the user's courses), newest first.</summary>
        static IResult GetNotificaciones(JsonObject usuario)
        {
            var temas = new HashSet<string> { "general", "usuario_" + Datos.Texto(usuario, "id"), "colegio_" + Datos.Texto(usuario, "id_Colegio") };
            foreach (var curso in cursos.Where(c => Inscripcion(usuario, c) != "no"))
            {
                temas.Add("curso_" + Datos.Texto(curso, "id"));
            }
            var lista = notificaciones
                .Where(n => temas.Contains(Datos.Texto(n, "topic")))
                .OrderByDescending(n => Datos.Fecha(Datos.Texto(n, "Fecha")))
                .Select(n =>
                {
                    var salida = new JsonObject();
                    foreach (string campo in camposNotificacion)
                    {
                        salida[campo] = Datos.Texto(n, campo);
                    }
                    return (JsonNode)salida;
                });
            return Datos.Json(new JsonArray(lista.ToArray()));
        }

        /// <summary>The Activatie feed: {curso: [...]} by end of publication, soonest first.</summary>
        static IResult Activatie()
        {
            var lista = activatie
                .OrderBy(c => Datos.Fecha(Datos.Texto(c, "fecha_fin_publicacion")))
                .Select(c => c.DeepClone());
            return Datos.Json(new JsonObject { ["curso"] = new JsonArray(lista.ToArray()) });
        }
    }
}
