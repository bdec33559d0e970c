// Stand-in for Xamarin.Auth.Account (Xamarin.Auth NuGet package): a user name and its string properties.
using System.Collections.Generic;

namespace Xamarin.Auth
{
    /// <summary>
    /// An account kept in an <see cref="AccountStore"/>. Username may be null.
    /// </summary>
    public class Account
    {
        public Account()
        {
            Properties = new Dictionary<string, string>();
        }

        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; }
    }
}
