// Stand-in for the school's web services (servers that can't be had here): reading the shipped data
// files (Data/, next to the assembly) and the helpers the answers share.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;

namespace WebServices
{
    static class Datos
    {
        static readonly JsonDocumentOptions lectura = new JsonDocumentOptions
        {
            CommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        static readonly JsonSerializerOptions escritura = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        static readonly string[] formatosFecha = { "dd/MM/yyyy", "dd/MM/yyyy HH:mm", "dd/MM/yyyy HH:mm:ss" };

        internal static string Carpeta
        {
            get
            {
                string junto = Path.Combine(AppContext.BaseDirectory, "Data");
                if (Directory.Exists(junto))
                {
                    return junto;
                }
                return Path.Combine(Path.GetDirectoryName(typeof(Datos).Assembly.Location) ?? ".", "Data");
            }
        }

        internal static string Ruta(string relativa)
        {
            return Path.Combine(Carpeta, relativa.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>A JSON array of objects from Data/ (the leading // comment is skipped).</summary>
        internal static List<JsonObject> Lista(string relativa)
        {
            var lista = (JsonArray)JsonNode.Parse(File.ReadAllText(Ruta(relativa)), null, lectura);
            return lista.Select(n => (JsonObject)n).ToList();
        }

        /// <summary>
        /// The form's user and pass checked against the accounts (the user without regard to case);
        /// the account found gets a new token, kept in tokens. Null when none matches.
        /// </summary>
        internal static async Task<string> IniciarSesion(HttpRequest r, List<JsonObject> cuentas, ConcurrentDictionary<string, JsonObject> tokens)
        {
            string user = await Campo(r, "user");
            string pass = await Campo(r, "pass");
            var cuenta = cuentas.FirstOrDefault(c =>
                user != "" && string.Equals(Texto(c, "user"), user.Trim(), StringComparison.OrdinalIgnoreCase)
                && Texto(c, "pass") == pass);
            if (cuenta == null)
            {
                return null;
            }
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = cuenta;
            return token;
        }

        /// <summary>A field as text; "" when it is missing or null.</summary>
        internal static string Texto(JsonNode nodo, string campo)
        {
            JsonNode valor = nodo?[campo];
            if (valor == null)
            {
                return "";
            }
            return valor.GetValueKind() == JsonValueKind.String ? valor.GetValue<string>() : valor.ToJsonString();
        }

        /// <summary>A dd/MM/yyyy [HH:mm] date of the data; DateTime.MinValue when empty or unreadable.</summary>
        internal static DateTime Fecha(string texto)
        {
            DateTime d;
            return DateTime.TryParseExact(texto, formatosFecha, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;
        }

        /// <summary>Lower case without accents, for searches.</summary>
        internal static string Normalizar(string texto)
        {
            var sb = new StringBuilder();
            foreach (char c in (texto ?? "").Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(char.ToLowerInvariant(c));
                }
            }
            return sb.ToString();
        }

        internal static string JsonTexto(JsonNode nodo)
        {
            return nodo.ToJsonString(escritura);
        }

        internal static IResult Json(JsonNode nodo)
        {
            return Results.Text(JsonTexto(nodo), "application/json; charset=utf-8");
        }

        internal static IResult Html(string html)
        {
            return Results.Text(html, "text/html; charset=utf-8");
        }

        /// <summary>An HTML file of Data/ without its leading comment (which says what the file is).</summary>
        internal static string LeerPagina(string relativa)
        {
            return Regex.Replace(File.ReadAllText(Ruta(relativa)), "^\\s*<!--.*?-->\\s*", "", RegexOptions.Singleline);
        }

        /// <summary>A file of Data/ as an HTML page, or 404 when the data holds none.</summary>
        internal static IResult Pagina(string relativa)
        {
            return File.Exists(Ruta(relativa)) ? Html(LeerPagina(relativa)) : Results.NotFound();
        }

        /// <summary>Fills {{campo}} with the HTML-encoded value of that field of the object; the extra
        /// values are put in as they are.</summary>
        internal static string Rellenar(string plantilla, JsonObject datos, Dictionary<string, string> extra)
        {
            foreach (var par in extra)
            {
                plantilla = plantilla.Replace("{{" + par.Key + "}}", par.Value);
            }
            foreach (var par in datos)
            {
                plantilla = plantilla.Replace("{{" + par.Key + "}}", WebUtility.HtmlEncode(Texto(datos, par.Key)));
            }
            return plantilla;
        }

        /// <summary>A form field of a POST, or "" when the request has no form or no such field.</summary>
        internal static async Task<string> Campo(HttpRequest r, string nombre)
        {
            if (!r.HasFormContentType)
            {
                return "";
            }
            var form = await r.ReadFormAsync();
            return form[nombre].ToString();
        }
    }
}
