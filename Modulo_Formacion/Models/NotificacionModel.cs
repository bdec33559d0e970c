/*
 * Models a notification and fetches or deletes notifications through the web service,
 * authenticating with the stored token from AccountController. ArrayFromJson turns the response
 * array into models through FromJson, which maps the server's keys onto read-only fields and
 * blanks missing or zero ids. The network methods return null or false on any failure, and a 401
 * while fetching triggers a new login but that call still returns null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Modulo_Formacion.Controllers;
using System.Linq;
using System.Threading.Tasks;
using Modulo_Formacion.Resx;
using Newtonsoft.Json.Linq;

namespace Modulo_Formacion.Models
{
    public class NotificacionModel
    {

        /// <summary>
        /// Exposed read-only; only the constructor and FromJson set these.
        /// </summary>
        string id;
        string titulo;
        string asunto;
        string mensaje;
        string canal;
        DateTime fecha;

        /// <summary>
        /// Start as empty strings; FromJson also stores "" when a key is missing or holds "0".
        /// </summary>
        string idCurso = "";
        string idPublicacion = "";
        string idNodo = "";
        public NotificacionModel() { }

        public NotificacionModel(string id, String titulo, String asunto, String mensaje, String canal, DateTime fecha)
        {
            this.id = id;
            this.titulo = titulo;
            this.asunto = asunto;
            this.mensaje = mensaje;
            this.canal = canal;
            this.fecha = fecha;
        }

        public string Id
        {
            get { return id; }
        }

        public string Titulo
        {
            get { return titulo; }
        }

        public string Asunto
        {
            get { return asunto; }
        }

        public string Mensaje
        {
            get { return mensaje; }
        }

        public string Canal
        {
            get { return canal; }
        }

        public DateTime Fecha
        {
            get { return fecha; }
        }

        public string IdCurso
        {
            get { return idCurso; }
            set { idCurso = value; }
        }

        public string IdPublicacion
        {
            get { return idPublicacion; }
            set { idPublicacion = value; }
        }

        public string IdNodo
        {
            get { return idNodo; }
            set { idNodo = value; }
        }


        public static NotificacionModel FromJson(JToken json)
        {
            NotificacionModel notificacion = new NotificacionModel();
            try
            {
                notificacion.id = json["id"]?.ToString();
                notificacion.titulo = json["titulo"]?.ToString();
                notificacion.mensaje = json["mensaje"]?.ToString();
                // Server keys differ from field names: asunto comes from "bodyApp" and canal from
                // "topic".
                notificacion.asunto = json["bodyApp"]?.ToString();
                notificacion.canal = json["topic"]?.ToString();
                // The date is parsed with CultureManager.CurrentCulture as format provider; a
                // missing or unparsable "Fecha" leaves fecha at default(DateTime), the same as
                // DateTime.MinValue.
                if (json["Fecha"] != null)
                {
                    string fechaString = "";
                    try
                    {
                        fechaString = json["Fecha"]?.ToString();
                        notificacion.fecha = DateTime.Parse(fechaString, CultureManager.CurrentCulture);
                    }
                    catch (Exception ee)
                    {

                    }
                }

                string idCurso = json["idC"]?.ToString();

                // Example: "idC": "0" or no key gives IdCurso "", while "idC": "15" keeps "15";
                // the two ids below follow the same rule.
                if (idCurso == null || idCurso == "0")
                {
                    idCurso = "";
                }
                notificacion.IdCurso = idCurso;

                string idPublicacion = json["idPb"]?.ToString();
                if (idPublicacion == null || idPublicacion == "0")
                {
                    idPublicacion = "";
                }
                notificacion.IdPublicacion = idPublicacion;
                string idNodo = json["idNodo"]?.ToString();
                if (idNodo == null || idNodo == "0")
                {
                    idNodo = "";
                }
                notificacion.IdNodo = idNodo;
                return notificacion;
            }
            catch (Exception ee) { }
            // Reached when indexing the token throws, for example when it is not an object;
            // ArrayFromJson then stores a null entry.
            return null ;
        }
  
        public static NotificacionModel[] ArrayFromJson(String json)
        {
            // Wraps the raw text so a top-level array can be read through JObject.Parse:
            // "[{...},{...}]" becomes {"body":[{...},{...}]}. Text that is not valid JSON makes
            // this throw.
            JObject json_object = JObject.Parse("{\"body\":" + json + "}");
            var jarray = json_object["body"];

            List<NotificacionModel> notis = new List<NotificacionModel>();

            foreach (var n in jarray)
            {
                // FromJson may return null, so the array can contain null entries.
                notis.Add(FromJson(n));
            }

            return notis.ToArray();

        } 


        /// <summary>
        /// With no token this returns null before any request. A 200 reply has its body parsed. A
        /// 401 logs in again with the stored username and password, which saves a new token, but
        /// this call still returns null, so the caller must ask again. A failed re-login throws,
        /// and the catch turns that into null.
        /// </summary>
        public async Task<NotificacionModel[]> GetNotificaciones()
        {
            var token = AccountController.Token;
            if (token == "")
            {
                return null;
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Configuration.FormacionConfiguration.FORMACION_WEB_SERVICES_URL);
                    var uri = Configuration.FormacionConfiguration.FORMACION_NOTIFICACIONES_URL + "?token=" + token;
                    HttpResponseMessage response = await client.GetAsync(uri);

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        string resultString = await response.Content.ReadAsStringAsync();

                        var notis = ArrayFromJson(resultString);

                        return notis;
                    }
                    else {
                        if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            var loginResponse = await Usuario.Login(AccountController.Current.Username, AccountController.Current.Properties["Password"]);
                            if (loginResponse.StatusCode != System.Net.HttpStatusCode.OK)
                            {
                                throw new TaskCanceledException("Token y credenciales incorrectos");
                            }
                        }
                    }

                }
            }
            catch (Exception e) { }
            return null;
        }



        /// <summary>
        /// Returns true only for a 200 reply; there is no re-login on 401, and a missing token or
        /// any exception gives false.
        /// </summary>
        public async Task<bool> DeleteNotificacion(string iNotificacion)
        {
            var token = AccountController.Token;
            if (token == "")
            {
                return false;
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Configuration.FormacionConfiguration.FORMACION_WEB_SERVICES_URL);
                    var uri = Configuration.FormacionConfiguration.FORMACION_DELETE_NOTIFICACION_URL + "?token=" + token+ "&id=" + iNotificacion; 
                    HttpResponseMessage response = await client.GetAsync(uri);

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e) { return false; }
            return false;
        }

    }
}
