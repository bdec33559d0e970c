/*
 * Stores the app's settings as string properties of a Xamarin.Auth Account kept under the service
 * id "com.calvetix.tellenex". Save, which also runs on every read of Current, loads or creates the
 * "configuration" account. It fills in "True" for any push key that is missing and writes the
 * account back. Each setter changes one property and saves immediately. Each getter compares the
 * stored text with "True" and returns false when the key is absent; Culture falls back to "es-ES".
 * Every call opens a new AccountStore.
 */
using System.Linq;
using Xamarin.Auth;

namespace Modulo_Tellenex.Controllers
{
	class AccountController
	{
		const string SAVE_ACCOUNT_NAME = "configuration";
		static Account current;
		/// <summary>
		/// Every read saves to the store, because it goes through Save.
		/// </summary>
		public static Account Current
		{
			get
			{
				return Save();
			}
		}
		public static Account Save()
		{
			Account account = GetAccount(SAVE_ACCOUNT_NAME);
			if (account == null)
			{
				account = new Account();
				account.Username = SAVE_ACCOUNT_NAME;
			}

			// Only missing keys are defaulted, so a stored "False" survives repeated Save calls.
			string[] properties = { "Push", "Push_Circulares", "Push_Noticias", "Push_Bolsatrabajo" };

			//Por defecto las notificaciones están activadas
			foreach (string prop in properties)
				if (!account.Properties.ContainsKey(prop))
					account.Properties.Add(prop, true.ToString());

			//Save
			var store = AccountStore.Create();
			store.Save(account, "com.calvetix.tellenex");
			return account;
		}
		public static Account GetAccount(string username)
		{
			// If several accounts share the username, the first one found is returned; if none
			// match, the result is null.
			var search = AccountStore.Create().FindAccountsForService("com.calvetix.tellenex").Where(acc => acc.Username == username);
			if (search.Count() > 0)
				return search.FirstOrDefault();
			return null;
		}
		public static Account GetLastConnectedAccount()
		{
			// Sorts the stored Date text as strings, not as parsed dates, so which account counts
			// as "latest" depends on the stored format.
			var search = AccountStore.Create().FindAccountsForService("com.calvetix.tellenex")
				.Where(acc => acc.Properties.ContainsKey("Date"))
				.OrderByDescending(acc => acc.Properties["Date"]);
			// When no account has a Date, falls back to any account for the service, or null if
			// there are none.
			if (search.Count() <= 0)
				return AccountStore.Create().FindAccountsForService("com.calvetix.tellenex").FirstOrDefault();
			return search.FirstOrDefault();
		}

		public static bool UserExists(string username)
		{
			var search = AccountStore.Create().FindAccountsForService("com.calvetix.tellenex").Where(acc => acc.Username == username);
			return search.Count() > 0;
		}
		static void SaveAccount(Account account)
		{
			AccountStore.Create().Save(account, "com.calvetix.tellenex");
		}
		/// <summary>
		/// Delete failures are swallowed, so the caller cannot tell whether removal happened.
		/// </summary>
		public static void DeleteAccount(Account account)
		{
			try
			{
				AccountStore.Create().Delete(account, "com.calvetix.tellenex");
			}
			catch (System.Exception)
			{
			}
			current = null;
		}

		public static void SetAutoLogin(Account acc, bool value)
		{
			AddOrUpdateAccountProperty(acc, "AutoLogin", value.ToString());
			SaveAccount(acc);
		}

		/// <summary>
		/// true.ToString() is "True", and the comparison is case-sensitive, so "true" reads as
		/// false.
		/// </summary>
		public static bool GetAutoLogin(Account acc)
		{
			if (acc.Properties.ContainsKey("AutoLogin"))
				return acc.Properties["AutoLogin"] == true.ToString();
			return false;
		}

		public static void SetPushNotifications(Account acc, bool value)
		{
			AddOrUpdateAccountProperty(acc, "Push", value.ToString());
			SaveAccount(acc);
		}
		public static bool GetPushNotifications(Account acc)
		{
			if (acc.Properties.ContainsKey("Push"))
				return acc.Properties["Push"] == true.ToString();
			return false;
		}

		public static void SetPushNotifications_Circulares(Account acc, bool value)
		{
			AddOrUpdateAccountProperty(acc, "Push_Circulares", value.ToString());
			SaveAccount(acc);
		}
		public static bool GetPushNotifications_Circulares(Account acc)
		{
			if (!acc.Properties.ContainsKey("Push_Circulares"))
				return false;
			return acc.Properties["Push_Circulares"] == true.ToString();
		}

		public static void SetPushNotifications_Noticias(Account acc, bool value)
		{
			AddOrUpdateAccountProperty(acc, "Push_Noticias", value.ToString());
			SaveAccount(acc);
		}
		public static bool GetPushNotifications_Noticias(Account acc)
		{
			if (!acc.Properties.ContainsKey("Push_Noticias"))
				return false;
			return acc.Properties["Push_Noticias"] == true.ToString();
		}

		public static void SetPushNotifications_Bolsatrabajo(Account acc, bool value)
		{
			AddOrUpdateAccountProperty(acc, "Push_Bolsatrabajo", value.ToString());
			SaveAccount(acc);
		}
		public static bool GetPushNotifications_Bolsatrabajo(Account acc)
		{
			if (!acc.Properties.ContainsKey("Push_Bolsatrabajo"))
				return false;
			return acc.Properties["Push_Bolsatrabajo"] == true.ToString();
		}


		public static void SetCulture(Account acc, string value)
		{
			AddOrUpdateAccountProperty(acc, "Culture", value);
			SaveAccount(acc);
		}
		public static string GetCulture(Account acc)
		{
			if (acc.Properties.ContainsKey("Culture"))
				return acc.Properties["Culture"];
			return "es-ES";
		}

		/// <summary>
		/// Changes only the in-memory account; the callers persist it with SaveAccount.
		/// </summary>
		static void AddOrUpdateAccountProperty(Account acc, string key, string value)
		{
			if (acc.Properties.ContainsKey(key))
				acc.Properties[key] = value;
			else
				acc.Properties.Add(key, value);
		}
	}
}
