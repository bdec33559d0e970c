/*
 * Signs a user in by posting user and pass as a form to the login endpoint, taking the whole
 * response body as the session token. On HTTP 200 it stores credentials and token, calls the
 * GalvaTorController login and data-ready hooks, loads the member record and subscribes a channel
 * named after the member number; the raw response is returned either way, and any exception yields
 * a 503 ServiceUnavailable response instead.
 */
using Modulo_GalvaTor.Configuration;
using Modulo_GalvaTor.Controllers;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace Modulo_GalvaTor.Models
{
    class LoginModel
    {
        internal async static Task<HttpResponseMessage> Login(string user, string pass)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    
                    // GALVATOR_LOGIN is absolute, so this base address does not change the request
                    // URI.
                    client.BaseAddress = new Uri(Configuration.GalvaTorConfiguration.GALVATOR_DOMINIO);
                    var content = new FormUrlEncodedContent(new[]
                    {
                    new System.Collections.Generic.KeyValuePair<string, string>("user", user),
                    new System.Collections.Generic.KeyValuePair<string, string>("pass", pass)
                    });
                    string apiEndpoint = Configuration.GalvaTorConfiguration.GALVATOR_LOGIN;
                    HttpResponseMessage result = await client.PostAsync(apiEndpoint, content);

                    String token = await result.Content.ReadAsStringAsync();
                    if (result.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Must run before GetUsuario, which reads the token through
                        // AccountController.Token and returns null while it is empty.
                        SaveCredentials(user, pass, token);
                        new GalvaTorController().GalvaTorLoggedIn(user, pass);
                        // Awaited, so Login returns only after the record is loaded; if GetUsuario
                        // returns null, no member channel is subscribed and the login still counts.
                        await Task.Run(async () =>
                        {
                            ModelUsuario usuario = await ModelUsuario.GetUsuario();
                            new GalvaTorController().GalvaTorUserDataReady();
                            if (usuario != null) new GalvaTorController().FirebaseSubscribeChanel("colegiado_" + usuario.Num_colegiado);
                        });
                    }

                    return result;
                }
            }
            catch (Exception)
            {
                return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }
        }



        /// <summary>
        /// A null token becomes empty; with three arguments this binds to AccountController's
        /// token-taking overload, which also makes the account current.
        /// </summary>
        private static Account SaveCredentials(string user, string pass, string token)
        {

            return AccountController.SaveCredentials(user, pass, token == null ? "" : token);
        }



    }
}
