// Stand-in for the school's web services (servers that can't be had here): Tellenex, the school's
// news, folders and agenda (wsread_e.aspx), and the publicity page. Answers are computed from
// Data/tellenex/ for each request's filters.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace WebServices
{
    static class Tellenex
    {
        static readonly string[] camposNodo =
        {
            "id", "Titulo", "Contenido", "Imagen", "Adjunto", "AdjuntoNombre", "Etiqueta",
            "Categoria", "CategoriaPadre", "Url", "FechaInicio", "FechaFin", "FechaAgenda"
        };

        static List<JsonObject> nodos;
        static Dictionary<string, JsonObject> carpetas;

        internal static void Mapear(IEndpointRouteBuilder app)
        {
            nodos = Datos.Lista("tellenex/nodos.json");
            carpetas = Datos.Lista("tellenex/carpetas.json").ToDictionary(c => Datos.Texto(c, "id"));

            app.MapGet("/views/WebServices/wsread_e.aspx", (HttpRequest r) => Leer(r.Query));
            app.MapGet("/images/app/publi.html", () => Datos.Pagina("tellenex/publi.html"));
            app.MapGet("/images/app/{sede}/publi.html", (string sede) => Datos.Pagina("tellenex/publi.html"));
        }

        /// <summary>arbol=ID gives that folder; param7 one node; otherwise the nodes that pass every
        /// filter given: param5 (category and what lies below it), param6 (child category, the same),
        /// param4 (text in the title or the tag), param8=agenda (nodes with an agenda date, by that
        /// date), at most param3 of them. Without agenda the newest come first.</summary>
        static IResult Leer(IQueryCollection q)
        {
            if (q.ContainsKey("arbol"))
            {
                return Arbol(q["arbol"].ToString());
            }

            if (q.ContainsKey("param7"))
            {
                string id = q["param7"].ToString();
                return Datos.Json(new JsonArray(nodos.Where(n => Datos.Texto(n, "id") == id).Select(Salida).ToArray()));
            }

            IEnumerable<JsonObject> lista = nodos;
            string categoria = q["param5"].ToString();
            string hijo = q["param6"].ToString();
            string buscar = Datos.Normalizar(q["param4"].ToString()).Trim();
            bool agenda = q["param8"].ToString() == "agenda";

            if (categoria != "")
            {
                lista = lista.Where(n => Ruta(Datos.Texto(n, "Categoria")).Any(c => c == categoria));
            }
            if (hijo != "")
            {
                lista = lista.Where(n => Ruta(Datos.Texto(n, "Categoria")).Any(c => c == hijo));
            }
            if (buscar != "")
            {
                lista = lista.Where(n => Datos.Normalizar(Datos.Texto(n, "Titulo")).Contains(buscar)
                    || Datos.Normalizar(Datos.Texto(n, "Etiqueta")).Contains(buscar));
            }
            if (agenda)
            {
                lista = lista.Where(n => Datos.Fecha(Datos.Texto(n, "FechaAgenda")) != DateTime.MinValue)
                    .OrderBy(n => Datos.Fecha(Datos.Texto(n, "FechaAgenda")));
            }
            else
            {
                lista = lista.OrderByDescending(n => Datos.Fecha(Datos.Texto(n, "FechaInicio")));
            }
            if (int.TryParse(q["param3"].ToString(), out int maximo) && maximo > 0)
            {
                lista = lista.Take(maximo);
            }
            return Datos.Json(new JsonArray(lista.Select(Salida).ToArray()));
        }

        /// <summary>{ruta: the folders from the top down to this one, subcarpetas: the folders right
        /// below it, nodos: the nodes in it}; 404 for a folder the data doesn't have.</summary>
        static IResult Arbol(string id)
        {
            if (!carpetas.ContainsKey(id))
            {
                return Results.NotFound();
            }
            var ruta = Ruta(id).AsEnumerable().Reverse().Select(c => (JsonNode)Carpeta(c));
            var subcarpetas = carpetas.Values.Where(c => Datos.Texto(c, "padre") == id).Select(c => (JsonNode)Carpeta(Datos.Texto(c, "id")));
            var enCarpeta = nodos.Where(n => Datos.Texto(n, "Categoria") == id)
                .OrderByDescending(n => Datos.Fecha(Datos.Texto(n, "FechaInicio")))
                .Select(Salida);
            return Datos.Json(new JsonObject
            {
                ["ruta"] = new JsonArray(ruta.ToArray()),
                ["subcarpetas"] = new JsonArray(subcarpetas.ToArray()),
                ["nodos"] = new JsonArray(enCarpeta.ToArray())
            });
        }

        static JsonObject Carpeta(string id)
        {
            return new JsonObject { ["id"] = id, ["nombre"] = Datos.Texto(carpetas[id], "nombre") };
        }

        /// <summary>The folder and those above it, from the folder itself up to the top category.</summary>
        static List<string> Ruta(string id)
        {
            var ruta = new List<string>();
            while (id != "" && carpetas.ContainsKey(id) && !ruta.Contains(id))
            {
                ruta.Add(id);
                id = Datos.Texto(carpetas[id], "padre");
            }
            return ruta;
        }

        /// <summary>A node as the service sends it: CategoriaPadre is the top category of its folder.</summary>
        static JsonNode Salida(JsonObject nodo)
        {
            var salida = new JsonObject();
            foreach (string campo in camposNodo)
            {
                if (campo == "CategoriaPadre")
                {
                    var ruta = Ruta(Datos.Texto(nodo, "Categoria"));
                    salida[campo] = ruta.Count > 0 ? ruta[ruta.Count - 1] : Datos.Texto(nodo, "Categoria");
                }
                else
                {
                    salida[campo] = Datos.Texto(nodo, campo);
                }
            }
            return salida;
        }
    }
}
