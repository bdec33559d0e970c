namespace Modulo_Tellenex.Models
{
    /// <summary>
    /// Holds one process-wide flag. It is false until HasPrivateAccess is set, and nothing here
    /// stores it between runs.
    /// </summary>
    class AccountManager
    {
        /// <summary>
        /// Indica si el usuario tiene privilegios en el sitio al fijarse en su perfil.
        /// </summary>
        static bool privateAccess = false;

        /// <summary>
        /// Indica si el usuario tiene privilegios en el sitio al fijarse en su perfil.
        /// </summary>
        internal static bool HasPrivateAccess
        {
            get { return privateAccess; }
            set { privateAccess = value; }
        }
    }
}
