/*
 * Holds a static table of push channels, each pairing a channel name, an enabled flag and the
 * account property key. The property keys match those AccountController defaults to "True".
 */
namespace Modulo_Tellenex.Configuration
{
	class Firebase
	{
		internal class FirebaseChannel
		{
			string canal;
			bool activado;
			string account_property;

			public FirebaseChannel(string canal, bool activado, string account_property)
			{
				Canal = canal;
				Activado = activado;
				Account_property = account_property;
			}

			public string Canal
			{
				get
				{
					return canal;
				}

				set
				{
					canal = value;
				}
			}

			public bool Activado
			{
				get
				{
					return activado;
				}

				set
				{
					activado = value;
				}
			}

			public string Account_property
			{
				get
				{
					return account_property;
				}

				set
				{
					account_property = value;
				}
			}
		}

		/// <summary>
		/// "noticias", "bolsatrabajo" and "circulares" match HomeButton.Canal values. The agenda
		/// button's "agenda" channel has no entry here.
		/// </summary>
		static FirebaseChannel[] canales =
		{
			new FirebaseChannel("circulares", true, "Push_Circulares"),
			new FirebaseChannel("noticias", true, "Push_Noticias"),
			new FirebaseChannel("bolsatrabajo", true, "Push_Bolsatrabajo")
		};
		/// <summary>
		/// The setter swaps the whole shared array for every reader.
		/// </summary>
		internal static FirebaseChannel[] Canales
		{
			get
			{
				return canales;
			}

			set
			{
				canales = value;
			}
		}
	}
}
