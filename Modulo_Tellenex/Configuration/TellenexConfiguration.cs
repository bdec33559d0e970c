namespace Modulo_Tellenex.Configuration
{
	class TellenexConfiguration
	{
		public const string TELLENEX_USER = "YOUR_USER_ID";
		public const string TELLENEX_DOMINIO = "https://www.colegio.example";
		public const string TELLENEX_DOMINIO_NO_HTTP = "www.colegio.example";
		/// <summary>
		/// The query already carries the user id, so it must be kept in step with TELLENEX_USER.
		/// </summary>
		public const string TELLENEX_WEBSERVICE_URL = "https://www.colegio.example/views/WebServices/wsread_e.aspx?param1=112&param2=YOUR_USER_ID";
		public const string TELLENEX_PUBLI_URL = "https://www.colegio.example/images/app/sede/publi.html";
		/// <summary>
		/// This is the number of posts fetched per "load more" request.
		/// </summary>
		public const int POST_PER_CLICK = 15;
	}
}
