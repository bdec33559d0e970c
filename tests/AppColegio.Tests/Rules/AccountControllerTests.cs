/*
 * Checks that the account controllers of three modules write their default settings into a stored
 * account only the first time, and keep the user's later changes when the account is read or saved
 * again. xUnit builds a new instance of this class for each test. The constructor points
 * XAMARIN_AUTH_STORE_DIR at a new empty temporary directory, and Dispose restores the previous
 * value and deletes that directory. Each test creates or reads the account, changes settings
 * through the setters, and reads or saves again. It then asserts that the store holds exactly one
 * account for that module's service.
 */
using System;
using System.IO;
using System.Linq;
using Xamarin.Auth;
using Xunit;
using Formacion = Modulo_Formacion.Controllers.AccountController;
using GalvaTor = Modulo_GalvaTor.Controllers.AccountController;
using Tellenex = Modulo_Tellenex.Controllers.AccountController;

namespace AppColegio.Tests.Rules
{
    // The three modules' AccountController over the Xamarin.Auth stand-in, each test in a fresh store.
    public class AccountControllerTests : IDisposable
    {
        const string StoreDirVariable = "XAMARIN_AUTH_STORE_DIR";
        /// <summary>
        /// Captured when the instance is built, before the constructor body overwrites the
        /// variable. It is null if the variable was unset, and passing null back in Dispose removes
        /// the variable again.
        /// </summary>
        readonly string previousDir = Environment.GetEnvironmentVariable(StoreDirVariable);
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so every test instance gets its own
        /// directory name.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "AppColegio.Tests." + Guid.NewGuid().ToString("N"));

        public AccountControllerTests()
        {
            Directory.CreateDirectory(dir);
            // The directory is created before the variable points at it, so the path it names
            // already exists.
            Environment.SetEnvironmentVariable(StoreDirVariable, dir);
        }

        public void Dispose()
        {
            // Restored first, so a failure in the recursive delete below still leaves the
            // environment as it was before the test.
            Environment.SetEnvironmentVariable(StoreDirVariable, previousDir);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Tellenex_PushDefaultsAddedOnce_UserOptOutKept()
        {
            // Reading Current alone, with no save call, must produce the "configuration" account
            // with all four push flags stored as the string "True".
            var first = Tellenex.Current;
            Assert.Equal("configuration", first.Username);
            foreach (var key in new[] { "Push", "Push_Circulares", "Push_Noticias", "Push_Bolsatrabajo" })
                Assert.Equal("True", first.Properties[key]);

            // The flag is turned off on the first account and Current is read again. The stored
            // "False" must survive that second read and must not be reset to the default.
            Tellenex.SetPushNotifications_Noticias(first, false);
            var again = Tellenex.Current;

            Assert.False(Tellenex.GetPushNotifications_Noticias(again));
            Assert.True(Tellenex.GetPushNotifications_Circulares(again));
            Assert.True(Tellenex.GetPushNotifications(again));
            // A second read of Current must reuse the stored account for the module's service name
            // rather than add another.
            Assert.Single(AccountStore.Create().FindAccountsForService("com.calvetix.tellenex"));
        }

        [Fact]
        public void Formacion_DefaultsAddedOnce_UserChoicesKept()
        {
            // First save: besides the credentials, AutoLogin, Push, Culture and Date must be
            // filled in, and Date must be exactly 14 digits.
            var first = Formacion.SaveCredentials("ana", "pw1", "tok1", "5");
            Assert.Equal("True", first.Properties["AutoLogin"]);
            Assert.Equal("True", first.Properties["Push"]);
            Assert.Equal("es-ES", first.Properties["Culture"]);
            Assert.Matches(@"^\d{14}$", first.Properties["Date"]);
            // Token is read statically from the controller, not from the returned account.
            Assert.Equal("tok1", Formacion.Token);

            Formacion.SetAutoLogin(first, false);
            Formacion.SetPushNotifications(first, false);
            Formacion.SetCulture(first, "eu-ES");
            // A second save for the same user with a new password and token must overwrite
            // Password and Token. It must keep the three settings changed above instead of
            // re-applying the defaults.
            var again = Formacion.SaveCredentials("ana", "pw2", "tok2", "5");

            Assert.False(Formacion.GetAutoLogin(again));
            Assert.False(Formacion.GetPushNotifications(again));
            Assert.Equal("eu-ES", Formacion.GetCulture(again));
            Assert.Equal("pw2", again.Properties["Password"]);
            Assert.Equal("tok2", Formacion.Token);
            // Both saves together must leave one account under the store path, so the second save
            // replaces the first.
            Assert.Single(AccountStore.Create().FindAccountsForService(Modulo_Formacion.Configuration.FormacionConfiguration.CREDENTIALS_STORE_PATH));
        }

        [Fact]
        public void GalvaTor_DefaultsAddedOnce_UserChoicesKept()
        {
            // Same sequence as the Formacion test, with a SaveCredentials call that takes three
            // arguments instead of four.
            var first = GalvaTor.SaveCredentials("ana", "pw1", "tok1");
            Assert.Equal("True", first.Properties["AutoLogin"]);
            Assert.Equal("True", first.Properties["Push"]);
            Assert.Equal("es-ES", first.Properties["Culture"]);
            Assert.Matches(@"^\d{14}$", first.Properties["Date"]);
            Assert.Equal("tok1", GalvaTor.Token);

            GalvaTor.SetAutoLogin(first, false);
            GalvaTor.SetPushNotifications(first, false);
            GalvaTor.SetCulture(first, "eu-ES");
            var again = GalvaTor.SaveCredentials("ana", "pw2", "tok2");

            Assert.False(GalvaTor.GetAutoLogin(again));
            Assert.False(GalvaTor.GetPushNotifications(again));
            Assert.Equal("eu-ES", GalvaTor.GetCulture(again));
            Assert.Equal("pw2", again.Properties["Password"]);
            Assert.Equal("tok2", GalvaTor.Token);
            Assert.Single(AccountStore.Create().FindAccountsForService(Modulo_GalvaTor.Configuration.GalvaTorConfiguration.CREDENTIALS_STORE_PATH));
        }
    }
}
