/*
 * Represents one content node from the web service as thirteen string properties and loads nodes
 * over HTTP. GetNodos builds a filtered query with GetUri, downloads the reply and turns its JSON
 * array into nodes with ParseJsonArray. GetNodo requests one id and keeps the first parsed node.
 * ParseNodoJson converts a single already-parsed token, which CarpetaModel uses for the nodes
 * embedded in a folder reply. ToHTML renders a node's title, image, content and attachment link
 * into an HtmlWebViewSource for a Xamarin.Forms WebView. The first partial part holds the data,
 * and the second holds the parsing, querying and rendering.
 */
using HtmlAgilityPack;
using Modulo_Tellenex.Resx;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Modulo_Tellenex.Models
{
    public partial class NodoModel
    {
        /// <summary>
        /// Every backing field starts as an empty string, so a node that no parser has filled still
        /// has no null text, and the != "" tests in ToHTML hold for it.
        /// </summary>
        private string _id = "";
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _titulo = "";
        public string Titulo
        {
            get { return _titulo; }
            set { _titulo = value; }
        }

        private string _contenido = "";
        public string Contenido
        {
            get { return _contenido; }
            set { _contenido = value; }
        }

        private string _imagen = "";
        public string Imagen
        {
            get { return _imagen; }
            set { _imagen = value; }
        }

        private string _adjunto = "";
        public string Adjunto
        {
            get { return _adjunto; }
            set { _adjunto = value; }
        }

        private string _adjuntoNombre = "";
        public string AdjuntoNombre
        {
            get { return _adjuntoNombre; }
            set { _adjuntoNombre = value; }
        }

        private string _etiqueta = "";
        public string Etiqueta
        {
            get { return _etiqueta; }
            set { _etiqueta = value; }
        }

        private string _categoria = "";
        public string Categoria
        {
            get { return _categoria; }
            set { _categoria = value; }
        }

        private string _categoriaPadre = "";
        public string CategoriaPadre
        {
            get { return _categoriaPadre; }
            set { _categoriaPadre = value; }
        }

        private string _url = "";
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// The three dates stay as the service's text; nothing in this class parses them.
        /// </summary>
        private string _fechaInicio = "";
        public string FechaInicio
        {
            get { return _fechaInicio; }
            set { _fechaInicio = value; }
        }

        private string _fechaFin = "";
        public string FechaFin
        {
            get { return _fechaFin; }
            set { _fechaFin = value; }
        }

        private string _fechaAgenda = "";
        public string FechaAgenda
        {
            get { return _fechaAgenda; }
            set { _fechaAgenda = value; }
        }

        public NodoModel()
        {

        }
    }

    public partial class NodoModel
    {
        /// <summary>
        /// This is the base query shared by GetUri and GetNodo, which append further "&amp;paramN="
        /// pairs to it.
        /// </summary>
        const string FeedUrl = "https://www.portal.example/views/WebServices/wsread_e.aspx?param1=112&param2=YOUR_API_KEY";

        /// <summary>
        /// Parsear una Lista de Nodos a partir del contenido enviado por la Web Services wsread_e
        /// </summary>
        /// <param name="json">El contenido en JSON recibido por el Web Services</param>
        /// <returns>Una lista de Nodos</returns>
        static List<NodoModel> ParseJsonArray(string json)
        {
            try
            {
                // The reply is expected to be a JSON array of node objects; wrapping it, e.g.
                // [{...},{...}] as {"posts": [{...},{...}]}, lets JObject.Parse, which accepts
                // only an object, read it.
                json = "{\"posts\": " + json + "}";

                JObject posts = JObject.Parse(json);

                // Each child of the array becomes one node, in the order the service sent them.
                var jsonPosts = (from p in posts["posts"].Children() select p).ToList();
                var listadoNodos = new List<NodoModel>();

                foreach (var p in jsonPosts)
                {
                    // Keys are matched case-sensitively, with "id" lowercase and the rest
                    // capitalized. A missing key gives "", and any value is stored as its JSON
                    // text, so a number 42 becomes "42".
                    NodoModel item = new NodoModel()
                    {
                        Id = p["id"] != null ? p["id"].ToString() : "",
                        Titulo = p["Titulo"] != null ? p["Titulo"].ToString() : "",
                        Contenido = p["Contenido"] != null ? p["Contenido"].ToString() : "",
                        Imagen = p["Imagen"] != null ? p["Imagen"].ToString() : "",
                        Adjunto = p["Adjunto"] != null ? p["Adjunto"].ToString() : "",
                        AdjuntoNombre = p["AdjuntoNombre"] != null ? p["AdjuntoNombre"].ToString() : "",
                        Etiqueta = p["Etiqueta"] != null ? p["Etiqueta"].ToString() : "",
                        Categoria = p["Categoria"] != null ? p["Categoria"].ToString() : "",
                        CategoriaPadre = p["CategoriaPadre"] != null ? p["CategoriaPadre"].ToString() : "",
                        Url = p["Url"] != null ? p["Url"].ToString() : "",
                        FechaInicio = p["FechaInicio"] != null ? p["FechaInicio"].ToString() : "",
                        FechaFin = p["FechaFin"] != null ? p["FechaFin"].ToString() : "",
                        FechaAgenda = p["FechaAgenda"] != null ? p["FechaAgenda"].ToString() : ""
                    };

                    listadoNodos.Add(item);
                }

                return listadoNodos;
            }
            catch (Exception)
            {

            }
            // Any failure, such as an empty or unparsable reply or a child that is not an object,
            // discards the nodes read so far and returns an empty list, never null.
            return new List<NodoModel>();
        }

        /// <summary>
        /// Parsear un Nodo a partir del contenido enviado por la Web Services wsread_e
        /// </summary>
        /// <param name="nodoJson">El contenido en JSON recibido por el Web Services</param>
        /// <returns>Un Nodo</returns>
        public static NodoModel ParseNodoJson(JToken nodoJson)
        {
            NodoModel item = new NodoModel();
            try
            {
                // This uses the same key mapping as ParseJsonArray, applied to a single token that
                // a caller has already located, such as one entry of a folder's "nodos" array.
                item = new NodoModel()
                {
                    Id = nodoJson["id"] != null ? nodoJson["id"].ToString() : "",
                    Titulo = nodoJson["Titulo"] != null ? nodoJson["Titulo"].ToString() : "",
                    Contenido = nodoJson["Contenido"] != null ? nodoJson["Contenido"].ToString() : "",
                    Imagen = nodoJson["Imagen"] != null ? nodoJson["Imagen"].ToString() : "",
                    Adjunto = nodoJson["Adjunto"] != null ? nodoJson["Adjunto"].ToString() : "",
                    AdjuntoNombre = nodoJson["AdjuntoNombre"] != null ? nodoJson["AdjuntoNombre"].ToString() : "",
                    Etiqueta = nodoJson["Etiqueta"] != null ? nodoJson["Etiqueta"].ToString() : "",
                    Categoria = nodoJson["Categoria"] != null ? nodoJson["Categoria"].ToString() : "",
                    CategoriaPadre = nodoJson["CategoriaPadre"] != null ? nodoJson["CategoriaPadre"].ToString() : "",
                    Url = nodoJson["Url"] != null ? nodoJson["Url"].ToString() : "",
                    FechaInicio = nodoJson["FechaInicio"] != null ? nodoJson["FechaInicio"].ToString() : "",
                    FechaFin = nodoJson["FechaFin"] != null ? nodoJson["FechaFin"].ToString() : "",
                    FechaAgenda = nodoJson["FechaAgenda"] != null ? nodoJson["FechaAgenda"].ToString() : ""
                };

                return item;
            }
            catch (Exception)
            {

            }
            // This is reached only when reading the token throws, for instance when it is null or
            // a plain value rather than an object.
            return null;
        }

        /// <summary>
        /// Devuelve el código HTML de un nodo
        /// </summary>
        /// <returns>Fuente HTML del Nodo</returns>
        public HtmlWebViewSource ToHTML()
        {
            // The fixed style block comes first, then the title, HTML-encoded so that a title like
            // "A & B" shows as text and not as markup.
            string html = "<style>body {margin-left:2%;margin-right: 2%;font-family: HelveticaNeue-Light,SanFrancisco,Arial,arial;font-size: 16px;}" +
                    "p,h1,h2,h3,h4,h5,h6,a,span,label {font-family: HelveticaNeue-Light,SanFrancisco,Arial,arial; font-size: 16px;}" +
                    "hr {border-color: #871026}img {display: block;margin-left: auto;margin-right: auto;max-width:99%}" +
                    ".adjunto { text-align: center;font-size: 20px;font-weight: bold;display: block;color: #871026;}</style>" +
                    "<h3>" + WebUtility.HtmlEncode(this.Titulo) + "</h3><hr>";

            // The image tag is added only when Imagen is not empty, and its address is encoded for
            // use inside the quoted src attribute.
            if (this.Imagen != "")
            {
                html += "<img src=\"" + WebUtility.HtmlEncode(this.Imagen) + "\" /><br/>";
            };

            // Contenido is appended without encoding, so the service's markup renders as HTML.
            html += this.Contenido;

            if (this.Adjunto != "")
            {
                // The attachment appears as a link whose visible text comes from AppResources, not
                // from the node.
                html += "<br/><a class=\"adjunto\" href=\"" + WebUtility.HtmlEncode(this.Adjunto) + "\">" + AppResources.DescargarAdjunto + "</a>";
            }

            var r = new HtmlWebViewSource
            {
                Html = html
            };
            return r;
        }

        /// <summary>
        /// Obtiene la ruta del webservices
        /// </summary>
        /// <param name="categoria">Id del padre</param>
        /// <param name="buscar">Texto a buscar</param>
        /// <param name="cat_hijo">Id del hijo</param>
        /// <param name="agenda">Nodos de agenda</param>
        /// <param name="num_nodos">Cantidad de nodos</param>
        /// <returns>La uri del sitio web</returns>
        static Uri GetUri(string categoria, string buscar, string cat_hijo, bool agenda, string num_nodos)
        {
            // Optional parameters are appended in a fixed order and skipped when null, empty or
            // whitespace. For categoria "5", buscar "a b", num_nodos "10" and agenda true, the
            // query gains "&param3=10&param4=a%20b&param5=5&param8=agenda".
            string url = FeedUrl;

            if (!String.IsNullOrWhiteSpace(num_nodos))
            {
                url += "&param3=" + num_nodos;
            }

            if (!String.IsNullOrWhiteSpace(buscar))
            {
                // Only the search text is escaped; the ids and the count are appended as given.
                url += "&param4=" + Uri.EscapeDataString(buscar);
            }

            if (!String.IsNullOrWhiteSpace(categoria))
            {
                url += "&param5=" + categoria;
            }

            if (!String.IsNullOrWhiteSpace(cat_hijo))
            {
                url += "&param6=" + cat_hijo;
            }

            // agenda adds a fixed value rather than a caller-supplied one.
            if (agenda)
            {
                url += "&param8=agenda";
            }

            var uri = new Uri(string.Format(url, string.Empty));
            return uri;
        }

        /// <summary>
        /// Obtiene una lista de nodos a partir del contenido enviado de los parámetros enviados al web services.
        /// </summary>
        /// <param name="categoria">Id del padre</param>
        /// <param name="buscar">Texto a buscar</param>
        /// <param name="cat_hijo">Id del hijo</param>
        /// <param name="agenda">Nodos de agenda</param>
        /// <param name="num_nodos">Cantidad de nodos</param>
        /// <returns>Lista de nodos</returns>
        public static async Task<List<NodoModel>> GetNodos(string categoria, string buscar, string cat_hijo, bool agenda, string num_nodos)
        {
            string resultadoJson = "";

            using (var client = new HttpClient())
            {
                // A reply over 256000 bytes, a quarter of the folder limit, makes GetAsync throw;
                // network errors are not caught here and reach the caller.
                client.MaxResponseContentBufferSize = 256000;
                var uri = GetUri(categoria, buscar, cat_hijo, agenda, num_nodos);
                var response = await client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    resultadoJson = await response.Content.ReadAsStringAsync();
                }
            }

            // An empty text, from a failed status or an empty body, gives an empty list without
            // parsing. Since ParseJsonArray also returns an empty list on failure, the result is
            // never null.
            if (resultadoJson != "")
            {
                return ParseJsonArray(resultadoJson);
            }
            else
            {
                return new List<NodoModel>();
            }
        }

        /// <summary>
        /// Obtiene un nodo a partir de su id desde el web services.
        /// </summary>
        /// <param name="nodoId">Id del nodo</param>
        /// <returns>El nodo, o null si no se encuentra</returns>
        public static async Task<NodoModel> GetNodo(string nodoId)
        {
            string resultadoJson = "";

            using (var client = new HttpClient())
            {
                client.MaxResponseContentBufferSize = 256000;
                // The node is requested by id through param7 alone, with the id appended as given
                // and no other filters.
                string uri = FeedUrl + "&param7=" + nodoId;
                var response = await client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    resultadoJson = await response.Content.ReadAsStringAsync();
                }
            }

            if (resultadoJson != "")
            {
                // The reply is read with ParseJsonArray, like a list reply, and only the first
                // node is kept.
                var nodos = ParseJsonArray(resultadoJson);
                if (nodos.Count > 0)
                {
                    return nodos[0];
                }
            }


            // null covers a failed status, an empty body, an unparsable reply and an empty array
            // alike.
            return null;
        }

    }
}
