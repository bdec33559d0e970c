/*
 * Holds the signed-in user's profile and runs the login and profile requests against the web
 * service. Login posts the credentials and stores the returned id and token through
 * AccountController, then calls GetUserData so that the shared current user is filled and
 * subscriptions are set up. GetUserData reads the stored token and, on a 401, logs in once and
 * retries; Login passes relogin false to it so the two cannot call each other in a loop. Failures
 * come back as null or as a 503 response rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Modulo_Formacion.Controllers;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Modulo_Formacion.Configuration;


namespace Modulo_Formacion.Models
{
    public class Usuario
    {
        /// <summary>
        /// Null until a GetUserData request succeeds; each success replaces it with a newly parsed
        /// instance.
        /// </summary>
        static Usuario current;

        /// <summary>
        /// A user built with a constructor has id "0", while ParseFromJson sets "" when the JSON
        /// has no "id".
        /// </summary>
        string id = "0";
        String nombre;
        String apellidos;
        String rutaImg;

        String titulacion;
        String direccion;
        String poblacion;
        String provincia;
        String email;
        String telefono;        

        string idColegio;

        internal static Usuario Current
        {
            get { return Usuario.current; }
        }

        public Usuario() {           
        }

        public Usuario( String nombre, String apellidos, String direccion, String poblacion, String provincia, String titulacion, String email, String telefono, String rutaImg)
        {
            this.nombre = nombre;
            this.apellidos = apellidos;
            this.direccion = direccion;
            this.poblacion = poblacion;
            this.provincia = provincia;
            this.titulacion = titulacion;
            this.email = email;
            this.telefono = telefono;
            this.rutaImg = rutaImg;
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        public string Apellidos
        {
            get { return apellidos; }
            set { apellidos = value; }
        }

        public string Direccion
        {
            get { return direccion; }
            set { direccion = value; }
        }

        public string Poblacion
        {
            get { return poblacion; }
            set { poblacion = value; }
        }

        public string Provincia
        {
            get { return provincia; }
            set { provincia = value; }
        }

        public string Titulacion
        {
            get { return titulacion; }
            set { titulacion = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        public string Telefono
        {
            get { return telefono; }
            set { telefono = value; }
        }


        public string RutaImg
        {
            get { return rutaImg; }
            set { rutaImg = value; }
        }

        public string IdColegio
        {
            get { return idColegio; }
            set { idColegio = value; }
        }

        /// <summary>
        /// Every missing key becomes an empty string, never null; "imagen" feeds RutaImg and
        /// "id_Colegio" feeds IdColegio. Invalid JSON throws, which GetUserData catches.
        /// </summary>
        public static Usuario ParseFromJson(String json)
        {
            JObject json_object = JObject.Parse(json);

            return new Usuario
            {
                id = json_object["id"]?.ToString() ?? "",
                nombre = json_object["nombre"]?.ToString() ?? "",
                apellidos = json_object["apellidos"]?.ToString() ?? "",
                direccion = json_object["direccion"]?.ToString() ?? "",
                poblacion = json_object["poblacion"]?.ToString() ?? "",
                provincia = json_object["provincia"]?.ToString() ?? "",
                titulacion = json_object["titulacion"]?.ToString() ?? "",
                email = json_object["email"]?.ToString() ?? "",
                telefono = json_object["telefono"]?.ToString() ?? "",
                rutaImg = json_object["imagen"]?.ToString() ?? "",
                idColegio = json_object["id_Colegio"]?.ToString() ?? ""
            };
        }

      
        /// <summary>
        /// Returns the server's own response for any status, so callers compare StatusCode; only a
        /// thrown exception, such as a network error or an unreadable success body, is turned into
        /// a new 503 response.
        /// </summary>
        public static async System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> Login(String user, String pass)
        {
            try{
  
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Configuration.FormacionConfiguration.FORMACION_WEB_SERVICES_URL);
                    // Sent as form fields named user and pass, URL-encoded by
                    // FormUrlEncodedContent.
                    HttpContent queryString = new FormUrlEncodedContent(new[]
                   {
                        new KeyValuePair<String,String>("user", user),
                        new KeyValuePair<String,String>("pass", pass),
                    });

                    HttpResponseMessage result = await client.PostAsync(FormacionConfiguration.FORMACION_LOGIN_URL, queryString);

                    if (result.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        //si el login es correcto cargamos los datos del usuario, almacenamos las credenciales y el token en esta misma peticion
                        string resultString = await result.Content.ReadAsStringAsync();

                        // Stores the password, token and id before anything else reads the token;
                        // if the body is not a JSON object, Parse throws and the method returns
                        // 503 even though the server answered 200.
                        SaveCredentials(user, pass, resultString);

                        // Runs after SaveCredentials so that GetUserData reads the token that was
                        // just stored; a 401 for that token does not log in again.
                        await GetUserData(false);
                    

                        

                        // Runs after the user data request whatever its result, because
                        // GetUserData reports failure as null rather than throwing.
                        new FormacionController().FormacionLoggedIn(user, pass); 
                    }
                    
                    return result;
                }
           }
            catch (Exception e) { }

            return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            
        }

        private static Xamarin.Auth.Account SaveCredentials(String user, String pass, String response)
        {
            // Missing "id" or "token" keys are stored as empty strings, and with an empty token
            // the following GetUserData call returns null at once.
            JObject json_object = JObject.Parse(response);
            var id = json_object["id"]?.ToString();
            var token = json_object["token"]?.ToString();
            // The four-argument overload also makes this account current, which Token reads.
            var acc = AccountController.SaveCredentials(user, pass, token ?? "", id ?? "");

            return acc;

        }

        /// <summary>
        /// Returns null when there is no stored token, on failure, or on any exception. On 401 it
        /// logs in again and retries once with the new token, unless relogin is false.
        /// </summary>
        public static async System.Threading.Tasks.Task<Usuario> GetUserData(bool relogin = true)
        {
            // An empty token means no saved login, so no request is made.
            var token = AccountController.Token;
            if (token == "")
            {
                return null;
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(FormacionConfiguration.FORMACION_WEB_SERVICES_URL);
                    HttpResponseMessage response = await client.GetAsync(FormacionConfiguration.FORMACION_USER_DATA_URL + "?token=" + token);

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        string resultString = await response.Content.ReadAsStringAsync();

                        Usuario usuario = SaveCurrentUserData(resultString);

                        // Runs only after the profile is stored, on the first-attempt path.
                        new FormacionController().SubscribeToAllAvailable();

                        return usuario;
                    }else {
                        // Other failing statuses, and a 401 with relogin false, fall through to
                        // null.
                        if(relogin && response.StatusCode == System.Net.HttpStatusCode.Unauthorized){

                            // Login calls GetUserData with relogin off, so a 401 returned during
                            // that nested call ends there instead of leading to another login.
                            var login = await Usuario.Login(AccountController.Current.Username, AccountController.Current.Properties["Password"]);
                            // A failed re-login throws, and the catch below turns it into null.
                            if (login.StatusCode != System.Net.HttpStatusCode.OK)
                            {
                                throw new TaskCanceledException("Token y credenciales incorrectos");
                            }

                            // Read again because Login saved a new token, and the same client is
                            // reused for one retry. When the nested GetUserData inside Login
                            // succeeded, it already stored the user and set up subscriptions, and
                            // this request stores the user once more.
                            token = AccountController.Token;
                            response = await client.GetAsync(FormacionConfiguration.FORMACION_USER_DATA_URL + "?token=" + token);

                            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                return SaveCurrentUserData(await response.Content.ReadAsStringAsync());
                            }
                        }
                    }

                }
            }
            catch (Exception e) { }
            return null;
        }

        private static Usuario SaveCurrentUserData(String json)
        {
            // Replaces the shared user; ParseFromJson throws on invalid JSON, which leaves the
            // previous value in place.
            Usuario.current = Usuario.ParseFromJson(json);

            return Usuario.current;
        }

       
       
    }
}
