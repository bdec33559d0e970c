/*
 * Keeps the user's credentials and per-user settings in the Xamarin.Auth account store, each
 * stored as a string entry in an account's Properties under the service name from
 * FormacionConfiguration. The four-argument SaveCredentials writes the password, token, id, a
 * timestamp and default settings, saves them and makes that account current, and later reads such
 * as Token go through Current. The settings setters write to the given account and save it at
 * once, while LogOut only edits the in-memory current account.
 */
using System;
using System.Linq;
using Xamarin.Auth;

namespace Modulo_Formacion.Controllers
{
    class AccountController
    {

        /// <summary>
        /// Set by the four-argument SaveCredentials and by UpdateToken for the same user, and
        /// cleared by DeleteAccount; it is null until one of these runs.
        /// </summary>
        static Account current;

        /// <summary>
        /// With no current account this hands out a new empty Account on each read, so changes made
        /// to it are not kept and Token returns an empty string.
        /// </summary>
        public static Account Current { get { return AccountController.current ?? new Account(); } }

        /// <summary>
        /// Adds or updates "Password" on the stored account. It does not set current.
        /// </summary>
        public static Account SaveCredentials(string user, string pass)
        {
            // A blank or whitespace user or password saves nothing and returns null.
            if (!string.IsNullOrWhiteSpace(user) && !string.IsNullOrWhiteSpace(pass))
            {
                // Reusing the stored account keeps its token and settings; only the password
                // changes.
                var acc = AccountController.GetAccount(user) ?? new Account() { Username = user };
                AddOrUpdateAccountProperty(acc, "Password", pass);
                AccountStore.Create().Save(acc, Configuration.FormacionConfiguration.CREDENTIALS_STORE_PATH);

                return acc;
            }

            return null;
        }

        /// <summary>
        /// A call with just user and password binds to the two-argument overload above, since C#
        /// prefers the candidate that needs no default values; this overload runs only when a token
        /// or id is passed.
        /// </summary>
        public static Account SaveCredentials(string user, string pass, string token="", string userId="")
        {
            if (!string.IsNullOrWhiteSpace(user) && !string.IsNullOrWhiteSpace(pass))
            {
                var acc = AccountController.GetAccount(user) ?? new Account() { Username = user };

                AddOrUpdateAccountProperty(acc, "Password", pass);                
                AddOrUpdateAccountProperty(acc, "Token", token);
                AddOrUpdateAccountProperty(acc, "UserId", userId);

                // Fixed-width year-to-second text, so a later time sorts later as a string;
                // GetLastConnectedAccount orders accounts by this value.
                AddOrUpdateAccountProperty(acc, "Date", DateTime.Now.ToString("yyyyMMddHHmmss"));
                
                // Defaults are added only when missing, so settings chosen earlier survive a new
                // login.
                if (!acc.Properties.ContainsKey("AutoLogin"))
                {
                    acc.Properties.Add("AutoLogin", true.ToString());
                }
                if (!acc.Properties.ContainsKey("Push"))
                {
                    acc.Properties.Add("Push", true.ToString());
                }
                if (!acc.Properties.ContainsKey("Culture"))
                {
                    acc.Properties.Add("Culture", "es-ES");
                }
              
                AccountStore.Create().Save(acc, Configuration.FormacionConfiguration.CREDENTIALS_STORE_PATH);

                AccountController.current = acc;

                return acc;
            }

            return null;
        }

        public static Account GetAccount(string username)
        {
            var accounts = AccountStore.Create()
                                        .FindAccountsForService(Configuration.FormacionConfiguration.CREDENTIALS_STORE_PATH)
                                        .Where((acc) => acc.Username == username);
            if (accounts.Count() > 0) {
                return accounts.FirstOrDefault();
            }
            return null;
        }

        public static Account GetLastConnectedAccount()
        {
            // Newest Date first; when no stored account has a Date the first stored account is
            // returned, and null when the store is empty.
            var accounts = AccountStore.Create()
                                        .FindAccountsForService(Configuration.FormacionConfiguration.CREDENTIALS_STORE_PATH)
                                        .Where((acc) => acc.Properties.ContainsKey("Date"))
                                        .OrderByDescending(acc => acc.Properties["Date"]);
            if (accounts.Count() <= 0){
              
                var allAccounts = AccountStore.Create().FindAccountsForService(Configuration.FormacionConfiguration.CREDENTIALS_STORE_PATH);
                return allAccounts.FirstOrDefault();
            }
            
            return accounts.FirstOrDefault();
        }

