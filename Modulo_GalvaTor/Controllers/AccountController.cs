/*
 * Keeps the app's login accounts in the Xamarin.Auth AccountStore under one service name, each
 * Account holding string properties such as Password, Token, Date and settings. Login saves
 * through the token-taking SaveCredentials; Token and LogOut then work on the in-memory current
 * account, while the setting setters write the Account they are given straight back to the store,
 * and each store access creates a new AccountStore.
 */
using System;
using System.Linq;
using Xamarin.Auth;

namespace Modulo_GalvaTor.Controllers
{
    /// <summary>
    /// Static access to the Xamarin.Auth store under CREDENTIALS_STORE_PATH; only the token-taking
    /// SaveCredentials sets the in-memory current account, and UpdateToken refreshes it.
    /// </summary>
    class AccountController
    {
        #region Properties

        /// <summary>
        /// Null at start and again after DeleteAccount removes that account.
        /// </summary>
        static Account current;
        public static Account Current
        {
            get
            {
                // With nothing current, each read returns a new empty Account, so changes made
                // through it are lost and Token reads empty.
                if (current == null)
                {
                    return new Account();
                }
                return current;
            }
        }

        /// <summary>
        /// A call with only user and pass binds here, since C# prefers the overload needing no
        /// default arguments; it saves only the password. A blank user or pass saves nothing and
        /// returns null.
        /// </summary>
        public static Account SaveCredentials(string user, string pass)
        {

            if (!string.IsNullOrWhiteSpace(user) && !string.IsNullOrWhiteSpace(pass))
            {
                var account = GetAccount(user);
                if (account == null)
                {
                    account = new Account { Username = user };
                }
                // Updates the password of a stored account, or adds it to a new one.
                AddOrUpdateAccountProperty(account, "Password", pass);
                AccountStore.Create().Save(account, Configuration.GalvaTorConfiguration.CREDENTIALS_STORE_PATH);
                return account;
            }
            return null;
        }

        public static Account SaveCredentials(string user, string pass, string token = "", string userId = "")
        {

            if (!string.IsNullOrWhiteSpace(user) && !string.IsNullOrWhiteSpace(pass))
            {
                var account = GetAccount(user);
                if (account == null)
                {
                    account = new Account { Username = user };
                }
                AddOrUpdateAccountProperty(account, "Password", pass);
                // Written even when empty, so a call without a token clears a stored one; the same
                // holds for userId.
                AddOrUpdateAccountProperty(account, "Token", token);
                AddOrUpdateAccountProperty(account, "UserId", userId);
                // Local time as a fixed 14-digit yyyyMMddHHmmss string, so string order matches
                // time order, which GetLastConnectedAccount relies on.
                AddOrUpdateAccountProperty(account, "Date", String.Format("{0:yyyyMMddHHmmss}", DateTime.Now));
                // Settings are added only when missing, so a re-login keeps the user's choices;
                // the defaults are "True", "True" and "es-ES".
                if (!account.Properties.ContainsKey("AutoLogin")) account.Properties.Add("AutoLogin", true.ToString());
                if (!account.Properties.ContainsKey("Push")) account.Properties.Add("Push", true.ToString());
                if (!account.Properties.ContainsKey("Culture")) account.Properties.Add("Culture", "es-ES");

                // Save the account to the secure store
                AccountStore.Create().Save(account, Configuration.GalvaTorConfiguration.CREDENTIALS_STORE_PATH);
                current = account;
                return account;
            }
            return null;
        }

