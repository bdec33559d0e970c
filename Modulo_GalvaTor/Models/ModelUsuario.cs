/*
 * Loads the signed-in member's personal record from the server and keeps the last parsed result in
 * a static cache. GetUsuario sends the stored session token in the query string and, on a success
 * status, passes the JSON body to FromJson, which builds the object, sets the cache and returns
 * it. CurrentUser serves the cache or, when it is empty, runs a fresh fetch and blocks until it
 * ends. The instance properties are plain string holders filled through FromJson or setters.
 */
using Modulo_GalvaTor.Configuration;
using Modulo_GalvaTor.Controllers;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Modulo_GalvaTor.Models
{
    class ModelUsuario
    {
        /// <summary>
        /// Written only by FromJson, null included on a parse failure; a missing token or failed
        /// request leaves the previous value in place.
        /// </summary>
        private static ModelUsuario currentUser = null;
        string num_colegiado;
        string nombre;
        string emailGeneral;
        string emailVentanaUnica;
        string situacion;
        string direccion;
        string poblacion;
        string tlfParticular;
        string tlfOficina;
        string tlfMovil;
        string imagen;

        public static ModelUsuario CurrentUser
        {
            get
            {
                // On a cache miss this waits on the fetch with Result, holding the caller's thread
                // for the whole request; if the fetch yields null, the next read tries again.
                return currentUser == null ? GetUsuario().Result : currentUser;
            }
        }

        /// <summary>
        /// Filled from the numColegiado key; LoginModel builds the member's channel name from it.
        /// </summary>
        public string Num_colegiado
        {
            get
            {
                return num_colegiado;
            }

            set
            {
                num_colegiado = value;
            }
        }

        public string Nombre
        {
            get
            {
                return nombre;
            }

            set
            {
                nombre = value;
            }
        }

        public string EmailGeneral
        {
            get
            {
                return emailGeneral;
            }

            set
            {
                emailGeneral = value;
            }
        }

        public string EmailVentanaUnica
        {
            get
            {
                return emailVentanaUnica;
            }

            set
            {
                emailVentanaUnica = value;
            }
        }

        public string Situacion
        {
            get
            {
                return situacion;
            }

            set
            {
                situacion = value;
            }
        }

        public string Direccion
        {
            get
            {
                return direccion;
            }

            set
            {
                direccion = value;
            }
        }

        public string Poblacion
        {
            get
            {
                return poblacion;
            }

            set
            {
                poblacion = value;
            }
        }

        public string TlfParticular
        {
            get
            {
                return tlfParticular;
            }

            set
            {
                tlfParticular = value;
            }
        }

        public string TlfOficina
        {
            get
            {
                return tlfOficina;
            }

            set
            {
                tlfOficina = value;
            }
        }

        public string TlfMovil
        {
            get
            {
                return tlfMovil;
            }

            set
            {
                tlfMovil = value;
            }
        }

        public string Imagen
        {
            get
            {
                return imagen;
            }

            set
            {
                imagen = value;
            }
        }

        /// <summary>
        /// Leaves every field null; FromJson then sets each one, empty for a missing key.
        /// </summary>
        public ModelUsuario()
        {
        }

        /// <summary>
        /// Every missing key becomes an empty string. If parsing throws, null is cached and returned,
        /// as for any other failed fetch.
        /// </summary>
        public static ModelUsuario FromJson(string json)
        {

            var resultado = new ModelUsuario();
            try
            {
                // Text that isn't a JSON object, such as an array or an HTML page, throws here and
                // is caught below.
                JObject data = JObject.Parse(json);
                // A present key holding JSON null gives a JValue whose ToString is empty; numbers
                // become their text, e.g. 1234 gives "1234".
                resultado.num_colegiado = (data["numColegiado"] == null) ? "" : data["numColegiado"].ToString();
                resultado.nombre = (data["nombre"] == null) ? "" : data["nombre"].ToString();
                resultado.emailGeneral = (data["emailGeneral"] == null) ? "" : data["emailGeneral"].ToString();
                resultado.emailVentanaUnica = (data["emailVentanaUnica"] == null) ? "" : data["emailVentanaUnica"].ToString();
                resultado.situacion = (data["situacion"] == null) ? "" : data["situacion"].ToString();
                resultado.direccion = (data["direccion"] == null) ? "" : data["direccion"].ToString();
                resultado.poblacion = (data["poblacion"] == null) ? "" : data["poblacion"].ToString();
                resultado.tlfParticular = (data["tlfParticular"] == null) ? "" : data["tlfParticular"].ToString();
                resultado.tlfOficina = (data["tlfOficina"] == null) ? "" : data["tlfOficina"].ToString();
                resultado.tlfMovil = (data["tlfMovil"] == null) ? "" : data["tlfMovil"].ToString();
                resultado.imagen = (data["imagen"] == null) ? "" : data["imagen"].ToString();
            }
            catch (Exception e)
            {
                resultado = null;
            }
            // Set even when resultado is null, so a bad body clears a previously loaded user.
            currentUser = resultado;
            return resultado;
        }

        public async static Task<ModelUsuario> GetUsuario()
        {
            // Empty when nothing is current or after LogOut; then no request is made and the cache
            // stays as it was.
            string token = AccountController.Token;
            if (token == "")
            {
                return null;
            }

            ModelUsuario usuario = null;

            var apiEndpoint = Configuration.GalvaTorConfiguration.GALVATOR_GET_USER_DATA + token;
            try
            {
                using (var client = new HttpClient())
                {
                    // A body over 256000 bytes throws inside GetAsync, ends in the catch below,
                    // and gives null.
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await client.GetAsync(apiEndpoint);
                    // A non-success status skips parsing, returning null without touching the
                    // cache.
                    if (response.IsSuccessStatusCode)
                    {
                        usuario = FromJson(await response.Content.ReadAsStringAsync());
                    }
                }
            }
            catch (Exception)
            {
            }

            return usuario;
        }
    }
}
