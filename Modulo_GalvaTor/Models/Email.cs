/*
 * Holds one contact message, the sender's address, the text and the member's name and number, and
 * posts it as a URL-encoded form to the mail endpoint. SendMail gives only a bool: true for a
 * success status, false for any other status or any exception, such as a network failure or a
 * response over the buffer limit.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Modulo_GalvaTor.Models
{
    class Email
    {
        string correoUsuario = "";
        string mensaje = "";
        string usuarioNombre = "";
        string usuarioNumColegiado = "";
        

        public Email() { }

        public Email(string correoUsuario, string mensaje, string usuarioNombre, string usuarioNumColegiado)
        {
            this.correoUsuario = correoUsuario;
            this.mensaje = mensaje;
            this.usuarioNombre = usuarioNombre;
            this.usuarioNumColegiado = usuarioNumColegiado;
        }

        public string CorreoUsuario
        {
            get { return correoUsuario; }
            set { correoUsuario = value; }
        }

        public string Mensaje
        {
            get { return mensaje; }
            set { mensaje = value; }
        }

        public string UsuarioNombre
        {
            get { return usuarioNombre; }
            set { usuarioNombre = value; }
        }

        public string UsuarioNumColegiado
        {
            get { return usuarioNumColegiado; }
            set { usuarioNumColegiado = value; }
        }


        public async Task<bool> SendMail()
        {
            var apiEndpoint = Configuration.GalvaTorConfiguration.GALVATOR_ENVIAR_MAIL_URL;
            try
            {
                // A new client per send, disposed when the send finishes.
                using (var client = new HttpClient())
                {
                    // Caps the buffered response at 256000 bytes; only the status is checked, the
                    // body is never read.
                    client.MaxResponseContentBufferSize = 256000;
                    // These form keys are fixed strings the endpoint receives; renaming one
                    // changes the request.
                    var values = new System.Collections.Generic.Dictionary<string, string>();
                    values.Add("nombrecol", usuarioNombre);
                    values.Add("codcol", usuarioNumColegiado);
                    values.Add("email", correoUsuario);
                    values.Add("cuerpo", mensaje);
                    var content = new FormUrlEncodedContent(values);
                    HttpResponseMessage response = await client.PostAsync(apiEndpoint, content);
                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