        public static Account GetAccount(string username)
        {
            var accounts = AccountStore.Create().FindAccountsForService(Configuration.GalvaTorConfiguration.CREDENTIALS_STORE_PATH)
                .Where(acc => acc.Username == username);
            if (accounts.Count() > 0)
            {
                return accounts.FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Orders accounts with a Date by that string, newest first; when none has a Date it falls
        /// back to the first stored account, or null for an empty store.
        /// </summary>
        public static Account GetLastConnectedAccount()
        {
            var accounts = AccountStore.Create().FindAccountsForService(Configuration.GalvaTorConfiguration.CREDENTIALS_STORE_PATH).Where(acc => acc.Properties.ContainsKey("Date"))
                .OrderByDescending(acc => (acc.Properties["Date"]));
            if (accounts.Count() > 0)
            {
                return accounts.FirstOrDefault();
            }
            return AccountStore.Create().FindAccountsForService(Configuration.GalvaTorConfiguration.CREDENTIALS_STORE_PATH).FirstOrDefault();
        }

        public static bool UserExists(string username)
        {
            var accounts = AccountStore.Create().FindAccountsForService(Configuration.GalvaTorConfiguration.CREDENTIALS_STORE_PATH)
                .Where(acc => acc.Username == username);
            return accounts.Count() > 0;
        }

        static void SaveAccount(Account account)
        {
            AccountStore.Create().Save(account, Configuration.GalvaTorConfiguration.CREDENTIALS_STORE_PATH);
        }

        public static void DeleteAccount(Account account)
        {
            // Any store error is caught and ignored, so the caller never learns whether the delete
            // happened.
            try
            {
                AccountStore.Create().Delete(account, Configuration.GalvaTorConfiguration.CREDENTIALS_STORE_PATH);
                // A forgotten account stops being current, so a later save can't write it back.
                if (account == current) current = null;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Keeps only the password on the current account and drops the token, so Token reads empty
        /// afterwards. The store itself is not changed, and with no account signed in there is
        /// nothing to log out.
        /// </summary>
        public static void LogOut()
        {
            if (current == null) return;
            // Current is current here because of the check above; SaveCredentials always sets
            // Password before making an account current.
            var passTmp = Current.Properties["Password"];
            // Drops every other key, UserId and the settings included, on the in-memory object
            // only.
            Current.Properties.Clear();
            Current.Properties.Add("Password", passTmp);
        }

        /// <summary>
        /// Writes the new token back to the store; the account replaces current when it is the same
        /// user.
        /// </summary>
        public static bool UpdateToken(string username, string token)
        {
            // Works from the stored copy, so the token changes even for a user who isn't current;
            // false means no stored account has that name.
            var account = GetAccount(username);
            if (account == null) { return false; }
            if (account.Properties.ContainsKey("Token"))
            {
                account.Properties["Token"] = token;
            }
            else
            {
                account.Properties.Add("Token", token);
            }
            SaveAccount(account);
            // With nothing current the left side is null and no match occurs; another user's
            // update leaves current as it was.
            if (current?.Username == username) current = account;
            return true;
        }

        /// <summary>
        /// Empty when nothing is current or the key is missing, as after LogOut;
        /// ModelUsuario.GetUsuario treats empty as signed out.
        /// </summary>
        public static string Token
        {
            get
            {
                if (Current.Properties.ContainsKey("Token"))
                {
                    return Current.Properties["Token"];
                }
                return "";
            }
        }

        /// <summary>
        /// Stores bool.ToString text, "True" or "False", and saves at once; the Push and Culture
        /// setters follow the same pattern.
        /// </summary>
        public static void SetAutoLogin(Account acc, bool value)
        {
            AddOrUpdateAccountProperty(acc, "AutoLogin", value.ToString());
            SaveAccount(acc);
        }

        public static bool GetAutoLogin(Account acc)
        {
            if (acc != null && acc.Properties.ContainsKey("AutoLogin"))
            {
                return acc.Properties["AutoLogin"] == true.ToString();
            }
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
            {
                return acc.Properties["Push"] == true.ToString();
            }
            return false;
        }

        public static void SetCulture(Account acc, string value)
        {
            AddOrUpdateAccountProperty(acc, "Culture", value);
            SaveAccount(acc);
        }

        public static string GetCulture(Account acc)
        {
            if (acc != null)
            {
                if (acc.Properties.ContainsKey("Culture"))
                {
                    return acc.Properties["Culture"];
                }
            }
            return "es-ES";
        }

        /// <summary>
        /// Changes the in-memory Account only; callers save it to the store.
        /// </summary>
        private static void AddOrUpdateAccountProperty(Account acc, string key, string value)
        {
            if (acc.Properties.ContainsKey(key))
            {
                acc.Properties[key] = value;
            }
            else
            {
                acc.Properties.Add(key, value);
            }
        }
        #endregion
    }
}
