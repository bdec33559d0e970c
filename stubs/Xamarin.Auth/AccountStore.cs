// Stand-in for Xamarin.Auth.AccountStore (Xamarin.Auth NuGet package): accounts kept in one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Xamarin.Auth
{
    /// <summary>
    /// Keeps accounts in one JSON file, Xamarin.Auth.accounts.json, in the folder named by the
    /// environment variable XAMARIN_AUTH_STORE_DIR, or else in LocalApplicationData. Accounts are
    /// keyed by service id and username (null is a username of its own). Every call reads or
    /// writes the file, so all instances see the same accounts; each read returns new copies.
    /// </summary>
    public class AccountStore
    {
        const string StoreDirVariable = "XAMARIN_AUTH_STORE_DIR";
        const string FileName = "Xamarin.Auth.accounts.json";

        // One lock for the whole process, since all instances share the file.
        static readonly object fileLock = new object();

        AccountStore()
        {
        }

        public static AccountStore Create()
        {
            return new AccountStore();
        }

        /// <summary>The file the store reads and writes, as the environment names it now.</summary>
        static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable(StoreDirVariable);
                if (string.IsNullOrEmpty(dir))
                    dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(dir))
                    dir = Directory.GetCurrentDirectory();
                return Path.Combine(Path.GetFullPath(dir), FileName);
            }
        }

        /// <summary>Adds the account, or replaces the one with the same username in that service.</summary>
        public void Save(Account account, string serviceId)
        {
            lock (fileLock)
            {
                var services = Read();
                if (!services.TryGetValue(serviceId, out var accounts))
                {
                    accounts = new List<Account>();
                    services.Add(serviceId, accounts);
                }

                var copy = Copy(account);
                var index = accounts.FindIndex(a => a.Username == account.Username);
                if (index >= 0)
                    accounts[index] = copy;
                else
                    accounts.Add(copy);
                Write(services);
            }
        }

        /// <summary>The service's accounts in the order they were first saved.</summary>
        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            lock (fileLock)
            {
                return Read().TryGetValue(serviceId, out var accounts) ? accounts : new List<Account>();
            }
        }

        /// <summary>Removes the account with the same username from that service, if there is one.</summary>
        public void Delete(Account account, string serviceId)
        {
            lock (fileLock)
            {
                var services = Read();
                if (!services.TryGetValue(serviceId, out var accounts))
                    return;
                if (accounts.RemoveAll(a => a.Username == account.Username) == 0)
                    return;
                if (accounts.Count == 0)
                    services.Remove(serviceId);
                Write(services);
            }
        }

        static Account Copy(Account account)
        {
            var copy = new Account { Username = account.Username };
            foreach (var pair in account.Properties)
                copy.Properties.Add(pair.Key, pair.Value);
            return copy;
        }

        static Dictionary<string, List<Account>> Read()
        {
            var path = FilePath;
            if (!File.Exists(path))
                return new Dictionary<string, List<Account>>();

            var json = File.ReadAllText(path, Encoding.UTF8);
            if (string.IsNullOrWhiteSpace(json))
                return new Dictionary<string, List<Account>>();

            try
            {
                var services = JsonConvert.DeserializeObject<Dictionary<string, List<Account>>>(json);
                return services ?? new Dictionary<string, List<Account>>();
            }
            catch (JsonException e)
            {
                throw new InvalidDataException("The account store " + path + " is not valid JSON.", e);
            }
        }

        static void Write(Dictionary<string, List<Account>> services)
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            // Written beside the file and then moved over it, so a reader never sees half a file.
            var temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(services, Formatting.Indented), new UTF8Encoding(false));
            if (File.Exists(path))
                File.Replace(temp, path, null);
            else
                File.Move(temp, path);
        }
    }
}