        public static bool UserExists(string username) {
            var accounts = AccountStore.Create()
                                        .FindAccountsForService(Configuration.FormacionConfiguration.CREDENTIALS_STORE_PATH)
                                        .Where((acc) => acc.Username == username);
            return accounts.Count() > 0;
        }

        static void SaveAccount(Account account)
        {
            AccountStore.Create().Save(account, Configuration.FormacionConfiguration.CREDENTIALS_STORE_PATH);
        }

        public static void DeleteAccount(Account account)
        {
            
            try
            {
                
                // Any error from the store is ignored, and the current account is cleared either
                // way.
                AccountStore.Create().Delete(account, Configuration.FormacionConfiguration.CREDENTIALS_STORE_PATH);
            }
            catch (Exception e) { }

            AccountController.current = null;
        }   

        /// <summary>
        /// Removes the token and settings but keeps only the password. The change is made in memory
        /// and is not saved to the store. With no current account there is nothing to log out.
        /// </summary>
        public static void LogOut()
        {
            if (AccountController.current == null) return;
            // Afterwards Token returns an empty string because the token entry is gone, while the
            // stored copy of the account still holds every entry.
            var pass = AccountController.Current.Properties["Password"];
            AccountController.Current.Properties.Clear();
            AccountController.Current.Properties.Add("Password", pass);
        }

        //Actualiza el token guardado por uno recibido
        //busca la cuenta con el usuario recibido y le añade el toker o actualiza el existente
        public static bool UpdateToken(String username, String token)
        {
            // Saves the account with the new token, and it replaces current when it is the same user.
            var account = GetAccount(username);
            
            if (account == null) return false;

            if (account.Properties.ContainsKey("Token"))
            {
                account.Properties["Token"] = token;
            }
            else {
                account.Properties.Add("Token", token);
            }
            SaveAccount(account);
            // The account found is always saved; current is replaced only when it belongs to the
            // same user, and otherwise stays as it was, even null.
            if (AccountController.current?.Username == username) AccountController.current = account;

            return true;
        }

        public static string Token {
            get {
                if (!AccountController.Current.Properties.ContainsKey("Token")) return ""; 
                return AccountController.Current.Properties["Token"];
            }                
        }




        public static void SetAutoLogin(Account acc, bool value) {
            // Booleans are stored as bool.ToString() text, "True" or "False", and the getters
            // count only an exact "True" as set.
            AddOrUpdateAccountProperty(acc, "AutoLogin",value.ToString());
            SaveAccount(acc); 
        }

        public static Boolean GetAutoLogin (Account acc) {
            // A null account or a missing entry reads as false; the push and culture getters below
            // do not accept null.
            if (acc != null && acc.Properties.ContainsKey("AutoLogin"))
            {
                return acc.Properties["AutoLogin"] == true.ToString();
            }
            else return false;
        }

        public static void SetPushNotifications(Account acc, bool value) {
            AddOrUpdateAccountProperty(acc, "Push", value.ToString());
            SaveAccount(acc);
        }

        public static Boolean GetPushNotifications(Account acc)
        {
            if (acc.Properties.ContainsKey("Push"))
            {
                return acc.Properties["Push"] == true.ToString();
            }
            else return false;
        }

        public static void SetCulture(Account acc, string value)
        {
            AddOrUpdateAccountProperty(acc, "Culture", value);
            SaveAccount(acc);
        }

        public static string GetCulture(Account acc)
        {
            // Falls back to es-ES, the same value SaveCredentials adds by default.
            if (acc.Properties.ContainsKey("Culture"))
            {
                return acc.Properties["Culture"];
            }
            else return "es-ES";
        }


        /// <summary>
        /// Keeps one entry per key: overwrites an existing value, otherwise adds it.
        /// </summary>
        static void AddOrUpdateAccountProperty(Account acc, string key, string value) {
             if (acc.Properties.ContainsKey(key))
                {
                    acc.Properties[key] = value;
                }
                else
                {
                    acc.Properties.Add(key, value);
                }
        }


    }
}
