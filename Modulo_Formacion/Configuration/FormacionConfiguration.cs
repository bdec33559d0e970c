/*
 * Holds the constant addresses and keys the app uses: a web-services base with relative page names
 * for login, user data, nodes, courses, notifications and enrolment, a second course source, and
 * the service name under which credentials are stored.
 */
using System;

namespace Modulo_Formacion.Configuration
{
    class FormacionConfiguration
    {
        internal const String FORMACION_DOMINIO = "https://formacion.portal.example";
        /// <summary>
        /// Keep the trailing slash: HttpClient resolves the relative page names below against this
        /// base, and without the slash the last path segment would be replaced.
        /// </summary>
        internal const String FORMACION_WEB_SERVICES_URL = "https://formacion.portal.example/project/WebServices/";
        internal const String FORMACION_LOGIN_URL = "loginApp.aspx";
        internal const String FORMACION_USER_DATA_URL = "GetUsuario.aspx";
        internal const String FORMACION_NODOS_URL = "GetNodos.aspx";
        internal const String FORMACION_MIS_CURSOS_URL = "GetMisCursos.aspx";
        internal const String FORMACION_CURSO_URL = "GetCurso.aspx";        
        internal const String FORMACION_NOTIFICACIONES_URL = "GetNotificaciones.aspx";
        internal const String FORMACION_INSCRIBIRSE_URL = "SetInscripcion.aspx";
        internal const String FORMACION_DELETE_NOTIFICACION_URL = "DeleteNotificacion.aspx";

        internal const String SYDATO_WEB_SERVICES_URL = "https://www.cursos.example/web/";
        internal const String SYDATO_CURSOS_URL = "https://www.cursos.example/web/formacion_json.php";
        /// <summary>
        /// Service name passed to the account store on every save, search and delete, so changing
        /// it leaves previously saved accounts unreachable.
        /// </summary>
        internal const String CREDENTIALS_STORE_PATH = "com.calvetix.tellenexformacion";
        internal const String DEFAULT_USER_IMG = "/images/user.png";

        // Datos para el registro del usuario en la plataforma a partir de un curso
        internal const String FORMACION_REGISTRO_USUARIO = "https://formacion.portal.example/project/login/registro_alumno.aspx";
    }
}
