// Stand-in for the school's web services (servers that can't be had here): GalvaTor, the members'
// portal. Sign-in issues a token kept in memory; the member's record, the portal pages and the mail
// outbox (a file in Server.StateDir) are computed from Data/galvator/ and that token.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace WebServices
{
    static class GalvaTor
    {
        static readonly string[] camposFicha =
        {
            "numColegiado", "nombre", "emailGeneral", "emailVentanaUnica", "situacion", "direccion",
            "poblacion", "tlfParticular", "tlfOficina", "tlfMovil", "imagen"
        };

        const string PaginaLogin = "https://portal.example/login.asp";

        static List<JsonObject> colegiados;
        static readonly ConcurrentDictionary<string, JsonObject> tokens = new ConcurrentDictionary<string, JsonObject>();
        static readonly object cerrojoCorreo = new object();

        internal static void Mapear(IEndpointRouteBuilder app)
        {
            colegiados = Datos.Lista("galvator/colegiados.json");

            app.MapPost("/application/loginApp", Login);
            app.MapGet("/application/datospersonales.aspx", (HttpRequest r) => DatosPersonales(r.Query["token"].ToString()));
            app.MapPost("/application/enviaremail.aspx", EnviarEmail);
            app.MapGet("/application/redireccion", (HttpRequest r) => Redireccion(r.Query["token"].ToString(), r.Query["url"].ToString()));
            app.MapGet("/login.asp", () => Datos.Pagina("galvator/login.html"));
            app.MapGet("/application/colegio/{pagina}", (string pagina) =>
                Regex.IsMatch(pagina, "^[a-z0-9_-]+\\.html$") ? Datos.Pagina("galvator/colegio/" + pagina) : Results.NotFound());
        }

        /// <summary>Form user and pass: 200 with a new token as the whole body, 401 otherwise.</summary>
        static async Task<IResult> Login(HttpRequest r)
        {
            string token = await Datos.IniciarSesion(r, colegiados, tokens);
            if (token == null)
            {
                return Results.StatusCode(401);
            }
            return Results.Text(token, "text/plain; charset=utf-8");
        }

        static JsonObject PorToken(string token)
        {
            return token != null && tokens.TryGetValue(token, out var colegiado) ? colegiado : null;
        }

        /// <summary>The record of the member the token belongs to; 401 for an unknown token.</summary>
        static IResult DatosPersonales(string token)
        {
            var colegiado = PorToken(token);
            if (colegiado == null)
            {
                return Results.StatusCode(401);
            }
            var ficha = new JsonObject();
            foreach (string campo in camposFicha)
            {
                ficha[campo] = Datos.Texto(colegiado, campo);
            }
            return Datos.Json(ficha);
        }

        /// <summary>Form nombrecol, codcol, email, cuerpo: the mail goes to the outbox (200); 400 when
        /// a field is missing or empty.</summary>
        static async Task<IResult> EnviarEmail(HttpRequest r)
        {
            var correo = new JsonObject { ["fecha"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) };
            foreach (string campo in new[] { "nombrecol", "codcol", "email", "cuerpo" })
            {
                string valor = await Datos.Campo(r, campo);
                if (string.IsNullOrWhiteSpace(valor))
                {
                    return Results.BadRequest();
                }
                correo[campo] = valor;
            }
            lock (cerrojoCorreo)
            {
                File.AppendAllText(Server.OutboxFile, Datos.JsonTexto(correo) + "\n", new UTF8Encoding(false));
            }
            return Results.Ok();
        }

        /// <summary>The portal page that url names (Data/galvator/portal/URL.html) filled for the member
        /// of the token; without a valid token, a redirect to the portal's login.asp.</summary>
        static IResult Redireccion(string token, string url)
        {
            var colegiado = PorToken(token);
            if (colegiado == null)
            {
                return Results.Redirect(PaginaLogin);
            }
            url = url.Trim('/');
            if (!Regex.IsMatch(url, "^[A-Za-z0-9_-]+(/[A-Za-z0-9_-]+)*$") || !File.Exists(Datos.Ruta("galvator/portal/" + url + ".html")))
            {
                return Results.NotFound();
            }

            var filas = new StringBuilder();
            decimal total = 0;
            var recibos = (colegiado["recibos"] as JsonArray) ?? new JsonArray();
            var es = new CultureInfo("es-ES");
            foreach (var recibo in recibos)
            {
                decimal importe = decimal.TryParse(Datos.Texto(recibo, "importe"), NumberStyles.Number, es, out decimal i) ? i : 0;
                total += importe;
                filas.Append("<tr><td>" + WebUtility.HtmlEncode(Datos.Texto(recibo, "fecha")) + "</td><td>"
                    + WebUtility.HtmlEncode(Datos.Texto(recibo, "concepto")) + "</td><td>" + importe.ToString("N2", es) + "</td></tr>\n");
            }
            var extra = new Dictionary<string, string>
            {
                ["recibos"] = filas.ToString(),
                ["total"] = total.ToString("N2", es),
                ["numRecibos"] = recibos.Count.ToString()
            };
            return Datos.Html(Datos.Rellenar(Datos.LeerPagina("galvator/portal/" + url + ".html"), colegiado, extra));
        }
    }
}
