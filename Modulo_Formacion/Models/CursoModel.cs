/*
 * Fetches course lists, course details and enrollments from remote web services and turns the JSON
 * replies into CursoModel objects. Each fetcher reads the shared AccountController.Token, returns
 * null (or false) when it is empty, opens a fresh HttpClient, and on 200 hands the body to a
 * parser. ParseCursos and ParseFromJson handle one service's format; the _SYDATO pair handles
 * another. On 401 the fetchers log in again with the stored username and password, but still
 * return null, so the caller must repeat the request. Errors raised inside a request are caught
 * and end as null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Modulo_Formacion.Models;
using Modulo_Formacion.Controllers;
using Modulo_Formacion.Resx;

using Newtonsoft.Json.Linq;
using Modulo_Formacion.Configuration;

namespace Modulo_Formacion.Models
{
	/// <summary>
	/// Holds one course; Estado stores enrollment as 0 for "no", empty or unknown, 1 for
	/// "pendiente" and 2 for "confirmado", as set in ParseFromJson.
	/// </summary>
	public class CursoModel
	{
		private string id;
		private string idPb;
		private string titulo;
		private string contenido;
		private string categoria;
		private string imagen;
		private string adjunto;
		private string adjuntoNombre;
		private string url;
		private DateTime fechaLimite;
		private DateTime fechaFin;
		private int estado;
	
		public CursoModel() { }

		public string Id { get { return id; } set { id = value; } }
		public string IdPb { get { return idPb; } set { idPb = value; } }
		public string Titulo { get { return titulo; } set { titulo = value; } }
		public string Contenido { get { return contenido; } set { contenido = value; } }
		public string Categoria { get { return categoria; } set { categoria = value; } }
		public string Imagen { get { return imagen; } set { imagen = value; } }
		public string Adjunto { get { return adjunto; } set { adjunto = value; } }
		public string AdjuntoNombre { get { return adjuntoNombre; } set { adjuntoNombre = value; } }
		public string Url { get { return url; } set { url = value; } }
		public DateTime FechaLimite { get { return fechaLimite; } set { fechaLimite = value; } }
		public DateTime FechaFin { get { return fechaFin; } set { fechaFin = value; } }
		public int Estado { get { return estado; } set { estado = value; } }

		/// <summary>
		/// Any missing key leaves its field null because of the ?. before ToString. Keys are
		/// case-sensitive: "id" and "idPb" are lowercase, the rest capitalised.
		/// </summary>
		public static CursoModel ParseFromJson(JToken jnode)
		{
			CursoModel item = new CursoModel()
			{
				id = jnode["id"]?.ToString(),
				idPb = jnode["idPb"]?.ToString(),
				titulo = jnode["Titulo"]?.ToString(),
				contenido = jnode["Contenido"]?.ToString(),
				categoria = jnode["Categoria"]?.ToString(),
				imagen = jnode["Imagen"]?.ToString(),
				adjunto = jnode["Adjunto"]?.ToString(),
				adjuntoNombre = jnode["AdjuntoNombre"]?.ToString(),

				url = jnode["Url"]?.ToString()
			};
			// When Inscripcion is absent, estado keeps the int default of 0, the same as "no".
			string ins = jnode["Inscripcion"]?.ToString();
			if(ins!= null)
			{
				switch(ins)
				{
					case "":
					case "no":
						item.estado = 0;
						break;
					case "confirmado":
						item.estado = 2;
						break;
					case "pendiente":
						item.estado = 1;
						break;
					default:
						item.estado = 0;
						break;
				}
			}
			// If a date is missing or cannot be parsed, the exception is swallowed and that date
			// stays DateTime.MinValue; each date is parsed on its own.
			try{
				// DateTime.Parse throws on a null or unparsable value, which the empty catch
				// absorbs.
				item.FechaLimite = DateTime.Parse(jnode["FechaLimite"]?.ToString(), CultureManager.CultureToCultureInfo(Culture.castellano));
			}catch(Exception)
			{
			}
			try{
				item.FechaFin = DateTime.Parse(jnode["FechaFin"]?.ToString(), CultureManager.CultureToCultureInfo(Culture.castellano));
			}catch(Exception)
			{
				}
			// After this line imagen is never null or empty, so a view can rely on having an image
			// name.
			if (item.Imagen == null || item.Imagen == "")
				item.imagen = "icon.png";
			return item;
		}


		public static async Task<CursoModel[]> GetNodos()
		{
			string token = AccountController.Token;
			if (token == "")
				return null;

			try
			{
				using (var client = new HttpClient())
				{
					// A relative request path from FormacionConfiguration resolves against this
					// base; the token travels in the query string.
					client.BaseAddress = new Uri("https://training.example/project/WebServices/");

					HttpResponseMessage response = await client.GetAsync(FormacionConfiguration.FORMACION_NODOS_URL + "?token=" + token);

					if (response.StatusCode == System.Net.HttpStatusCode.OK)
					{
						var json = await response.Content.ReadAsStringAsync();
						// If ParseCursos fails it returns null and ToArray then throws; the catch
						// below turns that into a null result as well.
						var cursos = ParseCursos(json).ToArray();
						return cursos;
					}
					// A successful re-login falls through to return null; a failed one throws, and
					// that exception is caught below too, so both paths end in null.
					if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{
						var user = AccountController.Current.Username;
						var password = AccountController.Current.Properties["Password"];
						var logged_result = await Usuario.Login(user, password);
						if (logged_result.StatusCode != System.Net.HttpStatusCode.OK)
						{
							throw new TaskCanceledException("Token y credenciales incorrectos");
						}
					}
				}

			}
			catch(Exception)
			{
			}
			return null;
		}

		private static List<CursoModel> ParseCursos(string json)
		{
			try
			{
				// Wrapping the reply lets JObject.Parse accept a top-level array: [{...},{...}]
				// becomes {"body":[{...},{...}]}, and body is then iterated.
				string jsonArray = "{\"body\":" + json + "}";

				JToken jarray = JObject.Parse(jsonArray)["body"];
				List<CursoModel> cursos = new List<CursoModel>();

				foreach (JToken node in jarray)
				{
					cursos.Add(ParseFromJson(node));
				}
				return cursos;
			}
			catch(Exception)
			{ }
			// Malformed JSON ends here with null, not an empty list.
			return null;
		}

		public static async Task<InfoCursoModel> GetCurso(string idPublicacion, string idCurso)
		{
			string token = AccountController.Token;
			if (token == "")
				return null;

			try
			{
				using (var client = new HttpClient())
				{
					client.BaseAddress = new Uri("https://training.example/project/WebServices/");

					// Each id is added only when non-empty; for example, idPublicacion "12" with
					// idCurso "" gives ?token=T&idPb=12.
					string parameters = "?token=" + token;
					if (idPublicacion != "")
						parameters += "&idPb=" + idPublicacion;
					if (idCurso != "")
						parameters += "&idC=" + idCurso;

					HttpResponseMessage response = await client.GetAsync(FormacionConfiguration.FORMACION_CURSO_URL + parameters);

					if (response.StatusCode == System.Net.HttpStatusCode.OK)
					{
						var json = await response.Content.ReadAsStringAsync();
						// The whole body goes to InfoCursoModel.FromJson rather than to the list
						// parser.
						InfoCursoModel curso = InfoCursoModel.FromJson(json);
						return curso;
					}
					if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{ 
						var user = AccountController.Current.Username;
						var password = AccountController.Current.Properties["Password"];
						var logged_result = await Usuario.Login(user, password);
						if (logged_result.StatusCode != System.Net.HttpStatusCode.OK)
						{
							throw new TaskCanceledException("Token y credenciales incorrectos");
						}
					}
				}

			}
			catch(Exception)
			{
			}

			return null;
		}

		public static async Task<CursoModel[]> GetMisCursos()
		{
			string token = AccountController.Token;
			if (token == "")
				return null;

			try
			{
				using (var client = new HttpClient())
				{
					client.BaseAddress = new Uri("https://training.example/project/WebServices/");

					HttpResponseMessage response = await client.GetAsync(FormacionConfiguration.FORMACION_MIS_CURSOS_URL + "?token=" + token);

					if (response.StatusCode == System.Net.HttpStatusCode.OK)
					{
						var json = await response.Content.ReadAsStringAsync();
						var cursos = ParseCursos(json).ToArray();
						return cursos;
					}
					if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{
						var user = AccountController.Current.Username;
						var password = AccountController.Current.Properties["Password"];
						var logged_result = await Usuario.Login(user, password);
						if (logged_result.StatusCode != System.Net.HttpStatusCode.OK)
						{
							throw new TaskCanceledException("Token y credenciales incorrectos");
						}
					}
				}

			}
			catch(Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// The arguments come course first, then publication, the reverse of GetCurso.
		/// </summary>
		public static async Task<bool> Inscribirse(string idCurso, string idPublicacion)
		{
			string token = AccountController.Token;
			if (token == "")
				return false;

			try
			{
				using (var client = new HttpClient())
				{
					client.BaseAddress = new Uri("https://training.example/project/WebServices/");

					// idCurso takes precedence: the publication id is sent only when idCurso is
					// empty.
					string parameters = FormacionConfiguration.FORMACION_INSCRIBIRSE_URL + "?token=" + token;
					if (idCurso != "")
					{
						parameters += "&idC=" + idCurso;
					}
					else
					{
						parameters += "&idPb=" + idPublicacion;
					}
					// No re-login is tried here; any status other than 200, or any exception,
					// yields false.
					HttpResponseMessage response = await client.GetAsync(parameters);

					if (response.StatusCode == System.Net.HttpStatusCode.OK)
					{
						return true;
					}
				}

			}
			catch(Exception)
			{
				return false;
			}

			return false;
		}

		/// <summary>
		/// Devuelve las cadenas de suscripción que aplican a este usuario
		/// </summary>
		/// <returns>The topics.</returns>
		internal static async Task<string[]> GetTopics()
		{   
			// Topics are built in a fixed order; a user with Id 5, IdColegio 3 and courses a and b
			// gets general, usuario_5, colegio_3, curso_a, curso_b.
			List<string> topicList = new List<string>();
			topicList.Add("general");

			if (Usuario.Current != null)
				topicList.Add("usuario_" + Usuario.Current.Id);

			if (Usuario.Current != null)
				topicList.Add("colegio_" + Usuario.Current.IdColegio);

			// This makes a network request; if it returns null, only the base topics are returned.
			var cursos = await Models.CursoModel.GetMisCursos();
			if (cursos != null)
			{
				foreach (var curso in cursos)
				{
					topicList.Add("curso_" + curso.Id);
				}
			}
			return topicList.ToArray();
		}

		/// <summary>
		/// Maps the second service's field names onto the same model; idPb, Adjunto, AdjuntoNombre
		/// and Estado are left unset.
		/// </summary>
		public static CursoModel ParseFromJson_SYDATO(JToken jnode)
		{
			CursoModel item = new CursoModel()
			{
				id = jnode["id"]?.ToString(),
				titulo = jnode["nombre"]?.ToString(),
				contenido = jnode["descripcion"]?.ToString(),
				categoria = jnode["tipo"]?.ToString(),
				imagen = jnode["imageninterior"]?.ToString(),
				url = jnode["link"]?.ToString()
			};
			// Both dates share one try, so if the first parse fails the second is skipped and both
			// stay DateTime.MinValue.
			try
			{
				item.FechaLimite = DateTime.Parse(jnode["fecha_fin_publicacion"]?.ToString(), CultureManager.CultureToCultureInfo(Culture.castellano));
				item.FechaFin = DateTime.Parse(jnode["fecha_fin"]?.ToString(), CultureManager.CultureToCultureInfo(Culture.castellano));

			}
			catch(Exception)
			{

			}
			if (item.Imagen == null || item.Imagen == "")
				item.imagen = "icon.png";
			return item;
		}

		public static async Task<CursoModel[]> GetNodos_SYDATO()
		{
			// The token is checked here but is not sent with this request.
			if (AccountController.Token == "")
				return null;

			try
			{
				using (var client = new HttpClient())
				{
					client.BaseAddress = new Uri("https://courses.example/web/");

					// An absolute URI is passed, so the BaseAddress above does not affect this
					// request.
					HttpResponseMessage response = await client.GetAsync("https://courses.example/web/formacion_json.php");

					if (response.StatusCode == System.Net.HttpStatusCode.OK)
					{
						var json = await response.Content.ReadAsStringAsync();
						var cursos = ParseCursos_Sydato(json).ToArray();
						return cursos;
					}
					if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{
						var user = AccountController.Current.Username;
						var password = AccountController.Current.Properties["Password"];
						var logged_result = await Usuario.Login(user, password);
						if (logged_result.StatusCode != System.Net.HttpStatusCode.OK)
						{
							throw new TaskCanceledException("Token y credenciales incorrectos");
						}
					}
				}

			}
			catch(Exception)
			{
			}
			return null;
		}

		private static List<CursoModel> ParseCursos_Sydato(string json)
		{
			try
			{
				// This service nests its list under "curso"; if that key is missing, jarray is
				// null, the foreach throws and the method returns null.
				JToken jarray = JObject.Parse(json)["curso"];
				List<CursoModel> cursos = new List<CursoModel>();

				foreach (JToken node in jarray)
				{
					cursos.Add(ParseFromJson_SYDATO(node));
				}
				return cursos;
			}
			catch(Exception)
			{ }
			return null;
		}
	}
}
