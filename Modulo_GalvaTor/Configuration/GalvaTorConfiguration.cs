/*
 * Central constants for server addresses, app page routes and the account-store service name, used
 * by the login, account, mail and profile code, plus a helper that builds the redirection URI
 * carrying a session token and a target page.
 */
namespace Modulo_GalvaTor.Configuration
{
    class GalvaTorConfiguration
    {
        internal const string GALVATOR_DOMINIO_IP = "https://colegio.example/";
        internal const string GALVATOR_DOMINIO_NOHTTP = "colegio.example";
        /// <summary>
        /// Endpoint constants append to this form, which has no trailing slash, so each appended
        /// path starts with '/'.
        /// </summary>
        internal const string GALVATOR_DOMINIO = "https://colegio.example";
        internal const string GALVATOR_LOGIN = GALVATOR_DOMINIO + "/application/loginApp";
        internal const string GALVATOR_REDIRECCION = GALVATOR_DOMINIO + "/application/redireccion";
        internal const string GALVATOR_ENVIAR_MAIL_URL = GALVATOR_DOMINIO + "/application/enviaremail.aspx";
        internal const string GALVATOR_GET_USER_DATA = GALVATOR_DOMINIO + "/application/datospersonales.aspx?token=";
        /// <summary>
        /// Declared before GALVATOR_PAGE_HOME, which is allowed because C# constants are resolved
        /// independently of their order.
        /// </summary>
        internal const string GALVATOR_DEFAULT_URL = GALVATOR_PAGE_HOME;
        internal const string GALVATOR_PAGE_HOME = "login" + "/" + "home";
        internal const string GALVATOR_PAGE_ECONOMICO = "economico" + "/" + "historico";

        internal const string PAGINA_EL_COLEGIO = GALVATOR_DOMINIO + "/application/colegio/elcolegio.html";
        internal const string PAGINA_SEDE = GALVATOR_DOMINIO + "/application/colegio/sede.html";

        internal const string CREDENTIALS_STORE_PATH = "com.calvetix.galvatorcc";

        /// <summary>
        /// Returns null for a null, empty or whitespace token; otherwise both values are joined as
        /// given, e.g. token abc with GALVATOR_PAGE_HOME gives GALVATOR_REDIRECCION +
        /// "?token=abc&amp;url=login/home".
        /// </summary>
        internal static System.Uri GetRedireccionUri(string token, string url)
        {
            if(string.IsNullOrWhiteSpace(token))
            {
                return null;
            }
            return new System.Uri(GALVATOR_REDIRECCION + "?token=" + token + "&url=" + url);

        }
    }
}
