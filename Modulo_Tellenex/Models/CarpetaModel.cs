/*
 * Loads one folder of the content tree from the web service and turns the JSON reply into a
 * CarpetaModel. GetFolder builds the address with GetUri, downloads the reply with HttpClient and
 * hands its text to ParseJson. ParseJson fills the folder's own id and name, its path of ancestors
 * (Padres), its direct subfolders (Hijos) and its nodes (Nodos, each read by
 * NodoModel.ParseNodoJson). Folders placed in Padres and Hijos carry only an id and a name, and
 * their own lists stay null.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Modulo_Tellenex.Models
{
    public class CarpetaModel
    {
        /// <summary>
        /// GetUri appends the folder id directly after the trailing "arbol=".
        /// </summary>
        const string FeedArbolUrl = "https://www.portal.example/views/WebServices/wsread_e.aspx?param1=112&param2=YOUR_API_KEY&arbol=";

        string id;
        string nombre;
        List<NodoModel> nodos;
        List<CarpetaModel> hijos;
        List<CarpetaModel> padres;

        public CarpetaModel()
        {

        }

        public CarpetaModel(string id, string nombre)
        {
            this.id = id;
            this.nombre = nombre;
        }

        public override string ToString()
        {
            return "Carpeta [id ->" + id + " , nombre-> " + nombre + "]";
        }

        public string Id
        {
            get { return id; }
        }
        public string Nombre
        {
            get { return nombre; }
        }
        public List<NodoModel> Nodos
        {
            get { return nodos; }
        }
        public List<CarpetaModel> Hijos
        {
            get { return hijos; }
            set { hijos = value; }
        }
        public List<CarpetaModel> Padres
        {
            get { return padres; }
            set { padres = value; }
        }

        static CarpetaModel ParseJson(string json)
        {
            CarpetaModel c = new CarpetaModel();
            // The three lists are created before parsing, so even an empty or malformed reply
            // returns a folder whose lists are non-null, though possibly empty.
            c.padres = new List<CarpetaModel>();
            c.hijos = new List<CarpetaModel>();
            c.nodos = new List<NodoModel>();
            
            try
            {
                // Nesting the reply under "arbol" gives JObject.Parse a single object to read.
                json = "{\"arbol\": " + json + "}";

                JObject posts = JObject.Parse(json);
                // The last entry of "ruta" is the folder itself: for ruta [{id "1"}, {id "7"}] the
                // folder gets id "7", and the loop below puts both entries, this folder included,
                // into Padres.
                c.nombre = posts["arbol"]["ruta"].Last["nombre"].ToString();
                c.id = posts["arbol"]["ruta"].Last["id"].ToString();

                foreach (var p in posts["arbol"]["ruta"].Children().ToList())
                {
                    CarpetaModel carpeta = new CarpetaModel(p["id"].ToString(), p["nombre"].ToString());
                    c.padres.Add(carpeta);
                }

                foreach (var p in posts["arbol"]["subcarpetas"].Children().ToList())
                {
                    CarpetaModel carpeta = new CarpetaModel(p["id"].ToString(), p["nombre"].ToString());
                    c.hijos.Add(carpeta);
                }

                foreach (var p in posts["arbol"]["nodos"].Children().ToList())
                {
                    NodoModel post = NodoModel.ParseNodoJson(p);
                    c.nodos.Add(post);
                }
            }
            catch (Exception)
            {

            }
            return c;
        }

        static Uri GetUri(string carpetaId)
        {
            var uri = new Uri(string.Format(FeedArbolUrl + carpetaId, string.Empty));
            return uri;
        }

        public static async Task<CarpetaModel> GetFolder(string folderId)
        {
            string resultadoJson = "";

            using (var client = new HttpClient())
            {
                // A reply body over 1024000 bytes makes GetAsync throw, and nothing here catches
                // it.
                client.MaxResponseContentBufferSize = 1024000;
                var uri = GetUri(folderId);
                var response = await client.GetAsync(uri);

                // On a non-success status the text stays empty, ParseJson cannot parse it, and the
                // caller gets a folder with null id and name and empty lists.
                if (response.IsSuccessStatusCode)
                {
                    resultadoJson = await response.Content.ReadAsStringAsync();
                }
            }

            return ParseJson(resultadoJson);
        }
    }
}
